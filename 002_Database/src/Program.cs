using Serilog;

namespace BelleVan;

internal static class Program
{
    private static async Task Main()
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        Setting.SettingsManager.Init();
    }
}
