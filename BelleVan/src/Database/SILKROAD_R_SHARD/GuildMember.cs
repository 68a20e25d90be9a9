using System;

namespace Database.SILKROAD_R_SHARD;

public partial class GuildMember
{
    public int GuildId { get; set; }

    public int CharId { get; set; }

    public string CharName { get; set; } = null!;

    /// <summary>
    /// 0 is the guild master, 1 an officer, anything else a member.
    /// </summary>
    public byte MemberClass { get; set; }

    public byte CharLevel { get; set; }

    public int GpDonation { get; set; }

    public DateTime JoinDate { get; set; }

    public int? RefObjId { get; set; }
}
