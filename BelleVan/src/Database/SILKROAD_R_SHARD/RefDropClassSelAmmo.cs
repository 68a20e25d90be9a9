/*
 * Holds six float ProbGroup values for one int MonLevel, with no checks on range or sum.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelAmmo
{
    public int MonLevel { get; set; }

    public float ProbGroup1 { get; set; }

    public float ProbGroup2 { get; set; }

    public float ProbGroup3 { get; set; }

    public float ProbGroup4 { get; set; }

    public float ProbGroup5 { get; set; }

    public float ProbGroup6 { get; set; }
}
