using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using System.Text.Json;
using WatsonWebserver;
using System.Collections.Concurrent;
using BelleVan.GlobalData;
using BelleVan.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Diagnostics.Metrics;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        private static async Task<List<UniqueLogDto>> GetRecentUniquesInternal(string charName)
        {
            // Both contexts stay open for the whole loop because every log row issues its own
            // lookups against shard.
            using var cn = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();

            var query = cn.WebUniqueKillsLogs.AsQueryable();

            // Filter by Character Name if provided
            if (!string.IsNullOrEmpty(charName))
            {
                // FirstOrDefaultAsync yields 0 when no character has this name, so an unknown name
                // falls through to the unfiltered list.
                int charId = await shard.Chars
                                     .Where(c => c.CharName16 == charName)
                                     .Select(c => c.CharId)
                                     .FirstOrDefaultAsync();
                // Only a positive id narrows the query; a miss or a non-positive id returns the
                // ten latest kills of everyone.
                if (charId > 0)
                {
                    query = query.Where(x => x.KillerCharID == charId);
                }
            }

            // Fetch Logs
            var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
            var dtos = new List<UniqueLogDto>();

            // Each of the up to ten rows costs three lookups, so one request makes about thirty
            // queries.
            foreach (var log in logs)
            {
                // Get Killer Name
                string kName = await shard.Chars.Where(c => c.CharId == log.KillerCharID)
                                            .Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";

                // Get Unique Data (Name & Icon)
                var mData = await shard.RefObjCommons.Where(m => m.Id == log.UniqueRefObjID)
                    .Select(m => new { m.NameStrId128, m.AssocFileIcon128, m.CodeName128 }).FirstOrDefaultAsync();

                // A missing RefObjCommon row falls back to a placeholder string id that is then
                // searched as if it were real.
                string mobNameStr = mData?.NameStrId128 ?? "Unknown Identity";
                string iconFile = mData?.AssocFileIcon128 ?? "";

                // Lookup Real Name via Rigid String
                string mobParam = await new SILKROAD_R_ACCOUNT().RigidItemNameDescs.Where(x => x.StrId == mobNameStr).Select(x => x.Eng).FirstOrDefaultAsync();

                // The rigid-string lookup is keyed by the string id, so a missing translation
                // shows "Unknown Identity" even when the monster row exists.
                string mobName = mobParam ?? "Unknown Identity";

                // Determine Icon URL
                string iconPath = "/assets/images/uniques/" + mData?.CodeName128 + ".png";

                dtos.Add(new UniqueLogDto
                {
                    charName = kName,
                    mobName = mobName,
                    mobId = log.UniqueRefObjID, // Populate ID
                    timeAgo = Utility.GetTimeAgo(log.Date),
                    icon = iconPath
                });
            }
            return dtos;
        }

        /// <summary>
        /// Returns an anonymous object, so the field names charName, mobName, mobId, itemName, icon
        /// and time are the JSON contract; the empty-log branch omits mobId.
        /// </summary>
        private static async Task<object> GetLatestSOXInternal()
    {
        // 1. Get Raw Log Data
        using var db = new VanGuard();
        // The highest Id is taken as the latest drop; Date is a string here and is not used for
        // ordering.
        var log = await db.WebLatestSoxDropLogs.OrderByDescending(x => x.Id).FirstOrDefaultAsync();

        if (log == null)
        {
            return new { charName = "Nobody", mobName = "N/A", itemName = "Unknown Item", icon = "", time = "Just now" };
        }

        // 2. Resolve Metadata
        using var shard = new SILKROAD_R_SHARD();

        // Resolve Char Name
        var charName = await shard.Chars.Where(c => c.CharId == log.CharId).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";

        // Resolve Item Details
        DateTime.TryParseExact(log.Date, "yyyy-MM-dd HH:mm", null, System.Globalization.DateTimeStyles.None, out DateTime dropDate);
        // If log.Date does not match "yyyy-MM-dd HH:mm" exactly, TryParseExact leaves dropDate at
        // DateTime.MinValue and the result is still passed on.
        string timeAgo = Utility.GetTimeAgo(dropDate);

        // The item is matched on TypeId2 rather than on its reference id, then joined to
        // RefObjCommons for name and code name.
        var itemData = await shard.Items.Where(i => i.TypeId2 == log.ItemId)
            .Join(shard.RefObjCommons, i => i.RefItemId, m => m.Id, (i, m) => new { m.NameStrId128, m.CodeName128 })
            .FirstOrDefaultAsync();

        string rawItemName = itemData?.NameStrId128 ?? "Unknown Item";
        // An empty icon means no item row was found; otherwise the path comes from CodeName128.
        string icon = itemData != null ? $"/assets/images/items/{itemData.CodeName128}.png" : "";

        // 3. Lookup SDOT ID
        var idsLookup = new ModularSdotIDS(ModularSdotIDS.StringFile.SN_Item);
        string mobParam = await idsLookup.RigidNamesCollection
            .Where(x => x.StrId == rawItemName)
            .Select(x => x.Eng)
            .FirstOrDefaultAsync();

        string itemName = mobParam ?? "Unknown Item";

        // 4. Return Combined Object
        return new
        {
            charName = charName,
            mobName = log.MobName, // Already stored in log
            mobId = log.MobId,
            itemName = itemName,
            icon = icon,
            time = timeAgo
        };
    }

        private static async Task<List<KillLogDto>> GetRecentPVPInternal(string charName)
        {
            using var cn = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();

            var query = cn.WebPvpKillsLogs.AsQueryable();

            // Filter by Character Name if provided
            if (!string.IsNullOrEmpty(charName))
            {
                // A name that matches no character gives 0, which skips the filter and returns all
                // PvP kills.
                int charId = await shard.Chars
                                     .Where(c => c.CharName16 == charName)
                                     .Select(c => c.CharId)
                                     .FirstOrDefaultAsync();
                if (charId > 0)
                {
                    query = query.Where(x => x.KillerCharID == charId);
                }
            }

            // Fetch Logs
            var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
            var dtos = new List<KillLogDto>();

            foreach (var log in logs)
            {
                // Resolve Names
                string killer = await shard.Chars.Where(c => c.CharId == log.KillerCharID).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";
                string victim = await shard.Chars.Where(c => c.CharId == log.VictimCharID).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";

                // RegionID is cast to int before the lookup; the two empty strings are passed as
                // they are.
                string regionName = await Utility.GetRegionNameById((int)log.RegionID, "", "");

                dtos.Add(new KillLogDto
                {
                    killer = killer,
                    victim = victim,
                    timeAgo = Utility.GetTimeAgo(log.Date),
                    location = regionName,
                    icon = "" // PvP logs don't have item icons
                });
            }
            return dtos;
        }
    }
}
