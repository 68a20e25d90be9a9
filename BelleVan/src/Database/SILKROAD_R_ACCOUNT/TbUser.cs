using System;

namespace Database.SILKROAD_R_ACCOUNT;

public partial class TbUser
{
    public int Jid { get; set; }

    /// <summary>
    /// The account's JID in the portal database, which the billing login answers with.
    /// </summary>
    public int PortalJid { get; set; }

    public string StrUserId { get; set; } = null!;

    /// <summary>
    /// MD5 hash of the password as lower-case hex.
    /// </summary>
    public string Password { get; set; } = null!;

    public string Email { get; set; }

    /// <summary>
    /// An account with SecPrimary and SecContent both 1 is an admin on the web site.
    /// </summary>
    public byte SecPrimary { get; set; }

    public byte SecContent { get; set; }

    public DateTime? RegDate { get; set; }

    public string UserIp { get; set; }

    /// <summary>
    /// LastLoginTime and UsersNo are read only by the admin panel's account list and delete.
    /// </summary>
    public DateTime? LastLoginTime { get; set; }

    public int UsersNo { get; set; }
}
