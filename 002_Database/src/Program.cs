using BelleVan.Database;
using BelleVan.Stall;
using BelleVan.Webserver;
using Serilog;

namespace BelleVan;

/// <summary>
/// Starts BelleVan: settings, the database check, the web server on BillingIP:BillingPort, the
/// scheduled jobs, the voice relay and the stall accounts; then runs until Ctrl+C.
/// </summary>
internal static class Program
{
    private static async Task Main()
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        Setting.SettingsManager.Init();

        new DatabaseManager();

        WebserverManager.Start();

        Log.Information("Starting the voice relay");
        new BelleVan.VoiceServer.VoiceServer();

        Log.Information("Starting the stall accounts");
        StallManager.Init();
        await StallManager.ConnectAllPlayers();

        var stop = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stop.TrySetResult();
        };
        await stop.Task;

        WebserverManager.Server.Stop();
        Log.CloseAndFlush();
    }
}
