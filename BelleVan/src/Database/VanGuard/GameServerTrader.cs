/*
 * List entry that records one character id under a row id.
 */
namespace Database.VanGuard;

public partial class GameServerTrader
{
    public int Id { get; set; }

    public int CharId { get; set; }
}
