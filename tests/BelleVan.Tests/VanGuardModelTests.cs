/*
 * Builds the EF Core models of the VanGuard and SILKROAD_R_SHARD_LOG contexts and turns LINQ
 * queries into SQL text with ToQueryString. That step needs a provider and a connection string but
 * opens no connection. The constructor sets the static settings and the connection string before
 * any context is built, and the assertions pin each entity to its table name.
 */
using BelleVan.Database;
using BelleVan.Database.Context;
using Microsoft.EntityFrameworkCore;
using Setting;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// Builds the VanGuard and SILKROAD_R_SHARD_LOG models and translates the jobs' queries with no
    /// server: nothing here opens a connection.
    /// </summary>
    [Collection("static")]
    public class VanGuardModelTests
    {
        public VanGuardModelTests()
        {
            SettingsManager.Settings = new Settings { Address = "localhost" };
            DatabaseManager.VanGuardConnectionString = "data source=localhost;initial catalog=VanGuard;";
        }

        [Fact]
        public void Models_build_with_a_key_or_keyless_mapping_for_every_entity()
        {
            using var van = new VanGuard();
            var entities = van.Model.GetEntityTypes().ToList();
            // Every entity must have a primary key and a table name that starts with an
            // underscore.
            Assert.All(entities, e => Assert.True(e.FindPrimaryKey() != null, e.Name));
            Assert.All(entities, e => Assert.StartsWith("_", e.GetTableName()));

            using var log = new SILKROAD_R_SHARD_LOG();
            // The log context maps exactly these two tables, compared in name order.
            Assert.Equal(new[] { "_LogEventChar", "_LogEventItem" }, log.Model.GetEntityTypes().Select(e => e.GetTableName()).OrderBy(x => x));
        }

        [Fact]
        public void Job_queries_name_the_tables_the_raw_sql_names()
        {
            using var van = new VanGuard();

            // CommandExecutor
            var commands = van.GUICommands.Where(x => x.ExecuteDate <= DateTime.Now).ToQueryString();
            Assert.Contains("FROM [_GUICommands]", commands);
            // DateTime.Now in the predicate becomes GETDATE() on the server instead of a value
            // sent from the client.
            Assert.Contains("[ExecuteDate] <= GETDATE()", commands);

            // MacroLimitTracker; MacroLimitReset truncates _GameServerMacroUseLimitations
            var online = van.GameServerOnlinePlayerStatuses.Where(x => x.Status == 1 && x.UsingMacro).ToQueryString();
            Assert.Contains("FROM [_GameServerOnlinePlayerStatuses]", online);
            // A bool column compared with true is rendered as CAST(1 AS bit).
            Assert.Contains("[UsingMacro] = CAST(1 AS bit)", online);
            // A captured local rather than a literal makes EF emit a parameter for the id.
            int charId = 7;
            Assert.Contains("FROM [_GameServerMacroUseLimitations]", van.GameServerMacroUseLimitations.Where(x => x.CharId == charId).ToQueryString());

            // StallManager; DatabaseManager resets _PanelStallAccounts at start
            Assert.Contains("FROM [_PanelStallAccounts]", van.PanelStallAccounts.Where(x => x.ID == charId).ToQueryString());

            // Program.Main's events; DatabaseManager names their registrations _GameServerEventScheduling_Register_Participants
            Assert.Contains("FROM [_GameServerEventScheduling] AS", van.GameServerEventSchedulings.ToQueryString());

            // _WebVoteLog as WebActions.Register creates it; DonateLog's columns are not those of its _WebDonateLog
            Assert.Contains("FROM [_WebDonateLogs]", van.DonateLogs.ToQueryString());
            // VoteLogs maps to the singular _WebVoteLog, while DonateLogs maps to the plural
            // _WebDonateLogs.
            Assert.Contains("FROM [_WebVoteLog]", van.VoteLogs.ToQueryString());
        }
    }
}
