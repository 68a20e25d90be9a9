/*
 * Row that links an icon Id to its Path string.
 */
namespace Database.VanGuard
{
    public class GameServerCustomIconDatum
    {
        public GameServerCustomIconDatum()
        {

        }

        public int Id { get; set; }

        public string Path { get; set; }
    }
}
