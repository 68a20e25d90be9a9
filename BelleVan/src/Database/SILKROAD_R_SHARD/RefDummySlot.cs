namespace Database.SILKROAD_R_SHARD;

public partial class RefDummySlot
{
    /// <summary>
    /// Cnt is a byte, so it holds only counts from 0 to 255.
    /// </summary>
    public byte Cnt { get; set; }
}
