/*
 * Builds a summary of the most recent drop log entry. It reads the newest row from the VanGuard
 * log, resolves the character and item through the shard database, and turns the item's name
 * string id into English text. With no log rows it returns a fixed placeholder object instead.
 */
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
        private static async Task<object> GetLatestSOXInternal()
    {
        // 1. Get Raw Log Data
        using var db = new VanGuard();
        // "Newest" here means the highest Id, not the latest Date.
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
        // When the stored date does not match "yyyy-MM-dd HH:mm", TryParseExact leaves dropDate at
        // DateTime.MinValue, and that value is what gets passed on.
        string timeAgo = Utility.GetTimeAgo(dropDate);

        // The log's ItemId is matched against TypeId2 in Items. The item's RefItemId then joins to
        // RefObjCommons for its name string id and code name.
        var itemData = await shard.Items.Where(i => i.TypeId2 == log.ItemId)
            .Join(shard.RefObjCommons, i => i.RefItemId, m => m.Id, (i, m) => new { m.NameStrId128, m.CodeName128 })
            .FirstOrDefaultAsync();

        string rawItemName = itemData?.NameStrId128 ?? "Unknown Item";
        string icon = itemData != null ? $"/assets/images/items/{itemData.CodeName128}.png" : "";

        // 3. Lookup SDOT ID
        var idsLookup = new ModularSdotIDS(ModularSdotIDS.StringFile.SN_Item);
        // The name string id is looked up in the SN_Item string table, and its Eng text becomes
        // the item name.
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
    }
}
