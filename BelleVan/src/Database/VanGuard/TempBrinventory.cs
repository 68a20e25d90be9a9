/*
 * Same shape as TempBravatarInventory: character, slot and 64-bit item id.
 */
namespace Database.VanGuard;

public partial class TempBrinventory
{
    public int CharId { get; set; }

    public int Slot { get; set; }

    public long ItemId { get; set; }
}
