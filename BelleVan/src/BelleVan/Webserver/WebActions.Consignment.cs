/*
 * Serves one page of live consignment market offers as JSON. GetConsignmentItems reads the page,
 * search, sort and category query parameters and loads every unexpired offer from the shard
 * database in the requested order. It then batch-loads the reference rows it needs from the shard
 * database and the English names from the account database. Each offer is filtered in memory and
 * turned into a listing whose tooltip details come from SroItemStatsService. The filtered list is
 * cut to a ten-item page, and any exception is logged and answered with a 500 JSON body.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using Serilog;
using RestSharp;
using Newtonsoft.Json;
using BelleVan.Database.Context;
using Microsoft.EntityFrameworkCore;
using Database.SILKROAD_R_ACCOUNT;
using Database.SILKROAD_R_SHARD;
using BelleVan.Webserver.Services;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using MailKit.Net.Smtp;
using MailKit;
using MailKit.Security;
using MimeKit;
using System.Security.Cryptography; 

using BelleVan.Webserver;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        public static async Task GetConsignmentItems(WatsonWebserver.Core.HttpContextBase ctx)
        {
            try
            {


                int page = 1;
                // If page is missing it parses "1". If it is not a number, TryParse sets it to 0,
                // which makes the skip count negative; LINQ Skip treats that as zero, so the first
                // page is returned.
                int.TryParse(ctx.Request.Query.Elements["page"] ?? "1", out page);
                int pageSize = 10;
                
                // Missing parameters fall back to defaults: no search filter, newest first, and
                // every category.
                string search = ctx.Request.Query.Elements["search"] ?? "";
                string sort = ctx.Request.Query.Elements["sort"] ?? "newest";
                string category = ctx.Request.Query.Elements["category"] ?? "all";

                using (var ctxSilk = new BelleVan.Database.Context.SILKROAD_R_SHARD())
                {
                    // Only offers whose EndDate is later than the server's local clock are listed.
                    var query = ctxSilk.OpenMarkets
                        .Include(x => x.Item)
                        .Where(x => x.EndDate > DateTime.Now);

                    // Sorting
                    if (sort == "price_asc") query = query.OrderBy(x => x.Price);
                    else if (sort == "price_desc") query = query.OrderByDescending(x => x.Price);
                    else if (sort == "oldest") query = query.OrderBy(x => x.RegDate);
                    else query = query.OrderByDescending(x => x.RegDate);

                    // Every live offer is read in the chosen sort order. Category, search and
                    // paging all run in memory on them, so Total counts every match.
                    var marketItems = await query.ToListAsync();
                    
                    // Ids are deduplicated so each reference table is queried once with a Contains
                    // list, which EF Core sends as an IN clause instead of one query per offer.
                    var refIds = marketItems.Select(x => x.RefItemId).Distinct().ToList();
                    var refObjs = await ctxSilk.RefObjCommons.AsNoTracking().Where(x => refIds.Contains(x.Id)).ToListAsync();
                    
                    var linkIds = refObjs.Select(x => x.Link).Distinct().ToList();
                    // An offer's RefItemId matches RefObjCommon.Id, and that row's Link matches
                    // RefObjItem.Id; both lookups are needed before an offer can be shown.
                    var refObjItems = await ctxSilk.RefObjItems.AsNoTracking().Where(x => linkIds.Contains(x.Id)).ToListAsync();
                    
                    using (var ctxAcc = new BelleVan.Database.Context.SILKROAD_R_ACCOUNT())
                    {
                        // Display names live in the account database, keyed by the reference row's
                        // NameStrId128, so a second context is opened here.
                        var nameIds = refObjs.Select(x => x.NameStrId128).Distinct().ToList();
                        var nameDescs = await ctxAcc.RigidItemNameDescs
                            .Where(x => nameIds.Contains(x.StrId))
                            .Select(x => new { x.StrId, x.Eng })
                            .ToListAsync();

                        var results = new System.Collections.Generic.List<ConsignmentItemDto>();
                        foreach (var marketItem in marketItems)
                        {
                            // An offer whose reference row is not found is dropped and does not
                            // count toward Total.
                            var refObj = refObjs.FirstOrDefault(x => x.Id == marketItem.RefItemId);
                            if (refObj == null) continue;

                            // Filter by category
                            if (category != "all")
                            {
                                // The category maps onto TypeId2, and consumable accepts either 4
                                // or 5. An unrecognised category value matches everything, just
                                // like "all".
                                bool matches = category switch {
                                    "weapon" => refObj.TypeId2 == 1,
                                    "equipment" => refObj.TypeId2 == 2,
                                    "accessory" => refObj.TypeId2 == 3,
                                    "consumable" => refObj.TypeId2 == 4 || refObj.TypeId2 == 5,
                                    _ => true
                                };
                                if (!matches) continue;
                            }

                            // Uses the English name when one exists and falls back to CodeName128
                            // otherwise. Search and the response both use this same name.
                            string name = nameDescs.FirstOrDefault(x => x.StrId == refObj.NameStrId128)?.Eng ?? refObj.CodeName128;
                            
                            if (!string.IsNullOrEmpty(search))
                            {
                                // Search is a case-insensitive substring match against either the
                                // item name or the seller's name; one match is enough to keep the
                                // offer.
                                bool nameMatches = name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
                                bool sellerMatches = marketItem.CharName16.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
                                if (!nameMatches && !sellerMatches) continue;
                            }

                            var item = marketItem.Item;
                            var refItem = refObjItems.FirstOrDefault(x => x.Id == refObj.Link);
                            // Offers without an item row or a RefObjItem row are skipped silently
                            // and are also left out of Total.
                            if (item == null || refItem == null) continue;

                            // Example: "icon\etc\x.ddj" becomes "icon/etc/x.png", and its "icon/"
                            // prefix is then stripped to give "/assets/images/sro/sro/etc/x.png".
                            // Paths beginning with "xxx" use the default icon instead.
                            string iconPath = refObj.AssocFileIcon128.Replace("\\", "/").Replace(".ddj", ".png").ToLower();
                            if (iconPath.StartsWith("xxx")) iconPath = "icon_default.png";
                            string fullIconPath = iconPath.StartsWith("icon/") ? $"/assets/images/sro/sro/{iconPath.Substring(5)}" : $"/assets/images/sro/sro/{iconPath}";

                            // The item info supplies the tooltip fields and the required level.
                            // The white stats return as separate strings, and the blue stats
                            // supply only their descriptions.
                            var itemInfo = SroItemStatsService.GetItemInfo(refObj, refItem, item, 0, 0);
                            var whiteStats = SroItemStatsService.GetWhiteStats(refItem, item);
                            var blueStats = SroItemStatsService.GetBlueStats(item);
                            
                            // The tooltip reuses the player-inventory DTO with a fixed slot of 0
                            // and no account binding. WhiteStats starts empty and is filled just
                            // below.
                            var playerItem = new AdminPlayerItemDto
                            {
                                Slot = 0,
                                Name = name,
                                Icon = fullIconPath,
                                Plus = item.OptLevel ?? 0,
                                SoxType = itemInfo.SoxType,
                                Type = itemInfo.ItemType,
                                SortOfItem = itemInfo.ItemType,
                                MountingPart = itemInfo.MountingPart,
                                Degree = itemInfo.Degree,
                                Race = itemInfo.Race,
                                SoxName = itemInfo.SoxName,
                                TimeEnd = itemInfo.TimeEnd,
                                Gender = itemInfo.Gender,
                                ReqLevel = itemInfo.ReqLevel,
                                Advance = itemInfo.Advance,
                                MasteryLevel = itemInfo.MasteryLevel,
                                IsAccountBound = false,
                                WhiteStats = new System.Collections.Generic.List<string>(),
                                BlueStats = blueStats.Select(b => b.Desc).ToList()
                            };

                            // White stats are added in this fixed order, and empty or null entries
                            // are left out, so the list holds only the stats this item actually
                            // has.
                            if (!string.IsNullOrEmpty(whiteStats.PhyAttack)) playerItem.WhiteStats.Add(whiteStats.PhyAttack);
                            if (!string.IsNullOrEmpty(whiteStats.MagAttack)) playerItem.WhiteStats.Add(whiteStats.MagAttack);
                            if (!string.IsNullOrEmpty(whiteStats.PhyDefense)) playerItem.WhiteStats.Add(whiteStats.PhyDefense);
                            if (!string.IsNullOrEmpty(whiteStats.MagDefense)) playerItem.WhiteStats.Add(whiteStats.MagDefense);
                            if (!string.IsNullOrEmpty(whiteStats.Durability)) playerItem.WhiteStats.Add(whiteStats.Durability);
                            if (!string.IsNullOrEmpty(whiteStats.Parry)) playerItem.WhiteStats.Add(whiteStats.Parry);
                            if (!string.IsNullOrEmpty(whiteStats.Hit)) playerItem.WhiteStats.Add(whiteStats.Hit);
                            if (!string.IsNullOrEmpty(whiteStats.Critical)) playerItem.WhiteStats.Add(whiteStats.Critical);
                            if (!string.IsNullOrEmpty(whiteStats.Block)) playerItem.WhiteStats.Add(whiteStats.Block);

                            // The listing is identified by the offer's PersnalId, and the icon
                            // path is shared with the tooltip.
                            results.Add(new ConsignmentItemDto
                            {
                                Id = marketItem.PersnalId,
                                Name = name,
                                CodeName = refObj.CodeName128,
                                Price = marketItem.Price,
                                SellerName = marketItem.CharName16,
                                IconPath = fullIconPath,
                                OptLevel = item.OptLevel ?? 0,
                                RefObjId = marketItem.RefItemId,
                                Level = itemInfo.ReqLevel,
                                EndDate = marketItem.EndDate,
                                ItemDetails = playerItem
                            });
                        }

                        // Total counts every offer that passed filtering, not just the current
                        // page.
                        int totalCount = results.Count;
                        // Example: page 3 skips 20 results and takes the next 10, so it returns
                        // results 21 to 30, or fewer on the last page.
                        var pagedResults = results.Skip((page - 1) * pageSize).Take(pageSize).ToList();

                        // A successful response does not set the HTTP status code explicitly. The
                        // JSON body carries Status 200, the page as Data and the full filtered
                        // count as Total.
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = pagedResults, Total = totalCount }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace, and the client gets a
                // generic "Error" body with status 500.
                Log.Error($"GetConsignmentItems Error: {ex.Message}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Data = "Error" }));
            }
        }
    }
}
