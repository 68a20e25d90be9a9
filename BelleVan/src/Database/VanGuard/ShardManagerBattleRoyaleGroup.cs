/*
 * Named group that owns its phases; the phase collection starts as an empty List and so is not
 * null by default.
 */
using System.Collections.Generic;

namespace Database.VanGuard;

public partial class ShardManagerBattleRoyaleGroup
{
    public int Id { get; set; }

    public string? Name { get; set; } = null!;

    public virtual ICollection<ShardManagerBattleRoyalePhase> ShardManagerBattleRoyalePhases { get; set; } = new List<ShardManagerBattleRoyalePhase>();
}
