/*
 * Builds up to ten recent unique-monster kill entries for display, newest first, optionally
 * narrowed to one character's kills. Kill rows come from one database context. For each row, a
 * shard context supplies the killer name and monster reference data, and an account context
 * supplies the English monster name.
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
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        private static async Task<List<UniqueLogDto>> GetRecentUniquesInternal(string charName)
        {
            // All three contexts are disposed when the method returns.
            using var vg = new VanGuard();
            using var shard = new SILKROAD_R_SHARD();
            using var account = new SILKROAD_R_ACCOUNT();

            var query = vg.WebUniqueKillsLogs.AsQueryable();

            // Filter by Character Name if provided
            if (!string.IsNullOrEmpty(charName))
            {
                // FirstOrDefaultAsync yields 0 when no character has this name.
                int charId = await shard.Chars
                                     .Where(c => c.CharName16 == charName)
                                     .Select(c => c.CharId)
                                     .FirstOrDefaultAsync();
                // An unknown name leaves the query unfiltered, so it returns everyone's latest
                // kills rather than an empty list.
                if (charId > 0)
                {
                    query = query.Where(x => x.KillerCharID == charId);
                }
            }

            // Fetch Logs
            var logs = await query.OrderByDescending(x => x.Date).Take(10).ToListAsync();
            var dtos = new List<UniqueLogDto>();

            // Each log runs three awaited queries in sequence, so ten logs cost up to thirty extra
            // round trips.
            foreach (var log in logs)
            {
                // Get Killer Name
                string kName = await shard.Chars.Where(c => c.CharId == log.KillerCharID)
                                            .Select(c => c.CharName16).FirstOrDefaultAsync() ?? "Unknown";

                // Get Unique Data (Name & Icon)
                var mData = await shard.RefObjCommons.Where(m => m.Id == log.UniqueRefObjID)
                    .Select(m => new { m.NameStrId128, m.AssocFileIcon128, m.CodeName128 }).FirstOrDefaultAsync();

                // When no reference row exists, the placeholder becomes the lookup key for the
                // English name.
                string mobNameStr = mData?.NameStrId128 ?? "Unknown Identity";
                string iconFile = mData?.AssocFileIcon128 ?? "";

                // Lookup Real Name via Rigid String
                string mobEngName = await account.RigidItemNameDescs.Where(x => x.StrId == mobNameStr).Select(x => x.Eng).FirstOrDefaultAsync();

                string mobName = mobEngName ?? "Unknown Identity";

                // Determine Icon URL
                string iconPath = "/assets/images/uniques/" + mData?.CodeName128 + ".png";

                // When no reference row exists, the icon path becomes
                // "/assets/images/uniques/.png", because a null code name concatenates as empty.
                dtos.Add(new UniqueLogDto
                {
                    charName = kName,
                    mobName = mobName,
                    mobId = log.UniqueRefObjID,
                    timeAgo = Utility.GetTimeAgo(log.Date),
                    icon = iconPath
                });
            }
            // Empty when no kill rows match.
            return dtos;
        }
    }
}
