/*
 * Withdrawal entry with a character id, balance, payment method and data, a status byte, an
 * optional comment and an optional date.
 */
using System;

namespace Database.VanGuard;

public partial class GameServerBlackMarketWithdraw
{
    public int ID { get; set; }

    public int CharID { get; set; }

    public int Balance { get; set; }

    public string PaymentMethod { get; set; } = null!;

    public string PaymentData { get; set; } = null!;

    public byte Status { get; set; }

    public string? Comment { get; set; }

    public DateTime? Date { get; set; }
}
