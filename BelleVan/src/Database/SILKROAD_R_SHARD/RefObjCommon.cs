/*
 * Entity for one shared reference object row: its code and display names, type, country, level
 * requirements, icon file and Link.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefObjCommon
{
    public int Service { get; set; }

    public int Id { get; set; }

    public string CodeName128 { get; set; } = null!;

    public string ObjName128 { get; set; } = null!;

    public string NameStrId128 { get; set; } = null!;

    /// <summary>
    /// TypeId1 to TypeId4 together make the object type that RefFmnTidGroupMap matches field for
    /// field.
    /// </summary>
    public byte TypeId1 { get; set; }

    public byte TypeId2 { get; set; }

    public byte TypeId3 { get; set; }

    public byte TypeId4 { get; set; }

    public byte Country { get; set; }

    public byte ReqLevel1 { get; set; }

    public int ReqLevelType2 { get; set; }

    public byte ReqLevel2 { get; set; }

    public string AssocFileIcon128 { get; set; } = null!;

    /// <summary>
    /// Id of the RefObjItem row that holds the item's stats.
    /// </summary>
    public int Link { get; set; }
}
