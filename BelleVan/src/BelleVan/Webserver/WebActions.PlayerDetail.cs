/*
 * Builds a player profile for the web layer from a character name. The lookup uses three
 * databases: the shard context, the VanGuard context and an account context. It first checks
 * online status and loads the character row, then adds the guild name, a VIP level read through
 * raw SQL, and a race label. Next it collects equipped, avatar and trade-equipment items into one
 * list of item DTOs, resolving each item's display name, icon URL and stats. Finally it attaches
 * masteries and any active skills stored in VanGuard, resolving their names and descriptions, and
 * returns the assembled response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using BelleVan.Webserver.Services;
using Microsoft.EntityFrameworkCore;
using Setting;
using Database.SILKROAD_R_SHARD;
using BelleVan.Crontimer;
using Serilog;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Returns null when no character with this exact name exists; otherwise returns a fully
        /// populated response. All database contexts are opened and disposed inside this call.
        /// </summary>
        public static async Task<PlayerDetailResponse> GetPlayerDetail(string charName)
        {
            // A character counts as online only if VanGuard has a status row with this name whose
            // status equals the Online enum value. With no such row the flag stays false.
            bool isOnline = false;
            using (var ctx = new SILKROAD_R_SHARD())
            using (var ctxVan = new VanGuard())
            {
                isOnline = await ctxVan.GameServerOnlinePlayerStatuses.AnyAsync(x => x.CharName == charName && x.Status == (int)PlayerOnlineStatus.Online);

                // One projected query loads the scalar columns together with the mastery list as a
                // nested collection. If more than one row matches the name, only the first one
                // returned is used.
                var charData = await ctx.Chars.AsNoTracking()
                    .Where(c => c.CharName16 == charName)
                    .Select(c => new { 
                        c.CharId, 
                        c.CharName16, 
                        c.CurLevel, 
                        c.Strength, 
                        c.Intellect, 
                        c.Hp, 
                        c.Mp, 
                        c.HwanLevel, 
                        c.RefObjId, 
                        c.JobLvlTrader, 
                        c.JobLvlHunter, 
                        c.JobLvlRobber, 
                        c.GuildId,
                        Masteries = c.CharSkillMasteries.Select(m => new { m.MasteryId, m.Level }).ToList()
                    })
                    .FirstOrDefaultAsync();

                // An unknown name ends the method here, before any of the later lookups run.
                if (charData == null)
                    return null;

                string guildName = "None";
                // Guild ids that are null, zero or negative skip the query and keep "None".
                if (charData.GuildId.HasValue && charData.GuildId > 0)
                {
                    var gName = await ctx.Guilds.Where(g => g.Id == charData.GuildId).Select(g => g.Name).FirstOrDefaultAsync();
                    // A guild id that matches no row also falls back to "None".
                    guildName = gName ?? "None";
                }

                // Fetch VIP Level
                int vipLevel = 0;
                // The VIP lookup is best effort: any exception is logged and vipLevel stays 0, so
                // the rest of the profile is still returned.
                try 
                {
                    var connection = ctx.Database.GetDbConnection();
                    // The raw ADO.NET command runs on the context's own connection. It needs that
                    // connection open, and it is only opened when it isn't already.
                    if (connection.State != System.Data.ConnectionState.Open)
                        await connection.OpenAsync();

                    using (var command = connection.CreateCommand())
                    {
                        var portalDB = Setting.SettingsManager.Settings.PortalDB;
                        var accDB = Setting.SettingsManager.Settings.AccDB;
                        
                        // The account and portal database names come from settings and are
                        // inserted as three-part names. Doubling each "]" keeps a configured name
                        // inside one bracketed identifier.
                        command.CommandText = $@"
                                SELECT v.VIPLv 
                                FROM _User u 
                                INNER JOIN [{accDB?.Replace("]", "]]")}]..TB_User acc ON u.UserJID = acc.JID
                                INNER JOIN [{portalDB?.Replace("]", "]]")}]..MU_VIP_Info v ON acc.PortalJID = v.JID
                                WHERE u.CharID = @cid";
                        
                        // The character id is passed as the @cid parameter rather than spliced
                        // into the SQL text.
                        var param = command.CreateParameter();
                        param.ParameterName = "@cid";
                        param.Value = charData.CharId;
                        command.Parameters.Add(param);

                        var result = await command.ExecuteScalarAsync();
                        // Both a missing row (null) and a SQL NULL (DBNull) leave vipLevel at 0.
                        if (result != null && result != DBNull.Value)
                        {
                            vipLevel = Convert.ToInt32(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"PlayerDetail VIP Fetch Error: {ex.Message}");
                }

                // The race label looks at the character's reference object. With no matching row,
                // refObj is null and the comparison below is false.
                var refObj = await ctx.RefObjCommons.AsNoTracking()
                    .Where(x => x.Id == charData.RefObjId)
                    .Select(x => new { x.Country, x.CodeName128 })
                    .FirstOrDefaultAsync();

                // Country 1 maps to "Europe"; any other value, or a missing reference row, maps to
                // "China".
                string raceStr = refObj?.Country == 1 ? "Europe" : "China"; // Simple mapping

                // 1. Fetch Inventory Items
                var items = await ctx.Inventories.AsNoTracking()
                    .Where(inv => inv.CharId == charData.CharId && inv.Slot <= 12 && inv.ItemId > 0)
                    .Join(ctx.Items, inv => inv.ItemId, item => item.Id64, (inv, item) => new { inv, item })
                    .Join(ctx.RefObjCommons, x => x.item.RefItemId, refItem => refItem.Id, (x, refItem) => new { x.inv, x.item, refItem })
                    .Join(ctx.RefObjItems, x => x.refItem.Link, refObjItem => refObjItem.Id, (x, refObjItem) => new { Slot = (int)x.inv.Slot, ItemEntity = x.item, RefObjItemEntity = refObjItem, RefObjCommonEntity = x.refItem })
                    .ToListAsync();

                // All three item sources join the inventory row through the item, its common
                // reference and its item reference. Rows missing any link drop out. Avatar slots
                // 0–5 are shifted by 13, so avatar slot 2 is reported as 15.
                var avatarItems = await ctx.InventoryForAvatars.AsNoTracking()
                    .Where(inv => inv.CharId == charData.CharId && inv.Slot <= 5 && inv.ItemId > 0)
                    .Join(ctx.Items, inv => inv.ItemId, item => item.Id64, (inv, item) => new { inv, item })
                    .Join(ctx.RefObjCommons, x => x.item.RefItemId, refItem => refItem.Id, (x, refItem) => new { x.inv, x.item, refItem })
                    .Join(ctx.RefObjItems, x => x.refItem.Link, refObjItem => refObjItem.Id, (x, refObjItem) => new { Slot = x.inv.Slot + 13, ItemEntity = x.item, RefObjItemEntity = refObjItem, RefObjCommonEntity = x.refItem })
                    .ToListAsync();

                // Trade-equipment slots up to 12 are shifted by 20, so trade slot 0 is reported as
                // 20. This keeps them apart from normal equipment (up to 12) and avatar (13–18)
                // slot numbers.
                var tradeInv = await ctx.Set<TradeEquipInventory>().AsNoTracking()
                    .Where(inv => inv.CharId == charData.CharId && inv.Slot <= 12 && inv.ItemId > 0)
                    .Join(ctx.Items, inv => inv.ItemId, item => item.Id64, (inv, item) => new { inv, item })
                    .Join(ctx.RefObjCommons, x => x.item.RefItemId, refItem => refItem.Id, (x, refItem) => new { x.inv, x.item, refItem })
                    .Join(ctx.RefObjItems, x => x.refItem.Link, refObjItem => refObjItem.Id, (x, refObjItem) => new { Slot = x.inv.Slot + 20, ItemEntity = x.item, RefObjItemEntity = refObjItem, RefObjCommonEntity = x.refItem })
                    .ToListAsync();

                // The output order is equipment first, then avatar, then trade items, each in the
                // order its query returned.
                var rawItems = items
                    .Concat(avatarItems)
                    .Concat(tradeInv);

                var itemDtos = new List<AdminPlayerItemDto>();

                // The account context supplies the text tables. It stays open until the skill
                // names have been resolved further down.
                using (var ctxRigid = new SILKROAD_R_ACCOUNT())
                {
                    foreach (var row in rawItems)
                    {
                        // Each item runs its own name query against the text table, matched by the
                        // item's name string id. The English text is used.
                        var name = await ctxRigid.RigidItemNameDescs
                            .Where(x => x.StrId == row.RefObjCommonEntity.NameStrId128)
                            .Select(x => x.Eng)
                            .FirstOrDefaultAsync();

                        // When no text is found, or the text is empty, the internal code name is
                        // shown instead.
                        if (string.IsNullOrEmpty(name)) name = row.RefObjCommonEntity.CodeName128;

                        // Normalize to forward slashes
                        var iconPath = row.RefObjCommonEntity.AssocFileIcon128.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                        // Icon paths starting with "xxx" after normalizing are replaced by a
                        // default icon file.
                        if (iconPath.StartsWith("xxx")) iconPath = "icon_default.png";

                        // Standardize path to point to /assets/images/sro/sro/
                        var relPath = iconPath.StartsWith("icon/") ? "/assets/images/sro/sro/" + iconPath.Substring(5) : ("/assets/images/sro/sro/" + iconPath);

                        // SRO Enrichment
                        var stats = SroItemStatsService.GetItemInfo(row.RefObjCommonEntity, row.RefObjItemEntity, row.ItemEntity, (byte)row.Slot, 0);
                        // Item info, white stats and blue stats are all computed by
                        // SroItemStatsService from the same joined entities.
                        var whiteStats = SroItemStatsService.GetWhiteStats(row.RefObjItemEntity, row.ItemEntity);
                        var blueStats = SroItemStatsService.GetBlueStats(row.ItemEntity);

                        // Plus falls back to 0 when the item has no opt level. Type and SortOfItem
                        // both take stats.ItemType.
                        var dto = new AdminPlayerItemDto
                        {
                            Slot = row.Slot,
                            Name = name,
                            Icon = relPath,
                            Plus = row.ItemEntity.OptLevel ?? 0,
                            
                            // Stats
                            SoxType = stats.SoxType,
                            Type = stats.ItemType,
                            SortOfItem = stats.ItemType,
                            MountingPart = stats.MountingPart,
                            Degree = stats.Degree,
                            Race = stats.Race,
                            SoxName = stats.SoxName,
                            TimeEnd = stats.TimeEnd,
                            Gender = stats.Gender,
                            ReqLevel = stats.ReqLevel,
                            Advance = stats.Advance,
                            MasteryLevel = stats.MasteryLevel,
                            IsAccountBound = true,
                            WhiteStats = new List<string>(),
                            BlueStats = blueStats.Select(b => b.Desc).ToList()
                        };

                        // White stat lines are appended in a fixed order, physical and magical
                        // attack first, then defense and the rest. Any stat the service leaves
                        // null or empty is skipped, so the list holds only the lines that exist.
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

                        itemDtos.Add(dto);
                    }

                    // The response is built only after every item has been processed, and it is
                    // returned from inside the account-context scope. Title carries the HwanLevel
                    // number as text.
                    var result = new PlayerDetailResponse
                    {
                        Name = charData.CharName16,
                        Level = charData.CurLevel,
                        Guild = guildName,
                        Race = raceStr,
                        Str = charData.Strength,
                        Int = charData.Intellect,
                        Hp = charData.Hp,
                        Mp = charData.Mp,
                        Title = charData.HwanLevel.ToString(),
                        ModelId = charData.RefObjId,
                        IsOnline = isOnline,
                        ItemPoints = 1200,
                        VipLevel = vipLevel,
                        Items = itemDtos,
                        JobLvlTrader = charData.JobLvlTrader,
                        JobLvlHunter = charData.JobLvlHunter,
                        JobLvlRobber = charData.JobLvlRobber,
                        Masteries = new List<PlayerMasteryDto>()
                    };

                    // Mastery codes are fetched in a single query for all ids and kept in a
                    // dictionary keyed by id.
                    if (charData.Masteries != null && charData.Masteries.Any())
                    {
                        var masteryIds = charData.Masteries.Select(m => m.MasteryId).ToList();
                        var dbMasteries = await ctx.RefSkillMasteries
                            .Where(x => masteryIds.Contains(x.Id))
                            .ToDictionaryAsync(x => x.Id, x => x.Code);

                        // Masteries keep the character's own order. An id with no reference row
                        // gets an empty Code rather than being dropped.
                        foreach (var m in charData.Masteries)
                        {
                            result.Masteries.Add(new PlayerMasteryDto
                            {
                                Id = m.MasteryId,
                                Level = m.Level,
                                Code = dbMasteries.ContainsKey(m.MasteryId) ? dbMasteries[m.MasteryId] : ""
                            });
                        }
                    }

                    // Fetch Active Skills from VanGuard
                    var activeSkills = await ctxVan.GameServerActiveSkills
                        .Where(x => x.CharID == charData.CharId)
                        .Select(x => x.ActiveSkills)
                        .FirstOrDefaultAsync();
                    // VanGuard stores active skills as one comma-separated string per character. A
                    // missing or empty string adds no skills.
                    if (!string.IsNullOrEmpty(activeSkills))
                    {
                        // Entries that fail to parse become 0 and are filtered out along with
                        // negatives. For example, "12,abc,,7" yields [12, 7].
                        var skillIds = activeSkills.Split(',', StringSplitOptions.RemoveEmptyEntries)
                                        .Select(s => int.TryParse(s, out int id) ? id : 0)
                                        .Where(id => id > 0)
                                        .ToList();

                        if (skillIds.Any())
                        {
                            // Ids with no RefSkills row are silently left out of the result.
                            var uiSkills = await ctx.RefSkills.Where(s => skillIds.Contains(s.Id))
                                .Select(s => new { s.Id, s.UiSkillName, s.UiIconFile, s.UiSkillToolTipDesc, s.BasicLevel })
                                .ToListAsync();

                            // Distinct keys keep the IN lists short when several skills share a
                            // name or description key.
                            var uiStrIds = uiSkills.Select(s => s.UiSkillName).Distinct().ToList();
                            var uiDescIds = uiSkills.Select(s => s.UiSkillToolTipDesc).Distinct().ToList();

                            // Names and descriptions are looked up in the same text table, through
                            // two separate queries and two dictionaries.
                            var stringMapSro = await ctxRigid.RigidItemNameDescs.Where(u => uiStrIds.Contains(u.StrId)).ToDictionaryAsync(u => u.StrId, u => u.Eng);
                            var descMapSro = await ctxRigid.RigidItemNameDescs.Where(u => uiDescIds.Contains(u.StrId)).ToDictionaryAsync(u => u.StrId, u => u.Eng);
                            
                            // The second name source is keyed by the code name and serves as the
                            // fallback dictionary.
                            var stringMapJt = await ctx.RefUistringMts.Where(u => uiStrIds.Contains(u.ValueCodeName128)).ToDictionaryAsync(u => u.ValueCodeName128, u => u.Value);

                            foreach(var s in uiSkills)
                            {
                                // Skill icons get their own path: for example, "Icon\Skill\a.ddj"
                                // becomes "skill/a.png" and then "/assets/images/sro/skill/a.png".
                                var iconPath = s.UiIconFile.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                                if (iconPath.StartsWith("icon/")) iconPath = iconPath.Substring(5);
                                var relPath = ("/assets/images/sro/" + iconPath);

                                // Name priority is the account-database text first, then the shard
                                // UI string table, and finally the raw key itself.
                                var resolvedName = s.UiSkillName;
                                if (stringMapSro.ContainsKey(s.UiSkillName)) resolvedName = stringMapSro[s.UiSkillName];
                                else if (stringMapJt.ContainsKey(s.UiSkillName)) resolvedName = stringMapJt[s.UiSkillName];

                                // Descriptions have only one source; when no text is found, the
                                // raw tooltip key is kept.
                                var resolvedDesc = s.UiSkillToolTipDesc;
                                if (descMapSro.ContainsKey(s.UiSkillToolTipDesc)) resolvedDesc = descMapSro[s.UiSkillToolTipDesc];

                                result.ActiveSkills.Add(new PlayerSkillDto
                                {
                                    Id = s.Id,
                                    Name = resolvedName,
                                    Icon = relPath,
                                    Description = resolvedDesc,
                                    Level = s.BasicLevel
                                });
                            }
                        }
                    }

                    // Returning here leaves all three using blocks, so every context is disposed
                    // after the response is complete.
                    return result;
                }
            }
        }
    }
}
