/*
 * List entry that holds one item id under its own row id.
 */
namespace Database.VanGuard;

public partial class GameServerRollDiceDropItem
{
    public int Id { get; set; }

    public int ItemId { get; set; }
}
