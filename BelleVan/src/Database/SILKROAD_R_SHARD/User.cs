namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// Links an account (UserJid, the account database's TB_User.JID) to each of its characters.
/// </summary>
public partial class User
{
    public int UserJid { get; set; }

    public int CharId { get; set; }
}
