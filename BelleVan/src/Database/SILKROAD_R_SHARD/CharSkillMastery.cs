/*
 * The level of one mastery, a byte, for the character given by CharId.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class CharSkillMastery
{
    public int CharId { get; set; }

    public int MasteryId { get; set; }

    public byte Level { get; set; }
}
