/*
 * Answers an admin-only HTTP request with one character's character-event and item-event logs as
 * JSON, filtered by type, date range and free-text search, then paged. The session is checked
 * first, then the character id, then the optional query parameters. A search term is first turned
 * into matching item reference IDs (from the shard database) and event or operation IDs (from
 * helper methods), which the log queries then match against. Each log table gives its newest
 * page*limit rows, item rows are enriched with reference names, icons and owner names, and the two
 * lists are merged, re-sorted and cut to the requested page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using System.Threading.Tasks;
using WatsonWebserver.Core;
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        public static async Task GetPlayerLogs(HttpContextBase ctx)
        {
            // A missing session or a non-admin session gets 401 before any database work is done.
            var session = WebActions.GetSession(ctx);
            if (session == null || !session.IsAdmin)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 401, message = "Unauthorized" }));
                return;
            }

            // The id must be present and parse as an integer; otherwise the request ends with 400.
            if (!ctx.Request.Query.Elements.AllKeys.Contains("id") || !int.TryParse(ctx.Request.Query.Elements["id"], out int charId))
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Invalid Char ID" }));
                return;
            }

            // Parse Parameters
            int page = 1;
            int limit = 50;
            // The type is compared case-sensitively with "All", "Char" and "Item" below, so any
            // other value skips both log queries and returns an empty data list.
            string type = "All";
            DateTime? startDate = null;
            DateTime? endDate = null;
            string search = null;

            // If parsing fails, TryParse sets the value to 0, so a bad page or limit value is put
            // back to its default of 1 or 50.
            if (ctx.Request.Query.Elements.AllKeys.Contains("page") && !int.TryParse(ctx.Request.Query.Elements["page"], out page)) page = 1;
            if (ctx.Request.Query.Elements.AllKeys.Contains("limit") && !int.TryParse(ctx.Request.Query.Elements["limit"], out limit)) limit = 50;
            if (ctx.Request.Query.Elements.AllKeys.Contains("type")) type = ctx.Request.Query.Elements["type"];
            
            if (ctx.Request.Query.Elements.AllKeys.Contains("search")) search = ctx.Request.Query.Elements["search"];
            
            // A date that fails to parse is ignored, leaving that side of the range open.
            if (ctx.Request.Query.Elements.AllKeys.Contains("startDate") && DateTime.TryParse(ctx.Request.Query.Elements["startDate"], out DateTime parsedStart))
                startDate = parsedStart;
            if (ctx.Request.Query.Elements.AllKeys.Contains("endDate") && DateTime.TryParse(ctx.Request.Query.Elements["endDate"], out DateTime parsedEnd))
                endDate = parsedEnd;

            try
            {
                using SILKROAD_R_SHARD_LOG context = new SILKROAD_R_SHARD_LOG();
                using SILKROAD_R_SHARD contextShard = new SILKROAD_R_SHARD();

                var results = new List<PlayerLogDto>();
                
                // Paging is done in memory after merging, so each table must give enough rows for
                // the merged page. For example, page 3 with limit 50 takes the newest 150 rows
                // from each table, merges up to 300, then skips 100 and takes 50. Any row in the
                // merged top 150 is also in its own table's top 150.
                int total = limit * page;

                List<PlayerLogDto> charLogs = new List<PlayerLogDto>();
                List<PlayerLogDto> itemLogs = new List<PlayerLogDto>();
                List<int> searchItemIds = new List<int>();
                List<byte> searchEventIds = new List<byte>();
                List<byte> searchOpIds = new List<byte>();

                if (!string.IsNullOrEmpty(search))
                {
                    // Item reference IDs match when the code name or name string id contains the
                    // search text, and operations are matched as well; both are used only for item
                    // logs.
                    if (type == "All" || type == "Item")
                    {
                        searchItemIds = await contextShard.RefObjCommons
                            .AsNoTracking()
                            .Where(x => x.CodeName128.Contains(search) || x.NameStrId128.Contains(search))
                            .Select(x => x.Id)
                            .ToListAsync();

                        searchOpIds = GetMatchingOperationIds(search);
                    }
                    
                    if (type == "All" || type == "Char")
                    {
                        searchEventIds = GetMatchingEventIds(search);
                    }
                }

                if (type == "All" || type == "Char")
                {
                    var query = context.LogEventChars.AsNoTracking().Where(x => x.CharID == charId);

                    if (startDate.HasValue) query = query.Where(x => x.EventTime >= startDate.Value);
                    if (endDate.HasValue) query = query.Where(x => x.EventTime <= endDate.Value);

                    if (!string.IsNullOrEmpty(search))
                    {
                        // The flag lets the condition skip the ID test when no event IDs matched
                        // the search.
                        bool hasEventMatches = searchEventIds.Count > 0;

                        query = query.Where(x => 
                            (x.strDesc != null && x.strDesc.Contains(search)) || 
                            (x.EventPos != null && x.EventPos.Contains(search)) || 
                            (hasEventMatches && searchEventIds.Contains(x.EventID)));
                    }

                    // Sorting newest first before Take makes the row limit keep the most recent
                    // events.
                    var rawChars = await query.OrderByDescending(x => x.EventTime).Take(total).ToListAsync();
                    
                    // An empty or null stored description is replaced by text built from the event
                    // ID and both data values, and a null position becomes an empty string.
                    charLogs = rawChars.Select(x => new PlayerLogDto
                    {
                        LogType = "Char", EventTime = x.EventTime, EventName = GetEventName(x.EventID),
                        Description = string.IsNullOrEmpty(x.strDesc) ? GetEventDesc(x.EventID, x.Data1, x.Data2) : x.strDesc,
                        EventPos = x.EventPos ?? "", Data1 = x.Data1, Data2 = x.Data2
                    }).ToList();
                }

                if (type == "All" || type == "Item")
                {
                    var query = context.LogEventItems.AsNoTracking().Where(x => x.CharID == charId);

                    if (startDate.HasValue) query = query.Where(x => x.EventTime >= startDate.Value);
                    if (endDate.HasValue) query = query.Where(x => x.EventTime <= endDate.Value);

                    if (!string.IsNullOrEmpty(search))
                    {
                        bool hasItemMatches = searchItemIds.Count > 0;
                        bool hasOpMatches = searchOpIds.Count > 0;

                        query = query.Where(x => 
                            (x.strDesc != null && x.strDesc.Contains(search)) || 
                            (x.EventPos != null && x.EventPos.Contains(search)) ||
                            (hasItemMatches && searchItemIds.Contains(x.ItemRefID)) ||
                            (hasOpMatches && searchOpIds.Contains(x.Operation)));
                    }

                    var rawItems = await query.OrderByDescending(x => x.EventTime).Take(total).ToListAsync();

                    // Distinct reference IDs let all reference data for this page be loaded in one
                    // query, keyed by Id.
                    var refIds = rawItems.Select(x => x.ItemRefID).Distinct().ToList();
                    
                    var refObjs = await contextShard.RefObjCommons.AsNoTracking()
                        .Where(x => refIds.Contains(x.Id))
                        .Select(x => new { x.Id, x.CodeName128, x.AssocFileIcon128, x.NameStrId128 })
                        .ToDictionaryAsync(x => x.Id);

                    // Only positive serials are sent to the owner lookup, which returns a map from
                    // serial to owner name.
                    var serials = rawItems.Where(x => x.Serial64 > 0).Select(x => x.Serial64).Distinct().ToList();
                    var itemOwners = await GetItemOwnersBatch(contextShard, serials);

                    // Items whose reference row was not found get "UNKNOWN" as code name and null
                    // icon and name; OtherPlayerName is set only for a positive serial with a
                    // known owner.
                    itemLogs = rawItems.Select(x => new PlayerLogDto
                    {
                        LogType = "Item", EventTime = x.EventTime, EventName = GetEventName(x.EventID),
                        Description = string.IsNullOrEmpty(x.strDesc) ? 
                            GetItemEventDesc(x.EventID, refObjs.TryGetValue(x.ItemRefID, out var r) ? r.CodeName128 : "UNKNOWN", x.Quantity, x.Serial64, itemOwners) 
                            : x.strDesc,
                        EventPos = x.EventPos ?? "", Quantity = x.Quantity, ItemRefID = x.ItemRefID,
                        CodeName = refObjs.TryGetValue(x.ItemRefID, out var refObj) ? refObj.CodeName128 : "UNKNOWN",
                        Icon = refObjs.TryGetValue(x.ItemRefID, out var icon) ? icon.AssocFileIcon128 : null,
                        Name = refObjs.TryGetValue(x.ItemRefID, out var name) ? name.NameStrId128 : null, 
                        Serial64 = x.Serial64, SitemAbility = x.SitemAbility,
                        OtherPlayerName = x.Serial64 > 0 && itemOwners.TryGetValue(x.Serial64, out string ownerName) ? ownerName : null
                    }).ToList();
                }

                results.AddRange(charLogs);
                results.AddRange(itemLogs);

                // Re-sorting is needed because the two lists are each ordered only within
                // themselves. With page 1 and limit 50, nothing is skipped and the newest 50
                // merged rows are returned.
                var paginatedResults = results
                    .OrderByDescending(x => x.EventTime)
                    .Skip((page - 1) * limit)
                    .Take(limit)
                    .ToList();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(
                    new { status = 200, message = "Success", data = paginatedResults }
                ));
            }
            catch (Exception ex)
            {
                // The full exception is logged, while the client receives only a generic 500
                // message.
                Log.Error($"GetPlayerLogs Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Server Error" }));
            }
        }
    }
}
