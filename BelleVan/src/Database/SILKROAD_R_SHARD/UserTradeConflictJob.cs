/*
 * Entity linking an account's UserJid to a JobType byte.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class UserTradeConflictJob
{
    public int UserJid { get; set; }

    public byte JobType { get; set; }
}
