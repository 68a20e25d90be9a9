/*
 * Stores twenty float ProbGroup values against one int MonLevel, as settable properties with no
 * checks. Any float can be stored, including a negative value or NaN.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelAlchemyAttrstone
{
    public int MonLevel { get; set; }

    /// <summary>
    /// The groups run from ProbGroup1 to ProbGroup20 by name only. This class neither reads them as
    /// a list nor checks their sum.
    /// </summary>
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

    public float ProbGroup11 { get; set; }

    public float ProbGroup12 { get; set; }

    public float ProbGroup13 { get; set; }

    public float ProbGroup14 { get; set; }

    public float ProbGroup15 { get; set; }

    public float ProbGroup16 { get; set; }

    public float ProbGroup17 { get; set; }

    public float ProbGroup18 { get; set; }

    public float ProbGroup19 { get; set; }

    public float ProbGroup20 { get; set; }
}
