/*
 * Market price of one goods object when exported from one region to another.
 */
namespace Database.VanGuard;

public partial class _GameServerJobbingExportDetails
{
    public int ID { get; set; }

    public int From_Region { get; set; }

    public int To_Region { get; set; }

    public int GoodsRefObjId { get; set; }

    public int MarketPrice { get; set; }
}
