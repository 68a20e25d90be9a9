namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// Maps an object type (TypeId1 to TypeId4, as in RefObjCommon) to its RefFmnTidGroup.
/// </summary>
public partial class RefFmnTidGroupMap
{
    public int TidGroupId { get; set; }

    public byte TypeId1 { get; set; }

    public byte TypeId2 { get; set; }

    public byte TypeId3 { get; set; }

    public byte TypeId4 { get; set; }
}
