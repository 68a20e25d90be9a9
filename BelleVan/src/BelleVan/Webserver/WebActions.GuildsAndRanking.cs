/*
 * HTTP handlers that serve JSON for guild and union details, live map players, event schedules,
 * rankings and content pages, plus admin endpoints that add, update and delete ranking tabs. Every
 * response uses an envelope whose Status field repeats the HTTP status code, and exceptions caught
 * by a handler are logged through Serilog and returned as 500. Most read endpoints go through
 * WebCache.GetOrSetAsync with a key built from the request parameters and a fixed lifetime, and a
 * factory that returns null is turned into a 404. Guild data comes from the SILKROAD_R_SHARD
 * context, while online status, ranking tabs and pages come from the VanGuard context. The tab
 * mutations remove the "Web_Ranking_Tabs" cache entry after saving so the next tab read reloads
 * from the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Crontimer;
using BelleVan.Database.Context;
using WatsonWebserver.Core;


namespace BelleVan.Webserver;

public static partial class WebActions
{
    /// <summary>
    /// Returns the result of GetLatestJobKillsAsync under Data with no caching at this level; on
    /// failure only the exception message is logged, not the stack trace.
    /// </summary>
    private static async Task GetJobLog(HttpContextBase ctx)
    {
        try
        {
            var logs = await GetLatestJobKillsAsync(null);

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = logs }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetJobLog Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Error" }));
        }
    }

    /// <summary>
    /// Builds a guild profile from the name query parameter: members with role and online flag,
    /// fortress ownership, crest image and guild totals, cached for ten minutes per name.
    /// </summary>
    private static async Task GetGuildDetail(HttpContextBase ctx)
    {
        try
        {
            string name = ctx.Request.Query.Elements["name"];
            // A null or empty name is rejected before the cache is touched, so no entry keyed
            // "Guild_Detail_" is ever created.
            if (string.IsNullOrEmpty(name))
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 400, Message = "Name is required" }));
                return;
            }

            // The raw name is part of the key, so each spelling gets its own entry, and online
            // flags inside a cached result can be up to ten minutes old.
            var response = await WebCache.GetOrSetAsync(
                $"Guild_Detail_{name}",
                TimeSpan.FromMinutes(10),
                async () =>
                {
                    // Both contexts are created inside the factory, so a cache hit opens no
                    // database connection; they are disposed when the lambda finishes.
                    using var shardContext = new Database.Context.SILKROAD_R_SHARD();
                    using var vanContext = new Database.Context.VanGuard();

                    // The three Include calls load members, fortresses and crest with the guild,
                    // because the code below reads all of them after the query has run.
                    var guild = await shardContext.Guilds
                        .AsNoTracking()
                        .Include(g => g.GuildMembers)
                        .Include(g => g.SiegeFortresses)
                        .Include(g => g.GuildCrest)
                        .FirstOrDefaultAsync(g => g.Name == name);

                    // Returning null here signals an unknown guild; the handler maps that to a 404
                    // below.
                    if (guild == null) return null;

                    // Loads every online character name on the server, not just this guild's, and
                    // each member is then checked with a linear List.Contains.
                    var onlinePlayers = await vanContext.GameServerOnlinePlayerStatuses
                        .Where(x => x.Status == (int)PlayerOnlineStatus.Online)
                        .Select(x => x.CharName)
                        .ToListAsync();

                    var members = new List<GuildMemberDto>();
                    var masterName = "Unknown";
                    // Ascending MemberClass puts class 0 first and class 1 next, then everyone
                    // else, with higher levels first within each class; for example members (class
                    // 2, level 90), (class 0, level 80), (class 1, level 95) come out as the class
                    // 0, class 1, class 2 entries.
                    var sortedMembers = guild.GuildMembers.OrderBy(c => c.MemberClass).ThenByDescending(d => d.CharLevel).ToList();

                    foreach (var m in sortedMembers)
                    {
                        bool isOnline = onlinePlayers.Contains(m.CharName);
                        string role = "Member";
                        // If no member has class 0, masterName stays "Unknown"; if several do, the
                        // last one in sorted order, meaning the lowest level, is kept.
                        if (m.MemberClass == 0)
                        {
                            role = "Master";
                            masterName = m.CharName;
                        }
                        else if (m.MemberClass == 1) role = "Officer";

                        // A null RefObjId becomes 0, and JoinDate is formatted as yyyy-MM-dd, so
                        // only the date part reaches the client.
                        members.Add(new GuildMemberDto
                        {
                            Name = m.CharName,
                            Level = m.CharLevel,
                            Role = role,
                            RefObjId = m.RefObjId ?? 0,
                            Status = isOnline ? "online" : "offline",
                            GpDonation = m.GpDonation,
                            JoinDate = m.JoinDate.ToString("yyyy-MM-dd")
                        });
                    }

                    // When the guild has at least one fortress row, the name shown is "Fortress #"
                    // plus the FortressId of the first row; with none it is "None".
                    bool ownsFortress = guild.SiegeFortresses.Any();
                    string fortressName = ownsFortress ? "Fortress Owner" : "None";
                    if (ownsFortress)
                    {
                        var fort = guild.SiegeFortresses.First();
                        fortressName = $"Fortress #{fort.FortressId}";
                    }

                    // CrestBase64 stays null unless both the crest row and its binary exist, so
                    // guilds without a crest send null rather than an empty image.
                    string? crestBase64 = null;
                    if (guild.GuildCrest != null && guild.GuildCrest.CrestBinary != null)
                    {
                        crestBase64 = ConvertCrestToPng(guild.GuildCrest.CrestBinary);
                    }

                    // Points is taken from GatheredSp, a missing MasterComment becomes "No motto
                    // set." and a missing Alliance becomes UnionId 0.
                    return new GuildDetailResponse
                    {
                        Name = guild.Name,
                        Id = guild.Id,
                        Level = guild.Lvl,
                        Points = guild.GatheredSp,
                        MemberCount = guild.GuildMembers.Count,
                        FoundationDate = guild.FoundationDate.ToString("yyyy-MM-dd"),
                        MasterName = masterName,
                        OwnsFortress = ownsFortress,
                        FortressName = fortressName,
                        Motto = guild.MasterComment ?? "No motto set.",
                        Members = members,
                        UnionId = guild.Alliance ?? 0,
                        CrestBase64 = crestBase64
                    };
                });

            if (response == null)
            {
                ctx.Response.StatusCode = 404;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 404, Message = "Guild not found" }));
                return;
            }

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = response }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetGuildDetail Error: {ex.ToString()}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Describes a union as the set of guilds whose Alliance equals the id query parameter,
    /// aggregated and cached for ten minutes per id.
    /// </summary>
    private static async Task GetUnionDetail(HttpContextBase ctx)
    {
        try
        {
            string idStr = ctx.Request.Query.Elements["id"];
            // Both a missing id and one that int.TryParse rejects, such as "abc", produce 400
            // before the cache is used.
            if (string.IsNullOrEmpty(idStr) || !int.TryParse(idStr, out int unionId))
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 400, Message = "Valid Union ID is required" }));
                return;
            }

            var response = await WebCache.GetOrSetAsync(
                $"Union_Detail_{unionId}",
                TimeSpan.FromMinutes(10),
                async () =>
                {
                    using var shardContext = new Database.Context.SILKROAD_R_SHARD();

                    // Members are included only so their counts can be summed below; no member
                    // fields are returned.
                    var guilds = await shardContext.Guilds
                        .AsNoTracking()
                        .Include(g => g.GuildMembers)
                        .Where(g => g.Alliance == unionId)
                        .ToListAsync();

                    // An id that no guild carries yields null and therefore a 404.
                    if (guilds == null || guilds.Count == 0) return null;

                    // The union name comes from whichever guild the query returned first, since no
                    // ordering is applied; if that name is null it falls back to text such as
                    // "Union #7".
                    string unionName = guilds.First().AllianceName ?? $"Union #{unionId}";
                    // For two guilds with 20 and 15 members, levels 4 and 5, founded in 2019 and
                    // 2021, the result is TotalMembers 35, IntegratedLevel 9 and the 2019 date as
                    // FoundationDate.
                    int totalMembers = guilds.Sum(g => g.GuildMembers.Count);
                    long totalLevel = guilds.Sum(g => g.Lvl);
                    DateTime foundationDate = guilds.Min(g => g.FoundationDate);
                    string allianceList = string.Join(", ", guilds.Select(g => g.Name));

                    // Points, OwnsFortress and FortressName are fixed values here and are not read
                    // from the database.
                    return new UnionDetailResponse
                    {
                        Id = unionId,
                        Name = unionName,
                        GuildCount = guilds.Count,
                        TotalMembers = totalMembers,
                        IntegratedLevel = (int)totalLevel,
                        Points = 0,
                        FoundationDate = foundationDate.ToString("yyyy-MM-dd"),
                        Alliances = allianceList,
                        OwnsFortress = false,
                        FortressName = "None"
                    };
                });

            if (response == null)
            {
                ctx.Response.StatusCode = 404;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 404, Message = "Union not found" }));
                return;
            }

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = response }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetUnionDetail Error: {ex.ToString()}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Every caller shares one snapshot under a fixed key, rebuilt by GetLivePlayers at most once
    /// per ten seconds of cache lifetime.
    /// </summary>
    private static async Task GetMapPlayers(HttpContextBase ctx)
    {
        try
        {
            var response = await WebCache.GetOrSetAsync(
                "Map_Players_V1",
                TimeSpan.FromSeconds(10),
                GetLivePlayers);

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = response }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetMapPlayers Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Passes EventScheduleService.GetEventSchedules through unchanged; any caching is left to the
    /// service.
    /// </summary>
    private static async Task GetEventSchedule(HttpContextBase ctx)
    {
        try
        {
            var schedules = await BelleVan.Webserver.Services.EventScheduleService.GetEventSchedules();
            var result = new { Status = 200, Message = "Successfully loaded event schedules", Data = schedules };
            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(result));
        }
        catch (Exception ex)
        {
            Log.Error($"GetEventSchedule Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Returns one page of a ranking tab, cached for five minutes per combination of tab, page,
    /// limit and search text.
    /// </summary>
    private static async Task GetRanking(HttpContextBase ctx)
    {
        try
        {
            // Convert.ToInt32 turns a missing parameter into 0, while a non-numeric value throws
            // FormatException and ends in the 500 branch.
            int tabId = Convert.ToInt32(ctx.Request.Query.Elements["ID"]);
            int page = Convert.ToInt32(ctx.Request.Query.Elements["page"]);
            int limit = Convert.ToInt32(ctx.Request.Query.Elements["limit"]);

            // Clamping keeps paging in range: page 0 becomes 1, limit 0 becomes 10 and limit 500
            // becomes 100; tabId is not checked here.
            if (page < 1) page = 1;
            if (limit < 1) limit = 10;
            if (limit > 100) limit = 100;

            // Trimming lets " abc " and "abc" share one cache entry, and a missing search becomes
            // the empty string.
            string search = ctx.Request.Query.Elements["search"]?.Trim() ?? "";

            // For tab 2, page 3, limit 20 and search "x" the key is "Ranking_Tab_2_P3_L20_Sx", so
            // every distinct search text adds its own entry for five minutes.
            var result = await WebCache.GetOrSetAsync(
                $"Ranking_Tab_{tabId}_P{page}_L{limit}_S{search}",
                TimeSpan.FromMinutes(5),
                () => GetRankingListById(tabId, page, limit, search));

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = result }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetRanking Error: {ex.ToString()}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Returns all ranking tab rows and first seeds nine default tabs when the table is empty.
    /// </summary>
    private static async Task GetRankingTabs(HttpContextBase ctx)
    {
        try
        {
            var tabs = await WebCache.GetOrSetAsync(
                "Web_Ranking_Tabs",
                TimeSpan.FromDays(30), // Invalidated whenever a tab is added, updated or deleted
                async () =>
                {
                    using var vanContext = new Database.Context.VanGuard();

                    // Check if empty
                    if (!await vanContext.WebRankingTabs.AnyAsync())
                    {
                        // The defaults use TypeId 1 to 9 with matching TypeKey values and inline
                        // SVG icons, and they leave SqlQuery unset.
                        vanContext.WebRankingTabs.AddRange(
                            new Database.Models._WebRankingTabs { Name = "Item Points", TypeKey = "item", TypeId = 1, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><path d=\"M20.2 7.8l-7.7 7.7-4-4-5.7 5.7\"></path><path d=\"M15 7h6v6\"></path></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Level Rank", TypeKey = "level", TypeId = 2, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><polyline points=\"22 12 18 12 15 21 9 3 6 12 2 12\"></polyline></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Guild Ranking", TypeKey = "guild", TypeId = 3, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><path d=\"M17 21v-2a4 4 0 0 0-4-4H5a4 4 0 0 0-4 4v2\"></path><circle cx=\"9\" cy=\"7\" r=\"4\"></circle><path d=\"M23 21v-2a4 4 0 0 0-3-3.87\"></path><path d=\"M16 3.13a4 4 0 0 1 0 7.75\"></path></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Union Ranking", TypeKey = "union", TypeId = 4, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><path d=\"M12 2L2 7l10 5 10-5-10-5z\"></path><path d=\"M2 17l10 5 10-5\"></path></svg>" },
                            new Database.Models._WebRankingTabs { Name = "ELO Rank", TypeKey = "elo", TypeId = 5, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"currentColor\"><path d=\"M12 2l3.09 6.26L22 9.27l-5 4.87 1.18 6.88L12 17.77l-6.18 3.25L7 14.14 2 9.27l6.91-1.01L12 2z\"/></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Honor League", TypeKey = "honor", TypeId = 6, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><circle cx=\"12\" cy=\"8\" r=\"7\"></circle><polyline points=\"8.21 13.89 7 23 12 20 17 23 15.79 13.88\"></polyline></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Job Rankings", TypeKey = "job", TypeId = 7, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><rect x=\"2\" y=\"7\" width=\"20\" height=\"14\" rx=\"2\" ry=\"2\"></rect><path d=\"M16 21V5a2 2 0 0 0-2-2h-4a2 2 0 0 0-2 2v16\"></path></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Unique", TypeKey = "unique", TypeId = 8, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><path d=\"M12 2v20M17 5H9.5a3.5 3.5 0 0 0 0 7h5a3.5 3.5 0 0 1 0 7H6\"></path></svg>" },
                            new Database.Models._WebRankingTabs { Name = "Survival", TypeKey = "survival", TypeId = 9, Icon = "<svg viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><circle cx=\"12\" cy=\"12\" r=\"10\"></circle><polyline points=\"12 6 12 12 16 14\"></polyline></svg>" }
                        );
                        // The seed rows are saved before the read below, so the returned list
                        // includes them with their database-assigned keys.
                        await vanContext.SaveChangesAsync();
                    }

                    // The whole table is returned in whatever order the database produces, because
                    // no OrderBy is applied.
                    return await vanContext.WebRankingTabs.ToListAsync();
                });

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = tabs }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetRankingTabs Error: {ex.ToString()}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }

    /// <summary>
    /// Requires IsAdmin, then reuses the public handler, so admins receive the same cached list as
    /// the public endpoint.
    /// </summary>
    private static async Task GetAdminRankingTabs(HttpContextBase ctx)
    {
        if (!IsAdmin(ctx))
        {
            ctx.Response.StatusCode = 403;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 403, Message = "Forbidden" }));
            return;
        }
        await GetRankingTabs(ctx);
    }

    /// <summary>
    /// Inserts a tab from the JSON body and drops the tab cache so the new row appears on the next
    /// read.
    /// </summary>
    private static async Task AddRankingTab(HttpContextBase ctx)
    {
        try
        {
            if (!IsAdmin(ctx))
            {
                ctx.Response.StatusCode = 403;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 403, Message = "Forbidden" }));
                return;
            }

            // An empty body deserializes to null, so the property reads below throw and the
            // request ends in the 500 branch.
            string body = new StreamReader(ctx.Request.Data).ReadToEnd();
            var req = JsonConvert.DeserializeObject<RankingTabRequest>(body);

            using var vanContext = new Database.Context.VanGuard();
            vanContext.WebRankingTabs.Add(new Database.Models._WebRankingTabs
            {
                Name = req.Name,
                TypeKey = req.TypeKey,
                TypeId = req.TypeId,
                Icon = req.Icon,
                SqlQuery = req.SqlQuery
            });
            await vanContext.SaveChangesAsync();

            // Removal happens only after a successful save; if saving throws, the cached list
            // stays in place.
            WebCache.Remove("Web_Ranking_Tabs");

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Tab added" }));
        }
        catch (Exception ex)
        {
            Log.Error($"AddRankingTab Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Error" }));
        }
    }

    /// <summary>
    /// Overwrites every editable field of the tab identified by ID in the JSON body.
    /// </summary>
    private static async Task UpdateRankingTab(HttpContextBase ctx)
    {
        try
        {
            if (!IsAdmin(ctx))
            {
                ctx.Response.StatusCode = 403;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 403, Message = "Forbidden" }));
                return;
            }

            string body = new StreamReader(ctx.Request.Data).ReadToEnd();
            var req = JsonConvert.DeserializeObject<RankingTabRequest>(body);

            using var vanContext = new Database.Context.VanGuard();
            // FindAsync looks the row up by primary key; an unknown ID skips the update but the
            // handler still replies 200 "Tab updated".
            var existing = await vanContext.WebRankingTabs.FindAsync(req.ID);
            if (existing != null)
            {
                existing.Name = req.Name;
                existing.TypeKey = req.TypeKey;
                existing.TypeId = req.TypeId;
                existing.Icon = req.Icon;
                existing.SqlQuery = req.SqlQuery;
                await vanContext.SaveChangesAsync();
                // The cache is cleared only when a row was actually changed.
                WebCache.Remove("Web_Ranking_Tabs");
            }
            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Tab updated" }));
        }
        catch (Exception ex)
        {
            Log.Error($"UpdateRankingTab Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Error" }));
        }
    }

    /// <summary>
    /// Deletes the tab given by the id query parameter; a missing or non-integer id gets 400, while
    /// an unknown id still gets 200.
    /// </summary>
    private static async Task DeleteRankingTab(HttpContextBase ctx)
    {
        try
        {
            if (!IsAdmin(ctx))
            {
                ctx.Response.StatusCode = 403;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 403, Message = "Forbidden" }));
                return;
            }

            int id = 0;
            if (!int.TryParse(ctx.Request.Query.Elements["id"], out id))
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 400, Message = "Invalid ID" }));
                return;
            }

            using var vanContext = new Database.Context.VanGuard();
            var item = await vanContext.WebRankingTabs.FindAsync(id);
            if (item != null)
            {
                vanContext.WebRankingTabs.Remove(item);
                await vanContext.SaveChangesAsync();
                WebCache.Remove("Web_Ranking_Tabs");
            }
            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Tab deleted" }));
        }
        catch (Exception ex)
        {
            Log.Error($"DeleteRankingTab Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Error" }));
        }
    }

    /// <summary>
    /// Looks up a content page by the slug route parameter and returns the full entity under Data,
    /// with no caching.
    /// </summary>
    private static async Task GetPageDetail(HttpContextBase ctx)
    {
        try
        {
            var slug = ctx.Request.Url.Parameters["slug"];
            using var vanContext = new Database.Context.VanGuard();
            // Inactive pages are filtered out here, so requesting one gives the same 404 as a slug
            // that does not exist.
            var page = await vanContext.WebPages.FirstOrDefaultAsync(p => p.Slug == slug && p.IsActive);

            if (page == null)
            {
                ctx.Response.StatusCode = 404;
                await ctx.Response.Send(JsonConvert.SerializeObject(
                    new { Status = 404, Message = "Page not found" }));
                return;
            }

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(
                new { Status = 200, Data = page }));
        }
        catch (Exception ex)
        {
            Log.Error($"GetPageDetail Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }
}
