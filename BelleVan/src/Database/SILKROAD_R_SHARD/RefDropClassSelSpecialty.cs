/*
 * Holds five float ProbGroup values for an int MonLevel, with no range or sum rule.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelSpecialty
{
    public int MonLevel { get; set; }

    public float ProbGroup1 { get; set; }

    public float ProbGroup2 { get; set; }

    public float ProbGroup3 { get; set; }

    public float ProbGroup4 { get; set; }

    public float ProbGroup5 { get; set; }
}
