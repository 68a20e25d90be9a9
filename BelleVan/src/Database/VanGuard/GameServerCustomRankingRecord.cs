/*
 * One entry in a custom ranking, tied to it by CustomRankingId and by the CustomRanking object,
 * which starts as null.
 */
namespace Database.VanGuard
{
    public class GameServerCustomRankingRecord
    {
        public GameServerCustomRankingRecord()
        {

        }

        public int Id { get; set; }

        public string CharName { get; set; } = null;

        public int Level { get; set; }

        /// <summary>
        /// Gender and Race are bools, so each can hold only two values.
        /// </summary>
        public bool Gender { get; set; }

        public bool Race { get; set; }

        public int Mastery1 { get; set; }

        public int Mastery2 { get; set; }

        public int Points { get; set; }

        public int CustomRankingId { get; set; }


        public virtual GameServerCustomRanking CustomRanking { get; set; } = null;
    }
}
