/*
 * List entry that records one item id under a row id.
 */
namespace Database.VanGuard;

public partial class GameServerTraderJobSuit
{
    public int Id { get; set; }

    public int ItemId { get; set; }
}
