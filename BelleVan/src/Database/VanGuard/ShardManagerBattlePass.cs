/*
 * One entry with a points value and free and VIP reward item ids, each paired with a short
 * quantity.
 */
namespace Database.VanGuard;

public partial class ShardManagerBattlePass
{
    public int Id { get; set; }

    public int ItemIdFree { get; set; }

    public short ItemFreeQuantity { get; set; }

    public int ItemIdVip { get; set; }

    public short ItemVipQuantity { get; set; }

    public int Points { get; set; }
}
