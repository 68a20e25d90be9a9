/*
 * Checks the billing login payload: its parsing, its signature and age check, the IPv4 byte
 * conversion, and that the login handler refuses a badly signed payload with no database present.
 * Payload builds signed strings with a chosen salt and age, and the handler test sets the shared
 * static settings that the handler reads.
 */
using System.Security.Cryptography;
using System.Text;
using BelleVan.Handler;
using BelleVan.Models;
using Setting;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// Tests in the "static" collection run one at a time, since they replace
    /// SettingsManager.Settings and other static state.
    /// </summary>
    [Collection("static")]
    public class UserLoginHandlerTests
    {
        private const string Salt = "salt-key";
        private const int Company = 11;

        /// <summary>
        /// Builds "UserId|HashedUserPassword|UserIp|ChannelId|Timestamp|Signature" the way the billing
        /// caller signs it: MD5 hex of the fields, the service company and the salt key joined by '|'.
        /// </summary>
        private static string Payload(string salt, long ageSeconds)
        {
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - ageSeconds;
            string fields = $"tester|0123456789ABCDEF0123456789ABCDEF|10.0.0.5|1|{timestamp}";
            string signature = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes($"{fields}|{Company}|{salt}")));
            return $"{fields}|{signature}";
        }

        [Theory]
        [InlineData(Salt, 0, true)]
        [InlineData("other-salt", 0, false)]
        [InlineData(Salt, 120, false)]
        public void CheckUserRequest_accepts_only_a_signed_payload_within_the_window(string salt, long ageSeconds, bool valid)
        {
            // With a 60-second window, a fresh payload with the right salt passes, the wrong salt
            // fails, and an age of 120 seconds fails; the fields are parsed whatever the outcome.
            var request = new CheckUserRequest(Payload(salt, ageSeconds), Salt, Company, 60);

            Assert.Equal(valid, request.Validate());
            Assert.Equal("tester", request.UserId);
            Assert.Equal("0123456789ABCDEF0123456789ABCDEF", request.HashedUserPassword);
            Assert.Equal("10.0.0.5", request.UserIp);
            Assert.Equal("1", request.ChannelId);
            Assert.Equal(Company, request.ServiceCompany);
        }

        [Fact]
        public void IP2Bin_gives_the_four_bytes_in_host_order()
        {
            Assert.Equal(BitConverter.IsLittleEndian ? new byte[] { 5, 0, 0, 10 } : new byte[] { 10, 0, 0, 5 }, UserLoginHandler.IP2Bin("10.0.0.5"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Login_with_a_wrongly_salted_payload_answers_Emergency_before_the_database(bool portalVerification)
        {
            SettingsManager.Settings = new Settings { SaltKey = Salt, ServiceCompany = Company, AllowPortalVerification = portalVerification };

            var response = await UserLoginHandler.AUserLoginResponse(Payload("other-salt", 0));

            // Both AllowPortalVerification settings expect the same code, -65553, and the handler
            // returns it before any database call.
            Assert.Equal((LoginResponseCodeEnum)(-65553), response.ReturnValue);
        }
    }
}
