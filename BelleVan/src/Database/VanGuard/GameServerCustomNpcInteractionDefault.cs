/*
 * Pairs an NpcRefObjId with an InteractionId, one pair per row.
 */
namespace Database.VanGuard
{
    public class GameServerCustomNpcInteractionDefault
    {
        public GameServerCustomNpcInteractionDefault()
        {

        }

        public int Id { get; set; }

        public int NpcRefObjId { get; set; }

        public int InteractionId { get; set; }
    }
}
