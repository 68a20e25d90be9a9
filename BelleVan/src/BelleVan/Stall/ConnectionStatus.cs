using API.Server;
using Newtonsoft.Json;
using SilkroadSecurityAPI;
namespace BelleVan.Stall
{
    /// <summary>
    /// Disconnected is 0, so a default ConnectionStatus reads as Disconnected.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected, // Client or server is disconnected
        Connecting, // Attempting to reconnect
        Connected // Client or server is connected
    }
}
