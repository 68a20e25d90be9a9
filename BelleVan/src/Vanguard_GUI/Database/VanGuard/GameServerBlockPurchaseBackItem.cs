/*
 * Entity with an empty parameterless constructor and a single integer ID.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class GameServerBlockPurchaseBackItem
    {
        public GameServerBlockPurchaseBackItem()
        {

        }

        public int ID { get; set; }
    }
}
