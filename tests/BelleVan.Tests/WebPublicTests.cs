/*
 * Starts the web server once per test class through WebPublicFixture and drives its public,
 * account, admin, vote and donation routes with real HTTP requests while no database server
 * exists. The test class plants sessions and an expired captcha in WebActions' private static
 * maps, so each test can reach the checks that come before any database call. Other tests call
 * helpers directly: a private PayPal initializer through a route added for the test, the time-ago
 * formatter and the static web cache.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using BelleVan.Webserver;
using Newtonsoft.Json.Linq;
using Setting;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// Starts the web server as the program does (WebserverManager.Start with WebActions' routes)
    /// on a free port of 127.0.0.1, with no database server behind it.
    /// </summary>
    public class WebPublicFixture : IDisposable
    {
        /// <summary>
        /// One client and one port are shared by every test in the classes that use this fixture.
        /// </summary>
        public readonly HttpClient Client;
        public readonly int Port;

        public WebPublicFixture()
        {
            Port = TestHost.FreePort();

            // The server is reached at BillingIP and BillingPort after Start, and the expected
            // callback and redirect URLs use the same address and port.
            SettingsManager.Settings = new Settings { BillingIP = "127.0.0.1", BillingPort = Port };
            WebserverManager.Start();
            // Auto-redirect is off, so a redirect answer such as the fawaterk callback's can be
            // checked for its status and Location.
            Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri($"http://127.0.0.1:{Port}") };
        }

        public void Dispose()
        {
            Client.Dispose();
            // Stops the shared server once every test that uses the fixture is done.
            WebserverManager.Server.Stop();
        }
    }

    /// <summary>
    /// Shares the "static" collection with the other classes that replace static state, so none of
    /// them run at the same time.
    /// </summary>
    [Collection("static")]
    public class WebPublicTests : IClassFixture<WebPublicFixture>
    {
        private readonly WebPublicFixture _fixture;
        private readonly HttpClient _client;

        public WebPublicTests(WebPublicFixture fixture)
        {
            _fixture = fixture;
            _client = fixture.Client;

            // Sessions and captchas as WebLogin and GetCaptcha leave them in WebActions' maps.
            var tokens = Static<Dictionary<string, UserSession>>("_activeTokens");
            // Planted sessions: a live non-admin user, the same user expired a minute ago, and an
            // expired admin, each keyed by the token the requests send.
            tokens["live-user"] = new UserSession { Username = "user", Jid = 7, IsAdmin = false, Expiry = DateTime.Now.AddHours(1) };
            tokens["expired-user"] = new UserSession { Username = "user", Jid = 7, IsAdmin = false, Expiry = DateTime.Now.AddMinutes(-1) };
            tokens["expired-admin"] = new UserSession { Username = "admin", Jid = 1, IsAdmin = true, Expiry = DateTime.Now.AddMinutes(-1) };
            // A captcha with code ABCDE that has already expired, so any request naming it fails
            // the captcha check.
            Static<ConcurrentDictionary<string, (string, DateTime)>>("_activeCaptchas")["expired-captcha"] = ("ABCDE", DateTime.Now.AddMinutes(-1));
        }

        private static T Static<T>(string name) =>
            (T)typeof(WebActions).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private Task<HttpResponseMessage> Send(string method, string path, string body = null, string token = null)
        {
            var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), path);
            // GET requests carry no body even when one is passed, which lets the theories share
            // one body string.
            if (body != null && method != "GET") request.Content = new StringContent(body, Encoding.UTF8);
            if (token != null) request.Headers.Add("Admin-Token", token);
            return _client.SendAsync(request);
        }

        private static async Task<JObject> Json(HttpResponseMessage response) => JObject.Parse(await response.Content.ReadAsStringAsync());

        [Fact]
        public async Task CaptchaIssuedIsTheOneLoginChecksOnce()
        {
            // The captcha answer holds a captchaId and an image given as a data URI; the part
            // after the comma is a base64 SVG.
            var captcha = (JObject)(await Json(await Send("GET", "/web/api/captcha")))["data"];
            string svg = Encoding.UTF8.GetString(Convert.FromBase64String(((string)captcha["image"]).Split(',')[1]));
            // Each character of the code sits in its own text element, so joining the matches in
            // order rebuilds the code.
            string code = string.Concat(Regex.Matches(svg, ">([A-Z0-9])</text>").Select(m => m.Groups[1].Value));
            string Login(string c) => $"{{\"UserName\":\"user\",\"Password\":\"secret\",\"CaptchaId\":\"{captcha["captchaId"]}\",\"CaptchaCode\":\"{c}\"}}";

            // A wrong code is refused with 400, yet the right code below still passes, so a failed
            // attempt does not use up the captcha.
            var wrong = await Send("POST", "/web/api/login", Login("XXXXX"));
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Equal("Invalid or expired captcha", (string)(await Json(wrong))["message"]);

            // The right code (any case) passes, and the login goes on to the account database,
            // which is not there: WebLogin answers its own 500.
            var right = await Send("POST", "/web/api/login", Login(code.ToLower()));
            Assert.Equal(HttpStatusCode.InternalServerError, right.StatusCode);
            Assert.Equal("Internal Server Error", (string)(await Json(right))["message"]);

            // After one accepted use, the same captcha is refused even with the right code.
            var reused = await Send("POST", "/web/api/login", Login(code));
            Assert.Equal(HttpStatusCode.BadRequest, reused.StatusCode);
        }

        /// <summary>
        /// Register with a blank password gets "Invalid registration data" even though its captcha
        /// has expired, so the registration fields are checked before the captcha.
        /// </summary>
        [Theory]
        [InlineData("/web/api/login", "", "Empty request data")]
        [InlineData("/web/api/login", "{\"UserName\":\"user\",\"Password\":\"secret\",\"CaptchaId\":\"expired-captcha\",\"CaptchaCode\":\"ABCDE\"}", "Invalid or expired captcha")]
        [InlineData("/web/api/register", "{\"UserName\":\"user\",\"Password\":\" \",\"Email\":\"a@b.c\",\"CaptchaId\":\"expired-captcha\",\"CaptchaCode\":\"ABCDE\"}", "Invalid registration data")]
        [InlineData("/web/api/register", "{\"UserName\":\"user\",\"Password\":\"secret\",\"Email\":\"a@b.c\",\"CaptchaId\":\"expired-captcha\",\"CaptchaCode\":\"ABCDE\"}", "Invalid or expired captcha")]
        public async Task LoginAndRegisterRefuseBadInput(string path, string body, string message)
        {
            var response = await Send("POST", path, body);
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal(message, (string)(await Json(response))["message"]);
        }

        [Theory]
        [InlineData("GET", "/web/api/admin-panel/home", null)]
        [InlineData("GET", "/web/api/admin-panel/settings", "live-user")]
        [InlineData("POST", "/web/api/admin-panel/news", "expired-admin")]
        [InlineData("GET", "/web/api/admin-panel/donation-providers", "expired-admin")]
        public async Task AdminRoutesRefuseMissingExpiredOrNonAdminToken(string method, string path, string token)
        {
            // A missing token, a live non-admin session and an expired admin session are all
            // answered with 403.
            var response = await Send(method, path, "{}", token);
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }

        [Theory]
        [InlineData("POST", "/web/api/account/password", null)]
        [InlineData("POST", "/web/api/vote/submit", null)]
        [InlineData("POST", "/web/api/donation/init", "expired-user")]
        public async Task AccountRoutesRefuseMissingOrExpiredSession(string method, string path, string token)
        {
            // Account routes answer 401 instead of 403 for a missing or expired session.
            var response = await Send(method, path, "{}", token);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Theory]
        [InlineData("GET", "/web/api/home", null)]
        [InlineData("GET", "/web/api/news", null)]
        [InlineData("GET", "/web/api/ranking?ID=1", null)]
        [InlineData("GET", "/web/api/guild/detail?name=Knights", null)]
        [InlineData("GET", "/web/api/event-schedule", null)]
        [InlineData("GET", "/web/api/donation", null)]
        [InlineData("POST", "/web/api/account/email", "live-user")]
        public async Task HandlersReachingTheDatabaseAnswerTheirError(string method, string path, string token)
        {
            // The Email body matters only for the account email route; Send drops it for the GET
            // routes.
            var response = await Send(method, path, "{\"Email\":\"new@b.c\"}", token);
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        [Fact]
        public async Task VoteListAnswersWithoutTheDatabase()
        {
            var sites = (JArray)(await Json(await Send("GET", "/web/api/vote")))["Data"];
            // Seven vote sites come back, every one marked canVote, with no database present.
            Assert.Equal(7, sites.Count);
            Assert.All(sites, s => Assert.True((bool)s["canVote"]));
        }

        [Fact]
        public async Task PayPalStartOrdersThePackageWithTheCallbackAsReturnUrl()
        {
            // PayPal's token and order calls, answered by a listener on this machine.
            int paypalPort = TestHost.FreePort();
            using var paypal = new HttpListener();
            paypal.Prefixes.Add($"http://127.0.0.1:{paypalPort}/");
            paypal.Start();
            // The listener answers two calls in order, first the access token and then the order
            // creation, and returns the parsed body of the second call.
            var order = Task.Run(async () =>
            {
                string body = null;
                foreach (var answer in new[] { "{\"access_token\":\"tok\"}", "{\"id\":\"ORDER1\",\"links\":[{\"rel\":\"approve\",\"href\":\"https://pay/approve\"}]}" })
                {
                    var call = await paypal.GetContextAsync();
                    body = await new StreamReader(call.Request.InputStream).ReadToEndAsync();
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    await call.Response.OutputStream.WriteAsync(bytes);
                    call.Response.Close();
                }
                return JObject.Parse(body);
            });

            // InitPayment hands the chosen PayPal package to InitPayPal once its row is read.
            var initPayPal = typeof(WebActions).GetMethod("InitPayPal", BindingFlags.NonPublic | BindingFlags.Static);
            // The provider's Config JSON points Endpoint at the local listener, so both PayPal
            // calls land there.
            var provider = new BelleVan.Database.Models._DonateProviders { Provider = "PayPal", Config = $"{{\"ClientId\":\"id\",\"ClientSecret\":\"s\",\"Endpoint\":\"http://127.0.0.1:{paypalPort}\",\"Currency\":\"USD\"}}" };
            var package = new DonatePackageDto { Name = "Pack", Price = 50m, Silk = 500 };
            // InitPayPal is private, so this route, added to the server shared by the class,
            // invokes it by reflection with a Jid 7 session, the provider and the package.
            WebserverManager.Server.Routes.PreAuthentication.Static.Add(WatsonWebserver.Core.HttpMethod.POST, "/test/paypal-init",
                ctx => (Task)initPayPal.Invoke(null, new object[] { ctx, new UserSession { Jid = 7 }, provider, package }), WebserverManager.ExceptionHandler);

            var response = await Send("POST", "/test/paypal-init", "{}");
            var sent = await order;
            Assert.Equal("CAPTURE", (string)sent["intent"]);
            // A price of 50 is sent as "50.00", with two decimals.
            Assert.Equal("50.00", (string)sent["purchase_units"][0]["amount"]["value"]);
            Assert.Equal("USD", (string)sent["purchase_units"][0]["amount"]["currency_code"]);
            // The return URL is built from the site's own address and port, the ones the fixture
            // configured.
            Assert.Equal($"http://127.0.0.1:{_fixture.Port}/web/api/donation/callback/paypal", (string)sent["application_context"]["return_url"]);
            // The Pending log that the callback needs cannot be written without the database: no redirect is handed out.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("Internal Error", (string)(await Json(response))["message"]);
        }

        [Fact]
        public async Task VotePostbackChecksSenderAndUserId()
        {
            var refused = await Send("GET", "/web/api/postback/xtremetop100?custom=5");
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.Equal("Unauthorized IP: 127.0.0.1", await refused.Content.ReadAsStringAsync());

            // _voteSites is static, so topg's allowed IP is swapped only for this check and
            // restored in finally, which leaves the other tests unaffected.
            var topg = Static<List<WebActions.VoteSiteConfig>>("_voteSites").First(s => s.Route == "topg");
            string ip = topg.Ip;
            topg.Ip = "127.0.0.1";
            try
            {
                // Once the sender is accepted, a non-numeric p_resp is refused as a missing or
                // invalid user ID.
                var noUser = await Send("GET", "/web/api/postback/topg?p_resp=abc");
                Assert.Equal(HttpStatusCode.BadRequest, noUser.StatusCode);
                Assert.Equal("Missing or invalid user ID", await noUser.Content.ReadAsStringAsync());
            }
            finally
            {
                topg.Ip = ip;
            }
        }

        [Fact]
        public async Task PaymentCallbacksCheckTheirInput()
        {
            // Each provider's callback checks its own input: PayPal needs a token, fawaterk
            // without parameters sends the user back to the dashboard's donation tab, a PayPal IPN
            // with a Pending status is answered as not completed, and an unknown provider name
            // gets 404.
            var paypal = await Send("GET", "/web/api/donation/callback/paypal");
            Assert.Equal(HttpStatusCode.BadRequest, paypal.StatusCode);
            Assert.Equal("Missing token", await paypal.Content.ReadAsStringAsync());

            var fawaterk = await Send("GET", "/web/api/donation/callback/fawaterk");
            Assert.Equal(HttpStatusCode.Redirect, fawaterk.StatusCode);
            Assert.Equal($"http://127.0.0.1:{_fixture.Port}/dashboard?tab=donation", fawaterk.Headers.Location.ToString());

            var ipn = await Send("POST", "/web/api/donation/webhook/paypal", "payment_status=Pending&txn_id=1&custom=7");
            Assert.Equal("Payment not completed", await ipn.Content.ReadAsStringAsync());

            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "/web/api/donation/callback/stripe")).StatusCode);
        }

        [Theory]
        [InlineData(90, "a minute ago")]
        [InlineData(5 * 60 + 30, "5 minutes ago")]
        [InlineData(5 * 3600 + 30, "5 hours ago")]
        [InlineData(95 * 86400, "3 months ago")]
        [InlineData(800 * 86400, "2 years ago")]
        public void TimeAgoNamesTheLargestUnit(int secondsAgo, string expected)
        {
            // The extra 200 ms keeps the elapsed time just over the stated seconds; 95 days count
            // as 3 months and 800 days as 2 years, each named by the largest whole unit.
            Assert.Equal(expected, Utility.GetTimeAgo(DateTime.Now.AddSeconds(-secondsAgo).AddMilliseconds(-200)));
        }

        [Fact]
        public async Task WebCacheKeepsValuesUntilRemoved()
        {
            int calls = 0;
            // Each call of Load returns the next count, so the returned number shows whether the
            // cache ran the loader.
            Task<int> Load() => Task.FromResult(++calls);

            // The keys start with the class name because WebCache is static and shared with the
            // other tests.
            Assert.Equal(1, await WebCache.GetOrSetAsync("WebPublicTests_News_V2_P1", TimeSpan.FromMinutes(5), Load));
            Assert.Equal(1, await WebCache.GetOrSetAsync("WebPublicTests_News_V2_P1", TimeSpan.FromMinutes(5), Load));
            // A zero lifetime keeps nothing, so the loader runs on each call and returns 2, then
            // 3.
            Assert.Equal(2, await WebCache.GetOrSetAsync("WebPublicTests_Expired", TimeSpan.Zero, Load));
            Assert.Equal(3, await WebCache.GetOrSetAsync("WebPublicTests_Expired", TimeSpan.Zero, Load));

            // Removing by prefix drops P1, so the loader runs again and returns 4; Remove on the
            // exact key then gives 5.
            WebCache.RemoveStartingWith("WebPublicTests_News_V2_");
            Assert.Equal(4, await WebCache.GetOrSetAsync("WebPublicTests_News_V2_P1", TimeSpan.FromMinutes(5), Load));
            WebCache.Remove("WebPublicTests_News_V2_P1");
            Assert.Equal(5, await WebCache.GetOrSetAsync("WebPublicTests_News_V2_P1", TimeSpan.FromMinutes(5), Load));
        }
    }
}
