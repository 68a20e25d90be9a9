using System;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Serilog;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// Runs queries sent at run time (GUICommandType.RealTimeQuery) on the VanGuard connection, one
    /// at a time in the order they were added, off the command loop that adds them.
    /// </summary>
    public static class RunTimeQueryExecutor
    {
        private static readonly Channel<(string Query, string Param)> Queries = Channel.CreateUnbounded<(string Query, string Param)>(new UnboundedChannelOptions { SingleReader = true });

        static RunTimeQueryExecutor()
        {
            Task.Run(RunQueries);
        }

        /// <summary>
        /// Queues the query and returns at once. The second value is bound to @param, as
        /// EventExecuter binds its one argument.
        /// </summary>
        public static void AddQuery(string query, string param)
        {
            Queries.Writer.TryWrite((query, param));
        }

        private static async Task RunQueries()
        {
            await foreach (var (query, param) in Queries.Reader.ReadAllAsync())
            {
                // A failed query is logged and the next one still runs.
                try
                {
                    using var ctx = new VanGuard();
                    using (var conn = new SqlConnection(ctx.Database.GetConnectionString()))
                    {
                        await conn.OpenAsync();
                        using (var cmd = new SqlCommand(query, conn) { CommandTimeout = 0 })
                        {
                            cmd.Parameters.AddWithValue("@param", (object)param ?? DBNull.Value);
                            await cmd.ExecuteNonQueryAsync();
                            Log.Information($"Executed [{query}]");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Run-time query [{query}] failed: {ex.Message}");
                }
            }
        }
    }
}
