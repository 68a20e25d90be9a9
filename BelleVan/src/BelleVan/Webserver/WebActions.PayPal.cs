/*
 * Handles PayPal donations through two paths that both read settings and packages as JSON from the
 * DonateProviders row named "PayPal". The form-encoded webhook matches the paid amount to a
 * package, records a Success log and credits silk. The browser callback gets an OAuth token, reads
 * the checkout order and captures it if approved, then flips an existing pending log to Success
 * and credits silk. Both paths credit through GiveSilk, which runs a stored procedure in its own
 * context, and the callback's redirects use GetBaseUrl. Two drop-search endpoints cache results
 * for 30 minutes per lowercased query, and the file also holds shared static state: one
 * HttpClient, token and captcha maps, and the vote-site table.
 */
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Specialized;
using System.Globalization;
using Microsoft.EntityFrameworkCore.Storage;

namespace BelleVan.Webserver
{
    #region classes

    public static partial class WebActions
    {
        /// <summary>
        /// One client serves every call; CallbackPayPal sets its default Authorization header to
        /// Basic for the token request and then to Bearer for the order calls, so the header sent
        /// is whatever was last assigned.
        /// </summary>
        private static readonly System.Net.Http.HttpClient _httpClient = new System.Net.Http.HttpClient();
        /// <summary>
        /// Maps a token string to its UserSession.
        /// </summary>
        private static Dictionary<string, UserSession> _activeTokens = new Dictionary<string, UserSession>();
        /// <summary>
        /// Each captcha key holds its code together with an expiry time; the concurrent dictionary
        /// lets parallel requests read and write it.
        /// </summary>
        private static ConcurrentDictionary<string, (string Code, DateTime Expiry)> _activeCaptchas = new ConcurrentDictionary<string, (string Code, DateTime Expiry)>();

        /// <summary>
        /// Each Url holds the literal text SERVER_ID and a {JID} placeholder; Ip may list several
        /// addresses separated by ", ", and PostbackParam names the query field that carries the
        /// user id back.
        /// </summary>
        private static List<VoteSiteConfig> _voteSites = new List<VoteSiteConfig>
        {
            new VoteSiteConfig { Id = 1, Name = "XtremeTop100", Route = "xtremetop100", Url = "https://www.xtremetop100.com/in.php?site=SERVER_ID&postback={JID}", Image = "https://www.xtremetop100.com/votenew.jpg", Reward = 5, Cooldown = 12, Ip = "137.74.41.178, 2001:41d0:305:2100::413b", PostbackParam = "custom" },
            new VoteSiteConfig { Id = 2, Name = "GTop100", Route = "gtop100", Url = "https://gtop100.com/Silkroad-Online/SERVER_ID?vote=1&pingUsername={JID}", Image = "https://gtop100.com/images/votebutton.jpg", Reward = 5, Cooldown = 12, Ip = "213.233.110.198, 213.233.110.199", PostbackParam = "pingUsername" },
            new VoteSiteConfig { Id = 3, Name = "TopG", Route = "topg", Url = "https://topg.org/silkroad-private-servers/in-SERVER_ID-{JID}", Image = "https://topg.org/topg.gif", Reward = 5, Cooldown = 12, Ip = "54.36.225.177", PostbackParam = "p_resp" },
            new VoteSiteConfig { Id = 4, Name = "Top100 Arena", Route = "top100arena", Url = "https://www.top100arena.com/listing/SERVER_ID/vote?incentive={JID}", Image = "https://www.top100arena.com/hit/SERVER_ID/medium", Reward = 5, Cooldown = 12, Ip = "3.86.48.116", PostbackParam = "postback" },
            new VoteSiteConfig { Id = 5, Name = "Arena Top100", Route = "arenatop100", Url = "https://www.arena-top100.com/index.php?a=in&u=SERVER_ID&id={JID}", Image = "https://www.arena-top100.com/images/vote/silkroad-private-servers.png", Reward = 5, Cooldown = 12, Ip = "184.154.46.76", PostbackParam = "userid" },
            new VoteSiteConfig { Id = 6, Name = "Silkroad Servers", Route = "silkroadservers", Url = "https://silkroad-servers.com/index.php?a=in&u=SERVER_ID&id={JID}", Image = "https://silkroad-servers.com/images/button.png", Reward = 5, Cooldown = 12, Ip = "116.203.217.217", PostbackParam = "userid" },
            new VoteSiteConfig { Id = 7, Name = "Private Servers", Route = "privateserver", Url = "https://private-server.ws/index.php?a=in&u=SERVER_ID&id={JID}", Image = "https://private-server.ws/images/vote_button.jpg", Reward = 5, Cooldown = 12, Ip = "116.203.234.215", PostbackParam = "userid" }
        };

        /// <summary>
        /// Checks run in order (payment status, provider row, receiver email, duplicate
        /// transaction, JID) and each failure ends the request. A non-integer custom field or an
        /// unmatched amount still gets "OK" but credits nothing.
        /// </summary>
        private static async Task WebhookPayPal(HttpContextBase ctx)
        {
            try
            {
                // The body is read whole and parsed into a NameValueCollection, where a missing
                // key reads as null.
                string requestBody = new StreamReader(ctx.Request.Data).ReadToEnd();
                NameValueCollection data = ParseFormUrlEncoded(requestBody);

                // Any other status gets the default status code and writes no log.
                if (data["payment_status"] != "Completed")
                {
                    await ctx.Response.Send("Payment not completed");
                    return;
                }

                using (VanGuard van = new VanGuard())
                {
                    var provider = await van.DonateProviders.FirstOrDefaultAsync(p => p.Provider == "PayPal");
                    if (provider == null)
                    {
                        await ctx.Response.Send("Provider not found");
                        return;
                    }

                    // Config is parsed dynamically, so a missing BusinessEmail property gives null
                    // rather than an error.
                    dynamic config = JsonConvert.DeserializeObject(provider.Config);
                    string businessEmail = config.BusinessEmail;

                    // Ordinal, case-sensitive comparison; a mismatch gets 403.
                    if (data["receiver_email"] != businessEmail)
                    {
                        ctx.Response.StatusCode = 403;
                        await ctx.Response.Send("Invalid receiver");
                        return;
                    }

                    string txnId = data["txn_id"];
                    // Only logs with status Success count as duplicates, so a transaction stored
                    // under another status does not block this one.
                    if (await van.DonateLogs.AnyAsync(l => l.TransactionId == txnId && l.Status == "Success"))
                    {
                        ctx.Response.StatusCode = 409;
                        await ctx.Response.Send("Duplicate TXN");
                        return;
                    }

                    string custom = data["custom"];
                    // The custom field carries the JID.
                    if (int.TryParse(custom, out int jid))
                    {
                        string mcGross = data["mc_gross"];
                        // InvariantCulture makes "10.00" parse with a dot in any server locale; a
                        // missing mc_gross makes decimal.Parse throw, which ends in the 500 reply.
                        decimal amount = decimal.Parse(mcGross, CultureInfo.InvariantCulture);

                        var packages = JsonConvert.DeserializeObject<List<DonatePackageDto>>(provider.Packages);
                        // A price matches within one cent: 9.995 matches a 10.00 package
                        // (difference 0.005), but 9.99 does not (0.01 is not below 0.01). When
                        // several packages qualify, the first one in the list wins.
                        var pkg = packages.FirstOrDefault(p => Math.Abs(p.Price - amount) < 0.01m);

                        if (pkg != null)
                        {
                            // The log stores the package's price and silk, not the raw mc_gross
                            // value.
                            van.DonateLogs.Add(new DonateLog
                            {
                                TransactionId = txnId,
                                Provider = "PayPal",
                                Status = "Success",
                                Amount = pkg.Price,
                                Silk = pkg.Silk,
                                Description = $"Purchased {pkg.Silk} Silk (IPN)",
                                JID = jid,
                                IpAddress = "PayPal_IP"
                            });

                            // GiveSilk uses its own context and logs its own errors, so the log
                            // added above is still saved if the stored procedure fails.
                            await GiveSilk(jid, pkg.Silk, 0);
                            await van.SaveChangesAsync();
                        }
                    }

                    await ctx.Response.Send("OK");
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON, parse failures and database errors all end here with 500.
                Log.Error($"PayPal Webhook Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send("Error");
            }
        }

        /// <summary>
        /// Expects a DonateLog already stored with the order id as TransactionId and with its JID
        /// and Silk set. The token is taken from the route parameters first and from the query
        /// string second.
        /// </summary>
        private static async Task CallbackPayPal(HttpContextBase ctx)
        {
            try
            {
                string token = null;
                if (ctx.Request.Url.Parameters["token"] != null)
                    token = ctx.Request.Url.Parameters["token"];
                else if (ctx.Request.Query.Elements["token"] != null)
                    token = ctx.Request.Query.Elements["token"];

                if (token == null)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send("Missing token");
                    return;
                }

                using (VanGuard van = new VanGuard())
                {
                    // A missing log or one already marked Success gets 400 before any call to
                    // PayPal.
                    var log = await van.DonateLogs.FirstOrDefaultAsync(l => l.TransactionId == token.ToString());
                    if (log == null || log.Status == "Success")
                    {
                        ctx.Response.StatusCode = 400;
                        await ctx.Response.Send("Already processed or invalid");
                        return;
                    }

                    // The provider row is dereferenced right away, so if it is absent the next
                    // line throws and the request ends in the 500 handler.
                    var provider = await van.DonateProviders.FirstOrDefaultAsync(p => p.Provider == "PayPal");
                    dynamic config = JsonConvert.DeserializeObject(provider.Config);
                    string clientId = config.ClientId;
                    string secret = config.ClientSecret;
                    string endpoint = config.Endpoint;

                    // Basic credentials are the base64 of "clientId:secret".
                    byte[] authBytes = Encoding.ASCII.GetBytes(clientId + ":" + secret);
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authBytes));

                    var content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("grant_type", "client_credentials")
                    });

                    // The token response's status is not checked; access_token is read straight
                    // from its JSON body.
                    var respToken = await _httpClient.PostAsync(endpoint + "/v1/oauth2/token", content);
                    dynamic jsonToken = JsonConvert.DeserializeObject(await respToken.Content.ReadAsStringAsync());
                    string accessToken = jsonToken.access_token;

                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                    // A failed order lookup gets 400 rather than a redirect.
                    var respOrder = await _httpClient.GetAsync(endpoint + "/v2/checkout/orders/" + token);
                    if (!respOrder.IsSuccessStatusCode)
                    {
                        ctx.Response.StatusCode = 400;
                        await ctx.Response.Send("Failed to get order details");
                        return;
                    }

                    dynamic orderJson = JsonConvert.DeserializeObject(await respOrder.Content.ReadAsStringAsync());
                    string status = orderJson.status;

                    // An approved order is captured, and the capture's status replaces the
                    // order's, so COMPLETED from either the order or the capture leads to
                    // crediting. An order already COMPLETED skips the capture.
                    if (status == "APPROVED")
                    {
                        // Capture is posted with an empty JSON body.
                        var respCapture = await _httpClient.PostAsync(endpoint + "/v2/checkout/orders/" + token + "/capture", new StringContent("", Encoding.UTF8, "application/json"));
                        if (!respCapture.IsSuccessStatusCode)
                        {
                            Log.Error("PayPal Capture Failed: " + await respCapture.Content.ReadAsStringAsync());
                            string failUrl = GetBaseUrl(ctx);
                            ctx.Response.StatusCode = 302;
                            // A capture failure sends the user to the dashboard's failed view
                            // instead of returning an error status.
                            ctx.Response.Headers.Add("Location", failUrl + "/dashboard?tab=donation&status=failed");
                            await ctx.Response.Send("");
                            return;
                        }

                        dynamic captureJson = JsonConvert.DeserializeObject(await respCapture.Content.ReadAsStringAsync());
                        status = captureJson.status;
                    }

                    // The log is marked in one statement before the silk is given, so a second
                    // callback for the same order finds nothing to credit.
                    if (status == "COMPLETED" && await van.DonateLogs.Where(l => l.TransactionId == token && l.Status != "Success")
                            .ExecuteUpdateAsync(u => u.SetProperty(l => l.Status, "Success")) == 1)
                    {
                        // JID and Silk come from the log row loaded earlier, since the update
                        // above changes only Status.
                        await GiveSilk(log.JID, log.Silk, 0);

                        string successUrl = GetBaseUrl(ctx);
                        ctx.Response.StatusCode = 302;
                        ctx.Response.Headers.Add("Location", successUrl + "/dashboard?tab=donation&status=success");
                        await ctx.Response.Send("");
                        return;
                    }

                    // Reached when the status is not COMPLETED or when the update changed no row
                    // because another callback had already marked the log.
                    string baseUrl = GetBaseUrl(ctx);
                    ctx.Response.StatusCode = 302;
                    ctx.Response.Headers.Add("Location", baseUrl + "/dashboard?tab=donation&status=failed");
                    await ctx.Response.Send("");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the null provider case, ends here with 500.
                Log.Error($"CallbackPayPal Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send("Internal Error");
            }
        }

        /// <summary>
        /// Adds silk and bonus and returns without touching the database when the total is zero or
        /// negative; for example 100 and 0 run the procedure with 100. The {0} and {1} placeholders
        /// are sent as SQL parameters. Errors are logged and not rethrown, so callers cannot tell
        /// whether the credit succeeded.
        /// </summary>
        private static async Task GiveSilk(int jid, int silkAmount, int bonusAmount)
        {
            int totalSilk = silkAmount + bonusAmount;
            if (totalSilk <= 0) return;

            try
            {
                using (VanGuard context = new VanGuard())
                {
                    await context.Database.ExecuteSqlRawAsync("EXEC _SharedUpdateSilkAmount {0}, {1}", jid, totalSilk);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"GiveSilk Error: {ex}");
            }
        }

        private static string GetBaseUrl(HttpContextBase ctx)
        {
            string scheme = ctx.Request.Url.Scheme;
            string host = ctx.Request.Url.Host;

            if (ctx.Request.Headers.AllKeys.Contains("Host"))
                return scheme + "://" + ctx.Request.Headers["Host"];

            int port = ctx.Request.Url.Port ?? 80;
            if ((scheme == "http" && port == 80) || (scheme == "https" && port == 443))
                return scheme + "://" + host;

            return $"{scheme}://{host}:{port}";
        }

        /// <summary>
        /// Backslashes become slashes and every ".ddj" becomes ".png", so "item\\a.ddj" maps to
        /// "/assets/icons/item/a.png"; a null or empty name gets the default icon.
        /// </summary>
        private static string GetIconPath(string assocFileIcon)
        {
            if (string.IsNullOrEmpty(assocFileIcon))
                return "/assets/icons/default.png";

            return "/assets/icons/" + assocFileIcon.Replace('\\', '/').Replace(".ddj", ".png");
        }

        /// <summary>
        /// Queries under three characters or all whitespace are refused. Errors are reported only
        /// in the JSON body's status field, and the HTTP status is left at its default. The cache
        /// key is lowercased so queries differing only in case share one entry, but on a miss the
        /// search runs with the query as typed.
        /// </summary>
        private static async Task SearchDrops(HttpContextBase ctx)
        {
            try
            {
                string query = ctx.Request.Query.Elements["query"] ?? "";
                if (string.IsNullOrWhiteSpace(query) || query.Length < 3)
                {
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Query too short" }));
                    return;
                }

                string cacheKey = "drop_search_item_" + query.ToLower();
                var cachedResponse = await WebCache.GetOrSetAsync<List<ItemDropDto>>(cacheKey, TimeSpan.FromMinutes(30), () => SearchGlobalItemDrops(query));

                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = cachedResponse }));
            }
            catch (Exception ex)
            {
                Log.Error("SearchDrops Error: " + ex.Message);
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }

        /// <summary>
        /// Works the same way as SearchDrops but for mobs. The inner call passes the query string,
        /// so it resolves to a string overload and not back to this handler.
        /// </summary>
        private static async Task SearchMobDrops(HttpContextBase ctx)
        {
            try
            {
                string query = ctx.Request.Query.Elements["query"] ?? "";
                if (string.IsNullOrWhiteSpace(query) || query.Length < 3)
                {
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Query too short" }));
                    return;
                }

                string cacheKey = "drop_search_mob_" + query.ToLower();
                var cachedResponse = await WebCache.GetOrSetAsync<List<MobDropDto>>(cacheKey, TimeSpan.FromMinutes(30), () => SearchMobDrops(query));

                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = cachedResponse }));
            }
            catch (Exception ex)
            {
                Log.Error("SearchMobDrops Error: " + ex.Message);
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }

        /// <summary>
        /// String properties default to empty, and PostbackParam defaults to "userid" when an entry
        /// does not set it.
        /// </summary>
        public class VoteSiteConfig
        {
            public int Id { get; set; }
            public string Name { get; set; } = "";
            public string Route { get; set; } = "";
            public string Url { get; set; } = "";
            public string Image { get; set; } = "";
            public int Reward { get; set; }
            public int Cooldown { get; set; }
            public string Ip { get; set; } = "";
            public string PostbackParam { get; set; } = "userid";
        }

        /// <summary>
        /// CharacterModelId and JobType are nullable, so a result may lack either one.
        /// </summary>
        public class SimpleRankingResult
        {
            public string CharName { get; set; }
            public int Points { get; set; }
            public int? CharacterModelId { get; set; }
            public int? JobType { get; set; }
        }
    }

    #endregion
}
