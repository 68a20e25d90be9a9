// Moved aside unchanged from BelleVan/Webserver/WebActions.Votes.cs: FetchUniqueLogs, FetchSoxLogs, FetchPvpLogs and FetchJobLogs read the
// VanGuard sets WebLatestUniques/WebLatestSoxes/WebLatestPvps/WebLatestJobs and columns found nowhere else; the routes unique-history,
// sox-log, pvp-log and job-log now take GetRecentUniquesInternal (WebActions.UniqueLogs), GetLatestSoxDropLogs (WebActions.SoxDropLogs),
// GetLatestPvPKillsAsync and GetLatestJobKillsAsync (WebActions.PvpJobKills).
using Database.SILKROAD_R_SHARD;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using BelleVan.Configuration;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        // Helper to fetch unique logs (reusable for all pages)
        private static async Task<List<UniqueLogDto>> FetchUniqueLogs(string charName = null)
        {
            // Each character filter gets its own cache key. "Unique_History" holds the unfiltered
            // list, and for a name such as Bob, "Unique_History_Bob" holds only his rows. Entries
            // expire after one minute.
            string cacheKey = string.IsNullOrEmpty(charName) ? "Unique_History" : $"Unique_History_{charName}";
            return await WebCache.GetOrSetAsync(cacheKey, TimeSpan.FromMinutes(1), async () =>
            {
                // Both contexts are created inside the factory, so they live only while the cache
                // is being filled and are disposed when it returns.
                using var vanContext = new VanGuard();
                using var shardContext = new SILKROAD_R_SHARD();
                var query = vanContext.WebLatestUniques.AsQueryable();

                if (!string.IsNullOrEmpty(charName))
                {
                    // FirstOrDefaultAsync on an int projection yields 0 when no character has that
                    // name, so 0 here means "not found".
                    int charId = await shardContext.Chars.Where(c => c.CharName16 == charName).Select(c => c.CharId).FirstOrDefaultAsync();
                    // Anything above 0 counts as found. An unknown name returns an empty list
                    // rather than falling back to the unfiltered log.
                    if (charId > 0)
                        query = query.Where(x => x.CharID == charId);
                    else
                        return new List<UniqueLogDto>();
                }
                // The newest ten rows come first; the filter, ordering and limit all run inside
                // the database query.
                var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
                var result = new List<UniqueLogDto>();
                foreach (var log in logs)
                {
                    // One extra query per row, at most ten, resolves the character's name and
                    // model id. A character with no shard row shows as "Unknown" with id 0.
                    var charData = await shardContext.Chars.Where(c => c.CharId == log.CharID).Select(c => new { c.CharName16, c.RefObjId }).FirstOrDefaultAsync();
                    result.Add(new UniqueLogDto
                    {
                        charName = charData?.CharName16 ?? "Unknown",
                        objId = charData?.RefObjId ?? 0,
                        monsterName = log.Message,
                        timeAgo = Utility.GetTimeAgo(log.Date)
                    });
                }
                return result;
            });
        }
        // Helper to fetch SOX logs
        private static async Task<List<SoxLogDto>> FetchSoxLogs()
        {
            // One shared key is used, since this list takes no filter.
            return await WebCache.GetOrSetAsync("Sox_Log", TimeSpan.FromMinutes(1), async () =>
            {
                using var vanContext = new VanGuard();
                // Names come straight from the log row here, so unlike the unique log no shard
                // lookup is needed.
                var logs = await vanContext.WebLatestSoxes
                    .OrderByDescending(x => x.Date)
                    .Take(10)
                    .ToListAsync();
                var result = new List<SoxLogDto>();
                foreach (var log in logs)
                {
                    result.Add(new SoxLogDto
                    {
                        charName = log.CharName,
                        refObjId = log.RefItemID,
                        cosName = log.RefItemName,
                        reward = (int)log.Reward,
                        timeAgo = Utility.GetTimeAgo(log.Date)
                    });
                }
                return result;
            });
        }
        // Helper to fetch PVP logs
        private static async Task<List<KillLogDto>> FetchPvpLogs(string charName = null)
        {
            // Keys are built per name in the same way as the unique log, under "Pvp_Log".
            string cacheKey = string.IsNullOrEmpty(charName) ? "Pvp_Log" : $"Pvp_Log_{charName}";
            return await WebCache.GetOrSetAsync(cacheKey, TimeSpan.FromMinutes(1), async () =>
            {
                using var vanContext = new VanGuard();
                var query = vanContext.WebLatestPvps.AsQueryable();
                // The name filter matches either side of the fight, so a character's kills and
                // deaths appear together. It compares names directly and needs no id lookup.
                if (!string.IsNullOrEmpty(charName))
                    query = query.Where(x => x.KillerName == charName || x.VictimName == charName);

                var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
                var result = new List<KillLogDto>();
                foreach (var log in logs)
                {
                    // Null names become "Unknown" and null avatars become 0; the character ids are
                    // copied as they are.
                    result.Add(new KillLogDto
                    {
                        KillerName = log.KillerName ?? "Unknown",
                        KillerModelId = log.KillerCharID,
                        KillerAvatar = log.KillerAvatar ?? 0,
                        VictimName = log.VictimName ?? "Unknown",
                        VictimModelId = log.VictimCharID,
                        VictimAvatar = log.VictimAvatar ?? 0,
                        TimeAgo = Utility.GetTimeAgo(log.Date)
                    });
                }
                return result;
            });
        }
        /// <summary>
        /// Has the same shape as FetchPvpLogs but reads the job log; a name matches either JobName
        /// or VictimName.
        /// </summary>
        private static async Task<List<KillLogDto>> FetchJobLogs(string charName = null)
        {
            string cacheKey = string.IsNullOrEmpty(charName) ? "Job_Log" : $"Job_Log_{charName}";
            return await WebCache.GetOrSetAsync(cacheKey, TimeSpan.FromMinutes(1), async () =>
            {
                using var vanContext = new VanGuard();
                var query = vanContext.WebLatestJobs.AsQueryable();
                if (!string.IsNullOrEmpty(charName))
                    query = query.Where(x => x.JobName == charName || x.VictimName == charName);

                // The filter is applied before the limit, so a named character still gets up to
                // ten of their own rows.
                var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
                var result = new List<KillLogDto>();
                foreach (var log in logs)
                {
                    // JobName fills the killer name, and JobLevel, cast to int, fills both model
                    // id fields.
                    result.Add(new KillLogDto
                    {
                        KillerName = log.JobName ?? "Unknown",
                        KillerModelId = (int)log.JobLevel,
                        KillerAvatar = log.JobAvatar ?? 0,
                        VictimName = log.VictimName ?? "Unknown",
                        VictimModelId = (int)log.JobLevel,
                        VictimAvatar = log.VictimAvatar ?? 0,
                        TimeAgo = Utility.GetTimeAgo(log.Date)
                    });
                }
                return result;
            });
        }
    }
}
