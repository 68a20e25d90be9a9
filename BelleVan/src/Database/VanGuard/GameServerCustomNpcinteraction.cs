/*
 * Row for one NpcRefObjId and InteractionId pair, with an InteractionName and a ProcedureExec
 * string stored as text.
 */
namespace Database.VanGuard
{
    public class GameServerCustomNpcinteraction
    {
        public GameServerCustomNpcinteraction()
        {

        }

        public int Id { get; set; }

        public int NpcRefObjId { get; set; }

        public int InteractionId { get; set; }

        public string InteractionName { get; set; }

        public string ProcedureExec { get; set; }
    }
}
