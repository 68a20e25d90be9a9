/*
 * Serves JSON endpoints for web content: admin-only create, list, update and delete of pages, plus
 * public reads of news lists, news categories, single news items and download links. Each handler
 * opens its own VanGuard context, answers with a JSON envelope whose status field matches the HTTP
 * status code, and turns any exception into a logged 500 reply. The page handlers check IsAdmin
 * before reading the body or touching the database. The news list and download reads go through
 * WebCache under keys built from their inputs, and they insert sample rows when their table is
 * empty. Page writes never touch that cache.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;


namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Returns every stored page, active or not, ordered newest first by CreatedAt, so pages
        /// added by AddPage appear at the top.
        /// </summary>
        private static async Task GetAdminPages(HttpContextBase ctx)
        {
            try
            {
                // The admin check runs before anything else, so a forbidden caller never reaches
                // the database.
                if (!IsAdmin(ctx))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, data = "Forbidden" }));
                    return;
                }

                using var vanContext = new VanGuard();
                var pages = await vanContext.WebPages.OrderByDescending(p => p.CreatedAt).ToListAsync();

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = pages }));
            }
            catch (Exception ex)
            {
                Log.Error("GetAdminPages Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Error" }));
            }
        }

        private static async Task AddPage(HttpContextBase ctx)
        {
            try
            {
                if (!IsAdmin(ctx))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, data = "Forbidden" }));
                    return;
                }

                // The whole body is read synchronously. An empty body deserializes to null, and
                // the Slug access below then throws and ends in the 500 branch.
                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                var req = JsonConvert.DeserializeObject<PageRequest>(body);

                using var vanContext = new VanGuard();
                // Slugs are stored lowercased and trimmed, so the uniqueness test compares the
                // normalized form. " About " and "about" therefore collide.
                if (await vanContext.WebPages.AnyAsync(p => p.Slug == req.Slug.ToLower().Trim()))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, data = "Slug already exists" }));
                    return;
                }

                // CreatedAt is the server's local time. GetAdminPages sorts on it, and UpdatePage
                // never changes it.
                var page = new _WebPages
                {
                    Slug = req.Slug.ToLower().Trim(),
                    Title = req.Title,
                    Content = req.Content,
                    IsActive = req.IsActive,
                    CreatedAt = DateTime.Now
                };

                vanContext.WebPages.Add(page);
                await vanContext.SaveChangesAsync();

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Page added successfully" }));
            }
            catch (Exception ex)
            {
                Log.Error("AddPage Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Error" }));
            }
        }

        private static async Task UpdatePage(HttpContextBase ctx)
        {
            try
            {
                if (!IsAdmin(ctx))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, data = "Forbidden" }));
                    return;
                }

                string body = new StreamReader(ctx.Request.Data).ReadToEnd();
                var req = JsonConvert.DeserializeObject<PageRequest>(body);

                using var vanContext = new VanGuard();
                // FindAsync looks the row up by primary key and tracks it, so the property changes
                // below are saved without an explicit Update call.
                var page = await vanContext.WebPages.FindAsync(req.ID);
                if (page == null)
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, data = "Page not found" }));
                    return;
                }

                // The duplicate test runs only when the normalized slug actually changes, so
                // resaving a page with its own slug does not collide with itself.
                if (page.Slug != req.Slug.ToLower().Trim() && await vanContext.WebPages.AnyAsync(p => p.Slug == req.Slug.ToLower().Trim()))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, data = "Slug already exists" }));
                    return;
                }

                page.Slug = req.Slug.ToLower().Trim();
                page.Title = req.Title;
                page.Content = req.Content;
                page.IsActive = req.IsActive;

                // Only Slug, Title, Content and IsActive are overwritten. Every other column of
                // the tracked row keeps its stored value.
                await vanContext.SaveChangesAsync();

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Page updated successfully" }));
            }
            catch (Exception ex)
            {
                Log.Error("UpdatePage Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Error" }));
            }
        }

        private static async Task DeletePage(HttpContextBase ctx)
        {
            try
            {
                if (!IsAdmin(ctx))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, data = "Forbidden" }));
                    return;
                }

                int id = 0;
                // The id comes from the query string rather than the body. A non-numeric value
                // gets a 400 before any database work.
                if (!int.TryParse(ctx.Request.Query.Elements["id"], out id))
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, data = "Invalid ID" }));
                    return;
                }

                using var vanContext = new VanGuard();
                var page = await vanContext.WebPages.FindAsync(id);
                // An id with no matching row still falls through to the 200 reply, so repeating a
                // delete gives the same answer.
                if (page != null)
                {
                    vanContext.WebPages.Remove(page);
                    await vanContext.SaveChangesAsync();
                }

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Page deleted" }));
            }
            catch (Exception ex)
            {
                Log.Error("DeletePage Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Error" }));
            }
        }
        
        private static async Task GetNews(HttpContextBase ctx)
        {
            try
            {
                // Convert.ToInt32 turns a null value into 0, which the clamps below raise to 1. A
                // non-numeric value throws and lands in the 500 branch.
                int page = Convert.ToInt32(ctx.Request.Query.Elements["page"]);
                int limit = Convert.ToInt32(ctx.Request.Query.Elements["limit"]);
                string category = ctx.Request.Query.Elements["category"] ?? "All";

                // Example: page=0 and limit=80 become page 1 and limit 50, so at most 50 items are
                // read per request.
                if (page < 1) page = 1;
                if (limit < 1) limit = 1;
                if (limit > 50) limit = 50;

                // Every page, limit and category combination gets its own five-minute cache entry.
                // Because the key keeps the category's original casing, "news" and "NEWS" are
                // cached separately even though they filter the same rows.
                var result = await WebCache.GetOrSetAsync($"News_V2_P{page}_L{limit}_C{category}", TimeSpan.FromMinutes(5), async () =>
                {
                    using var vanContext = new VanGuard();

                    // The query is only built here, not run, so the count and page fetch below
                    // also see any rows the seeding step inserts.
                    var query = vanContext.WebNews.AsQueryable();

                    // An empty category or any casing of "All" skips the filter. Otherwise the
                    // match ignores case because both sides are lowercased.
                    if (!string.IsNullOrEmpty(category) && !category.Equals("All", StringComparison.OrdinalIgnoreCase))
                        query = query.Where(x => x.Category.ToLower() == category.ToLower());

                    // The emptiness test looks at the whole table, not the filtered query, so
                    // seeding happens only when no news exists at all.
                    if (!await vanContext.WebNews.AnyAsync())
                    {
                        vanContext.WebNews.AddRange(new[]
                        {
                            new _WebNews { Title = "Legend VI: Forgotten World Expansion Launch", Descr = "New expansion Legends VI brings dangerous new realms and monsters.", Content = "The Silkroad Online expansion \"Legend VI: Forgotten World\" introduces three new subspace realms — Elue, Celue, and Julue — each with unique environments and enemies. This update broadens the adventure and challenges for all players.", Category = "NEWS", ImageURL = "https://i.ytimg.com/vi/GaMgsZnhJ1E/maxresdefault.jpg", Date = new DateTime(2025, 12, 29) },
                            new _WebNews { Title = "Silkroad Online Remastered Art Released", Descr = "New fantasy wallpapers and art from official Silkroad World.", Content = "A set of official themed wallpapers and artwork from Silkroad Online has been published, giving players fresh visuals to use as backgrounds or inspiration.", Category = "MEDIA", ImageURL = "https://mmos.com/wp-content/gallery/silkroad-online-r/Silkroad-Online-R-Skill-Spear.jpg", Date = new DateTime(2025, 12, 28) },
                            new _WebNews { Title = "In-Game Screenshot Showcase", Descr = "Screenshot highlights from classic Silkroad battles and landscapes.", Content = "Today we highlight a set of classic Silkroad Online screenshots showing scenic locations, intense PvP, and character action. These are perfect to stir nostalgia or use for site galleries.", Category = "SCREENSHOT", ImageURL = "https://i.ytimg.com/vi/uFXlvCXby2c/maxresdefault.jpg", Date = new DateTime(2025, 12, 27) },
                            new _WebNews { Title = "New Private Server Announced", Descr = "A new private Silkroad server launches with custom features.", Content = "A new private server has just launched that offers adjusted EXP rates, unique quests, and expanded inventory capacity. Players are buzzing about the new mechanics.", Category = "NEWS", ImageURL = "https://i.ytimg.com/vi/QRfv-bUHzuo/maxresdefault.jpg", Date = new DateTime(2025, 12, 26) },
                            new _WebNews { Title = "Event Week in Silkroad Origin Mobile", Descr = "Mobile version hosting weekly PvP and boss events.", Content = "Silkroad Origin Mobile is running special Guild Boss fights and PvP tournaments as part of the Winter Event. Expect rare loot drops and leaderboard rewards.", Category = "EVENT", ImageURL = "https://media.moddb.com/images/games/1/52/51750/silkroad-online-6.jpg", Date = new DateTime(2025, 12, 25) }
                        });
                        await vanContext.SaveChangesAsync();
                    }

                    // The total is the count of the filtered rows before paging, which lets the
                    // client size its pager.
                    int totalCount = await query.CountAsync();
                    // The newest IDs come first. Example: page 3 with limit 10 skips 20 rows and
                    // takes the next 10.
                    var news = await query
                        .OrderByDescending(x => x.ID)
                        .Skip((page - 1) * limit)
                        .Take(limit)
                        .ToListAsync();

                    return new NewsResponse { total = totalCount, data = news };
                });

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                // Here data holds only the text "Success". The cached total and item list travel
                // in the separate news field.
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Success", news = result }));
            }
            catch (Exception ex)
            {
                Log.Error("GetNews Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Internal Server Error" }));
            }
        }

        private static async Task GetNewsCategories(HttpContextBase ctx)
        {
            try
            {
                // Categories are cached for thirty minutes, so a newly used category appears in
                // this list only after the entry expires.
                var categories = await WebCache.GetOrSetAsync("News_Categories_V2", TimeSpan.FromMinutes(30), async () =>
                {
                    using var vanContext = new VanGuard();
                    var cats = await vanContext.WebNews.Select(x => x.Category).Distinct().ToListAsync();
                    // "All" is put first as the catch-all option that GetNews treats as no filter.
                    // The Contains test is case-sensitive, so a stored "all" would not prevent the
                    // insert.
                    if (!cats.Contains("All")) cats.Insert(0, "All");
                    return cats;
                });

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Success", categories = categories }));
            }
            catch (Exception ex)
            {
                Log.Error("GetNewsCategories Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Internal Server Error" }));
            }
        }

        private static async Task GetNewsDetail(HttpContextBase ctx)
        {
            try
            {
                // The parameter name is the uppercase "ID". A missing value becomes 0, and a
                // non-numeric one throws into the 500 branch.
                int id = Convert.ToInt32(ctx.Request.Query.Elements["ID"]);

                var news = await WebCache.GetOrSetAsync($"News_Detail_V2_{id}", TimeSpan.FromMinutes(30), async () =>
                {
                    using var vanContext = new VanGuard();
                    // FirstOrDefaultAsync gives null when no item has this ID, which the check
                    // below turns into a 404.
                    return await vanContext.WebNews.FirstOrDefaultAsync(x => x.ID == id);
                });

                if (news == null)
                {
                    ctx.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, data = "News not found" }));
                    return;
                }

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Success", news = news }));
            }
            catch (Exception ex)
            {
                Log.Error("GetNewsDetail Error: " + ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Internal Server Error" }));
            }
        }

        private static async Task GetDownload(HttpContextBase ctx)
        {
            try
            {
                // Download links are cached for thirty days, so database edits to these rows stay
                // invisible here until that entry expires.
                var downloads = await WebCache.GetOrSetAsync("Web_Downloads", TimeSpan.FromDays(30), async () =>
                {
                    using var vanContext = new VanGuard();
                    // When the table is empty, three placeholder mirror rows are inserted and
                    // saved before the read below, so the first call already returns them.
                    if (!await vanContext.WebDownloadLinks.AnyAsync())
                    {
                        vanContext.WebDownloadLinks.AddRange(new[]
                        {
                            new _WebDownloadLinks { Title = "Google Drive", Descr = "Fast and reliable download from Google servers.", ImageURL = "", Size = 2048, Tags = "OFFICIAL", Url = "https://drive.google.com" },
                            new _WebDownloadLinks { Title = "MediaFire", Descr = "Alternative mirror for high compatibility.", ImageURL = "", Size = 2048, Tags = "MIRROR", Url = "https://mediafire.com" },
                            new _WebDownloadLinks { Title = "Mega", Descr = "Secure cloud storage download.", ImageURL = "", Size = 2048, Tags = "MIRROR", Url = "https://mega.nz" }
                        });
                        await vanContext.SaveChangesAsync();
                    }

                    return await vanContext.WebDownloadLinks.ToListAsync();
                });

                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = "Loaded downloads successfully", downloads = downloads }));
            }
            catch (Exception ex)
            {
                // This handler logs the full exception text, including the stack trace, while the
                // other handlers in this file log only the message.
                Log.Error("GetDownload Error: " + ex.ToString());
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, data = "Internal Server Error" }));
            }
        }
    }
}
