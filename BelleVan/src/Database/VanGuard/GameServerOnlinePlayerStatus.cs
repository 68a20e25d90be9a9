namespace Database.VanGuard;

public partial class GameServerOnlinePlayerStatus
{
    public int Id { get; set; }

    public int CharId { get; set; }

    public string? CharName { get; set; }

    /// <summary>
    /// 1 while the character is online (PlayerOnlineStatus.Online).
    /// </summary>
    public int Status { get; set; }

    public bool UsingMacro { get; set; }
}
