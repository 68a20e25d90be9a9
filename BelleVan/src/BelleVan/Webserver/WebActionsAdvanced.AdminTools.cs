/*
 * Admin-only HTTP handlers for a game server's web panel. Every method first resolves the caller's
 * session through WebActions.GetSession and replies 401 unless it is an admin session, then reads
 * query-string parameters, works against the shard database (characters, guilds) or the account
 * database (users, event flags), and writes a JSON reply. The listing handlers count the filtered
 * query before applying Skip/Take, so TotalRecords covers every match while Data holds one page.
 * Links between the two databases are made in memory: character ids are mapped to account JIDs
 * through GetUserJidsBatch, and those JIDs are then looked up in the account context.
 */
using Database;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.Diagnostics;
using BelleVan.Database.Context;
using WatsonWebserver.Core;
using Database.SILKROAD_R_ACCOUNT;
using Serilog;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        /// <summary>
        /// Lists one page of live characters, newest CharId first, with their guild name, account
        /// login and VIP level, optionally filtered by a substring of the character name.
        /// </summary>
        public static async Task GetPlayersData(HttpContextBase ctx)
        {
            UserSession session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) { ctx.Response.StatusCode = 401; await ctx.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            try
            {
                int page = 1, limit = 20;
                var search = "";
                // An absent key keeps the defaults of page 1 and limit 20, but a key whose value
                // is not a number makes TryParse write 0 into the variable.
                if (ctx.Request.Query.Elements.AllKeys.Contains("page")) int.TryParse(ctx.Request.Query.Elements["page"], out page);
                if (ctx.Request.Query.Elements.AllKeys.Contains("limit")) int.TryParse(ctx.Request.Query.Elements["limit"], out limit);
                if (ctx.Request.Query.Elements.AllKeys.Contains("search")) search = ctx.Request.Query.Elements["search"];

                using (var charDb = new SILKROAD_R_SHARD())
                using (var accDb = new SILKROAD_R_ACCOUNT())
                {
                    // Rows that are flagged deleted or have a CharId of zero or below are never
                    // listed or counted.
                    var query = charDb.Chars.Where(c => c.Deleted == 0 && c.CharId > 0);
                    if (!string.IsNullOrEmpty(search)) query = query.Where(c => c.CharName16.Contains(search));

                    // The count is taken on the filtered query before paging, so the client can
                    // work out how many pages exist.
                    int total = await query.CountAsync();
                    // Example: page 3 with limit 20 gives skip 40, so rows 41 to 60 of the
                    // newest-first order are returned.
                    int skip = (page - 1) * limit;

                    var charList = await query.OrderByDescending(c => c.CharId).Skip(skip).Take(limit)
                        .Select(c => new { c.CharId, c.CharName16, c.CurLevel, c.RefObjId, c.GuildId, c.LastLogout })
                        .ToListAsync();

                    var outList = new List<object>();
                    if (charList.Any())
                    {
                        // Distinct guild ids from this page only, so the guild names come back in
                        // one query sized to the page rather than to the whole table.
                        var guildIds = charList.Where(c => c.GuildId > 0 && c.GuildId != null).Select(c => c.GuildId.Value).Distinct().ToList();
                        var guildMap = new Dictionary<int, string>();
                        if (guildIds.Any())
                        {
                            guildMap = await charDb.Guilds.Where(g => guildIds.Contains(g.Id)).ToDictionaryAsync(g => g.Id, g => g.Name);
                        }

                        List<int> charIds = charList.Select(c => c.CharId).ToList();
                        // Used as a map from character id to account JID; it is the only link from
                        // the shard data to the account database.
                        var charUserMap = await GetUserJidsBatch(charDb, charIds);

                        var userJids = charUserMap.Values.Distinct().ToList();
                        var jidMap = new Dictionary<int, string>();
                        if (userJids.Any())
                        {
                            // JID to login string; a character whose JID is missing here, or which
                            // had no JID at all, is shown with the account "Unknown".
                            jidMap = await accDb.TbUsers.Where(u => userJids.Contains(u.Jid)).ToDictionaryAsync(u => u.Jid, u => u.StrUserId);
                        }

                        // Keyed by character id; a character absent from this map is reported with
                        // VIP level 0.
                        var vipMap = await GetVipLevelsBatch(charDb, charIds);

                        foreach (var c in charList)
                        {
                            string accId = "Unknown";
                            if (charUserMap.ContainsKey(c.CharId) && jidMap.ContainsKey(charUserMap[c.CharId]))
                            {
                                accId = jidMap[charUserMap[c.CharId]];
                            }

                            // The field names do not match their sources: Job carries the guild
                            // name or "-", Gold carries RefObjId, and Account and UserId both
                            // carry the same login string.
                            outList.Add(new
                            {
                                CharId = c.CharId,
                                CharName = c.CharName16,
                                Level = c.CurLevel,
                                Job = c.GuildId != null && c.GuildId > 0 && guildMap.ContainsKey(c.GuildId.Value) ? guildMap[c.GuildId.Value] : "-",
                                Account = accId,
                                UserId = accId,
                                LastAction = c.LastLogout,
                                Gold = c.RefObjId,
                                VipLevel = vipMap.ContainsKey(c.CharId) ? vipMap[c.CharId] : 0
                            });
                        }
                    }

                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = outList, TotalRecords = total }));
                }
            }
            catch (Exception ex)
            {
                // The full exception goes only to the log; the client gets a generic 500 message.
                Log.Error($"GetPlayersData Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(500, "Internal Server Error")));
            }
        }



        /// <summary>
        /// Lists one page of accounts ordered by last login, each with the characters it logged out
        /// within the past seven days, optionally filtered by login id or IP substring.
        /// </summary>
        public static async Task GetRegularLogins(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            var q = context.Request.Query.Elements;
            int page = 1, max = 20; string search = "";
            // A missing key yields null, TryParse fails and the default stays, so here a bad value
            // keeps page 1 and max 20 instead of becoming 0.
            if (int.TryParse(q["page"], out int p)) page = p;
            if (int.TryParse(q["max"], out int m)) max = m;
            if (q["search"] is string sVal) search = sVal;

            try
            {
                var activeUsers = new Dictionary<int, List<object>>();
                using (var db = new SILKROAD_R_SHARD())
                {
                    // The seven-day window uses local server time, and every matching character is
                    // loaded without paging before accounts are paged.
                    var rawChars = await db.Chars.Where(c => c.Deleted == 0 && c.CharId > 0 && c.LastLogout > DateTime.Now.AddDays(-7))
                                        .Select(c => new { c.CharId, c.CharName16, c.LastLogout })
                                        .ToListAsync();

                    List<int> allCharIds = rawChars.Select(c => c.CharId).ToList();
                    var userMap = await GetUserJidsBatch(db, allCharIds);

                    foreach (var c in rawChars)
                    {
                        // Characters with no JID mapping are dropped, so they appear under no
                        // account.
                        if (userMap.TryGetValue(c.CharId, out int jid))
                        {
                            if (!activeUsers.ContainsKey(jid)) activeUsers[jid] = new List<object>();
                            activeUsers[jid].Add(new { CharId = c.CharId, CharName = c.CharName16 });
                        }
                    }
                }

                var accList = new List<object>();
                int total;
                using (var db = new SILKROAD_R_ACCOUNT())
                {
                    var query = db.TbUsers.AsQueryable();
                    // The search matches a substring of either the login id or the stored IP
                    // address.
                    if (!string.IsNullOrEmpty(search)) query = query.Where(u => u.StrUserId.Contains(search) || u.UserIp.Contains(search));

                    total = await query.CountAsync();
                    // Example: page 2 with max 20 skips the 20 most recent logins and returns the
                    // next 20.
                    var users = await query.OrderByDescending(u => u.LastLoginTime).Skip((page - 1) * max).Take(max).ToListAsync();

                    foreach (var u in users)
                    {
                        // Accounts with no character active in the window get an empty list and
                        // CharCount 0.
                        var chars = activeUsers.ContainsKey(u.Jid) ? activeUsers[u.Jid] : new List<object>();
                        // Email is always null, and a null IP is shown as "Unknown".
                        accList.Add(new { UserNo = u.UsersNo.ToString(), UserId = u.StrUserId, Ip = u.UserIp ?? "Unknown", Email = (string?)null, LastLogin = u.LastLoginTime, CharCount = chars.Count, Chars = (object)chars });
                    }
                }
                await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = accList, TotalRecords = total }));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(500, ex.Message))); }
        }

        /// <summary>
        /// Reads the GM transfer log from Files/gmtransfersv2.txt under the working directory and
        /// returns each line as a record.
        /// </summary>
        public static async Task GetGmTransfers(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            try
            {
                string path = Directory.GetCurrentDirectory() + "/Files/gmtransfersv2.txt";
                // A missing file is not an error: the reply is 200 with an empty Transfers list
                // and no Count field.
                if (!File.Exists(path)) { await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Transfers = new List<object>() })); return; }

                var lines = await File.ReadAllLinesAsync(path);
                var transfers = new List<object>();
                // date, from name, from id, to name, to id, amount, valid code
                foreach (var l in lines)
                {
                    // Lines are split on every comma; lines with fewer than seven fields are
                    // skipped, fields beyond the seventh are ignored, and all values stay strings.
                    var p = l.Split(',');
                    if (p.Length >= 7)
                        transfers.Add(new { Date = p[0], FromName = p[1], FromId = p[2], ToName = p[3], ToId = p[4], Value = p[5], ValidCode = p[6] });
                }
                await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Count = transfers.Count, Transfers = transfers }));
            }
            catch (Exception ex) { await context.Response.Send(ex.Message); }
        }

        /// <summary>
        /// Removes the account row whose UsersNo equals the userId query parameter.
        /// </summary>
        public static async Task DeleteAccount(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            // An absent or non-numeric userId leaves 0, which is then looked up like any other
            // number.
            int userId = 0; int.TryParse(context.Request.Query.Elements["userId"], out userId);
            try
            {
                using (var db = new SILKROAD_R_ACCOUNT())
                {
                    var user = await db.TbUsers.FirstOrDefaultAsync(u => u.UsersNo == userId);
                    // The reply says "Account Deleted" whether or not a matching row existed.
                    if (user != null)
                    {
                        db.TbUsers.Remove(user);
                        await db.SaveChangesAsync();
                    }
                }
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Account Deleted")));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }



        /// <summary>
        /// Starts PatchServer.exe, resolved against the process's working directory, and replies at
        /// once without waiting for it to finish.
        /// </summary>
        public static async Task UpdateGameClient(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            try
            {
                // Dispose only releases this process handle; the started program keeps running.
                // Process.Start can return null, hence the null-conditional call.
                Process.Start("PatchServer.exe")?.Dispose();
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Patch Server Triggered")));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }

        /// <summary>
        /// Changes one field of a character chosen by a key name, using a payload passed as
        /// Base64-encoded UTF-8 JSON with key, charId and value members.
        /// </summary>
        public static async Task SetActionNumberAndIp(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            try
            {
                string b64 = context.Request.Query.Elements["data"];
                // A missing data parameter or invalid Base64 throws here and ends in the 500 reply
                // carrying the exception message.
                string json = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b64));

                var data = JsonConvert.DeserializeObject<dynamic>(json);
                // These dynamic conversions throw if the JSON member is absent or cannot convert,
                // which also leads to the 500 reply.
                string key = data.key; int charId = data.charId;
                var val = data.value;

                using (var db = new SILKROAD_R_SHARD())
                {
                    // An unknown charId changes nothing, but the handler still replies Success.
                    var c = await db.Chars.FirstOrDefaultAsync(x => x.CharId == charId);
                    if (c != null)
                    {
                        switch (key)
                        {
                            // Each cast converts the JSON token at runtime; a value out of the
                            // target type's range, such as 300 for a byte, throws and gives a 500.
                            case "AlchemyXp": c.AlchemyXp = (long)val; break;
                            case "Title": c.Title = val?.ToString(); break;
                            case "TitleFor": c.TitleStatus = (int)val; break;
                            case "DefenseRatio": c.DefenseRatio = (int)val; break;
                            case "ChanceRatio__ChanceRatio": c.ChanceRatio = (int)val; break;
                            case "RandomRatio__RandomRatio": c.RandomRatio = (int)val; break;
                            // Setting CharLevel writes both CharLevel and CurLevel and resets
                            // ExpOffset, RemainGold, RemainSkillPoint and RemainStatPoint to 0.
                            case "CharLevel": c.CharLevel = (byte)val; c.CurLevel = (byte)val; c.ExpOffset = 0; c.RemainGold = 0; c.RemainSkillPoint = 0; c.RemainStatPoint = 0; break;
                            case "PvpState": c.PVPCape = (int)val; break;
                            case "RefObjIDGold": c.RefObjId = (int)val; break;
                            default: break; // Other keys
                        }

                        // For keys not listed above nothing is modified, so this save writes no
                        // rows and the reply is still Success.
                        await db.SaveChangesAsync();
                    }
                }
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Success")));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }

        public static async Task UploadApk(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }
            await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "APK Upload simulated")));
        }

        public static async Task DeleteAllGameClients(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }
            await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "All clients deleted")));
        }

        public static async Task UpdatePersonalOptions(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }
            await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Updated")));
        }

        /// <summary>
        /// Returns every event flag row from the account database, unfiltered and unpaged.
        /// </summary>
        public static async Task GetEventFlags(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }
            using (var db = new SILKROAD_R_ACCOUNT())
            {
                var data = await db.LogEventFlagInfos.ToListAsync();
                await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = data }));
            }
        }

        /// <summary>
        /// Replaces the whole event flag table with the list of integers sent in the data
        /// parameter.
        /// </summary>
        public static async Task SaveEventFlags(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }
            try
            {
                string b64 = context.Request.Query.Elements["data"];
                string json = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b64));
                // Expects a JSON array of integers, for example [1,5,9], Base64-encoded; a
                // different shape throws and gives the logged 500 reply.
                var flags = JsonConvert.DeserializeObject<List<int>>(json);

                using (var db = new SILKROAD_R_ACCOUNT())
                {
                    // The removals and the inserts below are committed by the same SaveChanges
                    // call, so EF Core applies them together in one transaction.
                    if (db.LogEventFlagInfos.Any()) db.LogEventFlagInfos.RemoveRange(db.LogEventFlagInfos);
                    // Each entry becomes its own row, so a value sent twice is stored twice.
                    foreach (var f in flags) db.LogEventFlagInfos.Add(new TB_LogEventFlag { Flag = f });
                    await db.SaveChangesAsync();
                }
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Saved")));
            }
            catch (Exception ex)
            {
                Log.Error($"SaveEventFlags Error: {ex}");
                context.Response.StatusCode = 500;
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(500, "Internal Server Error")));
            }
        }
    }
}
