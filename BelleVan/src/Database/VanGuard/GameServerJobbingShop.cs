/*
 * Shop row: an Id and the shop's RefObjId.
 */
namespace Database.VanGuard
{
    public class GameServerJobbingShop
    {
        public GameServerJobbingShop()
        {

        }

        public int Id { get; set; }

        public int RefObjId { get; set; }
    }
}
