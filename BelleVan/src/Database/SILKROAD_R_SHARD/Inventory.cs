namespace Database.SILKROAD_R_SHARD;

public partial class Inventory
{
    public int CharId { get; set; }

    public byte Slot { get; set; }

    /// <summary>
    /// Id64 of the item in the slot; 0 for an empty slot.
    /// </summary>
    public long ItemId { get; set; }
}
