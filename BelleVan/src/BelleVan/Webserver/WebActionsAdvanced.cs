/*
 * Serves admin-only JSON endpoints and helpers over a game database. It lists the items held in a
 * pet's inventory, turns icon file paths into web asset URLs, maps free-text search words to
 * numeric event and operation codes, and finds where items with given serials are stored.
 * GetPetInventory checks the session, loads the item, and uses its Data value to find the pet's
 * inventory rows. It then resolves each item's two reference records before passing them, with the
 * account context, to MapItemToDto. GetItemOwnersBatch runs raw SQL on the shard context's own
 * connection.
 */
using Database;
using Database.SILKROAD_R_ACCOUNT;
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using WatsonWebserver.Core;

namespace BelleVan.Webserver;

public static partial class WebActionsAdvanced
{
    private static async Task GetPetInventory(HttpContextBase ctx)
    {
        var session = WebActions.GetSession(ctx);
        // A missing session and a non-admin session both get the same 401 reply.
        if (session == null || !session.IsAdmin)
        {
            ctx.Response.StatusCode = 401;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 401, message = "Unauthorized" }));
            return;
        }

        long itemId = 0;
        // A missing or unparsable itemId leaves the value at 0, so "abc" and an absent key both
        // reach the 400 reply below.
        if (ctx.Request.Query.Elements.AllKeys.Contains("itemId")) long.TryParse(ctx.Request.Query.Elements["itemId"], out itemId);

        if (itemId == 0)
        {
            ctx.Response.StatusCode = 400;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Invalid Item ID" }));
            return;
        }

        try
        {
            // Both contexts are disposed when the block ends, including on the early returns
            // inside it.
            using (var shard = new SILKROAD_R_SHARD())
            using (var account = new SILKROAD_R_ACCOUNT())
            {
                // Fetch Pet Item
                var petItem = await shard.Items.AsNoTracking().FirstOrDefaultAsync(x => x.Id64 == itemId);
                if (petItem == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, message = "Item not found" }));
                    return;
                }

                // The item's Data value serves as the pet ID. A value of 0 means no linked pet,
                // which is answered as success with an empty list rather than 404.
                int cosId = petItem.Data;

                if (cosId == 0)
                {
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, message = "Success", items = new List<object>() }));
                    return;
                }

                // Include loads the item row together with each inventory row, which the null
                // check below relies on.
                var invItems = await shard.InvCos.AsNoTracking()
                    .Where(x => x.Cosid == cosId)
                    .Include(x => x.Item)
                    .ToListAsync();

                var processedItems = new List<AdminPlayerItemDto>();

                foreach (var inv in invItems)
                {
                    if (inv.Item == null) continue;

                    // Each item costs two more queries, so a pet holding N items makes 2N extra
                    // round trips.
                    var refCommon = await shard.RefObjCommons
                        .AsNoTracking()
                        .FirstOrDefaultAsync(x => x.Id == inv.Item.RefItemId);

                    if (refCommon == null) continue;

                    // The item reference is reached through the common record's Link. If either
                    // record is missing, the item is left out of the result and no error is
                    // raised.
                    var refItem = await shard.RefObjItems
                        .AsNoTracking()
                        .FirstOrDefaultAsync(x => x.Id == refCommon.Link);

                    if (refCommon != null && refItem != null)
                    {
                        // The pet slot and the "PetInventory" label are passed along so the DTO
                        // records where the item sits.
                        var dto = await MapItemToDto(account, inv.Item, refItem, refCommon, inv.Slot, "PetInventory");
                        processedItems.Add(dto);
                    }
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, message = "Success", items = processedItems }));
            }
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, and the client gets a generic 500.
            Log.Error($"GetPetInventory Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Example: "icon\\item\\a.ddj" becomes "icon/item/a.png", loses the "icon/" prefix, and yields
    /// "/assets/images/sro/sro/item/a.png". A path starting with "xxx" yields
    /// "/assets/images/sro/sro/icon_default.png".
    /// </summary>
    private static string GetIconPath(string assocFileIcon)
    {
        string path = assocFileIcon.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
        if (path.StartsWith("xxx")) path = "icon_default.png";
        return path.StartsWith("icon/") ? "/assets/images/sro/sro/" + path.Substring(5) : "/assets/images/sro/sro/" + path;
    }
    private static List<byte> GetMatchingEventIds(string search)
    {
        var ids = new List<byte>();
        string s = search.ToLower();
        // The search is a case-folded substring match against each phrase. For example, "up"
        // returns 5, 9, 10 and 11, and an empty search returns all 18 codes.
        var dbNames = new Dictionary<byte, string>
        {
            {1, "login connect"}, {2, "logout disconnect"}, {3, "gamestart"}, {4, "gameend"},
            {5, "level up"}, {6, "level down"}, {7, "die death"}, {8, "revive respawn"},
            {9, "str up"}, {10, "int up"}, {11, "mastery up"}, {12, "mastery down"},
            {21, "party join"}, {22, "party leave"}, {23, "party dismiss"}, {24, "guild join"}, {25, "guild leave"}, {26, "guild kick"}
        };

        foreach (var kvp in dbNames)
        {
            if (kvp.Value.Contains(s)) ids.Add(kvp.Key);
        }
        return ids;
    }

    private static List<byte> GetMatchingOperationIds(string search)
    {
        var ids = new List<byte>();
        string s = search.ToLower();
        // Matching works as in GetMatchingEventIds. For example, "give" returns 5, 9 and 28, and
        // an empty search returns all 17 codes.
        var dbNames = new Dictionary<byte, string>
        {
            {1, "obtain pick"}, {2, "drop"}, {3, "buy"}, {4, "sell"}, {5, "trade give"}, {6, "trade receive"},
            {7, "storage deposit"}, {8, "storage withdraw"}, {9, "exchange give"}, {10, "exchange receive"}, {11, "use"},
            {18, "quest obtain"}, {19, "quest abandon"},
            {26, "pet obtain"}, {27, "pet drop"}, {28, "pet give"}, {29, "pet receive"}
        };

        foreach (var kvp in dbNames)
        {
            if (kvp.Value.Contains(s)) ids.Add(kvp.Key);
        }
        return ids;
    }

    private static async Task<Dictionary<long, string>> GetItemOwnersBatch(SILKROAD_R_SHARD shard, List<long> serials)
    {
        var result = new Dictionary<long, string>();
        // A null or empty list returns an empty map without touching the database.
        if (serials == null || !serials.Any()) return result;

        try
        {
            var conn = shard.Database.GetDbConnection();
            // The connection is opened only if it is not already open and is not closed here, so
            // the context keeps owning it.
            if (conn.State != ConnectionState.Open) await conn.OpenAsync();

            using (var cmd = conn.CreateCommand())
            {
                // Serials are written into the IN list as numbers; for example, [5, 7] becomes
                // "5,7".
                string serialList = string.Join(",", serials);

                // Four storage locations are unioned: character inventory (only Slot > 0), user
                // chest, guild chest and pet inventory. Each is labelled with readable owner text.
                cmd.CommandText = $@"
                        SELECT i.Serial64, owners.OwnerInfo
                        FROM _Items i
                        INNER JOIN (
                            -- Character Inventory
                            SELECT inv.ItemID, c.CharName16 + ' (Inventory)' as OwnerInfo
                            FROM _Inventory inv 
                            INNER JOIN _Char c ON inv.CharID = c.CharID
                            WHERE inv.Slot > 0

                            UNION ALL

                            -- Storage (User Chest)
                            SELECT ch.ItemID, 'Storage (UserJID: ' + CAST(ch.UserJID AS VARCHAR) + ')'
                            FROM _Chest ch

                            UNION ALL

                            -- Guild Storage
                            SELECT gc.ItemID, 'Guild Storage (' + g.Name + ')'
                            FROM _GuildChest gc
                            INNER JOIN _Guild g ON gc.GuildID = g.ID

                            UNION ALL

                            -- Pet Inventory
                            SELECT icos.ItemID, 'Pet of ' + c.CharName16
                            FROM _InvCOS icos
                            INNER JOIN _CharCOS cos ON icos.CosID = cos.ID
                            INNER JOIN _Char c ON cos.OwnerCharID = c.CharID
                        ) owners ON i.ID64 = owners.ItemID
                        WHERE i.Serial64 IN ({serialList})";

                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        long serial = reader.GetInt64(0);
                        string name = reader.GetString(1);
                        // An item found in more than one location keeps the first row the reader
                        // returns.
                        if (!result.ContainsKey(serial))
                            result.Add(serial, name);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // On failure, the error is logged and whatever was read so far is returned, so callers
            // see the missing serials as having no known owner.
            Log.Error($"GetItemOwnersBatch Error: {ex.Message}");
        }
        return result;
    }
}
