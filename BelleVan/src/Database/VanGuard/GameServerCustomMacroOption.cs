/*
 * Stores an integer Value for one OptionId of a character.
 */
namespace Database.VanGuard
{
    public class GameServerCustomMacroOption
    {
        public GameServerCustomMacroOption()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public int OptionId { get; set; }

        public int Value { get; set; }
    }
}
