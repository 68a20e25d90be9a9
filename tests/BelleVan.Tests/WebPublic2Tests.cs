/*
 * Calls the character, dashboard, consignment and page routes on the shared started server, with
 * sessions planted in WebActions' token map. One theory checks that a missing or expired session
 * gets 401 with the code in the JSON body. The other checks that routes reaching the database
 * answer 500 from their own error handling.
 */
using System.Net;
using System.Reflection;
using BelleVan.Webserver;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// The routed handlers of WebActions.Characters, .Consignment, .Dashboard and .PagesNav through the started site (WebPublicFixture:
    /// WebserverManager.Start on a free port of 127.0.0.1), with no database server behind it.
    /// </summary>
    [Collection("static")]
    public class WebPublic2Tests : IClassFixture<WebPublicFixture>
    {
        private readonly HttpClient _client;

        public WebPublic2Tests(WebPublicFixture fixture)
        {
            _client = fixture.Client;

            // Sessions as WebLogin leaves them in WebActions' token map.
            var tokens = (Dictionary<string, UserSession>)typeof(WebActions).GetField("_activeTokens", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // One live session and one that expired a minute before the test, both for Jid 7.
            tokens["wp2-live"] = new UserSession { Username = "user", Jid = 7, Expiry = DateTime.Now.AddHours(1) };
            tokens["wp2-expired"] = new UserSession { Username = "user", Jid = 7, Expiry = DateTime.Now.AddMinutes(-1) };
        }

        /// <summary>
        /// Every answer is parsed as a JSON object, so a route that replies with anything else
        /// fails the test here.
        /// </summary>
        private async Task<(HttpStatusCode, JObject)> Send(string method, string path, string token)
        {
            var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), path);
            if (token != null) request.Headers.Add("Admin-Token", token);
            var response = await _client.SendAsync(request);
            return (response.StatusCode, JObject.Parse(await response.Content.ReadAsStringAsync()));
        }

        /// <summary>
        /// The routes name their code field differently: characters uses StatusCode and the
        /// dashboard uses Code.
        /// </summary>
        [Theory]
        [InlineData("POST", "/web/api/characters", null, "StatusCode")]
        [InlineData("POST", "/web/api/characters", "wp2-expired", "StatusCode")]
        [InlineData("GET", "/web/api/user/dashboard", null, "Code")]
        public async Task AccountRoutesRefuseMissingOrExpiredSession(string method, string path, string token, string codeField)
        {
            var (status, body) = await Send(method, path, token);
            Assert.Equal(HttpStatusCode.Unauthorized, status);
            Assert.Equal(401, (int)body[codeField]);
        }

        /// <summary>
        /// Consignment and pages need no session, and the consignment list reports failure as Data
        /// "Error" instead of a numeric code.
        /// </summary>
        [Theory]
        [InlineData("POST", "/web/api/characters", "wp2-live", "StatusCode", "500")]
        [InlineData("GET", "/web/api/user/dashboard", "wp2-live", "Code", "500")]
        [InlineData("GET", "/web/api/consignment/list?page=2&sort=price_asc&category=weapon", null, "Data", "Error")]
        [InlineData("GET", "/web/api/pages", null, "Code", "500")]
        public async Task HandlersReachingTheDatabaseAnswerTheirOwnError(string method, string path, string token, string field, string value)
        {
            // Each handler's own catch answers, not the route's exception handler ({Status, Message}).
            var (status, body) = await Send(method, path, token);
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Equal(value, (string)body[field]);
        }
    }
}
