/*
 * Searches drop data both ways: by item, to find which monsters drop it, and by monster, to find
 * what it drops. Each search first matches up to 20 reference objects by name in the shard
 * context. It then reads their drop rows from the VanGuard context, loads the names for the other
 * side of each drop, and joins them in memory. Each joined row gets an icon path and a rate label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        public static async Task<List<ItemDropDto>> SearchGlobalItemDrops(string query)
        {
            using var silkroad = new SILKROAD_R_SHARD();
            // Keeps rows in service whose ObjName128 contains ITEM and whose code name or object
            // name contains the query; with at most 20 items kept, a broad query reports drops for
            // only those 20.
            var matchingItems = await silkroad.RefObjCommons
                .Where(x => x.Service == 1 && 
                            (x.ObjName128.Contains("ITEM") && (x.CodeName128.Contains(query) || x.ObjName128.Contains(query))))
                .Select(x => new { x.Id, x.CodeName128, x.AssocFileIcon128 })
                .Take(20)
                .ToListAsync();

            // Returning early here skips both remaining database queries.
            if (!matchingItems.Any()) return new List<ItemDropDto>();

            var itemIds = matchingItems.Select(x => x.Id).ToList();

            using var vg = new VanGuard();
            // Drop rows live in a separate context, so they cannot be joined to names in one
            // query; the id list is sent as a filter instead.
            var drops = await vg.GameServerRefMonsterDropData
                .Where(x => itemIds.Contains(x.RefItemId))
                .ToListAsync();

            // Distinct keeps repeated ids out of the lookup when one monster drops several matched
            // items.
            var mobIds = drops.Select(x => x.RefObjId).Distinct().ToList();
            var matchingMobs = await silkroad.RefObjCommons
                .Where(x => mobIds.Contains(x.Id))
                .Select(x => new { x.Id, x.CodeName128 })
                .ToListAsync();

            var results = new List<ItemDropDto>();
            foreach (var drop in drops)
            {
                var item = matchingItems.FirstOrDefault(x => x.Id == drop.RefItemId);
                var mob = matchingMobs.FirstOrDefault(x => x.Id == drop.RefObjId);

                // A drop whose monster id has no RefObjCommons row is left out of the results.
                if (item != null && mob != null)
                {
                    // The label comes only from MaxQuantity: 11 gives High, 1 gives Low, and 2
                    // through 10 give Medium.
                    string rate = "Medium";
                    if (drop.MaxQuantity > 10) rate = "High";
                    else if (drop.MaxQuantity < 2) rate = "Low";

                    results.Add(new ItemDropDto
                    {
                        ItemName = item.CodeName128,
                        MonsterName = mob.CodeName128,
                        IconPath = GetIconPath(item.AssocFileIcon128),
                        Rate = rate
                    });
                }
            }

            return results;
        }

        public static async Task<List<MobDropDto>> SearchMobDrops(string query)
        {
            using var silkroad = new SILKROAD_R_SHARD();
            // The same matching as the item search, but against MOB object names.
            var matchingMobs = await silkroad.RefObjCommons
                .Where(x => x.Service == 1 && x.ObjName128.Contains("MOB") && (x.CodeName128.Contains(query) || x.ObjName128.Contains(query)))
                .Select(x => new { x.Id, x.CodeName128 })
                .Take(20)
                .ToListAsync();

            if (!matchingMobs.Any()) return new List<MobDropDto>();

            var mobIds = matchingMobs.Select(x => x.Id).ToList();

            using var vg = new VanGuard();
            var drops = await vg.GameServerRefMonsterDropData
                .Where(x => mobIds.Contains(x.RefObjId))
                .ToListAsync();

            var itemIds = drops.Select(x => x.RefItemId).Distinct().ToList();
            var matchingItems = await silkroad.RefObjCommons
                .Where(x => itemIds.Contains(x.Id))
                .Select(x => new { x.Id, x.CodeName128, x.AssocFileIcon128 })
                .ToListAsync();

            var results = new List<MobDropDto>();
            foreach (var drop in drops)
            {
                var mob = matchingMobs.FirstOrDefault(x => x.Id == drop.RefObjId);
                var item = matchingItems.FirstOrDefault(x => x.Id == drop.RefItemId);

                // A drop whose item id has no RefObjCommons row is left out of the results.
                if (item != null && mob != null)
                {
                    string rate = "Medium";
                    // These are the same thresholds as the item search, so both views label a
                    // given drop alike.
                    if (drop.MaxQuantity > 10) rate = "High";
                    else if (drop.MaxQuantity < 2) rate = "Low";

                    results.Add(new MobDropDto
                    {
                        MonsterName = mob.CodeName128,
                        Level = 0, 
                        ItemName = item.CodeName128,
                        IconPath = GetIconPath(item.AssocFileIcon128),
                        Rate = rate
                    });
                }
            }

            return results;
        }
    }
}
