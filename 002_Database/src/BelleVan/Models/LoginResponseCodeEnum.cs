namespace BelleVan.Models;

/// <summary>
/// The RETURN value of [dbo].[A_UserLogin], read as an int; Success is what the account-database
/// path answers on a match.
/// </summary>
public enum LoginResponseCodeEnum : int
{
    Success = 0,
    WrongPassword = 1,
    Emergency = 2
}
