/*
 * Keeps three float ProbGroup values for one int MonLevel, with no checks.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelScroll
{
    public int MonLevel { get; set; }

    public float ProbGroup1 { get; set; }

    public float ProbGroup2 { get; set; }

    public float ProbGroup3 { get; set; }
}
