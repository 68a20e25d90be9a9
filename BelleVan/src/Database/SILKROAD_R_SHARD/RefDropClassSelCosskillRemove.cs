/*
 * Pairs an int MonLevel with a single float ProbGroup1, unchecked.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelCosskillRemove
{
    public int MonLevel { get; set; }

    public float ProbGroup1 { get; set; }
}
