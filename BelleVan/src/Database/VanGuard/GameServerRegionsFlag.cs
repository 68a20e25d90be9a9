/*
 * Maps an integer id to a required flag name string.
 */
namespace Database.VanGuard;

public partial class GameServerRegionsFlag
{
    public int Id { get; set; }

    public string FlagName { get; set; } = null!;
}
