/*
 * Handles an admin-only item search over HTTP and declares the request and response DTOs used by
 * item and log endpoints, along with a small in-memory cache with expiry. SearchItems checks the
 * session, reads the "q" query parameter, loads up to 50 matching RefObjCommons rows and returns
 * them as a JSON envelope with status, message and data. WebCache keeps one process-wide
 * dictionary shared by every caller, keyed by string. Entries expire by time or are removed
 * explicitly, singly or by key prefix.
 */
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        public static async Task SearchItems(HttpContextBase ctx)
        {
            // Only Admins can search items
            UserSession admin = WebActions.GetSession(ctx);
            // Non-admin and missing sessions get a 401 JSON body and return before the query
            // string is read or the database is opened.
            if (admin == null || !admin.IsAdmin) { ctx.Response.StatusCode = 401; await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 401, message = "Unauthorized" })); return; }

            string query = "";
            // The key check keeps a missing parameter from being indexed, so the query stays an
            // empty string when "q" is absent.
            if (ctx.Request.Query.Elements.AllKeys.Contains("q")) query = ctx.Request.Query.Elements["q"];

            // Queries shorter than three characters, such as "ab", get a success envelope with an
            // empty data list and never reach the database.
            if (string.IsNullOrEmpty(query) || query.Length < 3)
            {
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, message = "Success", data = new List<object>() }));
                return;
            }

            try
            {
                using (var db = new SILKROAD_R_SHARD())
                {
                    // Filtering on Service == 1, ordering by code name and the 50-row cap are all
                    // part of the query before ToListAsync, so at most 50 rows are loaded.
                    // AsNoTracking skips change tracking because the rows are only read.
                    var rawResults = await db.RefObjCommons.AsNoTracking()
                        .Where(x => x.CodeName128.Contains(query) && x.Service == 1)
                        .OrderBy(x => x.CodeName128)
                        .Take(50)
                        .Select(x => new { x.Id, x.CodeName128, x.AssocFileIcon128 })
                        .ToListAsync();

                    // Icon mapping runs after the rows are loaded, so GetIconPath is called in
                    // process once per row, at most 50 times.
                    var validResults = rawResults.Select(x => new
                    {
                        x.Id,
                        x.CodeName128,
                        Icon = GetIconPath(x.AssocFileIcon128)
                    }).ToList();

                    ctx.Response.StatusCode = 200;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, message = "Success", data = validResults }));
                }
            }
            catch (Exception er)
            {
                // Only the exception message is logged, and the client receives a fixed 500 body
                // with no detail.
                Log.Error("SearchItems Error: " + er.Message);
                ctx.Response.StatusCode = 500; 
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Server Error" }));
            }
        }


    }

    // DTOs for Item Operations
    public class AddItemRequest { public int CharId { get; set; } public int RefObjId { get; set; } public int Quantity { get; set; } public int Plus { get; set; } }
    /// <summary>
    /// A delete request names the item by character and inventory slot, not by item id.
    /// </summary>
    public class DeleteItemRequest { public int CharId { get; set; } public int Slot { get; set; } }
    public class AdminPlayerItemDto
    {
        public int Slot { get; set; }
        public long ItemId { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public int Plus { get; set; }
        public string SoxType { get; set; }
        public string Type { get; set; }
        public string SortOfItem { get; set; }
        public string MountingPart { get; set; }
        public string Degree { get; set; }
        public string Race { get; set; }
        public string SoxName { get; set; }
        public string TimeEnd { get; set; }

        // Deep Search Data
        public string Gender { get; set; }
        public int ReqLevel { get; set; }
        public int Advance { get; set; }
        public string MasteryLevel { get; set; }
        public bool IsAccountBound { get; set; }

        public int Data { get; set; }
        public int RefObjID { get; set; }
        public int Quantity { get; set; }

        // Lists for White/Blue stats
        public List<string> WhiteStats { get; set; }
        public List<string> BlueStats { get; set; }

        // Props
        public int TypeId1 { get; set; }
        public int TypeId2 { get; set; }
        public int TypeId3 { get; set; }
        public int TypeId4 { get; set; }
    }

    public static class WebCache
    {
        /// <summary>
        /// Values are stored as object with an absolute expiry, so one dictionary can hold entries
        /// of any type T.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (object Data, DateTime Expiry)> _cache = new ConcurrentDictionary<string, (object Data, DateTime Expiry)>();

        /// <summary>
        /// Gets an item from cache or executes the factory to retrieve and cache it.
        /// </summary>
        public static async Task<T> GetOrSetAsync<T>(string key, TimeSpan duration, Func<Task<T>> factory)
        {
            // A hit needs the entry to exist, to be unexpired and to hold a T. With a 5-minute
            // duration, an entry stored at 10:00 is returned at 10:04, but at 10:05 the factory
            // runs again. A type mismatch also falls through and gets overwritten.
            if (_cache.TryGetValue(key, out var item) && DateTime.Now < item.Expiry)
            {
                if (item.Data is T typed)
                    return typed;
            }

            // Fetch fresh data
            T data = await factory();

            // Save to cache with expiration time
            _cache[key] = (data, DateTime.Now.Add(duration));

            return data;
        }

        /// <summary>
        /// Explicitly removes an item from the cache before its expiration time.
        /// </summary>
        public static void Remove(string key)
        {
            _cache.TryRemove(key, out _);
        }

        /// <summary>
        /// Removes all cache keys starting with a specific prefix.
        /// </summary>
        public static void RemoveStartingWith(string prefix)
        {
            // Keys are copied with ToList before any are removed, so the loop works on a fixed set
            // rather than the live key collection.
            var keysToRemove = _cache.Keys.Where(k => k.StartsWith(prefix)).ToList();
            foreach (var key in keysToRemove)
            {
                _cache.TryRemove(key, out _);
            }
        }
    }

    // DTO to send to frontend
    public class PlayerLogDto
    {
        public string LogType { get; set; }
        public DateTime EventTime { get; set; }
        public string EventName { get; set; }
        public string Description { get; set; }
        public string EventPos { get; set; }
        public int Data1 { get; set; }
        public int Data2 { get; set; }

        // Item Fields
        public string ItemName { get; set; }
        public string ItemIcon { get; set; }
        public int ItemAmount { get; set; }
        public int ItemOptLevel { get; set; }

        // Gold Fields
        public long Gold { get; set; }
        public int Operation { get; set; }
        public string CurrentOwner { get; set; }

        // Item log fields, as GetPlayerLogs fills them
        public int Quantity { get; set; }
        public int ItemRefID { get; set; }
        public string CodeName { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public long Serial64 { get; set; }
        public int SitemAbility { get; set; }
        public string OtherPlayerName { get; set; }
    }
}
