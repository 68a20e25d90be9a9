using System.Threading.Tasks;
using Serilog;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// Raises a named game event ("OnDisconnect", "OnKill") with its arguments to the event
    /// scripts. No event script exists in this code base, so the event is only logged.
    /// </summary>
    public static class EventFactory<T>
    {
        public static Task ExecuteAsync(string eventName, T args)
        {
            Log.Debug($"[EventFactory] {eventName} {args}: no event script handles it.");
            return Task.CompletedTask;
        }
    }
}
