/*
 * Entity pairing an integer Id with a Code string.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefSkillMastery
{
    public int Id { get; set; }

    public string Code { get; set; } = null!;
}
