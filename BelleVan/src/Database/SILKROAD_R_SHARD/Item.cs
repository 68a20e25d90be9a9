namespace Database.SILKROAD_R_SHARD;

public partial class Item
{
    public long Id64 { get; set; }

    public int RefItemId { get; set; }

    public byte? OptLevel { get; set; }

    /// <summary>
    /// Packed white-stat rolls, five bits per stat.
    /// </summary>
    public long? Variance { get; set; }

    /// <summary>
    /// Durability, stack count, COS id or expiry time, depending on the item type.
    /// </summary>
    public int Data { get; set; }

    public long? MagParam1 { get; set; }

    public long? MagParam2 { get; set; }

    public long? MagParam3 { get; set; }

    public long? MagParam4 { get; set; }

    public long? MagParam5 { get; set; }

    public long? MagParam6 { get; set; }

    public long? MagParam7 { get; set; }

    public long? MagParam8 { get; set; }

    public long? MagParam9 { get; set; }

    public long? MagParam10 { get; set; }

    public long? MagParam11 { get; set; }

    public long? MagParam12 { get; set; }

    public long? Serial64 { get; set; }
}
