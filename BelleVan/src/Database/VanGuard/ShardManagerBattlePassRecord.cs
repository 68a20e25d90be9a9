/*
 * Per-character points and premium flag, with the claimed items kept as one optional string.
 */
namespace Database.VanGuard;

public partial class ShardManagerBattlePassRecord
{
    public int Id { get; set; }

    public int CharId { get; set; }

    public bool IsPremium { get; set; }

    public string? ClaimedItems { get; set; }

    public int Points { get; set; }
}
