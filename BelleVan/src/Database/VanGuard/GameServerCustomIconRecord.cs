/*
 * Links a character, by CharId, to an icon by IconId.
 */
namespace Database.VanGuard
{
    public class GameServerCustomIconRecord
    {
        public GameServerCustomIconRecord()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public int IconId { get; set; }
    }
}
