namespace Database.VanGuard;

public partial class GameServerMacroUseLimitation
{
    public int Id { get; set; }

    public int CharId { get; set; }

    /// <summary>
    /// Seconds of macro use counted today; the table is truncated by MacroLimitReset.
    /// </summary>
    public int TotalSeconds { get; set; }
}
