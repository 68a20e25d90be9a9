/*
 * Loads one alliance from the shard database, with its guilds and their members in the same query,
 * and flattens it into a response giving each guild's size and master. Returns null when no
 * alliance has the given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        private static async Task<UnionDetailResponse> FetchGuildAlliance(int unionId)
        {
            using var shardContext = new SILKROAD_R_SHARD();
            var alliance = await shardContext.AlliedClans
                .AsNoTracking()
                .Include(a => a.Guilds)
                .ThenInclude(g => g.GuildMembers)
                .FirstOrDefaultAsync(a => a.Id == unionId);
            // A missing alliance yields null rather than an empty response, so callers must check
            // for it.
            if (alliance == null) return null;
            var guilds = new List<UnionGuildDto>();
            foreach (var g in alliance.Guilds)
            {
                // The master is the first member whose MemberClass is 0; a guild with no such
                // member shows "Unknown".
                var masterRef = g.GuildMembers.FirstOrDefault(m => m.MemberClass == 0);
                string masterName = masterRef != null ? masterRef.CharName : "Unknown";
                guilds.Add(new UnionGuildDto
                {
                    Id = g.Id,
                    Name = g.Name,
                    Level = g.Lvl,
                    MemberCount = g.GuildMembers.Count,
                    MasterName = masterName
                });
            }
            return new UnionDetailResponse
            {
                Id = alliance.Id,
                FoundationDate = alliance.FoundationDate.ToString("yyyy-MM-dd"),
                Guilds = guilds
            };
        }
    }
}
