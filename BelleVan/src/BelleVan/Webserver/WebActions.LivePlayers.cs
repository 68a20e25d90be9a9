/*
 * Builds two summaries for the web server from the VanGuard and SILKROAD_R_SHARD databases: a
 * breakdown of trade-conflict jobs, and the positions of characters that are online. Each method
 * opens its own pair of contexts, which are disposed when it returns. Rows are fetched into lists
 * first, then matched in memory.
 */
using Database.VanGuard;
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelleVan.Crontimer;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Job type 2 counts as dc. Types 1 and 3 count as bothActive if any character of the job's
        /// user is in the trader list, and as timeout otherwise. Other types are skipped and left
        /// out of total. Example: jobs of types 2, 1 and 5, where the type-1 user has no trader
        /// character, give dc=1, timeout=1, total=2.
        /// </summary>
        public static async Task<object> GetTradeConflicts()
        {
            await using var vgdb = new VanGuard();
            await using var db = new SILKROAD_R_SHARD();

            var jobs = await db.UserTradeConflictJobs
                .Select(x => new { x.UserJid, x.JobType })
                .ToListAsync();

            var activeTraderCharIds = await vgdb.GameServerTraders
                .Select(t => t.CharId)
                .ToListAsync();

            // Distinct user ids keep the Contains filter below free of repeats.
            var userJids = jobs.Select(u => u.UserJid).Distinct().ToList();

            var users = await db.Users
                .Where(u => userJids.Contains(u.UserJid))
                .Select(u => new { u.UserJid, u.CharId })
                .ToListAsync();

            int total = 0, timeout = 0, dc = 0, bothActive = 0;

            foreach (var job in jobs)
            {
                if (job.JobType == 2)
                {
                    dc++;
                    continue;
                }

                if (job.JobType != 1 && job.JobType != 3) continue;

                // Scans the whole users list once per job.
                var charIds = users
                    .Where(c => c.UserJid == job.UserJid)
                    .Select(c => c.CharId)
                    .ToList();

                bool isBothActive = charIds.Any(c => activeTraderCharIds.Contains(c));

                if (isBothActive)
                    bothActive++;
                else
                    timeout++;
            }

            total = timeout + dc + bothActive;

            return new { total, timeout, dc, bothActive };
        }

        public static async Task<PlayerMapResponse> GetLivePlayers()
        {
            await using var vanguardDB = new VanGuard();
            await using var silkroadDB = new SILKROAD_R_SHARD();

            var onlineUsers = await vanguardDB.GameServerOnlinePlayerStatuses
                .AsNoTracking()
                .Where(x => x.Status == (int)PlayerOnlineStatus.Online)
                .Select(x => x.CharName)
                .ToListAsync();

            // Returning early skips the character query when no one is online.
            if (onlineUsers.Count == 0)
            {
                return new PlayerMapResponse
                {
                    count = 0,
                    players = new List<PlayerMapDto>()
                };
            }

            // Online names with no matching CharName16 are dropped, so count can be lower than the
            // number of online statuses.
            var players = await silkroadDB.Chars
                .AsNoTracking()
                .Where(c => onlineUsers.Contains(c.CharName16))
                .Select(c => new PlayerMapDto
                {
                    name = c.CharName16,
                    x = c.PosX,
                    y = c.PosY,
                    z = c.PosZ,
                    region = (int)c.LatestRegion,
                    modelId = c.RefObjId
                })
                .ToListAsync();

            return new PlayerMapResponse
            {
                count = players.Count,
                players = players
            };
        }
    }
}
