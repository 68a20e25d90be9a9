/*
 * Serves the web API's home page, player lookup, login and registration endpoints, each answering
 * with a JSON body that repeats the HTTP status as status_code next to a message. Home data comes
 * from the account, shard and VanGuard contexts, and most parts are read through WebCache with
 * short lifetimes, while fortress info is queried on every call. Login and registration both need
 * an entry from the shared _activeCaptchas map, consume it only on a match, and turn the password
 * into a lowercase hex MD5 string before touching the account database. A successful login stores
 * a UserSession in the shared _activeTokens map under a fresh GUID token that is returned to the
 * client.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using WatsonWebserver.Core;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database;
using BelleVan.Crontimer;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Builds the home payload from five parts: player and account counts, the latest news, the
        /// settings rows, job stats and fortress info. Any exception from the cached parts ends in
        /// a 500 with a generic message, so no partial payload is sent.
        /// </summary>
        private static async Task GetHome(HttpContextBase ctx)
        {
            try
            {
                // Counts are stable — cache for 15s. News/settings cache for 5min.
                var counts = await WebCache.GetOrSetAsync("Home_Counts", TimeSpan.FromSeconds(15), async () =>
                {
                    // All three counts are read in one factory and returned as one tuple, so they
                    // share a cache entry and the contexts are disposed as soon as the tuple is
                    // built. Only rows whose Status equals the Online value are counted as
                    // players.
                    using (var context = new SILKROAD_R_ACCOUNT()) using (var shardContext = new SILKROAD_R_SHARD()) using (var vanContext = new VanGuard())
                        return (
                            accounts: await context.TbUsers.CountAsync(),
                            guilds: await shardContext.Guilds.CountAsync(),
                            players: await vanContext.GameServerOnlinePlayerStatuses.CountAsync(x => x.Status == (int)PlayerOnlineStatus.Online)
                        );
                });

                // Newest three rows by descending ID; fewer rows simply yield a shorter list.
                var news = await WebCache.GetOrSetAsync("Home_News_V2", TimeSpan.FromMinutes(5), async () =>
                {
                    using (var vanContext = new VanGuard())
                        return await vanContext.WebNews.OrderByDescending(x => x.ID).Take(3).ToListAsync();
                });

                var settings = await WebCache.GetOrSetAsync("Home_Settings", TimeSpan.FromMinutes(5), async () =>
                {
                    using (var vanContext = new VanGuard())
                    {
                        // Seeds six default key/value rows only when the table holds no rows at
                        // all, so values edited later are never overwritten.
                        if (!await vanContext.WebSettings.AnyAsync())
                        {
                            vanContext.WebSettings.AddRange(new List<Database.Models._WebSettings>
                            {
                                new Database.Models._WebSettings { Key = "HOME_CAP", Value = "110 CAP" },
                                new Database.Models._WebSettings { Key = "HOME_RACE", Value = "EU + CH" },
                                new Database.Models._WebSettings { Key = "HOME_TEXT_1", Value = "OPEN MARKET" },
                                new Database.Models._WebSettings { Key = "HOME_TEXT_2", Value = "FREE SILK" },
                                new Database.Models._WebSettings { Key = "HOME_TEXT_3", Value = "DROP SYSTEM" },
                                new Database.Models._WebSettings { Key = "HOME_TEXT_4", Value = "SOX WEAPONS" }
                            });
                            await vanContext.SaveChangesAsync();
                        }
                        // Returns every row, whether seeded just now or already present.
                        return await vanContext.WebSettings.ToListAsync();
                    }
                });

                var jobStats = await WebCache.GetOrSetAsync("Home_JobStats", TimeSpan.FromMinutes(5), GetJobSuitStats);

                // Not cached, so it hits the shard database on each home request. It catches its
                // own errors and returns an empty list, so a fortress failure never turns the home
                // response into a 500.
                var fortressInfo = await FetchFortressInfo(ctx);

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                {
                    status_code = 200,
                    message = "Loaded home data successfully",
                    data = new
                    {
                        stats = new
                        {
                            accounts = counts.accounts,
                            guilds = counts.guilds,
                            players = counts.players
                        },
                        news,
                        settings,
                        job_stats = jobStats,
                        fortress_info = fortressInfo
                    }
                }));
            }
            catch (Exception ex)
            {
                // Only the message is logged here; the client gets the fixed text without
                // exception details.
                Log.Error($"GetHome Error: {ex.Message}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error" }));
            }
        }

        /// <summary>
        /// Lists the known fortresses with owner, tax and status, sorted by fortress id. Guild is
        /// eagerly included so the owner name is available without a second query per row.
        /// </summary>
        private static async Task<List<object>> FetchFortressInfo(HttpContextBase ctx)
        {
            try {
                using var shardContext = new SILKROAD_R_SHARD();
                var sieges = await shardContext.SiegeFortresses.Include(x => x.Guild).ToListAsync();
                var result = new List<object>();
                foreach (var siege in sieges)
                {
                    string name = "Unknown Fortress";
                    string icon = "fort_unknown.png";

                    // Maps each known id to a display name and icon file; ids 5 and 6 reuse the
                    // icons of ids 1 and 2.
                    switch (siege.FortressId)
                    {
                        case 1: name = "Jangan Fortress"; icon = "fort_jangan.png"; break;
                        case 2: name = "Bandit Fortress"; icon = "fort_evilorder.png"; break;
                        case 3: name = "Hotan Fortress"; icon = "fort_hotan.png"; break;
                        case 4: name = "Constantinople Fortress"; icon = "fort_constantinople.png"; break;
                        case 5: name = "Jangan Fortress (Small)"; icon = "fort_jangan.png"; break;
                        case 6: name = "Bandit Fortress (Small)"; icon = "fort_evilorder.png"; break;
                        // Ids outside 1 to 6 are skipped entirely, so unknown fortresses never
                        // appear in the output.
                        default: continue;
                    }

                    // Owner falls back to "NPC" when no guild row was loaded, and status depends
                    // only on GuildId, so GuildId 0 gives "Unoccupied".
                    result.Add(new
                    {
                        id = siege.FortressId,
                        name = name,
                        icon = $"/assets/images/sro/etc/{icon}",
                        guildName = siege.Guild?.Name ?? "NPC",
                        taxRatio = siege.TaxRatio,
                        introduction = siege.Introduction ?? "",
                        status = siege.GuildId != 0 ? "Occupied" : "Unoccupied"
                    });
                }
                // The entries are anonymous objects stored as object, so the id is read through
                // dynamic to sort by it. For example, database order 3, 1, 2 is returned as 1, 2,
                // 3.
                return result.OrderBy(x => ((dynamic)x).id).ToList();
            } catch (Exception ex)
            {
                // Any database or mapping error yields an empty list rather than propagating.
                Log.Error($"FetchFortressInfo Error: {ex.Message}");
                return new List<object>();
            }
        }

        /// <summary>
        /// Resolves a character by the "name" query value through the string overload of
        /// GetPlayerDetail and wraps its result in the standard envelope.
        /// </summary>
        private static async Task GetPlayerDetail(HttpContextBase ctx)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                // A missing or empty name stops here with 400 before any cache or database access.
                string charName = ctx.Request.Query.Elements["name"];
                if (string.IsNullOrEmpty(charName))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Name is required" }));
                    return;
                }

                // The cache key uses the name exactly as received, so "Abc" and "abc" are cached
                // as separate entries for five minutes each.
                var response = await WebCache.GetOrSetAsync($"PlayerDetail_{charName}", TimeSpan.FromMinutes(5), () => GetPlayerDetail(charName));

                // A null result from the lookup is reported as 404 rather than as an empty
                // success.
                if (response == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 404, message = "Player not found" }));
                    return;
                }

                // The timing is logged only on the success path; 400, 404 and error exits do not
                // log it.
                sw.Stop();
                Log.Information($"[PlayerDetail] Loaded {charName} in {sw.ElapsedMilliseconds}ms");

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                {
                    status_code = 200,
                    message = "Success",
                    data = response
                }));
            }
            catch (Exception ex)
            {
                // The full exception is logged, and its message is also appended to the 500
                // response text.
                Log.Error($"GetPlayerDetail Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error: " + ex.Message }));
            }
        }

        /// <summary>
        /// Classifies an item code name by substring, checked in order. "_B_RARE" and "_C_RARE"
        /// must be tested first because they also contain "_RARE"; for example "X_B_RARE" gives
        /// "SOM", while "X_RARE" or "X_A_RARE" gives "SOS". A null codeName throws.
        /// </summary>
        private static string GetSoxType(string codeName)
        {
            if (codeName.Contains("_B_RARE")) return "SOM";
            if (codeName.Contains("_C_RARE")) return "SUN";
            if (codeName.Contains("_A_RARE") || codeName.Contains("_RARE")) return "SOS"; // Focusing on rare/sox detection
            return "Normal";
        }

        /// <summary>
        /// Maps an equipment slot index to a label. Slots 11 and 12 both give "Ring", and slot 8,
        /// negatives and anything above 12 fall to "Other".
        /// </summary>
        private static string GetItemType(int slot)
        {
            return slot switch
            {
                0 => "Head",
                1 => "Chest",
                2 => "Shoulder",
                3 => "Hands",
                4 => "Legs",
                5 => "Foot",
                6 => "Weapon",
                7 => "Shield",
                9 => "Earring",
                10 => "Necklace",
                11 => "Ring",
                12 => "Ring",
                _ => "Other"
            };
        }

        /// <summary>
        /// Checks body, then captcha, then credentials, answering 400, 400 and 401 respectively,
        /// and issues a 24 hour session token on success.
        /// </summary>
        private static async Task WebLogin(HttpContextBase ctx)
        {
            try
            {
                string requestString = ctx.Request.DataAsString;
                if (string.IsNullOrEmpty(requestString))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Empty request data" }));
                    return;
                }

                // Malformed JSON throws and is answered by the catch block with 500; only a body
                // that deserializes to null gets the 400 below.
                WebLogin_Request request = JsonConvert.DeserializeObject<WebLogin_Request>(requestString);

                if (request == null)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid login data" }));
                    return;
                }

                // The conditions short-circuit left to right. The entry is removed only after id,
                // expiry and case-insensitive code all match, so a wrong code leaves the captcha
                // usable until it expires. If TryRemove fails because another request already
                // consumed it, this request is rejected too, so one captcha admits at most one
                // attempt.
                if (string.IsNullOrEmpty(request.CaptchaId) || string.IsNullOrEmpty(request.CaptchaCode) || !_activeCaptchas.TryGetValue(request.CaptchaId, out var captcha) || captcha.Expiry < DateTime.Now || !captcha.Code.Equals(request.CaptchaCode, StringComparison.OrdinalIgnoreCase) || !_activeCaptchas.TryRemove(request.CaptchaId, out _))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid or expired captcha" }));
                    return;
                }

                using (SILKROAD_R_ACCOUNT context = new SILKROAD_R_ACCOUNT())
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        // Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32
                        // character string; byte 0x0A becomes "0a". This must produce the same
                        // form that is stored in the Password column, or no login matches.
                        byte[] inputBytes = Encoding.Default.GetBytes(request.Password);
                        byte[] hashBytes = md5.ComputeHash(inputBytes);
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < hashBytes.Length; i++)
                        {
                            sb.Append(hashBytes[i].ToString("x2"));
                        }
                        string passwordHashString = sb.ToString();

                        // Matches user id and hash together, so a wrong user name and a wrong
                        // password give the same 401.
                        var user = await context.TbUsers.FirstOrDefaultAsync(x =>
                            x.StrUserId == request.UserName && x.Password == passwordHashString);

                        if (user != null)
                        {
                            string token = Guid.NewGuid().ToString();
                            // Admin rights require both SecPrimary and SecContent to equal 1;
                            // either alone gives a normal session.
                            bool isAdmin = (user.SecPrimary == 1 && user.SecContent == 1);
                            // The indexer overwrites any entry with the same key; the session
                            // expires 24 hours after login by local time.
                            _activeTokens[token] = new UserSession
                            {
                                Expiry = DateTime.Now.AddHours(24),
                                IsAdmin = isAdmin,
                                Username = user.StrUserId,
                                Jid = user.Jid
                            };

                            ctx.Response.StatusCode = 200;
                            await ctx.Response.Send(JsonConvert.SerializeObject(new
                            {
                                status_code = 200,
                                message = "Login successful",
                                data = new
                                {
                                    token = token,
                                    username = user.StrUserId,
                                    isAdmin = isAdmin
                                }
                            }));
                            return;
                        }
                    }
                    // Reached only when no user matched, since the success branch returns earlier.
                    ctx.Response.StatusCode = 401;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 401, message = "Invalid credentials" }));
                }
            }
            catch (Exception ex)
            {
                Log.Error($"WebLogin Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error" }));
            }
        }

        /// <summary>
        /// Validates fields and captcha, then registers through a stored procedure, turning its
        /// negative return codes into 400 messages.
        /// </summary>
        private static async Task WebRegister(HttpContextBase ctx)
        {
            try
            {
                string requestString = ctx.Request.DataAsString;
                if (string.IsNullOrEmpty(requestString))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Empty request data" }));
                    return;
                }

                WebRegister_Request request = JsonConvert.DeserializeObject<WebRegister_Request>(requestString);

                // Whitespace-only user name, password or email counts as missing; captcha fields
                // are checked afterwards.
                if (request == null || string.IsNullOrWhiteSpace(request.UserName) || string.IsNullOrWhiteSpace(request.Password) || string.IsNullOrWhiteSpace(request.Email))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid registration data" }));
                    return;
                }

                // Captcha validation (Re-using the same captcha map for registration too)
                if (string.IsNullOrEmpty(request.CaptchaId) || string.IsNullOrEmpty(request.CaptchaCode) || !_activeCaptchas.TryGetValue(request.CaptchaId, out var captcha) || captcha.Expiry < DateTime.Now || !captcha.Code.Equals(request.CaptchaCode, StringComparison.OrdinalIgnoreCase) || !_activeCaptchas.TryRemove(request.CaptchaId, out _))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid or expired captcha" }));
                    return;
                }

                using (SILKROAD_R_ACCOUNT context = new SILKROAD_R_ACCOUNT())
                {
                    // Extract country and IP
                    string ip = GetIP(ctx);
                    // The client IP is resolved to a country code for the procedure call; an empty
                    // result falls back to a fixed code so the procedure always receives a value.
                    string countryCode = await GetCountryCode(ip);
                    if (string.IsNullOrEmpty(countryCode)) countryCode = "EG";


                    // Hashes exactly as WebLogin does, so an account created here can be logged
                    // into there.
                    using (MD5 md5 = MD5.Create())
                    {
                        byte[] inputBytes = Encoding.Default.GetBytes(request.Password);
                        byte[] hashBytes = md5.ComputeHash(inputBytes);
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < hashBytes.Length; i++)
                        {
                            sb.Append(hashBytes[i].ToString("x2"));
                        }
                        string passwordHashString = sb.ToString();

                        // Call _Rigid_Register_User
                        var result = await context.Database.SqlQueryRaw<int>("EXEC SILKROAD_R_ACCOUNT.dbo._Rigid_Register_User {0}, {1}, {2}, '1', '1', {3}, {4}", 
                            request.UserName, passwordHashString, request.Email, countryCode, ip).ToListAsync();

                        // If the procedure returns no rows, FirstOrDefault gives 0, which is not
                        // negative and therefore counts as success.
                        int returnCode = result.FirstOrDefault();

                        if (returnCode < 0)
                        {
                            // Known codes map to fixed texts and several share one text; any other
                            // negative code is echoed. For example -2000 gives "Email already
                            // exists in system", while -1234 gives "Registration failed (Error:
                            // -1234)".
                            string errorMsg = returnCode switch
                            {
                                -1000 => "Username already exists in system",
                                -2000 => "Email already exists in system",
                                -2001 => "Username already exists in system",
                                -3000 or -4000 => "System error during registration",
                                -5000 => "System error during registration",
                                -6002 or -6003 or -6004 => "System error during registration",
                                -7000 => "System error during registration",
                                -9998 => "Username is too short (min 6 chars)",
                                -9999 => "Password is too short (min 6 chars)",
                                _ => $"Registration failed (Error: {returnCode})"
                            };

                            ctx.Response.StatusCode = 400;
                            await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = errorMsg }));
                            return;
                        }

                        // Any non-negative return code, including 0, is treated as a successful
                        // registration.
                        ctx.Response.StatusCode = 200;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 200, message = "Registration successful" }));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"WebRegister Error: {ex}");
                ctx.Response.StatusCode = 500;
                // Unlike GetHome, the exception message is included in the response text.
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error: " + ex.Message }));
            }
        }
    }
}
