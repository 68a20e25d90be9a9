/*
 * Finds the items dropped by up to 20 monsters whose code names contain the search text, ignoring
 * case. Monsters come from the shard's object table (Service 1, object name containing MOB). Their
 * drop rows come from the VanGuard database, and item names and icons come back from the shard.
 * The results are joined in memory, one entry per drop row whose monster and item both resolve.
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

        private static async Task<List<MobDropDto>> SearchItemDrops(string query)
        {
            // The shard context stays open until the method returns because the item lookup below
            // reuses it.
            using var shardContext = new SILKROAD_R_SHARD();
            // Search Shard Content (Monsters)
            var matchedContent = await shardContext.RefObjCommons
                .Where(x => x.Service == 1 &&
                            x.ObjName128.Contains("MOB") &&
                            (x.CodeName128.ToLower().Contains(query.ToLower())))
                .Select(x => new { x.Id, x.CodeName128 })
                .Take(20)
                .ToListAsync();
            // Returning early skips the VanGuard query when no monster matched.
            if (!matchedContent.Any()) return new List<MobDropDto>();
            var mobIds = matchedContent.Select(x => x.Id).ToList();
            // Find Monster Drop Data (VanGuard)
            using var vanContext = new VanGuard();
            var drops = await vanContext.GameServerRefMonsterDropData
                .Where(x => mobIds.Contains(x.RefObjId))
                .ToListAsync();
            // Distinct fetches each item once even when several monsters drop it.
            var itemIds = drops.Select(x => x.RefItemId).Distinct().ToList();
            var itemRefs = await shardContext.RefObjCommons
                .Where(x => itemIds.Contains(x.Id))
                .Select(x => new { x.Id, x.CodeName128, x.AssocFileIcon128 })
                .ToListAsync();
            var dropResults = new List<MobDropDto>();
            foreach (var drop in drops)
            {
                var mob = matchedContent.FirstOrDefault(x => x.Id == drop.RefObjId);
                var item = itemRefs.FirstOrDefault(x => x.Id == drop.RefItemId);
                if (mob != null && item != null)
                {
                    // Rate is a label taken from MaxQuantity, not a drop chance: 11 gives High, 1
                    // gives Low, and 2 through 10 stay Medium.
                    string rarity = "Medium";
                    if (drop.MaxQuantity > 10) rarity = "High";
                    else if (drop.MaxQuantity < 2) rarity = "Low";
                    dropResults.Add(new MobDropDto
                    {
                        MonsterName = mob.CodeName128,
                        ItemName = item.CodeName128,
                        IconPath = GetIconPath(item.AssocFileIcon128),
                        Rate = rarity
                    });
                }
            }
            return dropResults;
        }
    }
}
