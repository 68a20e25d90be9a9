/*
 * Mutable record of a shard id, user id, IP, country code and login time, plus a LoginMonthDay
 * integer.
 */
using System;

namespace Database.SILKROAD_R_SHARD;

public partial class ActiveUser
{
    public int ShardId { get; set; }

    public int UserJid { get; set; }

    public string? Ip { get; set; } = null!;

    public string CountryCode { get; set; } = null!;

    public int LoginMonthDay { get; set; }

    public DateTime LoginTime { get; set; }
}
