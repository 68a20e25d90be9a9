/*
 * Handles the vote and donation endpoints of the web server and prepares the SQL tables they use.
 * Vote state lives in VoteLogs as a row per user and site route. SubmitVote adds the row with an
 * Expire of the current time, or updates its IP if one already exists. ProcessVotePostback later
 * credits silk and pushes Expire forward by the site's Cooldown hours. GetVoteSites and SubmitVote
 * read Expire to decide whether voting is allowed, and all three handlers look up sites in the
 * shared _voteSites list and sessions in _activeTokens. GetDonationMethods returns a fixed
 * catalogue, and FetchGlobalLogs serves recent global messages through a 60-second cache.
 */
using Database.SILKROAD_R_SHARD;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Data;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Creates _WebVoteLog and _WebDonateLog if they are not already present, so it can run at
        /// every start. The tables must exist before the handlers below query VoteLogs or
        /// DonateLogs.
        /// </summary>
        private static async Task EnsureVoteTables()
        {
            // Any failure is logged and swallowed, so the caller continues even when the tables
            // could not be created.
            try
            {
                using (var ctx = new VanGuard())
                {
                    // TABLE VOTE
                    string sqlVote = @"
                IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebVoteLog' AND xtype='U')
                CREATE TABLE _WebVoteLog (
                    ID INT IDENTITY(1,1) PRIMARY KEY,
                    Jid INT NOT NULL,
                    Site NVARCHAR(50) NOT NULL,
                    Ip NVARCHAR(50) NOT NULL,
                    Fingerprint NVARCHAR(255) DEFAULT '',
                    Expire DATETIME NOT NULL,
                    CreatedAt DATETIME DEFAULT GETDATE()
                )";
                    // Each script runs on its own, so the vote table is kept even if the donate
                    // script fails afterwards.
                    await ctx.Database.ExecuteSqlRawAsync(sqlVote);
                    // TABLE DONATE
                    string sqlDonate = @"
                IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebDonateLog' AND xtype='U')
                CREATE TABLE _WebDonateLog (
                    ID INT IDENTITY(1,1) PRIMARY KEY,
                    Service NVARCHAR(50) NOT NULL,
                    OrderId NVARCHAR(100) NOT NULL,
                    Status NVARCHAR(50) NOT NULL,
                    Amount INT NOT NULL DEFAULT 0,
                    Silk INT NOT NULL DEFAULT 0,
                    Description NVARCHAR(MAX),
                    UserJid INT NOT NULL,
                    UserIp NVARCHAR(50) NOT NULL,
                    CreatedAt DATETIME DEFAULT GETDATE()
                )";
                    await ctx.Database.ExecuteSqlRawAsync(sqlDonate);
                }
            }
            catch (Exception ex) { Log.Error($"EnsureVoteTables Error: {ex}"); }
        }
        // --- VOTE HANDLERS ---
        private static async Task GetVoteSites(HttpContextBase ctx)
        {
            // The token is optional here: without a valid session userJid stays 0 and every site
            // is reported as votable.
            string token = ctx.Request.Headers["Admin-Token"];
            int userJid = 0;
            // The lookup uses only the session's Jid; its Expiry field is not read in this method.
            if (!string.IsNullOrEmpty(token) && _activeTokens.TryGetValue(token, out var session))
            {
                userJid = session.Jid;
            }
            var result = new List<object>();
            using (var db = new VanGuard())
            {
                foreach (var site in _voteSites)
                {
                    // Defaults mean "can vote now", with DateTime.MinValue as nextVote when there
                    // is no cooldown to report.
                    bool canVote = true;
                    DateTime nextVote = DateTime.MinValue;
                    if (userJid > 0)
                    {
                        // Takes the newest row by CreatedAt for this user and site route; a row
                        // whose Expire is later than now blocks voting. For example, a postback at
                        // 10:00 on a 12-hour cooldown gives Expire 22:00, so until then canVote is
                        // false and nextVote is 22:00.
                        var lastLog = await db.VoteLogs.Where(v => v.Jid == userJid && v.Site == site.Route).OrderByDescending(v => v.CreatedAt).FirstOrDefaultAsync();
                        if (lastLog != null && lastLog.Expire > DateTime.Now)
                        {
                            canVote = false;
                            nextVote = lastLog.Expire;
                        }
                    }
                    // The client receives only these fields of the site config.
                    result.Add(new
                    {
                        id = site.Id,
                        name = site.Name,
                        image = site.Image,
                        reward = site.Reward,
                        cooldown = site.Cooldown,
                        canVote = canVote,
                        nextVote = nextVote
                    });
                }
            }
            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = result }));
        }
        private static async Task SubmitVote(HttpContextBase ctx)
        {
            string token = ctx.Request.Headers["Admin-Token"];
            // Unlike GetVoteSites, a vote needs a known token whose session has not expired;
            // otherwise the client gets 401 and must log in again.
            if (string.IsNullOrEmpty(token) || !_activeTokens.TryGetValue(token, out var session) || session.Expiry < DateTime.Now)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 401, Data = "Session expired, please re-login" }));
                return;
            }
            try
            {
                // Parses the body dynamically; a missing or non-numeric siteId makes the cast
                // throw, which the catch turns into a 500 response.
                var req = JsonConvert.DeserializeObject<dynamic>(ctx.Request.DataAsString);
                int siteId = (int)req.siteId;
                var site = _voteSites.FirstOrDefault(s => s.Id == siteId);
                if (site == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 404, Data = "Site not found" }));
                    return;
                }
                using (var db = new VanGuard())
                {
                    // Same cooldown test as GetVoteSites, so a user the listing shows as blocked
                    // is refused here with 400 and the expiry time.
                    var lastLog = await db.VoteLogs.Where(v => v.Jid == session.Jid && v.Site == site.Route).OrderByDescending(v => v.CreatedAt).FirstOrDefaultAsync();
                    if (lastLog != null && lastLog.Expire > DateTime.Now)
                    {
                        ctx.Response.StatusCode = 400;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 400, Data = $"Cooldown active until {lastLog.Expire}" }));
                        return;
                    }
                    // A new row gets Expire equal to the current time, so it sets no cooldown by
                    // itself. An existing row only has its IP refreshed, and its Expire is left
                    // for the postback to advance.
                    var logEntry = await db.VoteLogs.FirstOrDefaultAsync(v => v.Jid == session.Jid && v.Site == site.Route);
                    if (logEntry == null)
                    {
                        logEntry = new VoteLog { Jid = session.Jid, Site = site.Route, Ip = ctx.Request.Source.IpAddress, Expire = DateTime.Now };
                        await db.VoteLogs.AddAsync(logEntry);
                    }
                    else
                    {
                        logEntry.Ip = ctx.Request.Source.IpAddress;
                    }
                    await db.SaveChangesAsync();
                    // Fills the placeholders in the site's URL template, including the user's Jid.
                    // The client is expected to open the returned URL.
                    string redirectUrl = site.Url.Replace("SERVER_ID", "123").Replace("{JID}", session.Jid.ToString());
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = redirectUrl }));
                }
            }
            catch (Exception ex)
            {
                Log.Error($"SubmitVote Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Data = "Internal Server Error" }));
            }
        }
        private static async Task ProcessVotePostback(HttpContextBase ctx)
        {
            try
            {
                // Logs each incoming postback URL before any checks run.
                Log.Information($"ProcessVotePostback Error: {ctx.Request.Url}");
                // The site route is the last path segment, for example "c" in "/a/b/c". A path
                // with no segments makes Last throw, and the catch returns 500.
                string[] segments = ctx.Request.Url.RawWithoutQuery.Split('/', StringSplitOptions.RemoveEmptyEntries);
                string siteRoute = segments.Last();
                int qIndex = siteRoute.IndexOf('?');
                // Cuts off anything after a '?' in case a query string is still attached to the
                // segment.
                if (qIndex != -1) siteRoute = siteRoute.Substring(0, qIndex);
                VoteSiteConfig config = _voteSites.FirstOrDefault(s => s.Route.Equals(siteRoute, StringComparison.OrdinalIgnoreCase));
                if (config == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send("Site not found");
                    return;
                }
                string remoteIp = ctx.Request.Source.IpAddress;
                // The site's Ip setting is a comma-separated allow list; entries are trimmed and
                // empty ones dropped. An empty setting yields an empty list, so requests from any
                // address are accepted.
                var allowedIps = config.Ip.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
                if (allowedIps.Any() && !allowedIps.Contains(remoteIp))
                {
                    Log.Warning($"Unauthorized {config.Name} postback from {remoteIp}");
                    ctx.Response.StatusCode = 401;
                    await ctx.Response.Send("Unauthorized IP: " + remoteIp);
                    return;
                }
                // Reads the user id from the query parameter named in the site config and falls
                // back to an empty string when it is absent.
                string jidStr = ctx.Request.Query.Elements[config.PostbackParam] ?? "";
                if (string.IsNullOrEmpty(jidStr) && config.PostbackParam == "custom")
                    jidStr = ctx.Request.Query.Elements["custom"] ?? "";
                // Non-numeric, zero or negative ids are refused before any database work.
                if (!int.TryParse(jidStr, out int jid) || jid <= 0)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send("Missing or invalid user ID");
                    return;
                }
                using (var vanguard = new VanGuard())
                {
                    var now = DateTime.Now;
                    var voteLog = await vanguard.VoteLogs.FirstOrDefaultAsync(v => v.Jid == jid && v.Site == config.Route);
                    // A postback that arrives while the stored Expire is still in the future is
                    // refused, so no reward is credited during a cooldown.
                    if (voteLog != null && voteLog.Expire > now)
                    {
                        Log.Warning($"{config.Name} postback for {jid} during cooldown from {remoteIp}");
                        ctx.Response.StatusCode = 400;
                        await ctx.Response.Send("Cooldown active");
                        return;
                    }
                    // Credits the site's Reward in silk to the user; the final argument is passed
                    // as 0.
                    await GiveSilk(jid, config.Reward, 0);
                    // Log Donasi
                    var donateLog = new DonateLog
                    {
                        Provider = "Vote",
                        TransactionId = Guid.NewGuid().ToString(),
                        Status = "true",
                        Amount = 0,
                        Silk = config.Reward,
                        Description = $"[{config.Name}] Vote Reward",
                        JID = jid,
                        IpAddress = remoteIp
                    };
                    await vanguard.DonateLogs.AddAsync(donateLog);
                    // Creates the vote row if SubmitVote never ran for this user and site;
                    // otherwise extends its Expire. Either way Expire becomes now plus Cooldown
                    // hours, for example 3 hours from 14:00 gives 17:00.
                    if (voteLog == null)
                    {
                        voteLog = new VoteLog { Jid = jid, Site = config.Route, Ip = remoteIp, Expire = now.AddHours(config.Cooldown) };
                        await vanguard.VoteLogs.AddAsync(voteLog);
                    }
                    else
                    {
                        voteLog.Expire = now.AddHours(config.Cooldown);
                        voteLog.Ip = remoteIp;
                    }
                    // The donation record and the vote-row change are saved in a single
                    // SaveChangesAsync call, after GiveSilk has already run.
                    await vanguard.SaveChangesAsync();
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send("OK");
                }
            }
            catch (Exception ex)
            {
                Log.Error($"ProcessVotePostback Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send("Internal Server Error");
            }
        }
        // --- DONATION METHODS ---
        private static async Task GetDonationMethods(HttpContextBase ctx)
        {
            // The catalogue is built as constant data on every call and does not read the
            // database.
            var methods = new[]
            {
            new { id = "paypal", name = "PayPal", icon = "fab fa-paypal", description = "Instant delivery" },
            new { id = "crypto", name = "Cryptocurrency", icon = "fab fa-bitcoin", description = "BTC, ETH, LTC" },
            new { id = "stripe", name = "Credit Card", icon = "far fa-credit-card", description = "Visa, Mastercard" }
        };
            // Each package lists its base silk, bonus and price as separate fields; the client
            // combines them.
            var packages = new[]
            {
            new { id = 1, name = "Small Pack", silk = 100, bonus = 10, price = 0},
            new { id = 2, name = "Medium Pack", silk = 550, bonus = 50, price = 50},
            new { id = 3, name = "Large Pack", silk = 1200, bonus = 100, price = 200}
        };
            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = new { methods, packages } }));
        }
        private static async Task<List<GlobalLogDto>> FetchGlobalLogs(string charName = null)
        {
            // Each character name gets its own cache entry and the unfiltered list uses
            // "Global_Log"; entries are requested with a 60-second lifetime.
            string cacheKey = string.IsNullOrEmpty(charName) ? "Global_Log" : $"Global_Log_{charName}";
            return await WebCache.GetOrSetAsync(cacheKey, TimeSpan.FromSeconds(60), async () =>
            {
                using var vanContext = new VanGuard();
                using var shardContext = new SILKROAD_R_SHARD();
                var query = vanContext.WebLatestGlobals.AsQueryable();

                // Checks the name first: an unknown name returns an empty list instead of the
                // unfiltered log.
                if (!string.IsNullOrEmpty(charName))
                {
                    // FirstOrDefaultAsync gives 0 when no character matches, which is why the next
                    // test is charId > 0.
                    int charId = await shardContext.Chars.Where(c => c.CharName16 == charName).Select(c => c.CharId).FirstOrDefaultAsync();
                    if (charId > 0)
                        query = query.Where(x => x.CharID == charId);
                    else
                        return new List<GlobalLogDto>();
                }
                // Only the ten newest entries by Date are returned.
                var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
                var result = new List<GlobalLogDto>();
                foreach (var log in logs)
                {
                    // Looks up each entry's character name separately, using "Unknown" if the
                    // character is no longer found, and converts the date into relative text.
                    var cName = await shardContext.Chars.Where(c => c.CharId == log.CharID).Select(c => c.CharName16).FirstOrDefaultAsync();
                    result.Add(new GlobalLogDto
                    {
                        charName = cName ?? "Unknown",
                        message = log.Message,
                        timeAgo = Utility.GetTimeAgo(log.Date)
                    });
                }
                return result;
            });
        }
    }
}
