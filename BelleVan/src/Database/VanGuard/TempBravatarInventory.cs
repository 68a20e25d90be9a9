/*
 * Maps a character's slot number to a 64-bit item id.
 */
namespace Database.VanGuard;

public partial class TempBravatarInventory
{
    public int CharId { get; set; }

    public int Slot { get; set; }

    public long ItemId { get; set; }
}
