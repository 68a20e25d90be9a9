using Serilog;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// Told when a user goes offline. Nothing in the code reads it or feeds it otherwise, so the
    /// disconnect is only logged.
    /// </summary>
    public static class OnlinePerHourTracker
    {
        public static void OnPlayerDisconnect(int userJID)
        {
            Log.Debug($"[OnlinePerHourTracker] User {userJID} went offline.");
        }
    }
}
