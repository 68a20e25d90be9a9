/*
 * Builds four SQL Server connection strings from the shared settings, checks that the databases
 * can be reached, and on success starts a background reset in the VanGuard database. The reset
 * clears two tables, seeds one row and zeroes a status column. The strings live in internal static
 * fields, so they stay empty until a DatabaseManager is constructed, and each construction
 * overwrites them for the whole process. The constructor calls CheckConnection only after every
 * string is assigned, and the reset runs only if that call returns true.
 */
using Microsoft.EntityFrameworkCore;
using Serilog;
using BelleVan.Database.Context;

namespace BelleVan.Database;

public class DatabaseManager : IDatabaseManager
{
    /// <summary>
    /// All four strings share the host, port, user and password from Settings and differ only in
    /// catalog.
    /// </summary>
    internal static string PortalConnectionString = "";
    internal static string SroVtAccountConnectionString = "";
    internal static string VanGuardConnectionString = "";
    internal static string SroVtShardConnectionString = "";
    public DatabaseManager()
    {
        /// This is a Joymax Billing Database, default name 
        /// If your billing has a different database update the connection string
        PortalConnectionString = $"data source={Setting.SettingsManager.Settings.Address},{Setting.SettingsManager.Settings.Port};" +
                           $"initial catalog={Setting.SettingsManager.Settings.PortalDB};persist security info =True; " +
                           $"User Id={Setting.SettingsManager.Settings.Username};Password={Setting.SettingsManager.Settings.Password};" +
                           $"MultipleActiveResultSets=True;Encrypt=False;";


        /// This is the Account Database that has "TB_User" table
        SroVtAccountConnectionString = $"data source={Setting.SettingsManager.Settings.Address},{Setting.SettingsManager.Settings.Port};" +
                                       $"initial catalog={Setting.SettingsManager.Settings.AccDB};persist security info =True; " +
                                       $"User Id={Setting.SettingsManager.Settings.Username};Password={Setting.SettingsManager.Settings.Password};" +
                                       $"MultipleActiveResultSets=True;Encrypt=False;";


        // Unlike the other three, this catalog name is a fixed literal and is not read from
        // Settings.
        VanGuardConnectionString = $"data source={Setting.SettingsManager.Settings.Address},{Setting.SettingsManager.Settings.Port};" +
                                   $"initial catalog=VanGuard;persist security info =True; " +
                                   $"User Id={Setting.SettingsManager.Settings.Username};Password={Setting.SettingsManager.Settings.Password};" +
                                   $"MultipleActiveResultSets=True;Encrypt=False;";


        /// This is database name of shard database
        SroVtShardConnectionString = $"data source={Setting.SettingsManager.Settings.Address},{Setting.SettingsManager.Settings.Port};" +
                                     $"initial catalog={Setting.SettingsManager.Settings.ShardDB};persist security info =True; " +
                                     $"User Id={Setting.SettingsManager.Settings.Username};Password={Setting.SettingsManager.Settings.Password};" +
                                     $"MultipleActiveResultSets=True;Encrypt=False;";


        // Catches exceptions thrown synchronously by CheckConnection or while starting the task,
        // so such a failure is logged and the constructor still returns normally.
        try
        {
            if (CheckConnection())
            {
                Log.Information($"Successfully connected to the database :)");

                // Fire-and-forget: the constructor does not wait, and an exception inside this
                // task never reaches the catch below; it is logged when the task fails.
                Task.Run(async () =>
                {
                    await using var van = new VanGuard();
                    // The statements are awaited one after another, so the truncate finishes
                    // before the insert below and the seed row is the table's only row right after
                    // the reset.
                    await van.Database.ExecuteSqlAsync($"Use VanGuard_Events; TRUNCATE TABLE _Events_Data");
                    await van.Database.ExecuteSqlAsync($"TRUNCATE TABLE _GameServerEventScheduling_Register_Participants");
                    // Re-creates the row with Type 0, Data1 'LastCreatedPartyMatchingID' and Data2
                    // 0.
                    await van.Database.ExecuteSqlAsync($"Use VanGuard_Events; INSERT INTO _Events_Data ([Type], Data1, Data2) VALUES(0, 'LastCreatedPartyMatchingID', 0)");
                    // There is no WHERE clause, so every row's Status becomes 0.
                    await van.Database.ExecuteSqlAsync($"UPDATE _PanelStallAccounts SET Status = 0");
                }).ContinueWith(t => Log.Error(t.Exception + "An error occurred while resetting the database"), TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                Log.Error($"Failed to connect to database");
            }
        }
        catch (Exception exception)
        {
            Log.Error(exception + "An error occurred while migrating the database");
        }
    }

    /// <summary>
    /// Establishes a connection to the SQL Server database using the provided connection string if any connection is not establish then will return false else will return true 
    /// </summary>
    /// <returns>Connected True ? False</returns>
    public bool CheckConnection()
    {
        // CanConnect reports connection failure as false, so a database that cannot be reached
        // leaves its flag false and gets its own error log line.
        bool login = false;
        bool acc = false;
        bool game = false;
        bool shard = false;

        // Contexts are opened and disposed one at a time. All four checks run even after an
        // earlier one fails, so every unreachable database is logged.
        using (var db = new GB_JoymaxPortal())
        {
            login = db.Database.CanConnect();
            if (!login)
            {
                Log.Error("Cannot connect to GB_JoymaxPortal database");
            }
        }

        using (var db = new SILKROAD_R_ACCOUNT())
        {
            acc = db.Database.CanConnect();
            if (!acc)
            {
                Log.Error("Cannot connect to SILKROAD_R_ACCOUNT database");
            }
        }

        using (var db = new VanGuard())
        {
            game = db.Database.CanConnect();
            if (!game)
            {
                Log.Error("Cannot connect to VanGuard database");
            }
        }

        using (var db = new SILKROAD_R_SHARD())
        {
            shard = db.Database.CanConnect();

            if (!shard)
            {
                Log.Error("Cannot connect to Shard database");
            }
        }

        // The portal flag is logged but not part of the result. If the portal is unreachable and
        // the other three are reachable, this returns true and the constructor proceeds to the
        // reset.
        return  acc && game && shard;
    }
}
