/*
 * Stores a TitleName for a CharId, with an IsActive flag.
 */
namespace Database.VanGuard
{
    public class GameServerCustomTitleStorage
    {
        public GameServerCustomTitleStorage()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public string TitleName { get; set; }

        public bool IsActive { get; set; }
    }
}
