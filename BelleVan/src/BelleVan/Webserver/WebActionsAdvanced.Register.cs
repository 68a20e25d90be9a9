/*
 * Registers the admin-panel HTTP routes and holds the helpers and two of the handlers behind them.
 * The handlers check for an admin session, parse a JSON body, and reach the game databases either
 * through EF queries or through raw commands on the context's underlying connection. The lookup
 * helpers open that connection only if it is not already open and do not close it themselves. Item
 * rows become AdminPlayerItemDto objects once a display name, a web icon path and stat lines are
 * resolved. The log helpers turn numeric event and operation ids into readable text, falling back
 * to the raw number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WatsonWebserver.Core;
using HttpMethod = WatsonWebserver.Core.HttpMethod;
using Serilog;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;
using BelleVan.Webserver.Services;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        /// <summary>
        /// Each route goes into the pre-authentication static table with the shared exception
        /// handler, so AddItem and DeleteItem check the admin session themselves before doing any
        /// work.
        /// </summary>
        public static void Register(WatsonWebserver.Webserver _server)
        {
            // Player Management (Live Sessions)
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/players", GetPlayersData, WebserverManager.ExceptionHandler);
            
            // Detailed Character Info (Admin only)
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/players/detail", HandleGetAdminPlayerDetail, WebserverManager.ExceptionHandler);

            // Item Management
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/items/search", SearchItems, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/players/items/add", AddItem, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/players/items/delete", DeleteItem, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/items/pet-inventory", GetPetInventory, WebserverManager.ExceptionHandler);

            // Logs
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/players/logs", GetPlayerLogs, WebserverManager.ExceptionHandler);
        }

        private static string GetEventName(int id)
        {
            // Only five event ids have names; any other id yields "Event " plus the number, so 7
            // gives "Event 7".
            switch (id)
            {
                case 4: return "Login Success";
                case 5: return "Login Failed";
                case 6: return "Logout";
                case 22: return "Level Up";
                case 25: return "Died";
                default: return $"Event {id}";
            }
        }

        private static string GetEventDesc(int id, int d1, int d2)
        {
            // Only id 22 uses d1 alone, so (22, 40, 0) gives "Reached Level 40"; every other id,
            // including the login and logout ids, prints both data values.
            switch (id)
            {
                case 22: return $"Reached Level {d1}";
                default: return $"Data: {d1}, {d2}";
            }
        }

        private static string GetOperationName(int op)
        {
            // Unknown operation codes fall through to "Op " plus the code, so 99 becomes "Op 99".
            return op switch {
                31 => "Drop",
                32 => "Buy",
                33 => "Sell",
                34 => "Trade",
                41 => "Pick Up",
                54 => "Moved item to exchange",
                55 => "Moved item from exchange to inventory",
                _ => $"Op {op}",
            };
        }

        /// <summary>
        /// Describes an item log row that has no stored description: the operation named by its
        /// event id, the quantity and code name, and where the item with that serial is now, when
        /// the owner lookup found it.
        /// </summary>
        private static string GetItemEventDesc(int eventId, string codeName, int quantity, long serial, Dictionary<long, string> owners)
        {
            string desc = $"{GetOperationName(eventId)}: {quantity} x {codeName}";
            // A serial of 0 or less skips the owner lookup; for example event 32, quantity 5 and a
            // serial found in owners as "PlayerA" gives "Buy: 5 x CODE (now: PlayerA)".
            if (serial > 0 && owners.TryGetValue(serial, out string owner)) desc += $" (now: {owner})";
            return desc;
        }

        /// <summary>
        /// Returns the UserJID for one character. It returns 0 when no row matches, when the value
        /// is DB null, or when the query throws; the error is only logged, so callers see 0 in all
        /// three cases.
        /// </summary>
        private static async Task<int> GetUserJid(SILKROAD_R_SHARD shard, int charId)
        {
            try
            {
                var conn = shard.Database.GetDbConnection();
                if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT UserJID FROM _User WHERE CharID = @cid";
                    var p = cmd.CreateParameter(); p.ParameterName = "@cid"; p.Value = charId; cmd.Parameters.Add(p);
                    var res = await cmd.ExecuteScalarAsync();
                    if (res != null && res != DBNull.Value) return Convert.ToInt32(res);
                }
            }
            catch (Exception ex) { Log.Error("GetUserJid Error: " + ex.Message); }
            return 0;
        }

        /// <summary>
        /// Looks up the UserJIDs for many characters in one query, keyed by CharID. A null or empty
        /// list returns an empty dictionary without touching the database. Characters with no _User
        /// row are simply absent, and on an error the rows read before it are still returned.
        /// </summary>
        private static async Task<Dictionary<int, int>> GetUserJidsBatch(SILKROAD_R_SHARD shard, List<int> charIds)
        {
            var result = new Dictionary<int, int>();
            if (charIds == null || !charIds.Any()) return result;
            try
            {
                var conn = shard.Database.GetDbConnection();
                if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    // The ids are joined into the IN list, so [3, 7] becomes IN (3,7).
                    string ids = string.Join(",", charIds);
                    cmd.CommandText = $"SELECT CharID, UserJID FROM _User WHERE CharID IN ({ids})";
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            int cid = reader.GetInt32(0);
                            int jid = reader.GetInt32(1);
                            // A CharID repeated in the results keeps its first UserJID instead of
                            // throwing on Add.
                            if (!result.ContainsKey(cid)) result.Add(cid, jid);
                        }
                    }
                }
            }
            catch (Exception ex) { Log.Error("GetUserJidsBatch Error: " + ex.Message); }
            return result;
        }

        /// <summary>
        /// Resolves each character's VIP level by joining across three databases: shard _User to
        /// account TB_User by UserJID, then to portal MU_VIP_Info by PortalJID. Characters that
        /// miss any join are left out. Empty input and error handling behave as in
        /// GetUserJidsBatch.
        /// </summary>
        private static async Task<Dictionary<int, int>> GetVipLevelsBatch(SILKROAD_R_SHARD shard, List<int> charIds)
        {
            var result = new Dictionary<int, int>();
            if (charIds == null || !charIds.Any()) return result;
            try
            {
                var conn = shard.Database.GetDbConnection();
                if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    string ids = string.Join(",", charIds);
                    // The account and portal database names come from settings and are written
                    // into the query as bracketed database..table names, so the shard connection
                    // must be able to reach both databases on the same server.
                    string portalDb = Setting.SettingsManager.Settings.PortalDB;
                    string accDb = Setting.SettingsManager.Settings.AccDB;
                    cmd.CommandText = $@"
                        SELECT u.CharID, v.VIPLv 
                        FROM _User u 
                        INNER JOIN [{accDb}]..TB_User acc ON u.UserJID = acc.JID
                        INNER JOIN [{portalDb}]..MU_VIP_Info v ON acc.PortalJID = v.JID
                        WHERE u.CharID IN ({ids})";
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            int cid = reader.GetInt32(0);
                            // VIPLv is TINYINT in SQL, which ExecuteReader usually converts to Byte
                            int vip = reader.GetByte(1);
                            if (!result.ContainsKey(cid)) result.Add(cid, vip);
                        }
                    }
                }
            }
            catch (Exception ex) { Log.Error("GetVipLevelsBatch Error: " + ex.Message); }
            return result;
        }

        /// <summary>
        /// Accepts the entities as dynamic and casts them to the concrete shard types before
        /// delegating; objects of other types fail at runtime on these casts.
        /// </summary>
        private static async Task<AdminPlayerItemDto> MapItemToDto(BelleVan.Database.Context.SILKROAD_R_ACCOUNT account, dynamic itemEntity, dynamic refObjItemEntity, dynamic refObjCommonEntity, int slot, string location)
        {
            global::Database.SILKROAD_R_SHARD.Item item = (global::Database.SILKROAD_R_SHARD.Item)itemEntity;
            global::Database.SILKROAD_R_SHARD.RefObjItem refObjItem = (global::Database.SILKROAD_R_SHARD.RefObjItem)refObjItemEntity;
            global::Database.SILKROAD_R_SHARD.RefObjCommon refObjCommon = (global::Database.SILKROAD_R_SHARD.RefObjCommon)refObjCommonEntity;

            return await MapItemToDtoConcrete(account, item, refObjItem, refObjCommon, slot, location);
        }

        private static async Task<AdminPlayerItemDto> MapItemToDtoConcrete(BelleVan.Database.Context.SILKROAD_R_ACCOUNT account, global::Database.SILKROAD_R_SHARD.Item itemEntity, global::Database.SILKROAD_R_SHARD.RefObjItem refObjItemEntity, global::Database.SILKROAD_R_SHARD.RefObjCommon refObjCommonEntity, int slot, string location)
        {
            // The code name is the fallback display name. It is replaced only when the account
            // database has a non-empty English entry for the item's name string id.
            string realName = refObjCommonEntity.CodeName128;
            
            var nameEntry = await account.RigidItemNameDescs
                .Where(x => x.StrId == refObjCommonEntity.NameStrId128)
                .Select(x => x.Eng)
                .FirstOrDefaultAsync();
            
            if (!string.IsNullOrEmpty(nameEntry))
                realName = nameEntry;

            // Turns the client icon path into a web asset path: backslashes become slashes, .ddj
            // becomes .png, the text is lowercased, and a leading icon/ is dropped. For example
            // icon\item\a.ddj becomes icon/item/a.png and then /assets/images/sro/sro/item/a.png.
            // Paths starting with xxx, in any case, use icon_default.png instead.
            string icon = refObjCommonEntity.AssocFileIcon128.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
            if (icon.StartsWith("xxx")) icon = "icon_default.png";
            string iconPath = (icon.StartsWith("icon/")) ? "/assets/images/sro/sro/" + icon.Substring(5) : "/assets/images/sro/sro/" + icon;

            // The slot is narrowed to a byte here, so only slots 0 to 255 reach the stats service
            // unchanged; the last argument is always 0.
            var info = SroItemStatsService.GetItemInfo(refObjCommonEntity, refObjItemEntity, itemEntity, (byte)slot, 0); 
            var whiteStats = SroItemStatsService.GetWhiteStats(refObjItemEntity, itemEntity);
            var blueStats = SroItemStatsService.GetBlueStats(itemEntity);

            // Quantity and Data both carry the item's Data field, Type and SortOfItem both carry
            // ItemType, and IsAccountBound is always true. Plus falls back to 0 when OptLevel is
            // null. White stats start empty and are filled below.
            var dto = new AdminPlayerItemDto()
            {
                Slot = slot,
                ItemId = itemEntity.Id64,
                Location = location,
                Name = realName,
                Icon = iconPath,
                Plus = itemEntity.OptLevel ?? 0,
                SoxType = info.SoxType,
                Type = info.ItemType,
                SortOfItem = info.ItemType,
                MountingPart = info.MountingPart,
                Degree = info.Degree,
                Race = info.Race,
                SoxName = info.SoxName,
                TimeEnd = info.TimeEnd,
                Gender = info.Gender,
                ReqLevel = info.ReqLevel,
                Advance = info.Advance,
                MasteryLevel = info.MasteryLevel,
                IsAccountBound = true,
                Data = itemEntity.Data,
                RefObjID = refObjCommonEntity.Id,
                Quantity = itemEntity.Data,
                WhiteStats = new List<string>(),
                BlueStats = blueStats.Select(b => b.Desc).ToList(),
                TypeId1 = refObjCommonEntity.TypeId1,
                TypeId2 = refObjCommonEntity.TypeId2,
                TypeId3 = refObjCommonEntity.TypeId3,
                TypeId4 = refObjCommonEntity.TypeId4
            };
            
            // White stat lines are added in a fixed order, attack first and absorption last, and
            // any null or empty value is skipped, so the list holds only stats the service
            // produced text for.
            if (!string.IsNullOrEmpty(whiteStats.PhyAttack)) dto.WhiteStats.Add(whiteStats.PhyAttack);
            if (!string.IsNullOrEmpty(whiteStats.MagAttack)) dto.WhiteStats.Add(whiteStats.MagAttack);
            if (!string.IsNullOrEmpty(whiteStats.PhyDefense)) dto.WhiteStats.Add(whiteStats.PhyDefense);
            if (!string.IsNullOrEmpty(whiteStats.MagDefense)) dto.WhiteStats.Add(whiteStats.MagDefense);
            if (!string.IsNullOrEmpty(whiteStats.Durability)) dto.WhiteStats.Add(whiteStats.Durability);
            if (!string.IsNullOrEmpty(whiteStats.Parry)) dto.WhiteStats.Add(whiteStats.Parry);
            if (!string.IsNullOrEmpty(whiteStats.Hit)) dto.WhiteStats.Add(whiteStats.Hit);
            if (!string.IsNullOrEmpty(whiteStats.Critical)) dto.WhiteStats.Add(whiteStats.Critical);
            if (!string.IsNullOrEmpty(whiteStats.Block)) dto.WhiteStats.Add(whiteStats.Block);
            if (!string.IsNullOrEmpty(whiteStats.PhyReinforce)) dto.WhiteStats.Add(whiteStats.PhyReinforce);
            if (!string.IsNullOrEmpty(whiteStats.MagReinforce)) dto.WhiteStats.Add(whiteStats.MagReinforce);
            if (!string.IsNullOrEmpty(whiteStats.PhyAbsorption)) dto.WhiteStats.Add(whiteStats.PhyAbsorption);
            if (!string.IsNullOrEmpty(whiteStats.MagAbsorption)) dto.WhiteStats.Add(whiteStats.MagAbsorption);
            
            return dto;
        }

        /// <summary>
        /// Handles the add-item POST. It rejects non-admin sessions with 401, validates the JSON
        /// body, resolves the item's code name in the shard database, then runs the add-item stored
        /// procedure on the VanGuard connection. Malformed JSON or any database error lands in the
        /// catch, is logged, and returns 500.
        /// </summary>
        private static async Task AddItem(HttpContextBase ctx)
        {
            var session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 401, Text = "Unauthorized" }));
                return;
            }
            try {
                var body = JsonConvert.DeserializeObject<AddItemRequest>(ctx.Request.DataAsString);
                // CharId, RefObjId and Quantity must all be positive; Plus is not checked here and
                // goes to the procedure as sent.
                if (body == null || body.CharId <= 0 || body.RefObjId <= 0 || body.Quantity <= 0) {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 400, Text = "Invalid Request" }));
                    return;
                }
                using (var shard = new SILKROAD_R_SHARD()) {
                    // The procedure takes an item code name rather than an id, so the id is
                    // resolved first. An unknown id returns 404 before the VanGuard database is
                    // opened.
                    string itemCode = await shard.RefObjCommons.Where(x => x.Id == body.RefObjId).Select(x => x.CodeName128).FirstOrDefaultAsync();
                    if (string.IsNullOrEmpty(itemCode)) {
                        ctx.Response.StatusCode = 404;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 404, Text = "Item not found" }));
                        return;
                    }
                    using (var vanguard = new VanGuard()) {
                        var conn = vanguard.Database.GetDbConnection();
                        if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                        using (var cmd = conn.CreateCommand()) {
                            // The second and last procedure arguments are fixed at 0. Success is
                            // reported once the command runs without throwing, whatever rows it
                            // affected.
                            cmd.CommandText = "EXEC _ShardManagerAddItem @charId, 0, @itemCode, @quantity, @plus, 0";
                            var p1 = cmd.CreateParameter(); p1.ParameterName = "@charId"; p1.Value = body.CharId; cmd.Parameters.Add(p1);
                            var p2 = cmd.CreateParameter(); p2.ParameterName = "@itemCode"; p2.Value = itemCode; cmd.Parameters.Add(p2);
                            var p3 = cmd.CreateParameter(); p3.ParameterName = "@quantity"; p3.Value = body.Quantity; cmd.Parameters.Add(p3);
                            var p4 = cmd.CreateParameter(); p4.ParameterName = "@plus"; p4.Value = body.Plus; cmd.Parameters.Add(p4);
                            await cmd.ExecuteNonQueryAsync();
                        }
                        ctx.Response.StatusCode = 200;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 200, Text = "Item Added Successfully" }));
                    }
                }
            } catch (Exception ex) {
                Log.Error("AddItem Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 500, Text = "Internal Server Error" }));
            }
        }

        /// <summary>
        /// Handles the delete-item POST with the same session check, 400, 500 and logging behaviour
        /// as AddItem. It removes whatever sits in the given slot of the character through a stored
        /// procedure on the VanGuard connection.
        /// </summary>
        private static async Task DeleteItem(HttpContextBase ctx)
        {
            var session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 401, Text = "Unauthorized" }));
                return;
            }
            try {
                var body = JsonConvert.DeserializeObject<DeleteItemRequest>(ctx.Request.DataAsString);
                // Only CharId must be positive; Slot goes to the procedure as sent.
                if (body == null || body.CharId <= 0) {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 400, Text = "Invalid Request" }));
                    return;
                }
                using (var vanguard = new VanGuard()) {
                    var conn = vanguard.Database.GetDbConnection();
                    if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                    using (var cmd = conn.CreateCommand()) {
                        cmd.CommandText = "EXEC _ShardManagerRemoveItemBySlot @charId, @slot";
                        var p1 = cmd.CreateParameter(); p1.ParameterName = "@charId"; p1.Value = body.CharId; cmd.Parameters.Add(p1);
                        var p2 = cmd.CreateParameter(); p2.ParameterName = "@slot"; p2.Value = body.Slot; cmd.Parameters.Add(p2);
                        await cmd.ExecuteNonQueryAsync();
                    }
                    // Success is reported whenever the procedure returns without an exception.
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 200, Text = "Item Deleted Successfully" }));
                }
            } catch (Exception ex) {
                Log.Error("DeleteItem Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 500, Text = "Internal Server Error" }));
            }
        }
    }
}
