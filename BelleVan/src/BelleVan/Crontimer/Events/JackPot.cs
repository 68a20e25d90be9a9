/*
 * On each trigger, runs the _ShardManagerJackpotWinners stored procedure through a short-lived
 * context. Any failure is logged instead of reaching the scheduler.
 */
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using System;
using System.Threading.Tasks;

namespace BelleVan.Crontimer.Events
{
    public class JackPot : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                using (var van = new Database.Context.VanGuard())
                {
                    await van.Database.ExecuteSqlRawAsync("EXEC _ShardManagerJackpotWinners");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }
    }
}
