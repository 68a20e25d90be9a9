/*
 * Holds thirty-six float ProbGroup values for one int MonLevel, the most of any of these
 * drop-selection classes. Each is a separate settable property with no validation, so any float,
 * including negative values or NaN, is accepted.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelEquip
{
    public int MonLevel { get; set; }

    /// <summary>
    /// The groups are named ProbGroup1 through ProbGroup36 and offer no indexer or list. Code that
    /// walks them in order has to name each property. Nothing here requires them to lie between 0
    /// and 1 or to add up to any total.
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

    public float ProbGroup21 { get; set; }

    public float ProbGroup22 { get; set; }

    public float ProbGroup23 { get; set; }

    public float ProbGroup24 { get; set; }

    public float ProbGroup25 { get; set; }

    public float ProbGroup26 { get; set; }

    public float ProbGroup27 { get; set; }

    public float ProbGroup28 { get; set; }

    public float ProbGroup29 { get; set; }

    public float ProbGroup30 { get; set; }

    public float ProbGroup31 { get; set; }

    public float ProbGroup32 { get; set; }

    public float ProbGroup33 { get; set; }

    public float ProbGroup34 { get; set; }

    public float ProbGroup35 { get; set; }

    /// <summary>
    /// ProbGroup36 is the last group. A reader that expects more groups finds no further property.
    /// </summary>
    public float ProbGroup36 { get; set; }
}
