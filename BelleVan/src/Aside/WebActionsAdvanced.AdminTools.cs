/*
 * Admin-only HTTP handlers for inspecting and editing a player's account: a fixed 45-slot
 * inventory view, a character list, a GSP and trial reset, and a secondary password change. Each
 * one first requires a session with IsAdmin and answers 401 otherwise, then reads its inputs from
 * the query string. On any exception it returns 500 with the exception message as plain text.
 */
using Database;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using SHDownloader;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using BelleVan.Database.Context;
using WatsonWebserver.Core;
using static GenOps;

namespace BelleVan.Webserver
{
    public static partial class WebActionsAdvanced
    {
        public static async Task GetPlayerInventory(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            int charId = 0;
            // An absent or non-numeric charId stays 0.
            if (int.TryParse(context.Request.Query.Elements["charId"], out int c)) charId = c;

            try
            {
                var items = new List<object>();
                using (var db = new SILKROAD_R_SHARD())
                {
                    // Slot positions come from the order of these rows: the i-th row returned
                    // fills slot i + 1, since no slot column is read.
                    var invs = await db.Inventories.Where(i => i.CharId == charId).ToListAsync();

                    // BATCH QUERIES TO AVOID MANY DB ROUND TRIPS
                    var itemIds = invs.Where(i => i.ItemId > 0).Select(i => i.ItemId).ToList();
                    // Two batched lookups, item data by id and then ref data by the distinct ref
                    // ids, take the place of a query per slot. Rows with ItemId 0 are left out.
                    var itemMap = await db.ItemDatas.Where(i => itemIds.Contains(i.Id)).ToDictionaryAsync(i => i.Id);

                    var refIds = itemMap.Values.Select(i => i.RefItemID).Distinct().ToList();
                    var refMap = await db.RefItems.Where(r => refIds.Contains(r.Id)).ToDictionaryAsync(r => r.Id);

                    // Exactly 45 entries are always produced. Indexes 0-12 are EQUIPMENT, 13-28
                    // INVENTORY, 29-36 AVATAR, 37-40 COSTUME and 41-44 OTHER, so index 30 shows as
                    // AVATAR slot 31.
                    for (int i = 0; i < 45; i++)
                    {
                        string slotName = (i < 13) ? "EQUIPMENT" : (i < 29) ? "INVENTORY" : (i < 37) ? "AVATAR" : (i < 41) ? "COSTUME" : "OTHER";

                        // A slot is filled only when a row exists at that index with an ItemId
                        // found in itemMap. Fewer rows, an ItemId of 0 or an unknown item all give
                        // an EMPTY entry.
                        if (i < invs.Count && invs[i].ItemId > 0 && itemMap.TryGetValue(invs[i].ItemId, out var inv))
                        {
                            string name = "Item", type = "OTHER", codeName = "", grade = "Normal";
                            // Without ref data the item keeps the defaults: Item, OTHER, an empty
                            // code name and Normal grade.
                            if (refMap.TryGetValue(inv.RefItemID, out var r))
                            {
                                name = r.NameStrID128 ?? r.CodeName128;
                                codeName = r.CodeName128;
                                grade = GetItemGrade(r.CodeName128);

                                // The checks run in order and the first match wins, so an ItemType
                                // 2 item never reaches the TypeID tests. Within that case, code
                                // names containing the listed shield, arrow, bolt or quiver
                                // fragments become OFF-HAND.
                                if (r.ItemType == 2)
                                {
                                    type = "EQUIPMENT";
                                    if (r.CodeName128.Contains("CH_M_SHIELD") || r.CodeName128.Contains("CH_W_SHIELD") ||
                                        r.CodeName128.Contains("EU_M_SHIELD") || r.CodeName128.Contains("EU_W_SHIELD") ||
                                        r.CodeName128.Contains("CH_ARROW") || r.CodeName128.Contains("CH_QUIVER") ||
                                        r.CodeName128.Contains("EU_BOLT") || r.CodeName128.Contains("EU_QUIVER"))
                                    { type = "OFF-HAND"; }
                                }
                                else if (r.ItemType == 5) type = "COSTUME";
                                else if (r.ItemType == 3) type = "AVATAR";
                                else if (r.TypeID1 == 3 && r.TypeID2 == 11 && (r.TypeID3 == 1 || r.TypeID3 == 2 || r.TypeID3 == 3)) type = "PET";
                                else if (r.TypeID1 == 3 && r.TypeID2 == 11 && r.TypeID3 >= 4 && r.TypeID3 <= 8) type = "MOUNT";
                                else if (r.TypeID2 == 1 || r.TypeID2 == 2 || r.TypeID2 == 3) type = "EQUIPMENT";
                                else if (r.TypeID2 >= 9 && r.TypeID2 <= 16 && (r.CodeName128.Contains("_M_") || r.CodeName128.Contains("_W_")) && r.TypeID3 != 14)
                                {
                                    // Within this branch, TypeID3 values 1 to 3 and any unlisted
                                    // value give EQUIPMENT, and 7 or 8 give AVATAR; 14 is already
                                    // excluded by the branch condition.
                                    if (r.TypeID3 >= 1 && r.TypeID3 <= 3) type = "EQUIPMENT";
                                    else if (r.TypeID3 == 7 || r.TypeID3 == 8 || r.TypeID3 == 14) type = "AVATAR";
                                    else type = "EQUIPMENT";
                                }
                                else if (r.TypeID1 == 3 && r.TypeID2 == 1 && (r.CodeName128.Contains("_M_") || r.CodeName128.Contains("_W_")) && r.TypeID3 != 14)
                                {
                                    // This is the same split as above, for TypeID1 3 with TypeID2
                                    // 1.
                                    if (r.TypeID3 >= 1 && r.TypeID3 <= 3) type = "EQUIPMENT";
                                    else if (r.TypeID3 == 7 || r.TypeID3 == 8 || r.TypeID3 == 14) type = "AVATAR";
                                    else type = "EQUIPMENT";
                                }
                            }

                            // Count is OptLevel, or 1 when OptLevel is 0, and IsEquipped is true
                            // only for the first 13 slots.
                            items.Add(new
                            {
                                Slot = i + 1,
                                SlotName = slotName,
                                RefName = name,
                                RefId = $"0x{inv.RefItemID}",
                                Count = inv.OptLevel == 0 ? 1 : inv.OptLevel,
                                Type = type,
                                IsEquipped = (i >= 0 && i <= 12),
                                Plus = inv.OptLevel,
                                Magic = "",
                                Grade = grade,
                                Image = $"image.php?file={codeName}",
                                CodeName = codeName
                            });
                        }
                        else
                        {
                            items.Add(new
                            {
                                Slot = i + 1,
                                SlotName = slotName,
                                RefName = "",
                                RefId = "",
                                Count = 0,
                                Type = "EMPTY",
                                IsEquipped = false,
                                Plus = 0,
                                Magic = "",
                                Grade = "Normal",
                                Image = "",
                                CodeName = ""
                            });
                        }
                    }
                }
                // No status code is set here, so the response keeps whatever status it already
                // had.
                await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Items = items }));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }

        public static async Task ResetPlayerDays(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            // userId stays 0 when it is missing or unparsable, and GetUserJid then turns it into
            // the account's JID.
            int userId = 0; int.TryParse(context.Request.Query.Elements["userId"], out userId);
            try
            {
                int jid = await GetUserJid(userId);
                using (var db = new SILKROAD_R_ACCOUNT())
                {
                    var trials = await db.TbUserTrialPeriods.Where(t => t.Jid == jid).ToListAsync();
                    // Trial period rows are deleted only when some exist. The interpolated UPDATE
                    // sends jid as a parameter, not as text in the SQL.
                    if (trials.Any()) { db.TbUserTrialPeriods.RemoveRange(trials); await db.SaveChangesAsync(); }
                    // gsp set to 0
                    await (db.Database.ExecuteSqlInterpolatedAsync($"UPDATE TB_USER SET Silk_Gift = 0 WHERE JID = {jid}"));
                }
                // The user cache is cleared only after both writes succeed; an exception skips it.
                WebHelpers.InvalidateUserCache(jid);
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "GSP Reset Success")));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }

        public static async Task GetPlayerCharacters(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            int userId = 0; int.TryParse(context.Request.Query.Elements["userId"], out userId);

            try
            {
                int jid = await GetUserJid(userId);
                using (var db = new SILKROAD_R_SHARD())
                {
                    // Deleted characters and CharId 0 are skipped, and the join through Users
                    // keeps only characters linked to the resolved JID.
                    var chars = await db.Chars.Where(c => c.Deleted == 0 && c.CharId > 0)
                                .Join(db.Users, c => c.CharId, u => u.CharId, (c, u) => new { c, u })
                                .Where(x => x.u.Jid == jid)
                                .Select(x => new { x.c.CharId, x.c.CharName16, x.c.CurLevel })
                                .ToListAsync();
                    await context.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Data = chars }));
                }
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }

        public static async Task UpdateSecondaryPassword(HttpContextBase context)
        {
            var session = WebActions.GetSession(context);
            if (session == null || !session.IsAdmin) { context.Response.StatusCode = 401; await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(401, "Unauthorized"))); return; }

            try
            {
                string b64 = context.Request.Query.Elements["data"];
                // data is Base64-encoded JSON with password and userId. A missing or malformed
                // value throws in FromBase64String or in the JSON parse and ends in the 500
                // response.
                string json = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b64));
                var data = JsonConvert.DeserializeObject<dynamic>(json);

                string pass = data.password;
                int userId = data.userId;

                // The password passes through WebHelpers.Sha256, and only that result is written.
                string hash = WebHelpers.Sha256(pass);
                using (var db = new SILKROAD_R_ACCOUNT())
                {
                    // This update keys on the UserID taken straight from the request, unlike
                    // ResetPlayerDays, which keys on the resolved JID. The values go in as
                    // parameters.
                    await (db.Database.ExecuteSqlInterpolatedAsync($"UPDATE TB_USER SET A_PASS = {hash} WHERE UserID = {userId}"));
                }
                await context.Response.Send(JsonConvert.SerializeObject(new WebMessage<int, string>(200, "Success")));
            }
            catch (Exception ex) { context.Response.StatusCode = 500; await context.Response.Send(ex.Message); }
        }
    }
}
