/*
 * Holds an optional key string, optionally tied to a character id.
 */
namespace Database.VanGuard;

public partial class GameServerWebAppsKey
{
    public int Id { get; set; }

    public int? CharId { get; set; }

    public string? Key { get; set; }
}
