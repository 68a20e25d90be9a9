/*
 * Same shape as GameServerRegionItem but keyed by SkillId, and here all three zone-specific
 * disable flags are nullable.
 */
namespace Database.VanGuard;

public partial class GameServerRegionSkill
{
    public int Id { get; set; }

    public short WorldId { get; set; }

    public short RegionId { get; set; }

    public int SkillId { get; set; }

    public bool IsDisabled { get; set; }

    public int CoolDownMilliSec { get; set; }

    public bool? IsDisabledAtSafeZone { get; set; }

    public bool? IsDisabledOutSideTown { get; set; }

    public bool? IsDisabledAtJobMode { get; set; }
}
