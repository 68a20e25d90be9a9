/*
 * Stores four int Param values, each with a nullable description string, alongside Country, a byte
 * AcceptOrReject and FourCc.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefConditionToSellPackageItem
{
    public byte Service { get; set; }

    public int Country { get; set; }

    public string? RefPackageItemCodeName { get; set; }

    public byte AcceptOrReject { get; set; }

    public int FourCc { get; set; }

    public int Param1 { get; set; }

    public int Param2 { get; set; }

    public int Param3 { get; set; }

    public int Param4 { get; set; }

    public string? Param1Desc128 { get; set; }

    public string? Param2Desc128 { get; set; }

    public string? Param3Desc128 { get; set; }

    public string? Param4Desc128 { get; set; }

    /// <summary>
    /// The null! initializer only quiets nullable warnings, so this property holds null until it is
    /// assigned.
    /// </summary>
    public virtual RefShopObject CountryNavigation { get; set; } = null!;
}
