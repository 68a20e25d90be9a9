/*
 * Quartz job that loads a panel task row by the integer Id in the job's data map and runs its SQL
 * text as a non-query on the same database. A missing row does nothing, and query failures are
 * logged and swallowed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer.Events
{
    public class TaskScheduler : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {

            using var ctx = new BelleVan.Database.Context.VanGuard();
            // Outside the try, so a missing or non-int Id throws to Quartz.
            int Id = (int)context.JobDetail.JobDataMap[nameof(Id)];
            var task = await ctx.PanelTaskScheduler.FirstOrDefaultAsync(x => x.TaskId == Id);
            if (task is not null)
            {
                try
                {
                    using (var conn = new SqlConnection(ctx.Database.GetConnectionString()))
                    {
                        await conn.OpenAsync();
                        // Timeout 0 lets long queries run without limit.
                        using (var cmd = new SqlCommand(task.SqlQuery, conn) { CommandTimeout = 0 })
                        {
                            Log.Information($"Executed [{task.SqlQuery}]");
                            await cmd.ExecuteNonQueryAsync();
                        }
                    }

                }
                catch (Exception ex)
                {
                    Log.Error(ex.ToString());
                }



            }
        }
    }
}
