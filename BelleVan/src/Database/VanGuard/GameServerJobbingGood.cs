/*
 * Links an item RefObjId to a shop through ShopId and the Shop object, which starts as null.
 */
namespace Database.VanGuard
{
    public class GameServerJobbingGood
    {
        public GameServerJobbingGood()
        {

        }

        public int Id { get; set; }

        public int RefObjId { get; set; }

        public int ShopId { get; set; }

        public virtual GameServerJobbingShop Shop { get; set; } = null;
    }
}
