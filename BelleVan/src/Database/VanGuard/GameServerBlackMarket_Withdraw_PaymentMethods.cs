/*
 * Lookup row that holds one payment method name under an integer Id.
 */
namespace Database.VanGuard
{
    public class GameServerBlackMarket_Withdraw_PaymentMethods
    {
        public GameServerBlackMarket_Withdraw_PaymentMethods()
        {

        }

        public int Id { get; set; }
        public string PaymentMethod { get; set; } = null;
    }
}
