/*
 * Serves admin-only JSON endpoints for inspecting game characters: a page of account event logs,
 * the characters found in a send-data log table, a full character detail with its items, and an
 * item search over reference objects. Each handler gets the session through WebActions.GetSession
 * and answers 401 when it is missing or not an admin. It then checks the query parameters, opens
 * the shard context, and opens the VanGuard context where names or logs are read. It writes the
 * serialized result as the response body. An exception inside a handler's try block is logged and
 * answered with 500, and the detail handler maps items in parallel tasks that are awaited
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WatsonWebserver;
using WatsonWebserver.Core;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;
using BelleVan.Webserver.Services;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        /// <summary>
        /// Turns CharId into the account's JID, reads one page of that account's event log rows,
        /// names each event and attaches any matching operation record from the logs database. A
        /// missing or non-numeric CharId gives 400, and a JID of 0 from GetUserJid gives 404.
        /// </summary>
        private static async Task GetPlayerLogs(HttpContextBase ctx)
        {
            UserSession session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) { ctx.Response.StatusCode = 401; return; }

            string charIdStr = ctx.Request.QueryString.Get("CharId");
            if (string.IsNullOrEmpty(charIdStr) || !int.TryParse(charIdStr, out int charId)) { ctx.Response.StatusCode = 400; return; }

            try
            {
                using (SILKROAD_R_SHARD shard = new SILKROAD_R_SHARD())
                {
                    int userJid = await GetUserJid(shard, charId);
                    if (userJid == 0) { ctx.Response.StatusCode = 404; return; }

                    using (VanGuard van = new VanGuard())
                    {
                        var conn = van.Database.GetDbConnection();
                        // When the code opens the connection itself, EF Core leaves it open, so
                        // both raw commands below run on this one connection.
                        if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();

                        var pageStr = ctx.Request.QueryString.Get("Page");
                        // Page defaults to 1 when absent or empty, and a non-numeric Page makes
                        // int.Parse throw into the catch, giving 500. Example: page 3 gives offset
                        // (3-1)*50 = 100, so rows 101 to 150 by newest EventDate.
                        int page = string.IsNullOrEmpty(pageStr) ? 1 : int.Parse(pageStr);
                        int pageSize = 50;
                        int offset = (page - 1) * pageSize;

                        // Offset and page size are integers written into the text, while the user
                        // id goes in as a parameter. The LEFT JOIN keeps log rows that have no
                        // _EventStatus entry, and those rows get a DBNull EventName.
                        string sql = $@"
                            SELECT l.EventLogID, l.EventID, l.EventDate, l.Data1, l.Data2, r.Name AS EventName
                            FROM dbo.PlayerEvent_Log l
                            LEFT JOIN _EventStatus r ON l.EventID = r.EventID
                            WHERE l.UserJID = @uid
                            ORDER BY l.EventDate DESC
                            OFFSET {offset} ROWS FETCH NEXT {pageSize} ROWS ONLY;";

                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = sql;
                            var p1 = cmd.CreateParameter(); p1.ParameterName = "@uid"; p1.Value = userJid; cmd.Parameters.Add(p1);
                            
                            List<AdminPlayerLogDto> logs = new List<AdminPlayerLogDto>();
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                while (await reader.ReadAsync())
                                {
                                    int eventId = Convert.ToInt32(reader["EventID"]);
                                    int data1 = Convert.ToInt32(reader["Data1"]);
                                    int data2 = Convert.ToInt32(reader["Data2"]);

                                    // When the join found no name, GetEventName supplies one from
                                    // the numeric event id.
                                    string eventName = reader["EventName"] != DBNull.Value ? reader["EventName"].ToString() : GetEventName(eventId);

                                    logs.Add(new AdminPlayerLogDto()
                                    {
                                        EventLogId = Convert.ToInt64(reader["EventLogID"]),
                                        EventId = eventId,
                                        EventDateIso = Convert.ToDateTime(reader["EventDate"]),
                                        Data1 = data1,
                                        Data2 = data2,
                                        EventName = eventName,
                                        Description = GetEventDesc(eventId, data1, data2)
                                    });
                                }
                            }

                            // An empty page skips this step, so the IN list below is never empty;
                            // logIds is a comma-joined list of long ids such as "1001,998,997".
                            if (logs.Count > 0)
                            {
                                // Step 1: Collect log IDs
                                var logIds = string.Join(",", logs.Select(l => l.EventLogId));

                                // Step 2: Query _TrOperation (ServerLog DB)
                                string qOp = string.Format(@"SELECT O.OperationIndex, O.OperationID, O.Param1 FROM {0}.._TrOperation O WITH(NOLOCK) WHERE O.OperationIndex IN ({1})",
                                    Setting.SettingsManager.Settings.LogsDB,
                                    logIds);
                                // Keyed by OperationIndex, which is matched against EventLogId
                                // below, and a repeated index keeps the last row read. The values
                                // are anonymous objects, so dynamic lets the loop read OperationId
                                // and Param1 at runtime.
                                var opMap = new Dictionary<long, dynamic>();
                                using (var cmdOp = conn.CreateCommand()) {
                                    cmdOp.CommandText = qOp;
                                    using (var rdOp = await cmdOp.ExecuteReaderAsync()) {
                                        while (await rdOp.ReadAsync())
                                            opMap[Convert.ToInt64(rdOp["OperationIndex"])] = new {
                                                OperationId = Convert.ToInt32(rdOp["OperationID"]),
                                                Param1 = Convert.ToInt32(rdOp["Param1"])
                                            };
                                    }
                                }

                                // Step 3: Enrich with operation names
                                foreach (var log in logs)
                                {
                                    // Logs with no operation row keep the default OperationId,
                                    // ItemRefObjId and OperationName.
                                    if (opMap.TryGetValue(log.EventLogId, out var op))
                                    {
                                        log.OperationId = op.OperationId;
                                        log.ItemRefObjId = op.Param1;
                                        log.OperationName = GetOperationName(op.OperationId);
                                    }
                                }
                            }

                            ctx.Response.StatusCode = 200;
                            await ctx.Response.Send(JsonConvert.SerializeObject(logs));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the status becomes 500.
                Log.Error("GetPlayerLogs Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
            }
        }

        /// <summary>
        /// Reads distinct CharacterID values from LOG_SendData in the configured logs database,
        /// keeps the ones that pass the filter, and returns id, name and RefObjId for the shard
        /// characters that match.
        /// </summary>
        private static async Task GetPlayersData(HttpContextBase ctx)
        {
            UserSession session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) { ctx.Response.StatusCode = 401; return; }

            try
            {
                using (SILKROAD_R_SHARD shard = new SILKROAD_R_SHARD())
                {
                    var charIds = new List<int>();
                    string sendSql = $"SELECT DISTINCT CharacterID FROM [{Setting.SettingsManager.Settings.LogsDB}]..LOG_SendData";
                    var conn = shard.Database.GetDbConnection();
                    if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();
                    
                    using (var cmdSend = conn.CreateCommand())
                    {
                        cmdSend.CommandText = sendSql;
                        using (var reader = await cmdSend.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                // A null CharacterID row is skipped before Convert.ToInt32 can see
                                // it.
                                if (reader.IsDBNull(0)) continue;
                                int cid = Convert.ToInt32(reader["CharacterID"]);
                                // Keeps an id above 20000 or one whose decimal form ends in 0. For
                                // example, 150 is kept, 151 is dropped and 20001 is kept. The
                                // Contains check stops an id from being added twice.
                                bool isValid = cid > 20000 || System.Text.RegularExpressions.Regex.IsMatch(cid.ToString(), @"0$");
                                if (isValid && !charIds.Contains(cid)) charIds.Add(cid);
                            }
                        }
                    }

                    // charIds becomes an IN list in the translated query, and ids with no Chars
                    // row are left out of the result.
                    var players = await shard.Chars.Where(x => charIds.Contains(x.CharId)).Select(x => new AdminPlayerDto()
                    {
                        CharId = x.CharId,
                        CharName = x.CharName16,
                        RefObjId = x.RefObjId
                    }).ToListAsync();

                    ctx.Response.Headers.Add("Content-Type", "application/json");
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(players));
                }
            }
            catch (Exception ex)
            {
                Log.Error("GetPlayersData Error: " + ex.Message);
                ctx.Response.StatusCode = 500;
            }
        }

        /// <summary>
        /// Builds one character's detail from its character and account fields plus item DTOs from
        /// several sources. Every item is mapped as a task, and the tasks are awaited together.
        /// Because WhenAll keeps task order, Items lists the groups in this order: equipment range,
        /// low slots, avatar bag, avatar sync items, bonded companions, then community companions.
        /// </summary>
        private static async Task GetAdminPlayerDetail(HttpContextBase ctx)
        {
            UserSession session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) { ctx.Response.StatusCode = 401; return; }

            string charIdStr = ctx.Request.QueryString.Get("CharId");
            if (string.IsNullOrEmpty(charIdStr) || !int.TryParse(charIdStr, out int charId)) { ctx.Response.StatusCode = 400; return; }

            try
            {
                using (SILKROAD_R_SHARD shard = new SILKROAD_R_SHARD())
                {
                    // 1. Get Character & Account Info
                    var charInfo = await (from c in shard.Chars
                                          join u in shard.Users on c.CharId equals u.CharId
                                          where c.CharId == charId
                                          select new { c.ObjId, c.Level, c.RefObjId, c.Gold, c.DeletionTime, c.CharName16, u.UserJID }).FirstOrDefaultAsync();

                    // 404 when the character id has no Chars row joined to a Users row.
                    if (charInfo == null) { ctx.Response.StatusCode = 404; return; }
                    
                    // When the account row is missing, acc is null and Username and Nickname stay
                    // null.
                    var acc = await shard.Vms.Where(x => x.Jid == charInfo.UserJID).Select(x => new { x.StrUserId, x.Acount }).FirstOrDefaultAsync();

                    var detail = new AdminPlayerDetailDto()
                    {
                        CharId = charId,
                        ObjId = charInfo.ObjId,
                        Username = acc?.StrUserId,
                        Nickname = acc?.Acount,
                        RefObjId = charInfo.RefObjId,
                        Level = charInfo.Level,
                        Gold = charInfo.Gold,
                        DeletionTime = charInfo.DeletionTime
                    };

                    // 2. Get Items
                    var items = new List<AdminPlayerItemDto>();

                    using (VanGuard van = new VanGuard())
                    {
                        var conn = shard.Database.GetDbConnection();
                        // The shard connection is opened here by hand, so the many shard queries
                        // that follow reuse it instead of opening and closing per query.
                        if (conn.State != System.Data.ConnectionState.Open) await conn.OpenAsync();

                        // -- A. EQUIPMENT & INVENTORY --
                        var qItems = shard.Items.Where(x => x.CharId == charId);
                        var rawItems = await qItems.ToListAsync();

                        // Items are split by slot into 0 to 12 and 13 to 127. Rows outside both
                        // ranges are only reached through the avatar bag and body lookups below.
                        var invSlots = rawItems.Where(x => x.Slot >= 0 && x.Slot <= 12).ToList();
                        var equipSlots = rawItems.Where(x => x.Slot >= 13 && x.Slot <= 127).ToList();

                        // Load item codes
                        var refCodes = await shard.RefObjCommons.Select(o => new { o.Id, o.CodeName128 }).ToDictionaryAsync(x => x.Id, x => x.CodeName128.Trim());

                        // Looks up the trimmed CodeName128 for the item's RefItemId in the
                        // in-memory table loaded above. It returns null for a null item or an
                        // unknown id.
                        Func<global::Database.SILKROAD_R_SHARD.Item, string> getCleanCode = (itm) => {
                            if (itm == null) return null;
                            if (refCodes.ContainsKey(itm.RefItemId)) return refCodes[itm.RefItemId];
                            return null;
                        };

                        // For each equipment-range item with a positive RefItemId, builds the ids
                        // "<code>_STR_NAME" and "<code>_STR_SPECIALIZATION", dropping items with
                        // no code. For example, code ITEM_A gives ITEM_A_STR_NAME.
                        var equipStrIds = equipSlots.Where(x => x.RefItemId > 0).Select(x => { var c = getCleanCode(x); return c != null ? c + "_STR_NAME" : ""; }).Where(x => !String.IsNullOrEmpty(x)).Distinct().ToList();
                        var equipSpecStrIds = equipSlots.Where(x => x.RefItemId > 0).Select(x => { var c = getCleanCode(x); return c != null ? c + "_STR_SPECIALIZATION" : ""; }).Where(x => !String.IsNullOrEmpty(x)).Distinct().ToList();
                        // Both id sets are resolved in one query to English text. The resulting
                        // dictionary is passed only to the equipment mapping, while the other
                        // groups pass null.
                        var allNames = await van.RigidItemNameDescs.Where(x => equipStrIds.Contains(x.StrId) || equipSpecStrIds.Contains(x.StrId)).Select(x => new { x.StrId, x.Eng }).ToDictionaryAsync(x => x.StrId, x => x.Eng);

                        // Labels only slots 0 to 12, and any other slot, including the whole 13 to
                        // 127 range, gets an empty string.
                        Func<byte, string> getSlotName = (s) => {
                            switch (s)
                            {
                                case 0: return "Armor"; case 1: return "Chest"; case 2: return "Shoulder"; case 3: return "Leg"; case 4: return "Glove"; case 5: return "Foot"; 
                                case 6: return "Helmet"; case 7: return "Necklace"; case 8: return "Earring"; case 9: return "Ring"; case 10: return "Right Hand"; case 11: return "Left Hand"; case 12: return "Alter Form";
                                default: return "";
                            }
                        };
                        // Maps seal type 14 to "Blue", 8 to "Magic" and any other value to
                        // "White".
                        Func<int, string> getSox = (t) => t == 14 ? "Blue" : (t == 8 ? "Magic" : "White");

                        var tasks = new List<Task<AdminPlayerItemDto>>();

                        // A1: Map Equipment (Slot >= 13)
                        foreach (var masterItem in equipSlots)
                        {
                            // refCode is resolved on the request thread before Task.Run. Each
                            // foreach iteration has its own masterItem and refCode, so every task
                            // sees its own item.
                            string refCode = getCleanCode(masterItem);
                            tasks.Add(Task.Run(() => {
                                var config = itemConf.Get(refCode);
                                var clientInfo = new ItemMetaInfo() {
                                    ItemId = masterItem.Id64, Slot = masterItem.Slot, IsEquipped = true, ItemRefObjId = masterItem.RefItemId, Type = config.TypeId1,
                                    Degree = CalcDeg(config.TypeId1, config.TypeId2, config.TypeId3, config.TypeId4, masterItem.OptLevel),
                                    TimeEnd = masterItem.CreateTime, ReqLv = masterItem.ReqLevel1, Data = masterItem.Data
                                };
                                // Types 12 and above get Advance from CalcAdv and MasteryLevel
                                // from Variance. Types 5 to 9 instead read a seal row by item id
                                // and add its type label and description.
                                if (clientInfo.Type >= 12) {
                                    clientInfo.Advance = CalcAdv(config.TypeId2, masterItem.OptLevel);
                                    clientInfo.MasteryLevel = masterItem.Variance;
                                }
                                else if (new[] { 5, 6, 7, 8, 9 }.Contains(clientInfo.Type)) {
                                    var sox = shard.ItemOptSeals.FirstOrDefault(s => s.ItemId == masterItem.Id64);
                                    if (sox != null) {
                                        clientInfo.SoxType = getSox(sox.Type);
                                        // Advance is not assigned on this branch, so its default
                                        // value is what goes to GetItemDesc3.
                                        clientInfo.SoxName = BelleVan.Webserver.Services.PageRegisterMacros.GetItemDesc3(sox.Opt, (short)sox.OptValue, (short)masterItem.ReqLevel1, Convert.ToInt16(clientInfo.Advance));
                                    }
                                }
                                var dto = MapItemToDto(masterItem, config, clientInfo, allNames, getSlotName(masterItem.Slot));

                                // For each of the two levels, the socket book uses Link01 or
                                // Link02 when it is positive, and otherwise the matching x column.
                                var avatarSocket = shard.ItemCosSocketBooks.FirstOrDefault(x => x.ItemId == masterItem.Id64);
                                if (avatarSocket != null)
                                {
                                    long levelOne = avatarSocket.Link01 > 0 ? avatarSocket.Link01 : avatarSocket.Link01x;
                                    long levelTwo = avatarSocket.Link02 > 0 ? avatarSocket.Link02 : avatarSocket.Link02x;

                                    // These defaults ("---", null level, no skills) stay when
                                    // neither link resolves to an item row, and the remaining
                                    // scroll counts are copied either way.
                                    dto.Avatar = new AdminPlayerAvatarLineageDto {
                                        IdNum = "---",
                                        Level = null,
                                        SocketsJson = "[]",
                                        Skills = new List<long?>(),
                                        RemainingScrollQuantityLvl1 = avatarSocket.Link01QuantityPotentialOption,
                                        RemainingScrollQuantityLvl2 = avatarSocket.Link02QuantityPotentialOption
                                    };

                                    if (levelOne > 0)
                                    {
                                        var levelOneEntity = shard.Items.FirstOrDefault(x => x.Id64 == levelOne);
                                        if (levelOneEntity != null)
                                        {
                                            dto.Avatar.IdNum = "Lv.1";
                                            dto.Avatar.Level = 1;
                                            dto.Avatar.ItemId = levelOneEntity.Id64;
                                            dto.Avatar.Skills.Add(levelOneEntity.Data);
                                        }
                                    }
                                    
                                    // When both levels resolve, level two overwrites IdNum, Level
                                    // and ItemId, while Skills keeps both Data values. For
                                    // example, both found gives IdNum "Lv.2", Level 2 and Skills
                                    // holding the level-one Data followed by the level-two Data.
                                    if (levelTwo > 0)
                                    {
                                        var levelTwoEntity = shard.Items.FirstOrDefault(x => x.Id64 == levelTwo);
                                        if (levelTwoEntity != null)
                                        {
                                            dto.Avatar.IdNum = "Lv.2";
                                            dto.Avatar.Level = 2;
                                            dto.Avatar.ItemId = levelTwoEntity.Id64;
                                            dto.Avatar.Skills.Add(levelTwoEntity.Data);
                                        }
                                    }
                                }
                                
                                return dto;
                            }));
                        }

                        // A2: Map Inventory (Slot 0-12, Skip 6)
                        foreach (var masterItem in invSlots)
                        {
                            // Items in slot 6 are not mapped by this loop.
                            if (masterItem.Slot == 6 || masterItem.Slot == 13) continue;
                            string refCode = getCleanCode(masterItem);
                            // Uses the same metadata as the equipment loop but does no seal or
                            // socket lookups and passes no name dictionary.
                            tasks.Add(Task.Run(() => {
                                var config = itemConf.Get(refCode);
                                var clientInfo = new ItemMetaInfo() {
                                    ItemId = masterItem.Id64, Slot = masterItem.Slot, IsEquipped = true, ItemRefObjId = masterItem.RefItemId, Type = config.TypeId1,
                                    Degree = CalcDeg(config.TypeId1, config.TypeId2, config.TypeId3, config.TypeId4, masterItem.OptLevel),
                                    TimeEnd = masterItem.CreateTime, ReqLv = masterItem.ReqLevel1, Data = masterItem.Data
                                };
                                if (clientInfo.Type >= 12) {
                                    clientInfo.Advance = CalcAdv(config.TypeId2, masterItem.OptLevel);
                                    clientInfo.MasteryLevel = masterItem.Variance;
                                }
                                return MapItemToDto(masterItem, config, clientInfo, null, getSlotName(masterItem.Slot));
                            }));
                        }

                        // -- B. AVATAR INVENTORY (Slot = 6) --
                        var avatarSlot = equipSlots.FirstOrDefault(x => x.Slot == 6);
                        // Stays 0 unless an avatar slot item is found.
                        byte avatarBodySlot = 0;
                        if (avatarSlot != null)
                        {
                            // Bag members are the rows whose Slot equals the avatar slot item's Id
                            // and whose Description is 10. Each is marked equipped when its own
                            // Slot is below 13.
                            var avBag = rawItems.Where(x => x.Slot == avatarSlot.Id && x.Description == 10).OrderBy(x => x.Slot).ToList();
                            foreach (var item in avBag)
                            {
                                string refCode = getCleanCode(item);
                                tasks.Add(Task.Run(() => {
                                    var config = itemConf.Get(refCode);
                                    var clientInfo = new ItemMetaInfo() {
                                        ItemId = item.Id64, Slot = item.Slot, IsEquipped = item.Slot < 13, ItemRefObjId = item.RefItemId, Type = config.TypeId1,
                                        Degree = CalcDeg(config.TypeId1, config.TypeId2, config.TypeId3, config.TypeId4, item.OptLevel),
                                        TimeEnd = item.CreateTime, ReqLv = item.ReqLevel1, Data = item.Data
                                    };
                                    if (clientInfo.Type >= 12) {
                                        clientInfo.Advance = CalcAdv(config.TypeId2, item.OptLevel);
                                        clientInfo.MasteryLevel = item.Variance;
                                    }
                                    return MapItemToDto(item, config, clientInfo, null, $"Avatar Inventory");
                                }));
                            }

                            // -- C. PETS & COSTUMES --
                            var bondBooks = await shard.ItemCosPropBooks.Where(x => x.OwnerCharId == charId && x.LinkItemId != 0).ToListAsync();
                            // Only bond books owned by this character with a non-zero LinkItemId
                            // count, and their ItemIds select the bonded item rows.
                            var bondBookIds = bondBooks.Select(x => x.ItemId).ToList();
                            var bondedItems = await shard.Items.Where(x => bondBookIds.Contains(x.Id64)).ToListAsync();

                            var bondedRefCodes = new Dictionary<int, string>();
                            // codeNames is distinct, so Add sees each reference id once. When
                            // there are no bonded items, the dictionary stays empty and no code
                            // query runs.
                            if (bondedItems.Any()) {
                                var codeNames = bondedItems.Select(x => x.RefItemId).Distinct().ToList();
                                var bondedObjs = await shard.RefObjCommons.Where(o => codeNames.Contains(o.Id)).Select(o => new { o.Id, o.CodeName128 }).ToListAsync();
                                foreach (var obj in bondedObjs) bondedRefCodes.Add(obj.Id, obj.CodeName128.Trim());
                            }

                            // Bonded items with no known code name contribute no string id.
                            var bondedStrIds = bondedItems.Where(x => bondedRefCodes.ContainsKey(x.RefItemId)).Select(x => bondedRefCodes[x.RefItemId] + "_STR_NAME").Distinct().ToList();
                            var bondedNames = await van.RigidItemNameDescs.Where(x => bondedStrIds.Contains(x.StrId)).Select(x => new { x.StrId, x.Eng }).ToDictionaryAsync(x => x.StrId, x => x.Eng);

                            var avLvl0Codes = bondedItems.Where(x => x.Description == 10).Select(x => x.RefItemId).Distinct().ToList();
                            // Built from Chars keyed by CharId, filtered by the RefItemIds of
                            // Description 10 bonded items, and read below by the body item's
                            // RefItemId to build the label.
                            var avLvl0DF1 = await shard.Chars.Where(c => avLvl0Codes.Contains(c.CharId)).Select(c => new { c.CharId, c.CharName16 }).ToDictionaryAsync(x => x.CharId, x => x.CharName16.Trim());

                            avatarBodySlot = avatarSlot.Slot;
                            foreach (var prop in bondBooks) {
                                var masterItem = bondedItems.FirstOrDefault(x => x.Id64 == prop.ItemId);
                                // This pass maps only Description 10 items, and the next pass maps
                                // Description 11. Bonded items with any other Description are not
                                // mapped.
                                if (masterItem == null || masterItem.Description != 10) continue;
                                
                                var avatarBodyItem = rawItems.FirstOrDefault(x => x.Slot == avatarBodySlot && x.Description == 10);
                                // Example: if the body item's RefItemId has no dictionary entry,
                                // the label is "Avatar's Avatar Sync". With no body item in the
                                // slot, the label is "Avatar Sync".
                                string slotName = avatarBodyItem != null ? avLvl0DF1.GetValueOrDefault(avatarBodyItem.RefItemId, "Avatar") + "'s Avatar Sync" : "Avatar Sync";
                                // MapBondedItem already returns a task, so it joins the list
                                // without Task.Run.
                                tasks.Add(MapBondedItem(van, shard, prop, masterItem, slotName));
                            }

                            var avLvlCosCodes = bondedItems.Where(x => x.Description == 11).Select(x => x.RefItemId).Distinct().ToList();
                            var avLvlCosDF1 = await shard.Chars.Where(c => avLvlCosCodes.Contains(c.CharId)).Select(c => new { c.CharId, c.CharName16 }).ToDictionaryAsync(x => x.CharId, x => x.CharName16.Trim());

                            foreach (var prop in bondBooks) {
                                var masterItem = bondedItems.FirstOrDefault(x => x.Id64 == prop.ItemId);
                                if (masterItem == null || masterItem.Description != 11) continue;
                                
                                var avatarBodyItem = rawItems.FirstOrDefault(x => x.Slot == avatarBodySlot && x.Description == 10);
                                // Same labelling as the sync pass but with the Description 11
                                // dictionary and the suffix "'s Companion", or just "Companion"
                                // when there is no body item.
                                string slotName = avatarBodyItem != null ? avLvlCosDF1.GetValueOrDefault(avatarBodyItem.RefItemId, "Avatar") + "'s Companion" : "Companion";
                                tasks.Add(MapBondedItem(van, shard, prop, masterItem, slotName));
                            }
                        }

                        // -- D. COMMUNITY COMPANIONS (TB_Avatar_Summoner_Data) --
                        var comSummoner = await van.AvatarSummonerDatas.FirstOrDefaultAsync(x => x.Jid == charInfo.UserJID);
                        // ComIds is a bitmask in which each set bit i (0 to 7) selects
                        // ComProp(i+1), and a null mask counts as 0. Example: ComIds 5 (binary
                        // 101) selects ComProp1 and ComProp3.
                        if (comSummoner != null)
                        {
                            byte comIds = comSummoner.ComIds ?? 0;
                            for (int i = 0; i < 8; i++)
                            {
                                if ((comIds & (1 << i)) == 0) continue;

                                long itemId = i == 0 ? (comSummoner.ComProp1 ?? 0) :
                                              i == 1 ? (comSummoner.ComProp2 ?? 0) :
                                              i == 2 ? (comSummoner.ComProp3 ?? 0) :
                                              i == 3 ? (comSummoner.ComProp4 ?? 0) :
                                              i == 4 ? (comSummoner.ComProp5 ?? 0) :
                                              i == 5 ? (comSummoner.ComProp6 ?? 0) :
                                              i == 6 ? (comSummoner.ComProp7 ?? 0) :
                                              i == 7 ? (comSummoner.ComProp8 ?? 0) : 0;

                                // A null or zero property id is skipped even when its bit is set.
                                if (itemId == 0) continue;

                                tasks.Add(MapCommunityCompanion(van, shard, itemId, $"{charInfo.CharName16}'s Companions"));
                            }
                        }

                        // The result array follows the order in which tasks were added. If any
                        // task throws, this await rethrows and the request ends with 500.
                        var attachedItems = await Task.WhenAll(tasks);
                        items.AddRange(attachedItems);
                    }
                    
                    detail.Items = items;
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(detail));
                }
            }
            catch (Exception ex)
            {
                // Logs the stack trace as well as the message.
                Log.Error("GetAdminPlayerDetail Error: " + ex.Message + " Stack: " + ex.StackTrace);
                ctx.Response.StatusCode = 500;
            }
        }

        /// <summary>
        /// Returns up to 50 reference objects whose code name or name string id contains q,
        /// ignoring case. Each result carries an English name, a specialization text, an icon path
        /// and the icons of linked mount or transform references.
        /// </summary>
        private static async Task SearchItems(HttpContextBase ctx)
        {
            UserSession session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin) { ctx.Response.StatusCode = 401; return; }

            string query = ctx.Request.QueryString.Get("q");
            // A missing q or one shorter than 3 characters is answered with 200 and an empty JSON
            // array, not with an error.
            if (string.IsNullOrEmpty(query) || query.Length < 3) { 
                 ctx.Response.StatusCode = 200; // Return empty
                 await ctx.Response.Send("[]");
                 return; 
            }

            try
            {
                using (var shard = new SILKROAD_R_SHARD())
                {
                    // Both sides are lower-cased, so the match ignores case. There is no OrderBy
                    // before Take(50), so which 50 rows come back is left to the database.
                    var items = await shard.RefObjCommons
                        .Where(x => x.CodeName128.ToLower().Contains(query.ToLower()) || x.NameStrId128.ToLower().Contains(query.ToLower()))
                        .Select(x => new { 
                            RefObjId = x.Id, 
                            Name = x.CodeName128, 
                            x.NameStrId128 
                        })
                        .Take(50) 
                        .ToListAsync();

                    // 1. Bulk Name Translation
                    var itemIcons = await shard.RefObjItems.Where(x => items.Select(i => i.RefObjId).Contains(x.Id)).Select(x => new { x.Id, x.Icon128 }).ToListAsync();
                    // Reads the fellow and avatar reference ids of the found items. The flattened
                    // list below drops zeros and duplicates, and only those names are loaded.
                    var portalItems = await shard.RefObjCommons.Where(x => items.Select(i => i.RefObjId).Contains(x.Id))
                        .Select(x => new { 
                            x.Id, x.RefObjFellow1, x.RefObjFellow2, x.RefObjAvatar1, x.RefObjAvatar2, x.RefObjAvatar3 
                        }).ToListAsync();
                    var portalIds = portalItems.SelectMany(x => new int[] { x.RefObjFellow1, x.RefObjFellow2, x.RefObjAvatar1, x.RefObjAvatar2, x.RefObjAvatar3 })
                        .Where(x => x != 0).Distinct().ToList();
                    
                    var portalNames = await shard.RefObjCommons.Where(x => portalIds.Contains(x.Id))
                        .Select(x => new { x.Id, x.CodeName128 })
                        .ToDictionaryAsync(x => x.Id, x => x.CodeName128);

                    // Keeps only items whose five reference ids sum above 0. For example, an item
                    // with all five at 0 gets no portal entry.
                    var itemIdToPortalIds = portalItems.Where(x => Convert.ToInt32(x.RefObjFellow1 + x.RefObjFellow2 + x.RefObjAvatar1 + x.RefObjAvatar2 + x.RefObjAvatar3) > 0)
                        .ToDictionary(x => x.Id, x => new int[] { x.RefObjFellow1, x.RefObjFellow2, x.RefObjAvatar1, x.RefObjAvatar2, x.RefObjAvatar3 });

                    // Load all NameStr -> English translations in one query
                    var allStrIds = items.Select(i => i.Name + "_STR_NAME").Concat(items.Select(i => i.Name + "_STR_SPECIALIZATION")).ToList();
                    // Translation keys are stored upper-cased, while the lookups below use the
                    // code name as stored, so a match needs the code name to be upper case
                    // already.
                    var translations = await BelleVan.Webserver.Database.VanGuardModelWrapper.Account.RigidItemNameDescs
                        .Where(x => allStrIds.Contains(x.StrId))
                        .Select(x => new { x.StrId, x.Eng })
                        .ToDictionaryAsync(x => x.StrId.ToUpper(), x => x.Eng);

                    var result = items.Select(x => {
                        string name = x.Name;
                        string nameStr = x.Name + "_STR_NAME";
                        string specStr = x.Name + "_STR_SPECIALIZATION";
                        
                        // The name falls back to the raw code name, and the description falls back
                        // to empty, when a translation is missing or blank.
                        if (translations.TryGetValue(nameStr, out var translatedName) && !string.IsNullOrWhiteSpace(translatedName))
                            name = translatedName;
                        
                        string desc = "";
                        if (translations.TryGetValue(specStr, out var translatedDesc) && !string.IsNullOrWhiteSpace(translatedDesc))
                            desc = translatedDesc;

                        string icon = "/assets/images/sro/sro/icon_default.png";
                        var iEntry = itemIcons.FirstOrDefault(i => i.Id == x.RefObjId);
                        if (iEntry != null && !string.IsNullOrEmpty(iEntry.Icon128)) {
                            // Example: "icon\\item_a.ddj" becomes "icon/item_a.png", loses the
                            // "icon/" prefix, and ends as "/assets/images/sro/sro/item_a.png". A
                            // path without that prefix keeps its folders under the same base.
                            icon = iEntry.Icon128.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                            // A path starting with "xxx" becomes
                            // "/assets/images/sro/sro/icon_default.png" after the prefixing below.
                            if (icon.StartsWith("xxx")) icon = "icon_default.png";
                            icon = (icon.StartsWith("icon/")) ? "/assets/images/sro/sro/" + icon.Substring(5) : "/assets/images/sro/sro/" + icon;
                        }

                        List<string> portalAssets = new List<string>();
                        if (itemIdToPortalIds.TryGetValue(x.RefObjId, out var pIds)) {
                            foreach (var pId in pIds) {
                                if (pId != 0 && portalNames.TryGetValue(pId, out var pName)) {
                                    // The icon is picked from the reference code name: one
                                    // containing DRAGON, one containing TIGER, or one containing
                                    // both RIDE and HORSE. Any other name adds nothing.
                                    string pIcon = (pName.Contains("DRAGON")) ? "icon/ch_dragon_trans.png" :
                                                   (pName.Contains("TIGER")) ? "icon/ch_tiger_trans.png" :
                                                   (pName.Contains("RIDE") && pName.Contains("HORSE")) ? "icon/item_ch_horse_001.ddj" : "";
                                    
                                    if (!string.IsNullOrEmpty(pIcon)) {
                                        // The path is lower-cased and its "icon/" part removed, so
                                        // "icon/ch_tiger_trans.png" becomes
                                        // "/assets/images/sro/sro/ch_tiger_trans.png". The horse
                                        // entry keeps its .ddj extension.
                                        portalAssets.Add($"/assets/images/sro/sro/{pIcon.ToLower().Replace("icon/","")}");
                                    }
                                }
                            }
                        }

                        // Type carries the raw code name. PortalAssets is distinct, so several
                        // references that map to the same icon give one entry.
                        return new {
                            x.RefObjId,
                            Name = name,
                            Desc = desc,
                            Type = x.Name,
                            Icon = icon,
                            PortalAssets = portalAssets.Distinct().ToList()
                        };
                    }).ToList();

                    ctx.Response.Headers.Add("Content-Type", "application/json");
                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(result));
                }
            }
            catch (Exception ex) { Log.Error("SearchItems Error: " + ex.Message); ctx.Response.StatusCode = 500; }
        }
    }
}
