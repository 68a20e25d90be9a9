/*
 * Ranking row with no Id property: byte Rank and JobLevel, a NickName and an int Contribution.
 */
namespace Database.VanGuard
{
    public class GameServerRefRankingHunterContribution
    {
        public GameServerRefRankingHunterContribution()
        {

        }

        public byte Rank { get; set; }

        public string NickName { get; set; } = null;

        public byte JobLevel { get; set; }

        public int Contribution { get; set; }
    }
}
