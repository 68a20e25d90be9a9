/*
 * Raw crest bytes keyed by AllianceId, with a reference to the owning AlliedClan.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class AllianceCrest
{
    public int AllianceId { get; set; }

    public byte[] CrestBinary { get; set; } = null!;

    public virtual AlliedClan Alliance { get; set; } = null!;
}
