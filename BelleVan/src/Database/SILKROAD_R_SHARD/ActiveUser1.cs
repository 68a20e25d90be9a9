/*
 * Same fields as ActiveUser without LoginMonthDay; CountryCode stays null until a caller assigns
 * it.
 */
using System;

namespace Database.SILKROAD_R_SHARD;

public partial class ActiveUser1
{
    public int ShardId { get; set; }

    public int UserJid { get; set; }

    public string? Ip { get; set; } = null!;

    public string CountryCode { get; set; } = null!;

    public DateTime LoginTime { get; set; }
}
