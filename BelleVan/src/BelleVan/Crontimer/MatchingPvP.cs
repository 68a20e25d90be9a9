using System.Threading;
using System.Threading.Tasks;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// The PvP matching event as the command queue reaches it: the winner the game reports and the
    /// handle a running match waits on, and the cleanup when a registered user goes offline.
    /// </summary>
    public static class MatchingPvP
    {
        /// <summary>
        /// Character name of the last reported winner; it is set before the handle is signalled.
        /// </summary>
        public static string winner;

        /// <summary>
        /// Auto-reset: one signal wakes one waiting match and the handle closes again behind it.
        /// </summary>
        public static EventWaitHandle eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

        public static Task OnPlayerDisconnect(int userJID)
        {
            return MatchingRegistrations.RemoveUser(userJID);
        }
    }
}
