/*
 * Keeps ten float ProbGroup values for one int MonLevel. They are plain settable properties, so
 * nothing here limits their range or checks what they add up to.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelCosequip
{
    public int MonLevel { get; set; }

    public float ProbGroup1 { get; set; }

    public float ProbGroup2 { get; set; }

    public float ProbGroup3 { get; set; }

    public float ProbGroup4 { get; set; }

    public float ProbGroup5 { get; set; }

    public float ProbGroup6 { get; set; }

    public float ProbGroup7 { get; set; }

    public float ProbGroup8 { get; set; }

    public float ProbGroup9 { get; set; }

    public float ProbGroup10 { get; set; }
}
