using System.Threading.Tasks;
using SilkroadSecurityAPI;

namespace Stall.Extra
{
    /// <summary>
    /// A stall account's connection to the game server.
    /// </summary>
    public interface ISession
    {
        ISessionData SessionData { get; }

        Task SendToServer(Packet packet);

        void Stop();
    }
}
