/*
 * Charges macro use on each trigger. Every online character flagged as using a macro gets 60
 * seconds added to its limitation row, which is created at zero when missing. Characters at or
 * over 120 seconds are forced to stop hunting through a stored procedure. All counter changes are
 * saved together after the loop, and MacroLimitReset clears them.
 */
using Database.VanGuard;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using System.Linq;
using System.Threading.Tasks;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer.Events
{
    public class MacroLimitTracker : IJob
    {

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                using var ctx = new VanGuard();

                //Handle macro limitations
                var users = await ctx.GameServerOnlinePlayerStatuses.Where(x => x.Status == (int)PlayerOnlineStatus.Online && x.UsingMacro).ToListAsync();

                foreach (var user in users)
                {
                    // One query per character. A newly added row is tracked by the context, so the
                    // final save inserts it.
                    var limitRecord = await ctx.GameServerMacroUseLimitations.FirstOrDefaultAsync(x => x.CharId == user.CharId);

                    if (limitRecord == null)
                    {
                        limitRecord = new GameServerMacroUseLimitation() { CharId = user.CharId, TotalSeconds = 0 };
                        ctx.GameServerMacroUseLimitations.Add(limitRecord);
                    }

                    //Accumulate 60 seconds per minute of hunting
                    limitRecord.TotalSeconds += 60;

                    //Limit is set for 2 min per day
                    if (limitRecord.TotalSeconds >= 120)
                    {
                        // Worked example: a new character reaches 60 on the first trigger and 120
                        // on the second, so the stop runs on the second. It runs again on every
                        // later trigger while the character still shows as using a macro.
                        await StopHunting(ctx, user.CharId, user.CharName);
                    }
                }

                // One save covers all counters. Stop procedures above have already executed by
                // now, whether or not this save succeeds.
                await ctx.SaveChangesAsync();

            }
            catch (System.Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Errors are caught per character, so one failing procedure call stops neither the loop
        /// nor the final save.
        /// </summary>
        private async Task StopHunting(VanGuard ctx, int charId, string charName)
        {
            try
            {
                // Execute the SP
                await ctx.Database.ExecuteSqlRawAsync("EXEC _ShardManagerForceStopHunting {0}", charId);
                Log.Debug($"Stopped macro hunting for {charName} (CharID: {charId}) due to limit.");
            }
            catch (System.Exception ex)
            {
                Log.Error($"Failed to execute stop hunting for {charName}: {ex}");
            }
        }
    }
}
