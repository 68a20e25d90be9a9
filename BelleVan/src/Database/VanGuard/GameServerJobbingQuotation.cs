/*
 * Profit figures between two shops: FromShopId and ToShopId, each with a matching shop object that
 * starts as null, plus Profit, PartyProfit and HunterProfit.
 */
namespace Database.VanGuard
{
    public class GameServerJobbingQuotation
    {
        public GameServerJobbingQuotation()
        {

        }

        public int Id { get; set; }

        public int FromShopId { get; set; }

        public int ToShopId { get; set; }

        public int Profit { get; set; }

        public int PartyProfit { get; set; }

        public int HunterProfit { get; set; }

        public virtual GameServerJobbingShop FromShop { get; set; } = null;

        public virtual GameServerJobbingShop ToShop { get; set; } = null;
    }
}
