/*
 * Pairs a byte Race with an int MasteryId; the class holds no logic.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefCharDefaultSkillMastery
{
    public byte Race { get; set; }

    public int MasteryId { get; set; }
}
