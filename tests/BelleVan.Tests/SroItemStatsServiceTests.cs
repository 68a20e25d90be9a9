/*
 * Feeds hand-built shard entities to the static SroItemStatsService methods and checks the item
 * info, white stats and blue stats strings they return. The sword's RefObjCommon and RefObjItem
 * are shared, while Sword() builds a new Item on each call so no test sees another's changes.
 */
using BelleVan.Webserver.Services;
using Database.SILKROAD_R_SHARD;
using Xunit;

namespace BelleVan.Tests;

/// <summary>
/// The item stats rules on entity objects built here, as the shard would load them.
/// </summary>
public class SroItemStatsServiceTests
{
    // A degree 11 sword of the Nova seal, +3, attack rolled at 100% and durability at 32%.
    private static readonly RefObjCommon SwordCommon = new RefObjCommon
    {
        Id = 1, CodeName128 = "ITEM_CH_SWORD_11_A_RARE", TypeId1 = 3, TypeId2 = 1, TypeId3 = 6, TypeId4 = 2,
        Country = 0, ReqLevel1 = 96, ReqLevelType2 = 3, ReqLevel2 = 90, AssocFileIcon128 = "item\\sword.ddj"
    };

    private static readonly RefObjItem SwordItem = new RefObjItem
    {
        ItemClass = 33, ReqGender = 2, PattackMinL = 100, PattackMinU = 110, PattackMaxL = 120, PattackMaxU = 130,
        PattackInc = 5, DurL = 50, DurU = 60
    };

    /// <summary>
    /// Variance packs one roll per 5-bit group: 31 in the group at bit 20 (31 × 32^4) and 10 in the
    /// lowest group. As shares of 31, these give the 100% and 32% named above. Each MagParam holds
    /// its value above bit 32 and its id in the low bits.
    /// </summary>
    private static Item Sword() => new Item
    {
        Id64 = 10, RefItemId = 1, OptLevel = 3, Variance = 31L * 32 * 32 * 32 * 32 + 10, Data = 50,
        MagParam1 = (3L << 32) | 245,   // MATTR_REPAIR, sort key 9
        MagParam2 = (10L << 32) | 576,  // MATTR_HP, sort key 8
        MagParam3 = (5L << 32) | 569,   // MATTR_STR, sort key 0
        MagParam4 = (400L << 32) | 571, // MATTR_DUR at 400, sort key 6
        MagParam5 = 65
    };

    [Fact]
    public void EquipmentWithPlusAndSox()
    {
        var item = Sword();

        var info = SroItemStatsService.GetItemInfo(SwordCommon, SwordItem, item, 6);
        Assert.Equal("Sword", info.ItemType);
        Assert.Equal("11 degrees", info.Degree);
        Assert.Equal("Seal of Nova", info.SoxType);
        Assert.Equal("Chinese", info.Race);
        Assert.Equal("", info.Gender);
        Assert.Equal(96, info.ReqLevel);
        Assert.Equal("Fire Mastery 90", info.MasteryLevel);
        Assert.Null(info.TimeEnd);

        var white = SroItemStatsService.GetWhiteStats(SwordItem, item);
        // The expected range equals the upper attack bounds plus OptLevel 3 times PattackInc 5:
        // 110 + 15 = 125 and 130 + 15 = 145.
        Assert.Equal("Phy. atk. pwr. 125 ~ 145 (+100%)", white.PhyAttack);
        // With durability bounds of 50 to 60, a 32% roll gives 50 + 3.2, shown as 53.
        Assert.Equal("Durability 53/53 (+32%)", white.Durability);
        Assert.Null(white.MagAttack);

        var blue = SroItemStatsService.GetBlueStats(item);
        Assert.Equal(new[]
        {
            "Str 5 Increase",
            "Repair invalid (Maximum durability 400% increase)",
            "Durability 400% Increase",
            "HP 10 Increase",
            "Available Number of Repair (2 Time/times)"
        }, blue.Select(b => b.Desc));
        // The flags pair with the descriptions in order, so only the repair-invalid line and the
        // durability line are flagged negative.
        Assert.Equal(new[] { false, true, true, false, false }, blue.Select(b => b.IsNegative));
    }

    [Theory]
    [InlineData(90000 + 600, "1Day 1Hour")]
    [InlineData(-1, "Expired")]
    public void TimedItemShowsWhatIsLeft(int secondsLeft, string expected)
    {
        // A negative input picks a fixed Unix time that has already passed. Otherwise the end lies
        // secondsLeft ahead, so 90600 seconds (25 hours and 10 minutes) is expected to read 1Day
        // 1Hour, with the minutes dropped.
        long data = secondsLeft < 0 ? 1600000001 : DateTimeOffset.UtcNow.ToUnixTimeSeconds() + secondsLeft;
        var item = new Item { RefItemId = 1, Data = (int)data };

        Assert.Equal(expected, SroItemStatsService.GetItemInfo(SwordCommon, SwordItem, item, 0).TimeEnd);
    }

    [Theory]
    [InlineData(6, "ITEM_CH_SWORD_11_A_RARE", "Weapon", "Hand")]
    [InlineData(4, "ITEM_CH_SHIELD_11_A_RARE", "Shield", "Hand")]
    [InlineData(5, "ITEM_CH_EARRING_11_A_RARE", "Accessory", "Earring")]
    [InlineData(12, "ITEM_EU_NECKLACE_11_A_RARE", "Accessory", "Necklace")]
    public void EquipmentTypeAndSlotFollowTheThirdTypeId(byte typeId3, string codeName, string type, string slot)
    {
        var common = new RefObjCommon { CodeName128 = codeName, TypeId1 = 3, TypeId2 = 1, TypeId3 = typeId3, ReqLevel1 = 96 };

        // Every row keeps TypeId1 3 and TypeId2 1 and varies only TypeId3, so the expected type
        // and slot depend on that value alone.
        Assert.Equal((type, slot, 10), SroItemStatsService.GetItemTypeInfo(SwordItem, common));
    }

    [Theory]
    [InlineData(1, "Recovery pill/COS/Repair")]
    [InlineData(9, "Item")]
    public void NonEquipmentItem(byte typeId3, string expectedType)
    {
        // TypeId2 3 takes the non-equipment path. Country 3 is expected to read European, just as
        // Country 0 read Chinese for the sword.
        var common = new RefObjCommon { CodeName128 = "ITEM_ETC_HP_POTION_01", TypeId1 = 3, TypeId2 = 3, TypeId3 = typeId3, TypeId4 = 1, Country = 3 };
        var refItem = new RefObjItem();
        var item = new Item { Data = 50 };

        var info = SroItemStatsService.GetItemInfo(common, refItem, item, 0);
        Assert.Equal(expectedType, info.ItemType);
        Assert.Equal("Normal", info.SoxType);
        Assert.Equal("European", info.Race);
        Assert.Null(info.MasteryLevel);
        Assert.Null(info.TimeEnd);
        Assert.Null(SroItemStatsService.GetWhiteStats(refItem, item).PhyDefense);
        Assert.Empty(SroItemStatsService.GetBlueStats(item));
    }
}
