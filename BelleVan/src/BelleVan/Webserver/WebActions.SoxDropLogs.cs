/*
 * Builds display records for the ten newest entries in the VanGuard drop log table, for the web
 * front end. For each entry it resolves the character name from the shard database, and the
 * monster and item names through the account database's text table. It then derives item info,
 * white and blue stats and an icon path through SroItemStatsService, and adds a SoxLogDto. Lookups
 * run one entry at a time over three contexts that are opened for the call and disposed when it
 * ends.
 */
using Database.SILKROAD_R_ACCOUNT;
using Database.SILKROAD_R_SHARD;
using BelleVan.Database.Context;
using Microsoft.EntityFrameworkCore;
using Serilog;
using SilkroadSecurityAPI;
using System.Text.Json;
using System.Text.Json.Serialization;
using BelleVan.Database.Models;
using BelleVan.Webserver;
using BelleVan.Webserver.Services;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Returns the records newest first; an entry whose Serial64 finds no item row, or whose
        /// item fails either join, adds nothing, so fewer than ten records can come back.
        /// </summary>
        public static async Task<List<SoxLogDto>> GetLatestSoxDropLogs()
        {
            // Task.Run moves the whole async body onto a thread-pool thread; the awaits inside it
            // still run one after another.
            return await Task.Run(async () =>
            {
                // Each context serves every query of its database, so each query is awaited before
                // the next, since one DbContext cannot run operations concurrently.
                using var vgdb = new VanGuard();
                using var gdb = new SILKROAD_R_SHARD();
                using var adb = new SILKROAD_R_ACCOUNT();

                var logs = await vgdb.WebLatestSoxDropLogs
                    .OrderByDescending(x => x.Date)
                    .Take(10)
                    .ToListAsync();

                var result = new List<SoxLogDto>();

                foreach (var log in logs)
                {
                    // There is one query per log entry; a missing character gives "Unknown".
                    var charName = await gdb.Chars.Where(c => c.CharId == log.CharID).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";
                    // "Mobile" stays when the monster id is zero or negative, or when it has no
                    // NameStrId128.
                    string monsterName = "Mobile";

                    if (log.DroppedMonsterRefObjID > 0)
                    {
                        string? mobNameStrId = await gdb.RefObjCommons.Where(m => m.Id == log.DroppedMonsterRefObjID).Select(m => m.NameStrId128).FirstOrDefaultAsync();

                        if (!string.IsNullOrEmpty(mobNameStrId))
                        {
                            var eng = await adb.RigidItemNameDescs.Where(x => x.StrId == mobNameStrId).Select(x => x.Eng).FirstOrDefaultAsync();
                            // An empty English text falls back to the raw string id rather than to
                            // "Mobile".
                            monsterName = !string.IsNullOrEmpty(eng) ? eng : mobNameStrId;
                        }
                    }


                    // دریافت اطلاعات آیتم
                    var itemData = await gdb.Items
                        .Where(i => i.Serial64 == log.Serial64)
                        .Join(gdb.RefObjCommons, i => i.RefItemId, c => c.Id, (i, c) => new { Item = i, Common = c })
                        .Join(gdb.RefObjItems, x => x.Common.Link, r => r.Id, (x, r) => new { x.Item, x.Common, RefObjItem = r })
                        .FirstOrDefaultAsync();

                    string itemName = "Unknown";
                    // This block is the only place that adds to the result.
                    if (itemData != null)
                    {
                        // نام آیتم را ترجمه کنید اگر در RigidItemNameDesc وجود دارد
                        var eng = await adb.RigidItemNameDescs.Where(x => x.StrId == itemData.Common.NameStrId128).Select(x => x.Eng).FirstOrDefaultAsync();
                        // Without English text the item's CodeName128 is shown instead.
                        itemName = !string.IsNullOrEmpty(eng) ? eng : itemData.Common.CodeName128;

                        // محاسبه پارامترهای آیتم
                        var itemInfo = SroItemStatsService.GetItemInfo(
                            itemData.Common,
                            itemData.RefObjItem,
                            itemData.Item,
                            0, 0);

                        var whiteStats = SroItemStatsService.GetWhiteStats(itemData.RefObjItem, itemData.Item);
                        var blueStats = SroItemStatsService.GetBlueStats(itemData.Item);

                        // فقط اگر stat غیر خالی باشه اضافه کن
                        var whiteStatsNonEmpty = new List<string>();
                        // Only non-empty white stats are kept, and they keep this fixed order from
                        // physical attack through magic absorption.
                        if (!string.IsNullOrEmpty(whiteStats.PhyAttack)) whiteStatsNonEmpty.Add(whiteStats.PhyAttack);
                        if (!string.IsNullOrEmpty(whiteStats.MagAttack)) whiteStatsNonEmpty.Add(whiteStats.MagAttack);
                        if (!string.IsNullOrEmpty(whiteStats.PhyDefense)) whiteStatsNonEmpty.Add(whiteStats.PhyDefense);
                        if (!string.IsNullOrEmpty(whiteStats.MagDefense)) whiteStatsNonEmpty.Add(whiteStats.MagDefense);
                        if (!string.IsNullOrEmpty(whiteStats.Durability)) whiteStatsNonEmpty.Add(whiteStats.Durability);
                        if (!string.IsNullOrEmpty(whiteStats.Parry)) whiteStatsNonEmpty.Add(whiteStats.Parry);
                        if (!string.IsNullOrEmpty(whiteStats.Hit)) whiteStatsNonEmpty.Add(whiteStats.Hit);
                        if (!string.IsNullOrEmpty(whiteStats.Critical)) whiteStatsNonEmpty.Add(whiteStats.Critical);
                        if (!string.IsNullOrEmpty(whiteStats.Block)) whiteStatsNonEmpty.Add(whiteStats.Block);
                        if (!string.IsNullOrEmpty(whiteStats.PhyReinforce)) whiteStatsNonEmpty.Add(whiteStats.PhyReinforce);
                        if (!string.IsNullOrEmpty(whiteStats.MagReinforce)) whiteStatsNonEmpty.Add(whiteStats.MagReinforce);
                        if (!string.IsNullOrEmpty(whiteStats.PhyAbsorption)) whiteStatsNonEmpty.Add(whiteStats.PhyAbsorption);
                        if (!string.IsNullOrEmpty(whiteStats.MagAbsorption)) whiteStatsNonEmpty.Add(whiteStats.MagAbsorption);

                        // Blue stat descriptions are taken as given, with no empty check.
                        var blueStatsNonEmpty = blueStats.Select(b => b.Desc).ToList();

                        // محاسبه درجه آیتم
                        int degreeNumber = 1;
                        // Takes the text before the first space, so "8 degrees" gives 8; a Degree
                        // with no leading number gives 0.
                        int.TryParse(itemInfo.Degree.Split(' ')[0], out degreeNumber);

                        // آیکون آیتم
                        var rawIcon = itemData.Common.AssocFileIcon128;
                        // For example, "Icon\\Item\\Sword.ddj" becomes "icon/item/sword.png",
                        // which is then served as "/assets/images/sro/sro/item/sword.png".
                        var convertedIcon = rawIcon.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                        // Icon paths beginning with "xxx" are replaced by the default icon.
                        if (convertedIcon.StartsWith("xxx")) convertedIcon = "icon_default.png";
                        // Only a leading "icon/" is removed; any other path is appended unchanged.
                        var itemImage = convertedIcon.StartsWith("icon/") ?
                            "/assets/images/sro/sro/" + convertedIcon.Substring(5) :
                            "/assets/images/sro/sro/" + convertedIcon;

                        // OptLevel null becomes a plus of 0, and timeAgo is computed from the
                        // log's Date at the moment of the request.
                        result.Add(new SoxLogDto
                        {
                            charName = charName,
                            monsterName = monsterName,
                            itemName = itemName,
                            plus = itemData.Item.OptLevel ?? 0,
                            icon = itemImage,
                            soxType = itemInfo.SoxType,
                            degree = degreeNumber,
                            race = itemInfo.Race,
                            sortOfItem = itemInfo.ItemType,
                            mountingPart = itemInfo.MountingPart,
                            whiteStats = whiteStatsNonEmpty,
                            blueStats = blueStatsNonEmpty,
                            timeAgo = Utility.GetTimeAgo(log.Date)
                        });
                    }
                }
                // The order of logs is kept, so the list stays newest first.
                return result;
            });
        }
    }
}
