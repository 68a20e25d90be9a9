/*
 * Maps an OldRefObjId to a NewRefObjId, one pair per row.
 */
namespace Database.VanGuard
{
    public class GameServerHideItemsData
    {
        public GameServerHideItemsData()
        {

        }

        public int Id { get; set; }

        public int OldRefObjId { get; set; }

        public int NewRefObjId { get; set; }
    }
}
