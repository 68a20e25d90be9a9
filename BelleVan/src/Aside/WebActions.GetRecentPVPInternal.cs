/*
 * Builds up to ten recent PvP kill entries, optionally narrowed to one killer. It reads the
 * VanGuard kill log, then resolves both character names and the region name row by row through the
 * shard database and the region lookup.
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
        private static async Task<List<KillLogDto>> GetRecentPVPInternal(string charName)
        {
            using var cn = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();

            var query = cn.WebPvpKillsLogs.AsQueryable();

            // Filter by Character Name if provided
            if (!string.IsNullOrEmpty(charName))
            {
                int charId = await shard.Chars
                                     .Where(c => c.CharName16 == charName)
                                     .Select(c => c.CharId)
                                     .FirstOrDefaultAsync();
                // A name that matches no character leaves the query unfiltered, so the overall
                // latest kills are returned instead of an empty list.
                if (charId > 0)
                {
                    // Only kills made by the character are matched, not deaths.
                    query = query.Where(x => x.KillerCharID == charId);
                }
            }

            // Fetch Logs
            var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
            var dtos = new List<KillLogDto>();

            // Each row costs three further lookups (killer, victim and region), so ten rows mean
            // up to thirty calls.
            foreach (var log in logs)
            {
                // Resolve Names
                string killer = await shard.Chars.Where(c => c.CharId == log.KillerCharID).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";
                // A missing character on either side shows as Unknown.
                string victim = await shard.Chars.Where(c => c.CharId == log.VictimCharID).Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";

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
