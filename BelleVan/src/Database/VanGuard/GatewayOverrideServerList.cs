/*
 * Per-shard display override with a shard name, a status-visibility flag and a FakeCount integer.
 */
namespace Database.VanGuard;

public partial class GatewayOverrideServerList
{
    public int Id { get; set; }

    public int ShardId { get; set; }

    public string? ShardName { get; set; } = null!;

    public bool ShowStatus { get; set; }

    public int FakeCount { get; set; }
}
