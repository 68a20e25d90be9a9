/*
 * Pairs a byte OptLevel with a float Prob and an int ReqOnlineTime.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefDropOptLvlSel
{
    public byte OptLevel { get; set; }

    public float Prob { get; set; }

    public int ReqOnlineTime { get; set; }
}
