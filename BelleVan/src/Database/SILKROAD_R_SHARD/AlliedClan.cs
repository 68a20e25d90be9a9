namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// A union of guilds; its guilds point at it through Guild.Alliance.
/// </summary>
public partial class AlliedClan
{
    public int Id { get; set; }
}
