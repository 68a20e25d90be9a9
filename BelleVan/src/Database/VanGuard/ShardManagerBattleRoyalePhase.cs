/*
 * One timed phase of a group, given by three X/Y endpoints and a duration in seconds, with a
 * render collection that starts empty.
 */
using System.Collections.Generic;

namespace Database.VanGuard;

public partial class ShardManagerBattleRoyalePhase
{
    public int Id { get; set; }

    public int Endpoint1X { get; set; }

    public int Endpoint1Y { get; set; }

    public int Endpoint2X { get; set; }

    public int Endpoint2Y { get; set; }

    public int EndPoint3X { get; set; }

    public int EndPoint3Y { get; set; }

    public int PhaseTimeSeconds { get; set; }

    /// <summary>
    /// GroupId is the key behind the Group reference below, so the two must point at the same
    /// group.
    /// </summary>
    public int GroupId { get; set; }

    public virtual ShardManagerBattleRoyaleGroup Group { get; set; } = null!;

    public virtual ICollection<ShardManagerBattleRoyalePhaseRender> ShardManagerBattleRoyalePhaseRenders { get; set; } = new List<ShardManagerBattleRoyalePhaseRender>();
}
