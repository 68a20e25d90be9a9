/*
 * Admin HTTP handlers over the VanGuard database. They manage news, download links, key/value
 * settings and a stream list, and they also offer read-only history and log endpoints that pass a
 * query-string character name to helper methods and return the result. Each handler creates its
 * own VanGuard context per request. Every write handler calls IsAdmin before reading the body and
 * answers 403 when it fails. News, downloads and settings go through Entity Framework sets and
 * drop the matching WebCache keys only after the save succeeds. Streams use parameterized SQL on
 * the context's connection and clear no cache. Every handler catches all exceptions, logs only
 * ex.Message, and answers 500 with a JSON object of code and message.
 */
using WatsonWebserver.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        // --- Helper to get real IP ---
        private static string GetIP(HttpContextBase ctx)
        {
            // 1. Try X-Forwarded-For (from Nginx)
            var forwarded = ctx.Request.Headers["X-Forwarded-For"];
            if (!string.IsNullOrEmpty(forwarded))
            {
                // Format is "client, proxy1, proxy2", so we take the first one
                string first = forwarded.Split(',')[0].Trim();
                // A header such as ", B" splits into an empty first entry, and that case returns
                // the connection address rather than B. For "A, B" the result is A with its spaces
                // trimmed.
                return string.IsNullOrEmpty(first) ? ctx.Request.Source.IpAddress.ToString() : first;
            }

            // 2. Try X-Real-IP (sometimes set by Nginx)
            var realIp = ctx.Request.Headers["X-Real-IP"];
            if (!string.IsNullOrEmpty(realIp))
            {
                // X-Real-IP is returned as the header gives it, with no splitting or trimming.
                return realIp;
            }

            // 3. Fallback: Watson's direct connection IP
            return ctx.Request.Source.IpAddress.ToString();
        }
        /// <summary>
        /// Dashboard summary for admins built from three row counts, one query each. The counts are
        /// awaited one after another because EF Core throws when two operations run at once on the
        /// same context.
        /// </summary>
        private static async Task GetAdminPanelHome(HttpContextBase ctx)
        {
            try
            {
                // 1. Strict Admin Check
                if (!IsAdmin(ctx))
                {
                    ctx.Response.StatusCode = 403;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" }));
                    return;
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();

                // 2. Get Counts ONLY (No heavy data transfer)
                // We use CountAsync because it's significantly faster than ToListAsync
                int newsCount = await vanContext.WebNews.CountAsync();
                int downloadsCount = await vanContext.WebDownloadLinks.CountAsync();
                int settingsCount = await vanContext.WebSettings.CountAsync();

                // 3. Send lightweight response
                ctx.Response.StatusCode = 200;
                // The anonymous object's property names become the JSON keys, so renaming
                // newsCount or the other two changes what the panel receives.
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                {
                    code = 200,
                    message = "Success",
                    data = new
                    {
                        newsCount,
                        downloadsCount,
                        settingsCount
                    }
                }));
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace, and the client always
                // gets the same fixed 500 text.
                Log.Error("GetAdminPanelHome Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Internal Server Error" }));
            }
        }

        // ===========================
        //      NEWS MANAGEMENT
        // ===========================
        private static async Task AddNews(HttpContextBase ctx)
        {
            // Creates one news row from an AddNewsRequest body. Descr is derived from Content, and
            // Date is stamped with the server's local time.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                var req = JsonConvert.DeserializeObject<AddNewsRequest>(body);

                // A body that deserializes to null, such as the JSON literal null, gets 400 as
                // plain text rather than JSON. Malformed JSON throws instead and ends in the 500
                // branch.
                if (req == null) { ctx.Response.StatusCode = 400; await ctx.Response.Send("Invalid Request"); return; }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                // Descr keeps the first 50 characters plus "...", so a 120-character Content gives
                // a 53-character Descr, while a Content of exactly 50 characters is stored
                // unchanged. A null Content makes the Length call throw and the reply 500.
                // Category falls back to "NEWS" only when null, so an empty string is stored as
                // is.
                var news = new BelleVan.Database.Models._WebNews
                {
                    Title = req.Title,
                    Content = req.Content,
                    Category = req.Category ?? "NEWS",
                    ImageURL = req.ImageUrl,
                    Date = DateTime.Now,
                    Descr = req.Content.Length > 50 ? req.Content.Substring(0, 50) + "..." : req.Content
                };

                vanContext.WebNews.Add(news);
                // The cache keys are removed after the save, not before. This way no read can
                // re-cache the old list once the keys are gone, and if the save throws the keys
                // stay untouched.
                await vanContext.SaveChangesAsync();

                // Clear both home and dedicated news cache
                WebCache.Remove("Home_News_V2");
                WebCache.RemoveStartingWith("News_V2_"); // Clears "News_V2_Limit50", "News_V2_Limit30", etc.

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "News added" }));
            }
            catch (Exception ex)
            {
                Log.Error("AddNews Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task DeleteNews(HttpContextBase ctx)
        {
            // Deletes the news row whose primary key is the id query parameter.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                // Safe parsing using TryParse (FormatException prevention)
                if (!int.TryParse(ctx.Request.Query.Elements["id"], out int id))
                {
                    // A missing id reads as null, which TryParse also rejects, so an absent id and
                    // a non-numeric id both end here with 400.
                    Log.Error($"DeleteNews: Invalid ID format '{ctx.Request.Query.Elements["id"]}'");
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 400, message = "Invalid ID" }));
                    return;
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                var news = await vanContext.WebNews.FindAsync(id);
                // An id with no matching row still gets 200 "News deleted" and leaves the caches
                // alone, so repeating a delete gives the same reply.
                if (news != null)
                {
                    vanContext.WebNews.Remove(news);
                    await vanContext.SaveChangesAsync();

                    // Clear both home and dedicated news cache
                    WebCache.Remove("Home_News_V2");
                    WebCache.RemoveStartingWith("News_V2_");
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "News deleted" }));
            }
            catch (Exception ex)
            {
                Log.Error("DeleteNews Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task UpdateNews(HttpContextBase ctx)
        {
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                // We use _WebNews model directly as it fits the request structure
                var req = JsonConvert.DeserializeObject<BelleVan.Database.Models._WebNews>(body);

                // The body is not checked for null: a body of JSON null makes req.ID throw and the
                // reply is 500, not the 400 that AddNews gives.
                using var vanContext = new BelleVan.Database.Context.VanGuard();
                // The body is read as a full _WebNews, but only Title, Category, Content and
                // ImageURL (when given) are copied. Date and Descr keep their stored values.
                var existing = await vanContext.WebNews.FindAsync(req.ID);
                // When no row has that ID, the handler saves nothing and still replies 200 "News
                // updated", so a miss looks the same as a hit to the caller.
                if (existing != null)
                {
                    // Title, Category and Content are copied exactly as deserialized, with no null
                    // test, unlike ImageURL below.
                    existing.Title = req.Title;
                    existing.Category = req.Category;
                    existing.Content = req.Content;
                    existing.ImageURL = req.ImageURL ?? existing.ImageURL;
                    await vanContext.SaveChangesAsync();

                    // Clear both home and dedicated news cache
                    WebCache.Remove("Home_News_V2");
                    WebCache.RemoveStartingWith("News_V2_");
                }
                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "News updated" }));
            }
            catch (Exception ex)
            {
                Log.Error("UpdateNews Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        // ===========================
        //    DOWNLOAD MANAGEMENT
        // ===========================

        private static async Task AddDownload(HttpContextBase ctx)
        {
            // Adds a download link. The Size text is turned into a byte count, and the request
            // fields are stored under other names: Name as Title, Type as Tags and Version as
            // Descr.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                // There is no null check here: a body of JSON null makes req.Size throw and the
                // reply is 500.
                var req = JsonConvert.DeserializeObject<AddDownloadRequest>(body);

                // Parse Size (e.g. "800 MB") into integer bytes
                long sizeBytes = 0;
                if (!string.IsNullOrEmpty(req.Size))
                {
                    // Upper-casing lets "800 mb" match the same unit tests as "800 MB". GB is
                    // tested first, then MB, then KB, and text with none of these units is taken
                    // as plain bytes.
                    string s = req.Size.Trim().ToUpper();
                    double multiplier = 1;

                    if (s.Contains("GB")) multiplier = 1024.0 * 1024 * 1024;
                    else if (s.Contains("MB")) multiplier = 1024.0 * 1024;
                    else if (s.Contains("KB")) multiplier = 1024.0;

                    // Extract just the number part
                    string numberPart = System.Text.RegularExpressions.Regex.Match(s, @"\d+(\.\d+)?").Value;

                    // Worked cases: "800 MB" gives 800 × 1,048,576 = 838,860,800 bytes, "1.5 GB"
                    // gives 1,610,612,736 and "2 KB" gives 2,048. With no digits the regex match
                    // is empty, TryParse fails and Size stays 0.
                    if (double.TryParse(numberPart, out double val))
                    {
                        // The cast drops the fraction, so "0.3 KB" (307.2) is stored as 307.
                        sizeBytes = (long)(val * multiplier);
                    }
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                vanContext.WebDownloadLinks.Add(new BelleVan.Database.Models._WebDownloadLinks
                {
                    Title = req.Name,
                    Url = req.Url,
                    Tags = req.Type,
                    Size = sizeBytes, // Use the calculated integer
                    Descr = req.Version,
                    ImageURL = ""
                });
                // Only the "Web_Downloads" key is cleared, and only once the save has committed.
                await vanContext.SaveChangesAsync();

                // Clear cache so new item appears immediately
                WebCache.Remove("Web_Downloads");

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Download added" }));
            }
            catch (Exception ex)
            {
                Log.Error($"AddDownload Error: {ex.Message}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task DeleteDownload(HttpContextBase ctx)
        {
            // Same flow as DeleteNews but over the download links, except that a missing row is
            // logged as a warning. The reply is 200 "Deleted" either way.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                // Safe parsing using TryParse (FormatException prevention)
                if (!int.TryParse(ctx.Request.Query.Elements["id"], out int id))
                {
                    Log.Error($"DeleteDownload: Invalid ID '{ctx.Request.Query.Elements["id"]}'");
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 400, message = "Invalid ID" }));
                    return;
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                var item = await vanContext.WebDownloadLinks.FindAsync(id);
                if (item != null)
                {
                    vanContext.WebDownloadLinks.Remove(item);
                    await vanContext.SaveChangesAsync();

                    // Clear cache
                    WebCache.Remove("Web_Downloads");
                }
                else
                {
                    Log.Warning($"DeleteDownload: Item {id} not found");
                }
                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Deleted" }));
            }
            catch (Exception ex)
            {
                Log.Error($"DeleteDownload Error: {ex.Message}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        // ===========================
        //      SETTINGS MANAGEMENT
        // ===========================
        private static async Task GetSettings(HttpContextBase ctx)
        {
            // Returns every setting ordered by Key, first seeding six defaults when the table is
            // empty.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                using var vanContext = new BelleVan.Database.Context.VanGuard();

                // 1. Fetch all settings ordered by key for consistent UI
                var settings = await vanContext.WebSettings.OrderBy(x => x.Key).ToListAsync();

                // 2. Auto-initialize if empty
                if (!settings.Any())
                {
                    // Seed default settings
                    vanContext.WebSettings.AddRange(new BelleVan.Database.Models._WebSettings[]
                    {
                new BelleVan.Database.Models._WebSettings { Key = "EXP_RATE", Value = "100" },
                new BelleVan.Database.Models._WebSettings { Key = "DROP_RATE", Value = "50" },
                new BelleVan.Database.Models._WebSettings { Key = "GOLD_RATE", Value = "30" },
                new BelleVan.Database.Models._WebSettings { Key = "MAINTENANCE", Value = "false" },
                new BelleVan.Database.Models._WebSettings { Key = "SERVER_NAME", Value = "Stonebridge" },
                new BelleVan.Database.Models._WebSettings { Key = "CAP", Value = "110" }
                    });
                    // The save comes before the re-read because the query goes to the database and
                    // would not return rows that are only added in the context. UpdateSettings
                    // deletes every stored key absent from its request, so sending it an empty
                    // list empties the table, and the next call here seeds these defaults again.
                    await vanContext.SaveChangesAsync();

                    // Re-fetch to send back to client
                    settings = await vanContext.WebSettings.OrderBy(x => x.Key).ToListAsync();
                }

                ctx.Response.StatusCode = 200;
                // data is the entity list itself, so every property Newtonsoft serializes on
                // _WebSettings reaches the client.
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Success", data = settings }));
            }
            catch (Exception ex)
            {
                Log.Error("GetSettings Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task UpdateSettings(HttpContextBase ctx)
        {
            // Treats the request as the complete settings set: stored keys missing from the list
            // are deleted, and listed keys are updated or added. Example: with EXP_RATE and CAP
            // stored, the request [EXP_RATE="200", MOTD="hi"] deletes CAP, sets EXP_RATE to 200
            // and adds MOTD, all in one save.
            try
            {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();

                // Deserializes the list sent by the admin UI
                var req = JsonConvert.DeserializeObject<List<BelleVan.Database.Models._WebSettings>>(body);

                // JSON null gives 400 here, but an empty list [] passes and deletes every stored
                // setting.
                if (req == null)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 400, message = "Invalid data" }));
                    return;
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();

                // --- DELETION LOGIC START ---
                // 1. Get keys from the incoming request
                var incomingKeys = req.Select(x => x.Key).ToHashSet();

                // 2. Find settings in DB that are NOT in the incoming list
                var toDelete = await vanContext.WebSettings
                    .Where(x => !incomingKeys.Contains(x.Key))
                    .ToListAsync();

                // 3. Remove them
                if (toDelete.Any())
                {
                    vanContext.WebSettings.RemoveRange(toDelete);
                }
                // --- DELETION LOGIC END ---

                // Save the updates (Add/Update existing)
                foreach (var item in req)
                {
                    // Each lookup is its own database query, one per item, and it does not see
                    // rows added earlier in this loop. A new key sent twice is therefore added
                    // twice. A stored key sent twice ends with the last value, because both
                    // lookups return the same tracked entity.
                    var existing = await vanContext.WebSettings.FirstOrDefaultAsync(x => x.Key == item.Key);
                    if (existing != null)
                    {
                        existing.Value = item.Value;
                        // Update marks the whole entity as modified. The entity is already tracked
                        // from the lookup, so the changed Value would be saved even without this
                        // call.
                        vanContext.WebSettings.Update(existing);
                    }
                    else
                    {
                        // Add new setting if it doesn't exist
                        vanContext.WebSettings.Add(new BelleVan.Database.Models._WebSettings
                        {
                            Key = item.Key,
                            Value = item.Value
                        });
                    }
                }

                // Single SaveChanges to commit both Deletes and Updates
                await vanContext.SaveChangesAsync();

                // Clear settings cache
                WebCache.Remove("Home_Settings");

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Settings updated" }));
            }
            catch (Exception ex)
            {
                Log.Error("UpdateSettings Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task GetUniqueHistory(HttpContextBase ctx)
        {
            try
            {
                // This handler does not call IsAdmin. The charName query value, null when absent,
                // goes straight to GetRecentUniquesInternal, and the result is sent as data.
                string charName = ctx.Request.Query.Elements["charName"];

                var response = await GetRecentUniquesInternal(charName);

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, data = response }));
            }
            catch (Exception ex)
            {
                Log.Error("GetUniqueHistory Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task GetGlobalHistory(HttpContextBase ctx)
        {
            try
            {
                // As in GetUniqueHistory, charName may be null and is passed through unchecked.
                string charName = ctx.Request.Query.Elements["charName"];

                var response = await FetchGlobalLogs(charName);

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, data = response }));
            }
            catch (Exception ex)
            {
                Log.Error("GetGlobalHistory Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task GetSoxLog(HttpContextBase ctx)
        {
            try
            {
                // Takes no query parameters; the whole result of GetLatestSoxDropLogs becomes
                // data.
                var response = await GetLatestSoxDropLogs();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, data = response }));
            }
            catch (Exception ex)
            {
                Log.Error("GetSoxLog Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task GetPvpLog(HttpContextBase ctx)
        {
            try
            {
                string charName = ctx.Request.Query.Elements["charName"];
                string type = ctx.Request.Query.Elements["type"];

                object response;

                // type is matched case-insensitively, so "job" or "JOB" selects job kills. A
                // missing type (null through ?.) or any other value selects PvP kills.
                if (type?.ToLower() == "job")
                    response = await GetLatestJobKillsAsync(charName);
                else
                    response = await GetLatestPvPKillsAsync(charName);

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, data = response }));
            }
            catch (Exception ex)
            {
                Log.Error("GetPvpLog Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }
        // ===========================
        //      STREAM MANAGEMENT
        // ===========================
        private static async Task GetStreams(HttpContextBase ctx)
        {
            try
            {
                // Reads the stream list with raw SQL on the context's connection, newest ID first,
                // and makes no IsAdmin check.
                using var vanContext = new BelleVan.Database.Context.VanGuard();
                var streams = new List<StreamDTO>();

                var conn = vanContext.Database.GetDbConnection();
                // ADO.NET commands need an open connection, so it is opened by hand. The using
                // declarations dispose the reader, the command and the context in reverse order
                // when the method ends.
                await conn.OpenAsync();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT ID, Platform, Channel, DisplayName, AvatarURL FROM _WebStreams ORDER BY ID DESC";

                using var reader = await cmd.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    // The ordinals follow the SELECT list, from 0 for ID through 4 for AvatarURL.
                    // Only AvatarURL is tested for NULL; a NULL in Platform, Channel or
                    // DisplayName makes GetString throw and the reply 500.
                    streams.Add(new StreamDTO
                    {
                        id = reader.GetInt32(0), // reader.GetInt32 is fine for primary keys
                        platform = reader.GetString(1),
                        channel = reader.GetString(2),
                        displayName = reader.GetString(3),
                        avatar = reader.IsDBNull(4) ? null : reader.GetString(4)
                    });
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Success", data = streams }));
            }
            catch (Exception ex)
            {
                Log.Error("GetStreams Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task AddStream(HttpContextBase ctx)
        {
            try {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                // Inserts one stream row. All four values travel as command parameters, so request
                // text never becomes part of the SQL string.
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                var req = JsonConvert.DeserializeObject<AddStreamRequest>(body);

                if (req == null) { ctx.Response.StatusCode = 400; await ctx.Response.Send("Invalid Request"); return; }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                var conn = vanContext.Database.GetDbConnection();
                await conn.OpenAsync();

                using var cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO _WebStreams (Platform, Channel, DisplayName, AvatarURL) VALUES (@p0, @p1, @p2, @p3)";

                var p0 = cmd.CreateParameter(); p0.ParameterName = "@p0"; p0.Value = req.Platform; cmd.Parameters.Add(p0);
                var p1 = cmd.CreateParameter(); p1.ParameterName = "@p1"; p1.Value = req.Channel; cmd.Parameters.Add(p1);
                var p2 = cmd.CreateParameter(); p2.ParameterName = "@p2"; p2.Value = req.DisplayName; cmd.Parameters.Add(p2);
                // A null AvatarURL is sent as DBNull.Value because ADO.NET treats a parameter
                // whose Value is null as not supplied rather than as SQL NULL.
                var p3 = cmd.CreateParameter(); p3.ParameterName = "@p3"; p3.Value = (object?)req.AvatarURL ?? DBNull.Value; cmd.Parameters.Add(p3);

                // No WebCache key is cleared because GetStreams queries the table on every call.
                await cmd.ExecuteNonQueryAsync();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Stream added" }));
            }
            catch (Exception ex) {
                Log.Error("AddStream Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }

        private static async Task DeleteStream(HttpContextBase ctx)
        {
            try {
                if (!IsAdmin(ctx)) { ctx.Response.StatusCode = 403; await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 403, message = "Forbidden" })); return; }
                if (!int.TryParse(ctx.Request.Query.Elements["id"], out int id))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 400, message = "Invalid ID" }));
                    return;
                }

                using var vanContext = new BelleVan.Database.Context.VanGuard();
                var conn = vanContext.Database.GetDbConnection();
                await conn.OpenAsync();

                using var cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM _WebStreams WHERE ID = @p0";
                // The id is bound as a parameter. An id with no matching row deletes nothing and
                // still gets 200, since the affected-row count is not checked.
                var p0 = cmd.CreateParameter(); p0.ParameterName = "@p0"; p0.Value = id; cmd.Parameters.Add(p0);

                await cmd.ExecuteNonQueryAsync();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Stream deleted" }));
            }
            catch (Exception ex) {
                Log.Error("DeleteStream Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Error" }));
            }
        }
    }
}
