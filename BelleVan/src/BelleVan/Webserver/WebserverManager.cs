using Newtonsoft.Json;
using Serilog;
using Serilog.Events;
using Setting;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    /// <summary>
    /// Holds the web server that answers on BillingIP:BillingPort, the exception handler every
    /// route names, and the log calls of the stall accounts and the panel commands.
    /// </summary>
    public static class WebserverManager
    {
        /// <summary>
        /// Numbered as Serilog's levels, so a PushLog command's number (2 when it gives none)
        /// names the level it is written at.
        /// </summary>
        public enum LogType
        {
            Notify = LogEventLevel.Information,
            Fatal = LogEventLevel.Fatal
        }

        public static WatsonWebserver.Webserver Server { get; private set; }

        /// <summary>
        /// Creates the server on BillingIP:BillingPort, binds the site and admin routes and starts
        /// listening.
        /// </summary>
        public static void Start()
        {
            Server = new WatsonWebserver.Webserver(SettingsManager.Settings.BillingIP, SettingsManager.Settings.BillingPort);
            WebActions.Register(Server);
            WebActionsAdvanced.Register(Server);
            Server.Start();
            Log.Information($"Webserver listening on {SettingsManager.Settings.BillingIP}:{SettingsManager.Settings.BillingPort}");
        }

        public static Task SendLog(LogType type, string message)
        {
            Log.Write((LogEventLevel)type, message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The panel that listed the stall accounts is not part of this program; the change is logged.
        /// </summary>
        public static Task ReloadStallTable()
        {
            Log.Information("Stall accounts changed");
            return Task.CompletedTask;
        }

        public static async Task ExceptionHandler(HttpContextBase ctx, Exception ex)
        {
            Log.Error(ex.ToString());
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }
}
