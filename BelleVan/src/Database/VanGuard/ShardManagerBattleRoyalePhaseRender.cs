namespace Database.VanGuard;

public partial class ShardManagerBattleRoyalePhaseRender
{
    public int Id { get; set; }

    /// <summary>
    /// Foreign key for Phase; must match an existing ShardManagerBattleRoyalePhase Id.
    /// </summary>
    public int PhaseId { get; set; }

    public string? Key { get; set; }

    public string? Path { get; set; }

    public int Count { get; set; }

    public int Region { get; set; }

    public float X { get; set; }

    public float Z { get; set; }

    public float Width { get; set; }

    public float Height { get; set; }

    public virtual ShardManagerBattleRoyalePhase Phase { get; set; } = null!;
}
