/*
 * Runs one scheduled server event. The job data supplies an Id, the event scheduling row whose Id
 * is that value minus 7 is looked up, and its stored procedure name is executed with the same
 * offset value as @param. A missing row does nothing, and errors are logged.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using System;
using System.Threading.Tasks;

namespace BelleVan.Crontimer.Events
{
    public class EventExecuter : IJob
    {

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {

                var dataMap = context.JobDetail.JobDataMap;
                // A missing Id key throws and is logged below; a null Id matches no row.
                var Id = (int?)dataMap["Id"];
                using (var van = new Database.Context.VanGuard())
                {
                    // Worked example: a job Id of 10 reads row 3 and passes 3 as @param.
                    var entry = await van.GameServerEventSchedulings.FirstOrDefaultAsync(x => x.Id == Id - 7);

                    if (entry != null)
                    {
                        // The row's timeout is set on this context before the call, so the
                        // procedure runs under it.
                        van.Database.SetCommandTimeout(entry.QueryTimeOutSeconds);
                        await van.Database.ExecuteSqlRawAsync($"{entry.QueryName} @param", new SqlParameter("@param", Id - 7));
                    }
                }

            }
            catch(Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }
    }
}
