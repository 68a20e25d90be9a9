/*
 * Drives an automated stall character through its session. After a spawn the character may be set
 * to level 10, teleported to a stored position, put into party matching and given a stall name.
 * When the stall opens, configured items are topped up in the inventory and listed one by one, and
 * after a purchase the stock is refilled and the bought entry relisted. Stall settings come from
 * the VanGuard context keyed by the session's "ID", and inventory and item data from the shard
 * context. Each public handler catches its own exceptions and logs them as fatal through
 * WebserverManager.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using SilkroadSecurityAPI;
using Vanguard_GUI.Database.VanGuard;
using BelleVan.Webserver;
using BelleVan.Database.Context;

namespace BelleVan.Stall
{
    /// <summary>
    /// Keeps no state between calls; every method opens its own database contexts and disposes them
    /// before returning.
    /// </summary>
    public class PlayerUtils
    {
        /// <summary>
        /// Waits two seconds, then loads the stall account for the session; without an account
        /// nothing else happens. Otherwise it sets the level only when party matching is allowed,
        /// and teleports the character to the account's stored region and coordinates.
        /// </summary>
        public async Task HandlePostSpawnAsync(global::Stall.Extra.ISession session)
        {
            try
            {
                await Task.Delay(2000);
                using (VanGuard context = new VanGuard())
                {
                    // The unboxing cast throws if the "ID" value is not a boxed int, and the catch
                    // below logs it.
                    var entry = await context.PanelStallAccounts.FirstOrDefaultAsync(x => x.ID == (int)session.SessionData["ID"]);
                    if (entry != null)
                    {
                        if (entry.AllowPartyMatching)
                        {
                            using (var shardContext = new SILKROAD_R_SHARD())
                            {
                                // An unknown character name leaves the level unchanged, but the
                                // teleport below still runs.
                                var character = await shardContext.Chars.FirstOrDefaultAsync(x => x.CharName16 == (string)session.SessionData["charname"]);
                                if (character != null)
                                {
                                    character.CurLevel = 10;
                                    await shardContext.SaveChangesAsync();
                                }
                            }
                        }

                        // The character ID is resolved again through Utility by name rather than
                        // taken from the shard row above, so the teleport also works when the
                        // party-matching branch is skipped.
                        int charId = await Utility.GetUserCharIDByName((string)session.SessionData["charname"]);
                        await Utility.TeleportPlayer(charId, entry.Region, entry.PosX, entry.PosY, entry.PosZ, 1, 1);
                    }


                }
            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{session.SessionData["charname"]}]'s stall Error in post-spawn: {ex}");
            }
        }
        /// <summary>
        /// Does nothing when no stall account matches the session ID. Otherwise it opens party
        /// matching if allowed, tops up the stock, waits two seconds, and then sends the stall-name
        /// packet.
        /// </summary>
        public async Task HandleEverySpawnAsync(global::Stall.Extra.ISession session)
        {

            try
            {
                await Task.Delay(2000);
                using (VanGuard context = new VanGuard())
                {
                    var entry = await context.PanelStallAccounts.FirstOrDefaultAsync(x => x.ID == (int)session.SessionData["ID"]);
                    if (entry != null)
                    {
                        if (entry.AllowPartyMatching)
                        {
                            await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"[{session.SessionData["charname"]}]'s stall Opened party matching [{entry.PartyMatchingName}]");
                            await StallManager.OpenPartyMatching(entry.PartyMatchingName, session);
                        }
                        // The refill finishes before the stall-name packet is sent, because this
                        // call is awaited.
                        await AutoRefill(session);

                        await Task.Delay(2000);

                        var pckStall = new Packet(0x70B1);
                        pckStall.WriteUnicode(entry.StallName);
                        pckStall.WriteUInt8(0);
                        await session.SendToServer(pckStall);
                    }


                }
            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{session.SessionData["charname"]}]'s stall Error in every-spawn: {ex}");
            }
        }
        /// <summary>
        /// Loads every item entry of the account, with no ten-entry cap, and calls AddItem with the
        /// full Quantity whenever the largest stack is missing or smaller. The amount added is not
        /// the shortfall: with Quantity 50 and a best stack of 30, AddItem receives 50. It has no
        /// catch of its own, so its exceptions reach the calling handler.
        /// </summary>
        public async Task AutoRefill(global::Stall.Extra.ISession session)
        {
           using VanGuard context = new VanGuard();
            {

                var entries = await context.PanelStallAccountsItems.Where(x => x.StallAccountRefID == (int)session.SessionData["ID"]).ToListAsync();

                int charId = await Utility.GetUserCharIDByName((string)session.SessionData["charname"]);
                foreach (var entry in entries)
                {
                    // Compares against the single largest stack only, so several small stacks that
                    // add up to Quantity still trigger a refill.
                    var itemInfo = await GetItemSlotAndDataByRefItemID(charId, entry.RefObjID);
                    // If the item does not exist or the quantity is less than what's needed
                    if (itemInfo == null ||
                        !itemInfo.Value.Slot.HasValue ||
                        itemInfo.Value.Data < entry.Quantity)
                    {
                        await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"[{session.SessionData["charname"]}]'s stall Refilling [{await Utility.GetItemCodeName(entry.RefObjID)}]");
                        await Utility.AddItem(charId, entry.RefObjID, entry.Quantity);
                    }

                }
            }
        }
        /// <summary>
        /// Joins the character's inventory rows to item rows, keeps those of the given reference
        /// item, and returns the stack with the highest Data. For stacks of 20 in slot 14 and 45 in
        /// slot 15 it returns (15, 45); it returns null when no stack exists.
        /// </summary>
        public async Task<(int? Slot, int? Data)?> GetItemSlotAndDataByRefItemID(int charID, int refItemID)
        {
            using var shardContext = new SILKROAD_R_SHARD();


            var entry = await (from inv in shardContext.Inventories
                               join item in shardContext.Items on inv.ItemId equals item.Id64
                               where item.RefItemId == refItemID
                                  && inv.CharId == charID
                               orderby item.Data descending
                               select new { inv.Slot, item.Data })
                               .FirstOrDefaultAsync();

            // The outer null means no row, while a row can still carry a null Slot, so callers
            // check both.
            return entry == null ? null : (entry.Slot, entry.Data);
        }

        /// <summary>
        /// Waits 500 ms and refills first, so the listing reads the topped-up stacks. It then lists
        /// up to the first ten entries, 500 ms apart, and ends with the same closing packet that
        /// OnPurchase sends.
        /// </summary>
        public async Task OnStallOpened(global::Stall.Extra.ISession session)
        {
            try
            {

                await Task.Delay(500);
                await AutoRefill(session);

                using (VanGuard context = new VanGuard())
                {
                    // The query matches the one in OnPurchase, filter and Take(10) alike, with no
                    // ordering. A purchased slot maps back to the same entry only while the
                    // database returns these rows in the same order.
                    var entries = await context.PanelStallAccountsItems.Where(x => x.StallAccountRefID == (int)session.SessionData["ID"]).Take(10).ToListAsync();
                    int charId = await Utility.GetUserCharIDByName((string)session.SessionData["charname"]);
                    int index = 0;

                    foreach (var entry in entries)
                    {
                        var itemInfo = await GetItemSlotAndDataByRefItemID(charId, entry.RefObjID);
                        // Items with no inventory stack are skipped but still use up their index,
                        // so each listed item's stall index is its position in entries.
                        if (itemInfo == null || !itemInfo.Value.Slot.HasValue)
                        {
                            index++;
                            continue;
                        }

                        // Gives 0 when the item has no type-group mapping, and the item is still
                        // listed.
                        int networkTypeId = await GetNetworkTypeId(entry.RefObjID);

                        var pck2 = new Packet(0x70B2);
                        pck2.WriteUInt8(2);
                        // The index is the item's position among the configured entries, the
                        // same position OnPurchase reads back from the stall slot.
                        pck2.WriteUInt8(index);
                        // Writes the inventory slot and stack size of the largest stack found,
                        // then the configured price and the type-group ID.
                        pck2.WriteUInt8(itemInfo.Value.Slot);
                        pck2.WriteUInt16(itemInfo.Value.Data);
                        pck2.WriteUInt64(entry.Price);
                        pck2.WriteUInt32(networkTypeId);
                        pck2.WriteUInt16(0);
                        await session.SendToServer(pck2);
                        await Task.Delay(500);
                        index++;

                    }

                    // Sent once after the loop, also when no entry could be listed.
                    var pck = new Packet(0x70B2);
                    pck.WriteUInt8(5);
                    pck.WriteUInt8(1);
                    pck.WriteUInt8(0);
                    pck.WriteUInt8(0);
                    await session.SendToServer(pck);
                }
            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{session.SessionData["charname"]}]'s stall Error in every-spawn: {ex}");
            }

        }
        /// <summary>
        /// slot is the stall index written by OnStallOpened. A slot not below the number of entries
        /// loaded does nothing. The purchase is always logged, but relisting happens only when the
        /// account has AutoRefillItems set.
        /// </summary>
        public async Task OnPurchase(global::Stall.Extra.ISession session, int slot, string charName)
        {
            try
            {

                using VanGuard context = new VanGuard();

                var entry = await context.PanelStallAccounts.FirstOrDefaultAsync(x => x.ID == (int)session.SessionData["ID"]);
                if (entry != null)
                {
                    var entries = await context.PanelStallAccountsItems.Where(x => x.StallAccountRefID == (int)session.SessionData["ID"]).Take(10).ToListAsync();
                    if (entries.Count > slot)
                    {
                        var item = entries.ElementAt(slot);
                        if (item != null)
                        { await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{session.SessionData["charname"]}]'s stall [{charName}] purchased [{await Utility.GetItemCodeName(item.RefObjID)}]'{item.Quantity}"); }

                        if (entry.AutoRefillItems)
                        {
                            // Sent with 0 before the refill and the relisting, and sent again with
                            // 1 at the end, also when the item has no stack to relist.
                            var pck = new Packet(0x70B2);
                            pck.WriteUInt8(5);
                            pck.WriteUInt8(0);
                            pck.WriteUInt8(0);
                            pck.WriteUInt8(0);
                            await session.SendToServer(pck);


                            // Refills every configured entry, not only the one just bought.
                            await AutoRefill(session);
                            await Task.Delay(2000);


                            int charId = await Utility.GetUserCharIDByName((string)session.SessionData["charname"]);
                            // When no stack remains after the refill, nothing is relisted, but the
                            // closing packet below is still sent.
                            var itemInfo = await GetItemSlotAndDataByRefItemID(charId, item.RefObjID);
                            if (itemInfo != null &&
                                itemInfo.Value.Slot.HasValue)
                            {
                                int networkTypeId = await GetNetworkTypeId(item.RefObjID);

                                var pck2 = new Packet(0x70B2);
                                pck2.WriteUInt8(2);
                                // Reuses the purchased slot, so the stall index stays equal to the
                                // entry's position in the list.
                                pck2.WriteUInt8(slot);
                                pck2.WriteUInt8(itemInfo.Value.Slot);
                                pck2.WriteUInt16(itemInfo.Value.Data);
                                
                                pck2.WriteUInt64(item.Price);
                                pck2.WriteUInt32(networkTypeId);
                                pck2.WriteUInt16(0);
                                await session.SendToServer(pck2);

                                await Task.Delay(1000); 
                            }
                            var pckStall = new Packet(0x70B2);
                            pckStall.WriteUInt8(5);
                            pckStall.WriteUInt8(1);
                            pckStall.WriteUInt8(0);
                            pckStall.WriteUInt8(0);
                            await session.SendToServer(pckStall);
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{session.SessionData["charname"]}]'s stall Error in OnPurchase: {ex}");
            }
        }
        /// <summary>
        /// Finds the reference object, then the first type-group map row whose four TypeId values
        /// all equal the object's. It returns that row's TidGroupId, or 0 when either lookup finds
        /// nothing.
        /// </summary>
        public async Task<int> GetNetworkTypeId(int RefObjId)
        {

            using var context = new SILKROAD_R_SHARD();
            var item = await context.RefObjCommons.FirstOrDefaultAsync(x => x.Id == RefObjId);

            if (item != null)
            {
                var tidGroupMap = await context.RefFmnTidGroupMaps.FirstOrDefaultAsync(x =>
                         x.TypeId1 == item.TypeId1 &&
                         x.TypeId2 == item.TypeId2 &&
                         x.TypeId3 == item.TypeId3 &&
                         x.TypeId4 == item.TypeId4);
                if (tidGroupMap != null)
                {
                    return tidGroupMap.TidGroupId;
                }
            }

            return 0;

        }
        /// <summary>
        /// Starts the post-spawn handler on the thread pool and returns at once. The task is
        /// discarded, so failures show up only through the handler's own fatal log.
        /// </summary>
        public void HandlePostSpawnFireAndForget(global::Stall.Extra.ISession session)
        {
             Task.Run(() => HandlePostSpawnAsync(session));
        }
        /// <summary>
        /// Like HandlePostSpawnFireAndForget, it starts the every-spawn handler without waiting and
        /// discards the task.
        /// </summary>
        public void HandleEverySpawn(global::Stall.Extra.ISession session)
        {
            Task.Run(() => HandleEverySpawnAsync(session));
        }
    }
}
