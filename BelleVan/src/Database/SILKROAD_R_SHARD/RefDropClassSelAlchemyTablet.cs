/*
 * Stores twelve float ProbGroup values beside an int MonLevel. The properties are plain get/set
 * with no range or sum check, so any float value is kept as given.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropClassSelAlchemyTablet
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

    public float ProbGroup11 { get; set; }

    public float ProbGroup12 { get; set; }
}
