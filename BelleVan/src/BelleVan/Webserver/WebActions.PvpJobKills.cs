/*
 * Builds the ten most recent kill entries from two log tables, one for PvP kills and one for job
 * kills, as KillLogDto lists. Each method reads its log table through the VanGuard context and can
 * narrow it to one character whose name is resolved in the shard database. It then orders the rows
 * newest first, keeps ten, and looks up the name and model id of both sides in the shard database.
 * The two methods differ only in the log table they read.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Gets the most recent 10 PvP kills for the specified character name.
        /// </summary>
        public static async Task<List<KillLogDto>> GetLatestPvPKillsAsync(string? charName = null)
        {
            // Both contexts are disposed when the method returns, so the shard context stays open
            // for the name lookup and for every per-row lookup.
            using var vg = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();

            var query = vg.WebPVPKillsLogs.AsQueryable();

            // A null or empty name skips filtering, which gives the ten latest kills across all
            // characters.
            if (!string.IsNullOrEmpty(charName))
            {
                // Look up the character in the shard database
                int charId = await shard.Chars
                    .Where(c => c.CharName16 == charName)
                    .Select(c => c.CharId)
                    .FirstOrDefaultAsync();

                // FirstOrDefaultAsync yields 0 when no character has that name, so an unknown name
                // falls through to the unfiltered list rather than an empty one.
                if (charId > 0)
                {
                    // Keeps rows where the character was either the killer or the victim.
                    query = query.Where(x => x.KillerCharID == charId || x.KilledCharID == charId);
                }
            }

            // Ordering comes before Take, so these are the newest ten; fewer come back when the
            // log holds fewer rows.
            var logs = await query
                .OrderByDescending(x => x.Date)
                .Take(10)
                .ToListAsync();

            var result = new List<KillLogDto>();
            foreach (var log in logs)
            {
                // Each log row costs two shard queries, so a full list of ten makes twenty
                // lookups.
                var killer = await shard.Chars.Where(c => c.CharId == log.KillerCharID)
                    .Select(c => new { c.CharName16, c.RefObjId })
                    .FirstOrDefaultAsync();
                var victim = await shard.Chars.Where(c => c.CharId == log.KilledCharID)
                    .Select(c => new { c.CharName16, c.RefObjId })
                    .FirstOrDefaultAsync();

                // A character missing from the shard shows as "Unknown" with model 0 instead of
                // failing the whole list.
                result.Add(new KillLogDto
                {
                    killer = killer?.CharName16 ?? "Unknown",
                    victim = victim?.CharName16 ?? "Unknown",
                    killerModel = killer?.RefObjId ?? 0,
                    victimModel = victim?.RefObjId ?? 0,
                    timeAgo = Utility.GetTimeAgo(log.Date)
                });
            }

            return result;
        }

        /// <summary>
        /// Gets the most recent 10 JOB kills for the specified character name.
        /// </summary>
        public static async Task<List<KillLogDto>> GetLatestJobKillsAsync(string? charName = null)
        {
            using var vg = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();

            // Follows the same steps as the PvP method but reads the job kill log table.
            var query = vg.WebJobKillsLogs.AsQueryable();

            if (!string.IsNullOrEmpty(charName))
            {
                int charId = await shard.Chars
                    .Where(c => c.CharName16 == charName)
                    .Select(c => c.CharId)
                    .FirstOrDefaultAsync();

                // As in the PvP method, an unmatched name (charId 0) leaves the query unfiltered.
                if (charId > 0)
                {
                    query = query.Where(x => x.KillerCharID == charId || x.KilledCharID == charId);
                }
            }

            var logs = await query
                .OrderByDescending(x => x.Date)
                .Take(10)
                .ToListAsync();

            var result = new List<KillLogDto>();
            
            foreach (var log in logs)
            {
                var killer = await shard.Chars.Where(c => c.CharId == log.KillerCharID)
                    .Select(c => new { c.CharName16, c.RefObjId })
                    .FirstOrDefaultAsync();
                var victim = await shard.Chars.Where(c => c.CharId == log.KilledCharID)
                    .Select(c => new { c.CharName16, c.RefObjId })
                    .FirstOrDefaultAsync();

                result.Add(new KillLogDto
                {
                    killer = killer?.CharName16 ?? "Unknown",
                    victim = victim?.CharName16 ?? "Unknown",
                    killerModel = killer?.RefObjId ?? 0,
                    victimModel = victim?.RefObjId ?? 0,
                    timeAgo = Utility.GetTimeAgo(log.Date)
                });
            }

            return result;
        }
    }
}
