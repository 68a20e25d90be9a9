/*
 * Serves an admin-only HTTP request that returns one game character's full profile as JSON. After
 * the session and query checks, it reads the character's stats from the shard database, the owning
 * account's name, email, registration data and silk balance from account-side contexts, and the
 * guild name. It then collects the character's items from inventory, avatar slots and account-wide
 * storage, and passes each one through MapItemToDto with a location label. Failures while loading
 * storage are logged and skipped, so the rest of the response is still sent; any other exception
 * ends in a generic 500.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WatsonWebserver.Core;
using BelleVan.Database.Context;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        public static async Task HandleGetAdminPlayerDetail(HttpContextBase ctx)
        {
            // Authorization is checked before any database work, so a missing or non-admin session
            // gets a 401 without opening a context.
            var session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 401, message = "Unauthorized" }));
                return;
            }

            // Everything after authorization runs inside this try, so a database or mapping
            // failure becomes the 500 response at the end.
            try
            {
                // The id must be present and parse as an int; for example "?id=abc" or a missing
                // id both give a 400.
                if (!ctx.Request.Query.Elements.AllKeys.Contains("id") || !int.TryParse(ctx.Request.Query.Elements["id"], out int charId))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 400, message = "Invalid Character ID" }));
                    return;
                }

                // Both contexts stay open for the whole request and are disposed when the method
                // returns.
                using var ctxShard = new SILKROAD_R_SHARD();
                using var ctxAccount = new SILKROAD_R_ACCOUNT();

                // The query is read-only and projects only the columns the response needs, so no
                // full entity is loaded or tracked.
                var charData = await ctxShard.Chars.AsNoTracking()
                    .Where(c => c.CharId == charId)
                    .Select(c => new 
                    {
                        c.CharId, c.CharName16, c.CurLevel, c.Strength, c.Intellect,
                        c.Hp, c.Mp, c.RefObjId, c.RemainGold, c.RemainSkillPoint,
                        c.GuildId, c.HwanLevel, c.JobLvlTrader, c.JobLvlHunter,
                        c.JobLvlRobber, c.DailyPk, c.TotalPk, c.PkpenaltyPoint, c.LastLogout
                    })
                    .FirstOrDefaultAsync();

                if (charData == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 404, message = "Player not found" }));
                    return;
                }

                // Account-linked data below is fetched only when this value is positive; zero or
                // less is treated as no linked account.
                var userJid = await GetUserJid(ctxShard, charData.CharId);

                // These placeholders stay in the response when there is no account link or the
                // account row is not found.
                string username = "Unknown";
                string email = "Unknown";

                if (userJid > 0)
                {
                    var u = await ctxAccount.TbUsers.Where(u => u.Jid == userJid).Select(u => new { u.StrUserId, u.Email }).FirstOrDefaultAsync();
                    if (u != null) { username = u.StrUserId; email = u.Email; }
                }

                string guildName = "None";
                // A null or zero guild id means no guild, and "None" is kept.
                if (charData.GuildId.HasValue && charData.GuildId.Value > 0)
                {
                    var g = await ctxShard.Guilds.FirstOrDefaultAsync(x => x.Id == charData.GuildId.Value);
                    if (g != null) guildName = g.Name;
                }

                var items = new List<AdminPlayerItemDto>();

                // Inner joins drop any inventory row whose item, common reference or item
                // reference row is missing, so such slots never reach the list.
                var invData = await ctxShard.Inventories.AsNoTracking()
                    .Where(inv => inv.CharId == charData.CharId && inv.ItemId > 0)
                    .Join(ctxShard.Items, inv => inv.ItemId, item => item.Id64, (inv, item) => new { inv, item })
                    .Join(ctxShard.RefObjCommons, x => x.item.RefItemId, refItem => refItem.Id, (x, refItem) => new { x.inv, x.item, refItem })
                    .Join(ctxShard.RefObjItems, x => x.refItem.Link, refObjItem => refObjItem.Id, (x, refObjItem) => new { Slot = (int)x.inv.Slot, ItemEntity = x.item, RefObjItemEntity = refObjItem, RefObjCommonEntity = x.refItem })
                    .ToListAsync();

                // Items are mapped one at a time, each awaiting MapItemToDto with the account
                // context before the next starts.
                foreach (var inv in invData) items.Add(await MapItemToDto(ctxAccount, inv.ItemEntity, inv.RefObjItemEntity, inv.RefObjCommonEntity, inv.Slot, "Inventory"));

                // Avatar slots go through the same join chain as the inventory, only from a
                // different slot table.
                var avatarData = await ctxShard.InventoryForAvatars.AsNoTracking()
                    .Where(inv => inv.CharId == charData.CharId && inv.ItemId > 0)
                    .Join(ctxShard.Items, inv => inv.ItemId, item => item.Id64, (inv, item) => new { inv, item })
                    .Join(ctxShard.RefObjCommons, x => x.item.RefItemId, refItem => refItem.Id, (x, refItem) => new { x.inv, x.item, refItem })
                    .Join(ctxShard.RefObjItems, x => x.refItem.Link, refObjItem => refObjItem.Id, (x, refObjItem) => new { Slot = (int)x.inv.Slot, ItemEntity = x.item, RefObjItemEntity = refObjItem, RefObjCommonEntity = x.refItem })
                    .ToListAsync();

                foreach (var inv in avatarData) items.Add(await MapItemToDto(ctxAccount, inv.ItemEntity, inv.RefObjItemEntity, inv.RefObjCommonEntity, inv.Slot, "Avatar"));

                // Storage belongs to the account rather than the character, so it is keyed by the
                // user id and skipped when there is none.
                if (userJid > 0)
                {
                    var chestItems = new List<dynamic>();
                    try
                    {
                        // The shard context's own connection is reused and opened only if it is
                        // not already open.
                        var conn = ctxShard.Database.GetDbConnection();
                        if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = @"
                                SELECT 
                                    c.Slot, c.ItemID, i.OptLevel, i.Data, 
                                    rc.ID, rc.CodeName128, rc.AssocFileIcon128, rc.NameStrID128, rc.Link
                                FROM _Chest c
                                INNER JOIN _Items i ON c.ItemID = i.ID64
                                INNER JOIN _RefObjCommon rc ON i.RefItemID = rc.ID
                                WHERE c.UserJID = @ujid AND c.ItemID > 0";

                            var p = cmd.CreateParameter();
                            p.ParameterName = "@ujid";
                            p.Value = userJid;
                            cmd.Parameters.Add(p);

                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                while (await reader.ReadAsync())
                                {
                                    // A NULL OptLevel or Data becomes 0, while the other columns
                                    // are read as non-null. A NULL in any of them throws into the
                                    // inner catch before any storage item is mapped, so storage is
                                    // then left out entirely.
                                    chestItems.Add(new {
                                        Slot = (int)reader.GetByte(0), ItemId = reader.GetInt64(1), OptLevel = reader.IsDBNull(2) ? 0 : reader.GetByte(2),
                                        Data = reader.IsDBNull(3) ? 0 : reader.GetInt32(3), RefObjId = reader.GetInt32(4), CodeName = reader.GetString(5),
                                        Icon = reader.GetString(6), Name = reader.GetString(7), Link = reader.GetInt32(8)
                                    });
                                }
                            }
                        }

                        // Each storage row is reloaded as tracked-free entities by id, which costs
                        // three queries per item. A row is skipped if any of the three lookups
                        // misses.
                        foreach (var r in chestItems)
                        {
                            // The dynamic members are copied into typed locals because an EF
                            // expression tree cannot contain a dynamic operation.
                            long rawItemId = r.ItemId;
                            int rawRefObjId = r.RefObjId;
                            int rawLink = r.Link;

                            var itemI = await ctxShard.Items.AsNoTracking().FirstOrDefaultAsync(x => x.Id64 == rawItemId);
                            var refC = await ctxShard.RefObjCommons.AsNoTracking().FirstOrDefaultAsync(x => x.Id == rawRefObjId);
                            var refI = await ctxShard.RefObjItems.AsNoTracking().FirstOrDefaultAsync(x => x.Id == rawLink);

                            if (itemI != null && refC != null && refI != null)
                            {
                                items.Add(await MapItemToDto(ctxAccount, itemI, refI, refC, r.Slot, "Storage"));
                            }
                        }
                    }
                    catch (Exception ex) { Log.Error($"Storage Fetch Error: {ex.Message}"); }
                }

                // RegDate, RegIp and Silk are filled in below only when an account exists;
                // otherwise they keep their default values.
                var result = new AdminPlayerDetailResponse {
                    CharId = charData.CharId, CharName = charData.CharName16, Username = username, Email = email,
                    Level = charData.CurLevel, Guild = guildName, Gold = charData.RemainGold, SP = charData.RemainSkillPoint,
                    Items = items, HwanLevel = charData.HwanLevel, JobTrader = charData.JobLvlTrader, JobHunter = charData.JobLvlHunter,
                    JobRobber = charData.JobLvlRobber, DailyPK = charData.DailyPk, TotalPK = charData.TotalPk,
                    PKPenalty = charData.PkpenaltyPoint, LastLogout = charData.LastLogout
                };

                if (userJid > 0)
                {
                    // This queries the user row a second time, now for registration date and IP.
                    var ud = await ctxAccount.TbUsers.Where(u => u.Jid == userJid).Select(u => new { u.RegDate, u.UserIp }).FirstOrDefaultAsync();
                    if (ud != null) { result.RegDate = ud.RegDate; result.RegIp = ud.UserIp; }
                    // The silk lookup is outside the storage try, so a failure here turns the
                    // whole request into a 500.
                    using var ctxAccAux = new VanGuard();
                    var conn = ctxAccAux.Database.GetDbConnection();
                    if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                    using var cmd = conn.CreateCommand();
                    cmd.CommandText = "_SharedGetSilkAmount";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@JID";
                    p.Value = userJid;
                    cmd.Parameters.Add(p);
                    var silkVal = await cmd.ExecuteScalarAsync();
                    // The scalar is the first column of the first row; a null or DBNull result
                    // leaves Silk unset.
                    if (silkVal != null && silkVal != DBNull.Value) result.Silk = Convert.ToInt32(silkVal);
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 200, message = "Success", data = result }));
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the client receives only a generic
                // message.
                Log.Error($"GetAdminPlayerDetail Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { code = 500, message = "Internal Server Error" }));
            }
        }
    }
}
