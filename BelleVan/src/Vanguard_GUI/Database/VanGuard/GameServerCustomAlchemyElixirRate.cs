/*
 * Entity with an empty parameterless constructor and a single integer ID.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class GameServerCustomAlchemyElixirRate
    {
        public GameServerCustomAlchemyElixirRate()
        {

        }

        public int ID { get; set; }
    }
}
