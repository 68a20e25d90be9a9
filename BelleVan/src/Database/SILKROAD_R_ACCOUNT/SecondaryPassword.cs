/*
 * A second password with its failed-try count (a byte, 0 to 255) and a nullable block start time.
 */
using System;

namespace Database.SILKROAD_R_ACCOUNT;

public partial class SecondaryPassword
{
    public int UserJid { get; set; }

    public string SecondPassword { get; set; } = null!;

    public DateTime? BlockedStartTime { get; set; }

    public byte ErrorCount { get; set; }
}
