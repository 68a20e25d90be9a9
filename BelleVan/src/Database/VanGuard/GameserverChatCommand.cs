/*
 * Chat command row: the Command text, a Descr, an Example and the Procedure name tied to it.
 */
namespace Database.VanGuard
{
    public class GameserverChatCommand
    {
        public GameserverChatCommand()
        {

        }

        public int Id { get; set; }

        public string Command { get; set; }

        public string Descr { get; set; }

        public string Example { get; set; }

        public string Procedure { get; set; }
    }
}
