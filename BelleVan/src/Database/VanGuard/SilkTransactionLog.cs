/*
 * Log row for one silk balance change, with the old and new amounts, the change, and an optional
 * date, performer and reason.
 */
using System;

namespace Database.VanGuard;

public partial class SilkTransactionLog
{
    public int LogId { get; set; }

    public int Jid { get; set; }

    public int PortalJid { get; set; }

    public int OldSilkAmount { get; set; }

    public int NewSilkAmount { get; set; }

    public int SilkChange { get; set; }

    public DateTime? ChangeDate { get; set; }

    public string? PerformedBy { get; set; }

    public string? ChangeReason { get; set; } = null!;
}
