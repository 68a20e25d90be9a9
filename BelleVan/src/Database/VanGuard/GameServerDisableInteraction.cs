/*
 * Each row holds one NpcId and InteractionId pair.
 */
namespace Database.VanGuard
{
    public class GameServerDisableInteraction
    {
        public GameServerDisableInteraction()
        {

        }

        public int Id { get; set; }

        public int NpcId { get; set; }

        public int InteractionId { get; set; }
    }
}
