/*
 * Entity whose only mapped property is the integer Id.
 */
namespace Database.VanGuard;

public partial class ShardManagerCommand
{
    public int Id { get; set; }
}
