/*
 * Links an int RefItemGroupId and an int RefItemId with a float SelectRatio, plus an int
 * RefMagicGroupId and an optional CodeName128.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropItemGroup
{
    public byte Service { get; set; }

    public int RefItemGroupId { get; set; }

    public int RefItemId { get; set; }

    public float SelectRatio { get; set; }

    public int RefMagicGroupId { get; set; }

    public string? CodeName128 { get; set; }

    /// <summary>
    /// The null! initializer only silences nullable warnings, so RefItem is null until it is
    /// assigned.
    /// </summary>
    public virtual RefObjCommon RefItem { get; set; } = null!;
}
