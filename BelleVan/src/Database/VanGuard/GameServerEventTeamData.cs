/*
 * Per-team settings keyed by TeamId: a SuitCharacterVisualId, a short WorldId, a HideName flag and
 * a Name text.
 */
namespace Database.VanGuard
{
    public class GameServerEventTeamData
    {
        public GameServerEventTeamData()
        {

        }

        public int Id { get; set; }

        public int TeamId { get; set; }

        public int SuitCharacterVisualId { get; set; }

        public short WorldId { get; set; }

        public bool HideName { get; set; }

        public string Name { get; set; }
    }
}
