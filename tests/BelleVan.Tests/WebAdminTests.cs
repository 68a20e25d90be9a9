/*
 * Calls the admin panel routes on the shared started server, authorizing with a session planted in
 * WebActions' private token map. Requests without a token are refused. Malformed parameters get
 * each handler's own 400 text. Well-formed calls end in 500 because no database answers. Two
 * private name lookups are called by reflection.
 */
using System.Net;
using System.Reflection;
using System.Text;
using BelleVan.Webserver;
using Xunit;

namespace BelleVan.Tests;

/// <summary>
/// Calls the admin panel's routes on the server started as the program does (WebPublicFixture);
/// none of the answers checked here reaches the database.
/// </summary>
[Collection("static")]
public class WebAdminTests : IClassFixture<WebPublicFixture>
{
    /// <summary>
    /// The token of the planted admin session, sent in the Admin-Token header.
    /// </summary>
    private const string AdminToken = "web-admin-test-token";
    private readonly HttpClient _client;

    public WebAdminTests(WebPublicFixture fixture)
    {
        _client = fixture.Client;

        // A logged-in admin, as the login handler leaves it in the token table.
        var tokens = (Dictionary<string, UserSession>)typeof(WebActions)
            .GetField("_activeTokens", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The session expires an hour after construction, so it stays valid for the whole test.
        tokens[AdminToken] = new UserSession { Username = "admin", Jid = 1, IsAdmin = true, Expiry = DateTime.Now.AddHours(1) };
    }

    /// <summary>
    /// A null token leaves the header off and a null body sends no content; any body goes out as
    /// application/json.
    /// </summary>
    private Task<HttpResponseMessage> Send(string method, string path, string token, string body = null)
    {
        var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), path);
        if (token != null) request.Headers.Add("Admin-Token", token);
        if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        return _client.SendAsync(request);
    }

    [Theory]
    [InlineData("GET", "/web/api/admin-panel/players")]
    [InlineData("GET", "/web/api/admin-panel/players/detail?id=1")]
    [InlineData("GET", "/web/api/admin-panel/items/search?q=sword")]
    [InlineData("POST", "/web/api/admin-panel/players/items/add")]
    [InlineData("POST", "/web/api/admin-panel/players/items/delete")]
    [InlineData("GET", "/web/api/admin-panel/items/pet-inventory?itemId=1")]
    [InlineData("GET", "/web/api/admin-panel/players/logs?id=1")]
    public async Task RouteRefusesWithoutAdminToken(string method, string path)
    {
        // Each admin-panel route answers 401 with "Unauthorized" when the header is missing, even
        // when a body is sent.
        var response = await Send(method, path, null, "{}");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Contains("Unauthorized", await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// A two-character search term such as ab answers 200 with an empty data list and never reaches
    /// the database, while an item add with RefObjId 0 is refused as an invalid request.
    /// </summary>
    [Theory]
    [InlineData("GET", "/web/api/admin-panel/players/detail?id=abc", null, 400, "Invalid Character ID")]
    [InlineData("GET", "/web/api/admin-panel/players/logs", null, 400, "Invalid Char ID")]
    [InlineData("GET", "/web/api/admin-panel/items/pet-inventory?itemId=x", null, 400, "Invalid Item ID")]
    [InlineData("GET", "/web/api/admin-panel/items/search?q=ab", null, 200, "\"data\":[]")]
    [InlineData("POST", "/web/api/admin-panel/players/items/add", "{\"CharId\":5,\"RefObjId\":0,\"Quantity\":1}", 400, "Invalid Request")]
    [InlineData("POST", "/web/api/admin-panel/players/items/delete", "{}", 400, "Invalid Request")]
    public async Task MissingOrBadParameterGetsTheHandlersAnswer(string method, string path, string body, int status, string text)
    {
        var response = await Send(method, path, AdminToken, body);

        Assert.Equal(status, (int)response.StatusCode);
        Assert.Contains(text, await response.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData("GET", "/web/api/admin-panel/players?page=2&search=abc", null)]
    [InlineData("GET", "/web/api/admin-panel/players/detail?id=1", null)]
    [InlineData("GET", "/web/api/admin-panel/items/search?q=sword", null)]
    [InlineData("POST", "/web/api/admin-panel/players/items/add", "{\"CharId\":5,\"RefObjId\":7,\"Quantity\":1,\"Plus\":3}")]
    [InlineData("POST", "/web/api/admin-panel/players/items/delete", "{\"CharId\":5,\"Slot\":13}")]
    [InlineData("GET", "/web/api/admin-panel/items/pet-inventory?itemId=1", null)]
    [InlineData("GET", "/web/api/admin-panel/players/logs?id=1&type=All&search=drop", null)]
    public async Task WithoutTheDatabaseEachRouteAnswers500(string method, string path, string body)
    {
        // Valid parameters pass validation, so the missing database shows up as 500 "Internal
        // Server Error".
        var response = await Send(method, path, AdminToken, body);

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("Internal Server Error", await response.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData("GetEventName", 22, "Level Up")]
    [InlineData("GetEventName", 99, "Event 99")]
    [InlineData("GetOperationName", 55, "Moved item from exchange to inventory")]
    [InlineData("GetOperationName", 7, "Op 7")]
    public void LogCodeNames(string method, int code, string expected)
    {
        // Both lookups are private static methods that take the code. A known code gives its text,
        // and any other code falls back to "Event N" or "Op N"; for example, 99 gives "Event 99".
        var name = typeof(WebActionsAdvanced).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { code });

        Assert.Equal(expected, name);
    }
}
