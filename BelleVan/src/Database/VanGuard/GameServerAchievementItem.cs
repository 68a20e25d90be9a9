/*
 * Row for an achievement item with a reward count and a point cap. Its records collection starts
 * as an empty List, not null.
 */
using System.Collections.Generic;

namespace Database.VanGuard
{
    public class GameServerAchievementItem
    {
        public GameServerAchievementItem()
        {

        }

        public int Id { get; set; }
        public int ItemId { get; set; }
        public string Name { get; set; } = null;
        public int RewardCount { get; set; }
        public int MaxPoints { get; set; }
        public virtual ICollection<GameServerAchievementItemsRecord> GameServerAchievementItemsRecords { get; set; } = new List<GameServerAchievementItemsRecord>();
    }
}
