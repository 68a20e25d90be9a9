/*
 * Per-character point tally for one achievement. It holds both the AchievementId number and the
 * Achievement object, which starts as null.
 */
namespace Database.VanGuard
{
    public class GameServerAchievementItemsRecord
    {
        public GameServerAchievementItemsRecord()
        {

        }

        public int Id { get; set; }
        public int CharId { get; set; }
        public int Points { get; set; }
        public int AchievementId { get; set; }

        public virtual GameServerAchievementItem Achievement { get; set; } = null;
    }
}
