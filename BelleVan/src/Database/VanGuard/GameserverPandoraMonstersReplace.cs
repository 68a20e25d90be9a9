/*
 * Pairs a Level with a RefObjId, one pair per row.
 */
namespace Database.VanGuard
{
    public class GameserverPandoraMonstersReplace
    {
        public GameserverPandoraMonstersReplace()
        {

        }

        public int Id { get; set; }

        public int Level { get; set; }

        public int RefObjId { get; set; }
    }
}
