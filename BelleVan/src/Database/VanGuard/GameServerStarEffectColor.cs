/*
 * Maps an optional code-name key to a required colour string.
 */
namespace Database.VanGuard;

public partial class GameServerStarEffectColor
{
    public int Id { get; set; }

    public string? CodeNameKey { get; set; }

    public string Color { get; set; } = null!;
}
