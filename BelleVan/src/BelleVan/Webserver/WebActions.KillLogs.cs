/*
 * Builds a short kill feed for the web server. It takes the newest kill records, optionally
 * narrowed to one character whose name is looked up in the game database, then resolves each
 * killer and victim into display objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;
using Newtonsoft.Json;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using Serilog;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Retrieves the ten most recent kill logs, optionally limited to one character
        /// </summary>
        /// <param name="charName">Optional character name to filter the logs by</param>
        public static async Task<List<KillLogDto>> GetKillLogs(string charName = null)
        {
            // Both contexts are disposed when the method returns, so they must not escape it.
            using var db = new VanGuard();
            using var gdb = new SILKROAD_R_SHARD();

            var query = db.WebJobKillsLogs.AsQueryable();

            if (!string.IsNullOrEmpty(charName))
            {
                var charId = await gdb.Chars
                    .Where(c => c.CharName16 == charName)
                    .Select(c => c.CharId)
                    .FirstOrDefaultAsync();

                // An unknown name makes the lookup return the default 0, so the filter is skipped
                // and the unfiltered ten latest logs come back.
                if (charId > 0)
                {
                    query = query.Where(x => x.KillerCharID == charId || x.KilledCharID == charId);
                }
            }

            // The character filter is applied before Take, so the ten rows are that character's
            // newest kills or deaths.
            var result = await query.OrderByDescending(x => x.Date)
                .Take(10)
                .ToListAsync();

            List<KillLogDto> outData = new List<KillLogDto>();

            foreach (var log in result)
            {
                // Each log costs two separate lookups, so ten logs mean up to twenty extra
                // queries.
                var killer = await gdb.Chars
                    .Where(c => c.CharId == log.KillerCharID)
                    .Select(c => new
                    {
                        c.CharName16,
                        c.NickName16,
                        c.RefObjId
                    })
                    .FirstOrDefaultAsync();

                var victim = await gdb.Chars
                    .Where(c => c.CharId == log.KilledCharID)
                    .Select(c => new
                    {
                        c.CharName16,
                        c.NickName16,
                        c.RefObjId
                    })
                    .FirstOrDefaultAsync();

                // A character that no longer exists shows as "Unknown" with model 0.
                outData.Add(new KillLogDto
                {
                    killer = killer?.CharName16 ?? "Unknown",
                    victim = victim?.CharName16 ?? "Unknown",
                    killerModel = killer?.RefObjId ?? 0,
                    victimModel = victim?.RefObjId ?? 0,
                    timeAgo = Utility.GetTimeAgo(log.Date)
                });
            }

            return outData;
        }
    }
}
