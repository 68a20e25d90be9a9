/*
 * Maps a short Region number to a double Rate.
 */
namespace Database.VanGuard
{
    public class GameServerCustomExp
    {
        public GameServerCustomExp()
        {

        }

        public int Id { get; set; }

        public short Region { get; set; }

        public double Rate { get; set; }
    }
}
