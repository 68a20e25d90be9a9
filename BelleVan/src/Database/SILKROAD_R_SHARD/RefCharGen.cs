/*
 * Pairs an int Service value with an int RefObjId, with no validation or logic.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefCharGen
{
    public int Service { get; set; }

    public int RefObjId { get; set; }
}
