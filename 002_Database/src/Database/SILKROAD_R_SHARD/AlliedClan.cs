using System;
using System.Collections.Generic;

namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// A union of guilds; its guilds point at it through Guild.Alliance.
/// </summary>
public partial class AlliedClan
{
    public int Id { get; set; }

    public DateTime FoundationDate { get; set; }

    public virtual ICollection<Guild> Guilds { get; set; } = new List<Guild>();
}
