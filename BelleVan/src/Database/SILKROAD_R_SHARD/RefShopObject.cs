namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// Navigation target of RefConditionToSellPackageItem.CountryNavigation; no code reads it yet.
/// </summary>
public partial class RefShopObject
{
}
