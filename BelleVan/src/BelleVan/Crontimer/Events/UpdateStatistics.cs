using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer.Events
{
    /// <summary>
    /// Writes the count of rows with Status == 1 into the slot for the current local minute. The
    /// array is static, so every run shares it.
    /// </summary>
    public class UpdateStatistics : IJob
    {
        // Online player count per minute of the current hour.
        private static readonly int[] MinuteOnlinePlayerCounts = new int[60];
        private static readonly object SyncLock = new object();

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                using (var ctx = new BelleVan.Database.Context.VanGuard())
                {
                    // Query online player count.
                    int onlinePlayers = await ctx.GameServerOnlinePlayerStatuses
                                                 .CountAsync(x => x.Status == (int)PlayerOnlineStatus.Online);

                    // Minute is always 0-59, so it is always a valid index into the 60 slots.
                    int minuteIndex = DateTime.Now.Minute; // Get current minute (0-59)

                    // The write and the clearing share one lock, so GetSnapshot never sees a
                    // half-cleared array. A run at minute 5 zeroes slots 6-59, dropping values
                    // left over from the previous hour.
                    lock (SyncLock)
                    {
                        // Store the snapshot for the current minute
                        MinuteOnlinePlayerCounts[minuteIndex] = onlinePlayers;

                        // Clear all later minutes in this hour
                        for (int i = minuteIndex + 1; i < MinuteOnlinePlayerCounts.Length; i++)
                        {
                            MinuteOnlinePlayerCounts[i] = 0; // Reset them for future updates
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure the minute's slot keeps its previous value.
                Log.Error(ex.ToString());
            }
        }


        /// <summary>
        /// Returns a copy taken under the lock, so callers can read it while the job keeps writing.
        /// </summary>
        public static int[] GetSnapshot()
        {
            lock (SyncLock)
            {
                // Return a copy so that callers get a consistent snapshot.
                return (int[])MinuteOnlinePlayerCounts.Clone();
            }
        }

        /// <summary>
        /// Overwrites all 60 slots with one value; later runs replace them minute by minute.
        /// </summary>
        public static void InitializeAll(int initialValue)
        {
            lock (SyncLock)
            {
                for (int i = 0; i < MinuteOnlinePlayerCounts.Length; i++)
                {
                    MinuteOnlinePlayerCounts[i] = initialValue; // Set all values to the same count
                }
            }
            Log.Information($"[UpdateStatistics] Initialized all hours with {initialValue} online players.");
        }
    }
}
