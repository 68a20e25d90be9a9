namespace BelleVan.Models;

/// <summary>
/// The RETURN value of [dbo].[A_UserLogin], read as an int; Success is what the account-database
/// path answers on a match; Emergency is the error code UserLoginHandler logs for a payload that
/// fails validation.
/// </summary>
public enum LoginResponseCodeEnum : int
{
    Success = 0,
    WrongPassword = 1,
    Emergency = -65553
}
