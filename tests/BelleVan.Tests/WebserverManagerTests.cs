/*
 * Integration tests that run the real web server on a local port and call it over HTTP. xUnit
 * builds the fixture once for the test class. The fixture sets the billing address in the shared
 * settings, starts the server, adds three test routes before authentication and points a client at
 * that port. Its disposal closes the client and stops the server. The tests check a static reply,
 * a path parameter, 404 for an unmatched method or path, and the JSON the exception handler sends
 * when a route throws.
 */
using System.Net;
using BelleVan.Webserver;
using Setting;
using WatsonWebserver.Core;
using Xunit;
using HttpMethod = WatsonWebserver.Core.HttpMethod;

namespace BelleVan.Tests
{
    /// <summary>
    /// Starts the server as the program does (WebserverManager.Start on BillingIP:BillingPort) and
    /// adds routes the way WebActions.Register does, each naming WebserverManager.ExceptionHandler.
    /// </summary>
    public class WebserverManagerFixture : IDisposable
    {
        public readonly HttpClient Client;

        public WebserverManagerFixture()
        {
            int port = TestHost.FreePort();

            // Settings are assigned before Start so the server binds to the port chosen just
            // above.
            SettingsManager.Settings = new Settings { BillingIP = "127.0.0.1", BillingPort = port };
            WebserverManager.Start();
            var routes = WebserverManager.Server.Routes.PreAuthentication;
            routes.Static.Add(HttpMethod.GET, "/test/static", ctx => ctx.Response.Send("home"), WebserverManager.ExceptionHandler);
            routes.Parameter.Add(HttpMethod.GET, "/test/pages/{slug}", ctx => ctx.Response.Send(ctx.Request.Url.Parameters["slug"]), WebserverManager.ExceptionHandler);
            // This handler always throws, so a request here shows what ExceptionHandler answers.
            routes.Static.Add(HttpMethod.GET, "/test/fails", ctx => throw new InvalidOperationException("database down"), WebserverManager.ExceptionHandler);

            Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
        }

        public void Dispose()
        {
            Client.Dispose();
            WebserverManager.Server.Stop();
        }
    }

    /// <summary>
    /// Tests in one collection do not run in parallel, which matters because the settings and the
    /// server are static.
    /// </summary>
    [Collection("static")]
    public class WebserverManagerTests : IClassFixture<WebserverManagerFixture>
    {
        private readonly HttpClient _client;

        public WebserverManagerTests(WebserverManagerFixture fixture)
        {
            _client = fixture.Client;
        }

        [Fact]
        public async Task StaticRouteAnswers()
        {
            var response = await _client.GetAsync("/test/static");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("home", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ParameterRouteGetsItsSlug()
        {
            // The query string is not part of the slug, so only "rules" comes back.
            Assert.Equal("rules", await _client.GetStringAsync("/test/pages/rules?x=1"));
        }

        /// <summary>
        /// A registered path called with an unregistered method is expected to give 404 as well,
        /// not 405.
        /// </summary>
        [Theory]
        [InlineData("GET", "/test/nothing")]
        [InlineData("POST", "/test/static")]
        public async Task UnknownRouteIs404(string method, string path)
        {
            var response = await _client.SendAsync(new HttpRequestMessage(new System.Net.Http.HttpMethod(method), path));
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }

        [Fact]
        public async Task ThrowingHandlerAnswersExceptionHandler500()
        {
            var response = await _client.GetAsync("/test/fails");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // The exception text "database down" does not reach the client; only the fixed status
            // and message do.
            Assert.Equal("{\"Status\":500,\"Message\":\"Internal Server Error\"}", await response.Content.ReadAsStringAsync());
        }
    }
}
