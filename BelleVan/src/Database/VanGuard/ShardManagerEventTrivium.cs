/*
 * Stores one question string together with its answer string.
 */
namespace Database.VanGuard;

public partial class ShardManagerEventTrivium
{
    public int Id { get; set; }

    public string Question { get; set; } = null!;

    public string Answer { get; set; } = null!;
}
