/*
 * Entity exposing a single property, the integer Id.
 */
namespace Database.VanGuard;

public partial class ShardManagerBattleRoyaleInstantPosition
{
    public int Id { get; set; }
}
