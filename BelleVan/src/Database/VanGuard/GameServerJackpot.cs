/*
 * Holds an integer Silk amount for a CharId.
 */
namespace Database.VanGuard
{
    public class GameServerJackpot
    {
        public GameServerJackpot()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public int Silk { get; set; }
    }
}
