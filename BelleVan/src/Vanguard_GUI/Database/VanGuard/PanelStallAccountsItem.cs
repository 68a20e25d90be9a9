/*
 * Item listed under a stall account: StallAccountRefID, the item RefObjID, a short Quantity and a
 * long Price.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class PanelStallAccountsItem
    {
        public PanelStallAccountsItem()
        {

        }

        public int ID { get; set; }
        public int StallAccountRefID { get; set; }
        public int RefObjID { get; set; }
        public short Quantity { get; set; }
        public long Price { get; set; }
    }


}
