/*
 * Truncates the macro usage limitation table, so MacroLimitTracker recreates each character's
 * counter from zero seconds on its next charge. A failure is logged, and the success message is
 * written only after the truncate completes.
 */
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using System;
using System.Threading.Tasks;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer.Events
{
    public class MacroLimitReset : IJob
    {

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                using var ctx = new VanGuard();
                //Clear limitation table
                await ctx.Database.ExecuteSqlRawAsync("TRUNCATE TABLE _GameServerMacroUseLimitations");
                Log.Information("Daily Macro Limitations have been reset.");
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }
    }
}
