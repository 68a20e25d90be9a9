/*
 * Pairs a character id with one blocked name stored as text.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class BlockedPartyInviter
{
    public int CharId { get; set; }

    public string BlockedName { get; set; } = null!;
}
