/*
 * Entity with an empty parameterless constructor and a single integer ID.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class GameServerChatAutomaticBanWord
    {
        public GameServerChatAutomaticBanWord()
        {

        }

        public int ID { get; set; }
    }
}
