/*
 * Per-character point totals for each activity, plus DailyTokens and WantedKills counts.
 */
namespace Database.VanGuard
{
    public class GameserverAnalyzerDatum
    {
        public GameserverAnalyzerDatum()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public int JobbingPoints { get; set; }

        public int JobbingKillsPoints { get; set; }

        public int AlchemyPoints { get; set; }

        public int BattleArenaPoints { get; set; }

        public int Ctfpoints { get; set; }

        public int SurvivalPoints { get; set; }

        public int FortressPoints { get; set; }

        public int QuestPoints { get; set; }

        /// <summary>
        /// TotalPoints is a stored value of its own; nothing in this class adds the other point
        /// fields into it.
        /// </summary>
        public int TotalPoints { get; set; }

        public int DailyTokens { get; set; }

        public int WantedKills { get; set; }
    }
}
