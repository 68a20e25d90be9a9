/*
 * Builds the JSON payload for a logged-in user's dashboard: silk balances, non-deleted characters
 * with guild names, the account email and a merged feed of recent activity. GetDashboardStats
 * checks the session, then queries three contexts (account, shard and VanGuard). The character IDs
 * read from the shard's _User table drive both the character list and every activity query. The
 * silk and character-ID lookups each have their own try/catch, so a failure there is logged and
 * leaves zeros or an empty list. Any other exception ends in a 500 response.
 */
using System.Data;
using System.Linq.Expressions;
using Database.SILKROAD_R_ACCOUNT;
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        public static async Task GetDashboardStats(HttpContextBase ctx)
        {
            try
            {
                var session = GetSession(ctx);
                // With no session the request gets a 401 and returns before any database context
                // is created.
                if (session == null)
                {
                    ctx.Response.StatusCode = 401;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 401, Message = "Unauthorized" }));
                    return;
                }

                using var vgdb = new VanGuard();
                using var shardDb = new SILKROAD_R_SHARD();
                using var accountDb = new SILKROAD_R_ACCOUNT();

                // Balances start at zero, so a missing SK_Silk row or a failed query still
                // produces a normal response.
                int silk = 0, silkGift = 0, silkPoint = 0;
                
                try 
                {
                    // Raw ADO.NET on the account context's own connection, with the JID passed as
                    // a parameter.
                    var conn = accountDb.Database.GetDbConnection();
                    await conn.OpenAsync();
                    using var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT silk_own, silk_gift, silk_point FROM SK_Silk WHERE JID = @p0";
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@p0";
                    p.Value = session.Jid;
                    cmd.Parameters.Add(p);
                    
                    using var reader = await cmd.ExecuteReaderAsync();
                    // Only the first row is read, and NULL columns become 0.
                    if (await reader.ReadAsync())
                    {
                        silk = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        silkGift = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                        silkPoint = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and the dashboard carries on with whatever
                    // balances were read.
                    Log.Error($"GetDashboardStats Silk Fetch Error: {ex.Message}");
                }

                List<int> charIds = new List<int>();
                try
                {
                    var conn = shardDb.Database.GetDbConnection();
                    // The connection is opened only if it is not already open.
                    if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                        using var cmd = conn.CreateCommand();
                        cmd.CommandText = "SELECT CharID FROM _User WHERE UserJID = @p0";
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@p0";
                        p.Value = session.Jid;
                        cmd.Parameters.Add(p);
                        
                        using var reader = await cmd.ExecuteReaderAsync();
                        while (await reader.ReadAsync())
                        {
                            // NULL CharIDs are skipped; if the list stays empty, no characters or
                            // activities are fetched.
                            if (!reader.IsDBNull(0)) charIds.Add(reader.GetInt32(0));
                        }
                }
                catch (Exception ex)
                {
                     Log.Error($"GetDashboardStats User Map Error: {ex.Message}");
                }

                var characters = new List<DashboardCharacterDto>();
                if (charIds.Any())
                {
                    // Deleted == 0 drops deleted characters, and the projection loads only the
                    // columns the DTO needs.
                    var dbChars = await shardDb.Chars
                        .AsNoTracking()
                        .Where(c => charIds.Contains(c.CharId) && c.Deleted == 0)
                        .Select(c => new { c.CharName16, c.CurLevel, c.RefObjId, c.GuildId, c.RemainGold, c.LastLogout })
                        .ToListAsync();

                    // A null or zero GuildId means no guild; Distinct ensures each guild is
                    // queried once.
                    var guildIds = dbChars.Where(c => c.GuildId.HasValue && c.GuildId > 0).Select(c => c.GuildId.Value).Distinct().ToList();

                    var guildMap = new Dictionary<int, string>();
                    if (guildIds.Any())
                    {
                        guildMap = await shardDb.Guilds
                            .Where(g => guildIds.Contains(g.Id))
                            .ToDictionaryAsync(g => g.Id, g => g.Name);
                    }

                    foreach (var c in dbChars)
                    {
                        // GuildName falls back to "None" when the character has no guild or its ID
                        // is missing from guildMap.
                        characters.Add(new DashboardCharacterDto
                        {
                            Name = c.CharName16,
                            Level = c.CurLevel,
                            ModelId = c.RefObjId,
                            GuildName = (c.GuildId.HasValue && guildMap.ContainsKey(c.GuildId.Value)) ? guildMap[c.GuildId.Value] : "None",
                            Gold = c.RemainGold,
                            LastLogout = c.LastLogout
                        });
                    }
                }

                string email = "";
                // Email stays empty when there is no TbUsers row for the JID or its Email is null.
                var account = await accountDb.TbUsers.FirstOrDefaultAsync(u => u.Jid == session.Jid);
                if (account != null) email = account.Email ?? "";

                var activities = new List<ActivityLogDto>();
                if (charIds.Any())
                {
                    // These are the five newest unique kills across all of the account's
                    // characters together, not five per character.
                    var uniqueLogs = await vgdb.WebUniqueKillsLogs
                        .Where(l => charIds.Contains(l.KillerCharID))
                        .OrderByDescending(l => l.Date)
                        .Take(5)
                        .ToListAsync();

                    foreach(var l in uniqueLogs) {
                        // Each log row costs its own shard lookup, plus an account lookup for the
                        // display name.
                        var mob = await shardDb.RefObjCommons.FirstOrDefaultAsync(m => m.Id == l.UniqueRefObjID);
                        // The name starts as CodeName128, or "Unknown (ID: n)" when the object is
                        // missing; a matching RigidItemNameDescs row's Eng text replaces it.
                        string itemName = mob?.CodeName128 ?? $"Unknown (ID: {l.UniqueRefObjID})";
                        
                        string icon = "fas fa-skull";
                        if(mob != null) {
                            var info = await accountDb.RigidItemNameDescs.FirstOrDefaultAsync(t => t.StrId == mob.NameStrId128);
                            if(info != null) itemName = info.Eng;

                            if (!string.IsNullOrEmpty(mob.AssocFileIcon128))
                            {
                                // The image file is named after CodeName128; AssocFileIcon128 only
                                // decides whether an image is used instead of the skull glyph.
                                icon = $"/assets/images/uniques/{mob.CodeName128}.png";
                            }
                        }
                        // IsImage comes from the slash test: asset paths contain '/', but Font
                        // Awesome classes such as "fas fa-skull" do not.
                        activities.Add(new ActivityLogDto { Type = "Unique", Message = $"Killed <span class='highlight'>{itemName}</span>", Date = l.Date, Data = itemName, Icon = icon, IsImage = icon.Contains("/") });
                    }

                    var soxLogs = await vgdb.WebLatestSoxDropLogs
                        .Where(l => charIds.Contains(l.CharID))
                        .OrderByDescending(l => l.Date)
                        .Take(5)
                        .ToListAsync();

                    foreach(var l in soxLogs) {
                        // The item is found by Serial64 and joined to its reference object for the
                        // name ID, icon file and code name.
                        var itemInfo = await shardDb.Items.Where(i => i.Serial64 == l.Serial64).Join(shardDb.RefObjCommons, i => i.RefItemId, c => c.Id, (i, c) => new { c.NameStrId128, c.AssocFileIcon128, c.CodeName128 }).FirstOrDefaultAsync();
                        
                        string itemName = "Rare Item";
                        string icon = "fas fa-gem";
                        if (itemInfo != null)
                        {
                            var data = await accountDb.RigidItemNameDescs.FirstOrDefaultAsync(t => t.StrId == itemInfo.NameStrId128);
                            // The English name is used when found, otherwise the code name.
                            itemName = data?.Eng ?? itemInfo.CodeName128;
                            if (!string.IsNullOrEmpty(itemInfo.AssocFileIcon128))
                            {
                                // For example, "icon\item\a.ddj" becomes "icon/item/a.png", then
                                // loses the "icon/" prefix, giving
                                // "/assets/images/sro/sro/item/a.png".
                                string icoPath = itemInfo.AssocFileIcon128.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                                if (icoPath.StartsWith("icon/")) icoPath = icoPath.Substring(5);
                                icon = $"/assets/images/sro/sro/{icoPath}";
                            }
                        }

                        activities.Add(new ActivityLogDto { Type = "Drop", Message = $"Obtained <span class='highlight'>{itemName}</span>", Date = l.Date, Data = itemName, Icon = icon, IsImage = icon.Contains("/") });
                    }

                    var pvpLogs = await vgdb.WebPVPKillsLogs
                        .Where(l => charIds.Contains(l.KillerCharID))
                        .OrderByDescending(l => l.Date)
                        .Take(5)
                        .ToListAsync();

                    foreach(var l in pvpLogs) {
                        // The victim is looked up by ID with no Deleted filter; if it is not
                        // found, the name is "Unknown" and the generic glyph is used.
                        var victim = await shardDb.Chars.Where(c => c.CharId == l.KilledCharID).Select(c => new { c.CharName16, c.RefObjId }).FirstOrDefaultAsync();
                        string charName = victim?.CharName16 ?? "Unknown";
                        string icon = "fas fa-user-slash";
                        if (victim != null)
                        {
                             // The portrait is keyed by the victim's model RefObjId.
                             icon = $"/assets/images/chars/{victim.RefObjId}.png";
                        }
                        
                        // The victim name is HTML-encoded inside Message, while Data keeps the raw
                        // name.
                        activities.Add(new ActivityLogDto { Type = "PVP", Message = $"Defeated <span class='highlight'>{System.Net.WebUtility.HtmlEncode(charName)}</span> in PVP", Date = l.Date, Data = charName, Icon = icon, IsImage = icon.Contains("/") });
                    }
                }
                
                // Up to fifteen entries (five per kind) are merged and the ten newest kept; for
                // example, 5 uniques, 5 drops and 3 PVP kills give 13 entries, cut to 10.
                activities = activities.OrderByDescending(x => x.Date).Take(10).ToList();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                {
                    Code = 200,
                    Data = new DashboardResponse
                    {
                        Silk = silk,
                        SilkGift = silkGift,
                        SilkPoint = silkPoint,
                        Email = email,
                        Characters = characters,
                        Activities = activities
                    }
                }));
            }
            catch (Exception ex)
            {
                // Logs the whole exception, stack trace included, unlike the inner catches, which
                // log only the message.
                Log.Error($"GetDashboardStats Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 500, Message = "Internal Server Error" }));
            }
        }
    }
}
