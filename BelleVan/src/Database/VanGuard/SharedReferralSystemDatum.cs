/*
 * Referral link from a Jid and character name to a referring character, with a model id, seconds
 * played and a graduated flag.
 */
namespace Database.VanGuard;

public partial class SharedReferralSystemDatum
{
    public int Id { get; set; }

    public int Jid { get; set; }

    public string? ReferralCharName { get; set; } = null!;

    public string? CharName { get; set; } = null!;

    public int ModelId { get; set; }

    public int TotalSecondsPlayed { get; set; }

    public bool Graduated { get; set; }
}
