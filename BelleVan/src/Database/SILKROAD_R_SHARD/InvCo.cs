namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// One slot of a pet's (COS) inventory.
/// </summary>
public partial class InvCo
{
    public int Cosid { get; set; }

    public byte Slot { get; set; }

    public long ItemId { get; set; }

    public virtual Item Item { get; set; }
}
