using System.Collections.Concurrent;
using Database.VanGuard;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using Database.SILKROAD_R_SHARD;
namespace BelleVan
{
    public static class Utility
    {
        // In-Memory Caching
        private static readonly ConcurrentDictionary<string, object> _cache = new();

        #region Database functions
        /// <summary>
        /// Returns the setting from the cache or the DB; throws if the key does not exist.
        /// </summary>
        public static async Task<T> GetSetting<T>(string key, bool forceRefresh = false)
        {
            // If not in Cache, Load from Database
            if (!forceRefresh && _cache.TryGetValue(key, out var cachedValue))
            {
                return (T)cachedValue;
            } 

            // A context is created per call and disposed on return, so no connection outlives the
            // lookup.
            using var context = new BelleVan.Database.Context.VanGuard();
            var entry = await context.SharedContentConfigs.FirstOrDefaultAsync(x => x.Name == key);

            if (entry == null)
                throw new Exception($"Key {key} not found in the database.");

            var value = entry.Value;

            // Only InvalidCastException is wrapped here. Format or overflow failures from
            // Convert.ChangeType, such as "abc" read as int or "300" read as byte, propagate
            // unchanged.
            try
            {
                var converted = (T)Convert.ChangeType(value, typeof(T));
                // With forceRefresh, the fresh value overwrites the cached one, so later
                // non-forced calls see it. A failed conversion leaves any earlier cached value in
                // place.
                _cache[key] = converted!;
                return converted;
            }
            catch (InvalidCastException ex)
            {
                throw new Exception($"Error converting {key}'s value to type {typeof(T).Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// This is the blocking twin of GetSetting and shares the same cache and rules, so a value
        /// loaded by either one serves both.
        /// </summary>
        public static T GetSettingSync<T>(string key, bool forceRefresh = false)
        {
            if (!forceRefresh && _cache.TryGetValue(key, out var cachedValue))
            {
                return (T)cachedValue;
            }

            using var context = new BelleVan.Database.Context.VanGuard();
            var entry = context.SharedContentConfigs.FirstOrDefault(x => x.Name == key);

            if (entry == null)
                throw new Exception($"Key {key} not found in the database.");

            var value = entry.Value;

            try
            {
                var converted = (T)Convert.ChangeType(value, typeof(T));
                _cache[key] = converted!;
                return converted;
            }
            catch (InvalidCastException ex)
            {
                throw new Exception($"Error converting {key}'s value to type {typeof(T).Name}: {ex.Message}");
            }
        }

        #endregion

        #region ShardManagerCommands

        /// <summary>
        /// Sends server event notice.
        /// </summary>
        /// <param name="notice"></param>
        /// <returns></returns>
        public static async Task SendEventNotice(string notice)
        {
            // The notice text is sent as a SQL parameter through the interpolated form. The
            // leading 0 and 5 are fixed arguments of the procedure.
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerSendNotice 0, 5, {notice}");
        }

        /// <summary>
        /// Sends user notice
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="notice"></param>
        /// <returns></returns>
        public static async Task SendUserNotice(int CharID, string notice)
        {
            // Same procedure as the event notice, but targeted at CharID with a different fixed
            // mode argument.
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerSendNotice {CharID}, 1, {notice}");
        }

        /// <summary>
        /// Sets safe zone system for all region of it.
        /// </summary>
        /// <param name="nRegion"></param>
        /// <param name="bState"></param>
        /// <returns></returns>
        public static async Task SetSafeZoneRegion(int nRegion, bool bState)
        {
            // The raw form writes the values directly into the command text rather than passing
            // them as parameters.
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerSetRegionSafeZoneState {nRegion}, {bState}");
        }

        /// <summary>
        /// Teleport user anywhere by x,y,z layer world.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="RegionID"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        /// <param name="LayerID"></param>
        /// <param name="WorldID"></param>
        /// <returns></returns>
        public static async Task TeleportPlayer(int CharID, int RegionID, float X, float Y, float Z, int LayerID, int WorldID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerTeleportPlayer {CharID}, {RegionID}, {X}, {Y}, {Z}, {LayerID}, {WorldID}");
        }

        /// <summary>
        /// Teleport player to the default city.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task TeleportPlayerToTown(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerTeleportPlayerToTown {CharID}");
        }

        /// <summary>
        /// Remove user event suit team over ShardManagerEventSuit.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task RemoveEventSuitTeam(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerEventSuit_Remove {CharID}");
        }

        /// <summary>
        /// Sends a timer to the player over ShardManagerTimer; seconds or minutes according to structure of client-based timer.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static async Task SendTimer(int CharID, int time)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerSendTimerByCharID {CharID}, {time}");
        }

        /// <summary>
        /// Spawn object on map.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ObjID"></param>
        /// <param name="RegionID"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        /// <param name="LayerID"></param>
        /// <param name="WorldID"></param>
        /// <returns></returns>
        public static async Task SpawnObjectByKey(string key, int ObjID, int RegionID, float X, float Y, float Z, int LayerID, int WorldID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerSpawnObjectByKey {key}, {ObjID}, {RegionID}, {X}, {Y}, {Z}, {LayerID}, {WorldID}, 0, 3");
        }

        /// <summary>
        /// Deleting Spawned object by key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static async Task DeSpawnObjectByKey(string key)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerSpawnObjectRemoveByKey {key}");
        }

        /// <summary>
        /// Creating counter.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="regions"></param>
        /// <param name="worldID"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public static async Task CreateCounter(string key, string regions, short worldID, short layerID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerCounterCreate {key}, 0, {regions}, {worldID}, {layerID}");
        }

        /// <summary>
        /// Deleting counter.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static async Task RemoveCounter(string key)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerCounterRemove {key}");
        }

        /// <summary>
        /// Pushing user to an free item that will be deleted by after teleport or globalmanager restart.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task PushUserToFreeItem(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerPushUserToTemporaryFreeItemForNextTeleport {CharID}");
        }

        /// <summary>
        /// Assign Red Team to player for game events.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task AssignRedTeam(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerEventSuit_AssignRedTeam {CharID}");
        }

        /// <summary>
        /// Assign Blue Team to player for game events.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task AssignBlueTeam(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerEventSuit_AssignBlueTeam {CharID}");
        }


        /// <summary>
        /// Makers monster friendly.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="MonsterKey"></param>
        /// <returns></returns>
        public static async Task MakeMonsterFriendlyWithPlayer(int CharID, string MonsterKey)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerMakeMonsterFriendlyWithPlayer {CharID}, {MonsterKey}");
        }

        /// <summary>
        /// Removing Old Renderes.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task RemoveOldRenderes(int CharID)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerSendPacketToPlayer {CharID}, 0x300A, '07 00 05 00 00'");
        }

        /// <summary>
        /// Updating circle.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="bInside"></param>
        /// <returns></returns>
        public static async Task UpdateCircleState(int CharID, bool bInside)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerSendPacketToPlayer {CharID}, 0x300A, '09 00 05 {(bInside ? "01" : "00")}'");
        }

        /// <summary>
        /// Consume damage like poison to specific player. (DoT)
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="nDamage"></param>
        /// <returns></returns>
        public static async Task ConsumeDamage(int CharID, int nDamage)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerAddDamage {CharID}, {nDamage}, 2");
        }

        /// <summary>
        /// Add item to player.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="RefObjID"></param>
        /// <param name="Quantity"></param>
        /// <returns></returns>
        public static async Task AddItem(int CharID, int RefObjID, int Quantity)
        {
            // The code name is fetched from the shard database before the procedure runs. An
            // unknown RefObjID yields an empty code name, which is still passed through.
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerAddItem {CharID}, 0, {await GetItemCodeName(RefObjID)}, {Quantity}, 0, 0");
        }

        public static async Task<string> GetItemCodeName(int RefObjID)
        {
            using (var context = new BelleVan.Database.Context.SILKROAD_R_SHARD())
            {
                // This is a single lookup by id. The empty string returned below marks "not
                // found", so callers cannot tell a missing item from one with an empty code name.
                var entry = await context.RefObjCommons.FirstOrDefaultAsync(x => x.Id == RefObjID);

                if (entry != null)
                    return entry.CodeName128;

                return "";
            }
        }

        /// <summary>
        /// Pushing new render to client-based map.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static async Task PushNewRender(int CharID, ShardManagerBattleRoyalePhaseRender entry)
        {
            // A null entry makes this a no-op, with no database call and no error.
            if (entry != null)
            {
                using (var context = new BelleVan.Database.Context.VanGuard())
                    await context.Database.ExecuteSqlInterpolatedAsync($"EXEC _ShardManagerMapDrawObject {CharID}, {entry.Key}, {entry.Path}, {entry.Count}, {entry.Region}, {entry.X}, {entry.Z}, {entry.Width}, {entry.Height}");
            }
        }

        /// <summary>
        /// Updading remaining counter to the player.
        /// </summary>
        /// <param name="CharID"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        public static async Task UpdateRemainingCount(int CharID, int nCount)
        {
            // BitConverter emits the four bytes of nCount in machine byte order, and each byte is
            // written as two hex digits. For example, 300 on a little-endian host gives
            // bytes 0x2C, 0x01, 0, 0 and the text "2C 01 00 00".
            byte[] bytes = BitConverter.GetBytes(nCount);
            string countHex = string.Join(" ", bytes.Select(b => b.ToString("X2")));
            // The fixed prefix goes before the count bytes, so the payload is the prefix followed
            // by the four formatted bytes.
            string data = "38 00 " + countHex;

            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"EXEC _ShardManagerSendPacketToPlayer {CharID}, 0x300A, '{data}'");
        }

        /// <summary>
        /// Getting user CharID by character name. Returns 0 if the character does not exist.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<int> GetUserCharIDByName(string name)
        {
            using (var context = new BelleVan.Database.Context.SILKROAD_R_SHARD())
            {
                // The name must match exactly as the query compares it. When no character matches,
                // 0 is returned, so 0 must not be used as a real id.
                var entry = await context.Chars.FirstOrDefaultAsync(x => x.CharName16 == name);

                if (entry != null)
                    return entry.CharId;

                return 0;
            }
        }

        /// <summary>
        /// Getting user character name via char ID, returns empty string if not exists.
        /// </summary>
        /// <param name="CharID"></param>
        /// <returns></returns>
        public static async Task<string> GetCharNameByCharID(int CharID)
        {
            using (var context = new BelleVan.Database.Context.SILKROAD_R_SHARD())
            {
                // When the id has no character, an empty string is returned rather than null.
                var entry = await context.Chars.FirstOrDefaultAsync(x => x.CharId == CharID);

                if (entry != null)
                    return entry.CharName16;

                return "";
            }
        }
        #endregion

        /// <summary>
        /// Calculates a human redable version of remaining second count.
        /// </summary>
        /// <param name="secondsLeft"></param>
        /// <returns></returns>
        public static string CalculateTimeLeft(ulong secondsLeft)
        {
            // The zero case returns early with its own fixed text and skips the trimming done
            // below.
            if (secondsLeft == 0)
            {
                return " 0 Seconds";
            }

            // Define the number of seconds in a minute, hour, and day
            const ulong SECONDS_IN_HOUR = 3600;
            const ulong SECONDS_IN_MINUTE = 60;
            const ulong SECONDS_IN_DAY = 86400;

            // Calculate days, hours, minutes, and seconds
            ulong daysLeft = secondsLeft / SECONDS_IN_DAY;
            // Each unit takes the remainder of the next larger unit, so every field stays within
            // its range: hours 0–23, minutes 0–59, seconds 0–59. For example, 90061 gives 1 day, 1
            // hour, 1 minute, 1 second.
            ulong hoursLeft = (secondsLeft % SECONDS_IN_DAY) / SECONDS_IN_HOUR;
            // Taking the remainder by the hour rather than by the day is equivalent here, because
            // a day is a whole number of hours.
            ulong minutesLeft = (secondsLeft % SECONDS_IN_HOUR) / SECONDS_IN_MINUTE;
            ulong remainingSecondsLeft = secondsLeft % SECONDS_IN_MINUTE;

            // Format the time to readable
            string timeMessage = "";
            // Zero-valued units are left out entirely, so 3600 prints "1 hour" with no "0 minutes"
            // or "0 seconds". Each unit is singular only when its value is exactly 1.
            if (daysLeft != 0)
            {
                timeMessage += $"{daysLeft} {(daysLeft == 1 ? "day" : "days")} ";
            }
            if (hoursLeft != 0)
            {
                timeMessage += $"{hoursLeft} {(hoursLeft == 1 ? "hour" : "hours")} ";
            }
            if (minutesLeft != 0)
            {
                timeMessage += $"{minutesLeft} {(minutesLeft == 1 ? "minute" : "minutes")} ";
            }
            if (remainingSecondsLeft != 0)
            {
                timeMessage += $"{remainingSecondsLeft} {(remainingSecondsLeft == 1 ? "second" : "seconds")} ";
            }

            // Every appended part ends with a space, and Trim removes the last one.
            return timeMessage.Trim();
        }

        /// <summary>
        /// Sends gateway errors.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static async Task SendGatewayErrMessage(int sessionId, int type)
        {
            using (var context = new BelleVan.Database.Context.VanGuard())
                await context.Database.ExecuteSqlRawAsync($"INSERT INTO _GlobalManagerCommands (Type, Data1, Data2, Data3) VALUES(1337, 'GatewayServer', '{sessionId}', '{type}')");
        }

        /// <summary>
        /// Getting human readable time.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string GetTimeAgo(DateTime dateTime)
        {
            // The difference is measured against local time, so the input is expected in local
            // time too.
            TimeSpan timeDifference = DateTime.Now.Subtract(dateTime);

            // Each branch covers everything up to its bound. At most 60 seconds reports the
            // Seconds component, which is the whole span since the span is under a minute.
            if (timeDifference <= TimeSpan.FromSeconds(60))
            {
                return string.Format("{0} seconds ago", timeDifference.Seconds);
            }
            else if (timeDifference <= TimeSpan.FromMinutes(60))
            {
                // Up to one hour, "a minute ago" is returned whenever the minutes component is 0
                // or 1.
                return timeDifference.Minutes > 1 ? string.Format("{0} minutes ago", timeDifference.Minutes) : "a minute ago";
            }
            else if (timeDifference <= TimeSpan.FromHours(24))
            {
                // Up to 24 hours, a span of 1 hour or less shows "an hour ago". For example, 1h40m
                // reports "an hour ago", and 5h reports "5 hours ago".
                return timeDifference.Hours > 1 ? string.Format("{0} hours ago", timeDifference.Hours) : "an hour ago";
            }
            else if (timeDifference <= TimeSpan.FromDays(30))
            {
                // Up to 30 days, 1 day or less shows "yesterday".
                return timeDifference.Days > 1 ? string.Format("{0} days ago", timeDifference.Days) : "yesterday";
            }
            else if (timeDifference <= TimeSpan.FromDays(365))
            {
                // Months are counted as 30-day blocks using integer division. For example, 95 days
                // gives "3 months ago", and exactly 30 days falls in the branch above.
                return timeDifference.Days > 30 ? string.Format("{0} months ago", timeDifference.Days / 30) : "a month ago";
            }
            else
            {
                // Years are counted as 365-day blocks, so 800 days gives "2 years ago". Spans from
                // 366 to 729 days give "1 years ago".
                return timeDifference.Days > 365 ? string.Format("{0} years ago", timeDifference.Days / 365) : "a year ago";
            }
        }
    }
}
