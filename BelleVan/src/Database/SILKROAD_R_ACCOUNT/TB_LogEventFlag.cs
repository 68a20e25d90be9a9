namespace Database.SILKROAD_R_ACCOUNT;

/// <summary>
/// One enabled log event flag; the admin panel replaces the whole list when it saves.
/// </summary>
public partial class TB_LogEventFlag
{
    public int Flag { get; set; }
}
