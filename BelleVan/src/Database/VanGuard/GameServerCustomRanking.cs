/*
 * Named ranking with a MaxRecords cap. Its records collection starts as an empty List, and nothing
 * in this class trims it to MaxRecords.
 */
using System.Collections.Generic;

namespace Database.VanGuard
{
    public class GameServerCustomRanking
    {
        public GameServerCustomRanking()
        {

        }

        public int Id { get; set; }
        public string Name { get; set; } = null;
        public int MaxRecords { get; set; }
        public virtual ICollection<GameServerCustomRankingRecord> GameServerCustomRankingRecords { get; set; } = new List<GameServerCustomRankingRecord>();
    }
}
