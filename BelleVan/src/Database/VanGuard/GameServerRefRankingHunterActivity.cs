/*
 * Ranking row with no Id property: a byte Rank (0–255), NickName, JobLevel, a nullable JobExp and
 * a short Country.
 */
namespace Database.VanGuard
{
    public class GameServerRefRankingHunterActivity
    {
        public GameServerRefRankingHunterActivity()
        {

        }

        public byte Rank { get; set; }

        public string NickName { get; set; }

        public byte JobLevel { get; set; }

        public long? JobExp { get; set; }

        public short Country { get; set; }
    }
}
