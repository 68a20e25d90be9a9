using System.Security.Cryptography;
using System.Text;

namespace BelleVan.Models;

/// <summary>
/// The billing login payload: "UserId|HashedUserPassword|UserIp|ChannelId|Timestamp|Signature",
/// where Timestamp is in Unix seconds (UTC) and Signature is the MD5, in hex, of the five fields
/// followed by the service company and the salt key, all joined with '|'.
/// </summary>
public class CheckUserRequest
{
    public string UserId { get; set; }
    public string HashedUserPassword { get; set; }
    public int ServiceCompany { get; set; }
    public string UserIp { get; set; }
    public string ChannelId { get; set; }
    public long Timestamp { get; set; }
    public string Signature { get; set; }

    private readonly string _saltKey;
    private readonly int _timeWindowSeconds;

    /// <summary>
    /// Splits the payload into its fields; a payload with too few fields leaves the missing ones
    /// unset, and Validate then fails.
    /// </summary>
    public CheckUserRequest(string values, string saltKey, int serviceCompany, int timeWindowSeconds)
    {
        _saltKey = saltKey;
        _timeWindowSeconds = timeWindowSeconds;
        ServiceCompany = serviceCompany;

        var fields = (values ?? "").Split('|');
        if (fields.Length < 6)
            return;

        UserId = fields[0];
        HashedUserPassword = fields[1];
        UserIp = fields[2];
        ChannelId = fields[3];
        Timestamp = long.TryParse(fields[4], out var timestamp) ? timestamp : 0;
        Signature = fields[5];
    }

    private static string Sign(string userId, string hashedUserPassword, string userIp, string channelId, long timestamp, int serviceCompany, string saltKey)
    {
        var hash = MD5.HashData(Encoding.UTF8.GetBytes(string.Join("|", userId, hashedUserPassword, userIp, channelId, timestamp, serviceCompany, saltKey)));
        return Convert.ToHexString(hash);
    }

    /// <summary>
    /// True when the signature matches the salt key and service company and the timestamp lies
    /// within the time window of now.
    /// </summary>
    public bool Validate()
    {
        if (Signature == null)
            return false;

        if (Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Timestamp) > _timeWindowSeconds)
            return false;

        return string.Equals(Signature, Sign(UserId, HashedUserPassword, UserIp, ChannelId, Timestamp, ServiceCompany, _saltKey), StringComparison.OrdinalIgnoreCase);
    }
}
