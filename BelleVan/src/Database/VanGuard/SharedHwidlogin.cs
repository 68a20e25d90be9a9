/*
 * Logs a hardware-id string against a Jid with a date.
 */
using System;

namespace Database.VanGuard;

public partial class SharedHwidlogin
{
    public int Id { get; set; }

    public int Jid { get; set; }

    public string? Hwid { get; set; } = null!;

    public DateTime Date { get; set; }
}
