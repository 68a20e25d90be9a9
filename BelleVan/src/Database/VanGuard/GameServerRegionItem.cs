/*
 * Per world-and-region rule for one item: a disabled flag, a cooldown in milliseconds and
 * zone-specific disables, the last two nullable.
 */
namespace Database.VanGuard;

public partial class GameServerRegionItem
{
    public int Id { get; set; }

    public short WorldId { get; set; }

    public short RegionId { get; set; }

    public int ItemId { get; set; }

    public bool IsDisabled { get; set; }

    public int CoolDownMilliSec { get; set; }

    public bool IsDisabledAtSafeZone { get; set; }

    public bool? IsDisabledOutSideTown { get; set; }

    public bool? IsDisabledAtJobMode { get; set; }
}
