using System.Net;
using Database.SILKROAD_R_ACCOUNT;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Models;

namespace BelleVan.Handler;

/// <summary>
/// Login entry points; the portal path calls A_UserLogin and the fallback path reads TB_User
/// directly.
/// </summary>
public static class UserLoginHandler
{
    /// <summary>
    /// Converts an IP address string into a byte array, reversed into host byte order on little-endian machines.
    /// This format is used for fixed-length binary storage in SQL Server.
    /// </summary>
    /// <param name="userIp">The IP address string (e.g., "192.168.0.1").</param>
    /// <returns>A byte array representing the IPv4 address.</returns>
    public static byte[] IP2Bin(string userIp)
    {                                       
        // IPAddress.Parse throws FormatException on a malformed string; IPv6 input yields 16
        // bytes, more than the Binary(4) parameter holds.
        var bytes = IPAddress.Parse(userIp).GetAddressBytes();

        // GetAddressBytes returns bytes in Network Byte Order (big-endian)
        // On x86/x64, the CPU is little-endian, so we flip it for manual SQL storage
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        return bytes;
    }


    /// <summary>
    /// Authenticates a user against the centralized billing portal database. 
    /// If portal verification is disabled, it falls back to the account database.
    /// </summary>
    /// <param name="values">Encrypted login payload containing User ID, Hashed Password, and IP.</param>
    /// <returns>An AUserLoginResponse containing session tokens (JID) and VIP status on success.</returns>
    public static async Task<AUserLoginResponse> AUserLoginResponse(string values)
    {
        // Built before the portal check so both paths read UserId and HashedUserPassword from the
        // same decoded payload, which Validate checks first.
        var request = new CheckUserRequest(values, Setting.SettingsManager.Settings.SaltKey, Setting.SettingsManager.Settings.ServiceCompany, 60);

        // Validation runs before either path, so a payload that fails the salt check reaches
        // neither the portal procedure nor TB_User.
        if (!request.Validate())
        {
            Log.Error("Couldn't validate request. SaltKey mismatch. [Error Code: {ErrorCode}] - User: {UserId}", (int)LoginResponseCodeEnum.Emergency, request.UserId);
            // Emergency, not WrongPassword, so a bad payload can be told apart from bad
            // credentials.
            return new() { ReturnValue = LoginResponseCodeEnum.Emergency };
        }

        // Fallback path: when portal check is disabled, authenticate against the account database.
        if (!Setting.SettingsManager.Settings.AllowPortalVerification)
        {
            // The context is disposed at the end of this if block, before either response is
            // returned.
            await using var _db = new SILKROAD_R_ACCOUNT();
            // Matches on exact user ID and stored password hash; no row means the credentials are
            // rejected.
            var user = await _db.TbUsers
                .FirstOrDefaultAsync(x =>
                    x.StrUserId == request.UserId &&
                    x.Password == request.HashedUserPassword);

            // An unknown user and a wrong password give the same response code.
            if (user is null) return new AUserLoginResponse() { ReturnValue = LoginResponseCodeEnum.WrongPassword };
            // This path fills only the code and JID; the portal-only fields stay null and
            // CurrentDate and EmailAddr keep their defaults.
            return new AUserLoginResponse()
            {
                ReturnValue = LoginResponseCodeEnum.Success,
                JID = user.PortalJid,
                ARCode = null,
                EmailCertificationStatus = null,
                EmailUniqueStatus = null,
                NickName = null,
                VipLevel = null,
                VipExpireTime = null,
                VipType = null
            };
           
        }
        
        AUserLoginResponse? userResponse = null;
        // The connection comes from the EF context, so it is disposed together with the context
        // when this block ends.
        await using (var _db = new GB_JoymaxPortal())
        {
            var connection = _db.Database.GetDbConnection();
            // Opened by hand because the raw DbCommand below does not open the connection itself.
            await connection.OpenAsync();
            await using (var command = connection.CreateCommand())
            {
                command.CommandText = "[dbo].[A_UserLogin]";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                // Sizes and types must match the procedure's declared parameters, or values are
                // truncated or converted on the SQL Server side.
                command.Parameters.Add(new SqlParameter("@UserID", System.Data.SqlDbType.VarChar, 30) { Value = request.UserId });
                command.Parameters.Add(new SqlParameter("@UserPwd", System.Data.SqlDbType.Char, 32) { Value = request.HashedUserPassword });
                command.Parameters.Add(new SqlParameter("@ServiceCode", System.Data.SqlDbType.SmallInt) { Value = request.ServiceCompany });
                // Takes the reversed byte order from IP2Bin; changing that method changes what the
                // procedure stores.
                command.Parameters.Add(new SqlParameter("@UserIP", System.Data.SqlDbType.Binary, 4) { Value = IP2Bin(request.UserIp) });
                command.Parameters.Add(new SqlParameter("@Channel", System.Data.SqlDbType.Char, 1) { Value = request.ChannelId });

                // Holds the procedure's RETURN value, which is cast directly to
                // LoginResponseCodeEnum below.
                var returnValue = new SqlParameter()
                {
                    ParameterName = "@return_value",
                    SqlDbType = System.Data.SqlDbType.Int,
                    Direction = System.Data.ParameterDirection.ReturnValue,
                };

                var jidParam = new SqlParameter("@JID", System.Data.SqlDbType.Int)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _currentDate = new SqlParameter("@CurrentDate", System.Data.SqlDbType.DateTime)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _arCode = new SqlParameter("@ARCode", System.Data.SqlDbType.SmallInt)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _emailAddr = new SqlParameter("@EmailAddr", System.Data.SqlDbType.VarChar, 128)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _emailCertificationStatus = new SqlParameter("@EmailCertificationStatus", System.Data.SqlDbType.Char, 1)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _emailUniqueStatus = new SqlParameter("@EmailUniqueStatus", System.Data.SqlDbType.Char, 1)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _nickName = new SqlParameter("@NickName", System.Data.SqlDbType.VarChar, 30)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _vipLevel = new SqlParameter("@VipLevel", System.Data.SqlDbType.Int)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _vipExpireTime = new SqlParameter("@VipExpireTime", System.Data.SqlDbType.DateTime)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var _vipUserType = new SqlParameter("@VipUserType", System.Data.SqlDbType.Int)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                // Output values are filled only after ExecuteNonQueryAsync completes, so they are
                // read only after that call.
                command.Parameters.Add(returnValue);
                command.Parameters.Add(jidParam);
                command.Parameters.Add(_currentDate);
                command.Parameters.Add(_arCode);
                command.Parameters.Add(_emailAddr);
                command.Parameters.Add(_emailCertificationStatus);
                command.Parameters.Add(_emailUniqueStatus);
                command.Parameters.Add(_nickName);
                command.Parameters.Add(_vipLevel);
                command.Parameters.Add(_vipExpireTime);
                command.Parameters.Add(_vipUserType);

                // A SqlException from the procedure is not caught here and propagates to the
                // caller.
                await command.ExecuteNonQueryAsync();

                // Each DBNull output is replaced with a default (0, empty string or null), so a
                // failed login still gives a complete response.
                userResponse = new AUserLoginResponse()
                {
                    ReturnValue = (LoginResponseCodeEnum)(returnValue.Value ?? -1),
                    JID = jidParam.Value != DBNull.Value ? (int)jidParam.Value : 0,
                    CurrentDate = _currentDate.Value != DBNull.Value ? (DateTime?)_currentDate.Value : null,
                    ARCode = _arCode.Value != DBNull.Value ? (short)_arCode.Value : (short)0,
                    EmailAddr = _emailAddr.Value != DBNull.Value ? (string)_emailAddr.Value : string.Empty,
                    EmailCertificationStatus = _emailCertificationStatus.Value != DBNull.Value ? (string)_emailCertificationStatus.Value : string.Empty,
                    EmailUniqueStatus = _emailUniqueStatus.Value != DBNull.Value ? (string)_emailUniqueStatus.Value : string.Empty,
                    NickName = _nickName.Value != DBNull.Value ? (string)_nickName.Value : string.Empty,
                    VipLevel = _vipLevel.Value != DBNull.Value ? (int)_vipLevel.Value : 0,
                    VipExpireTime = _vipExpireTime.Value != DBNull.Value ? (DateTime?)_vipExpireTime.Value : null,
                    VipType = (VipUserType)(_vipUserType.Value != DBNull.Value ? (int)_vipUserType.Value : 0)
                };
            }
        }
        // On this path userResponse is always assigned unless execution threw.
        return userResponse;
    }
}
