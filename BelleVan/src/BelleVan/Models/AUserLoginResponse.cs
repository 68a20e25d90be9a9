namespace BelleVan.Models;

/// <summary>
/// The answer to a login: the code, the portal JID and the account details the portal procedure
/// returns as output parameters.
/// </summary>
public class AUserLoginResponse
{
    public LoginResponseCodeEnum ReturnValue { get; set; }
    public int JID { get; set; }
    public DateTime? CurrentDate { get; set; }
    public short? ARCode { get; set; }
    public string EmailAddr { get; set; }
    public string EmailCertificationStatus { get; set; }
    public string EmailUniqueStatus { get; set; }
    public string NickName { get; set; }
    public int? VipLevel { get; set; }
    public DateTime? VipExpireTime { get; set; }
    public VipUserType? VipType { get; set; }
}
