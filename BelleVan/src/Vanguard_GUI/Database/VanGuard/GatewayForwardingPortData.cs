/*
 * Pairs a module endpoint, MODULE_IP and MODULE_PORT, with a proxy endpoint, PROXY_IP and
 * PROXY_PORT, one mapping per row.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class GatewayForwardingPortData
    {
        public GatewayForwardingPortData()
        {

        }

        public int ID { get; set; }
        public string MODULE_IP { get; set; } = null;
        public int MODULE_PORT { get; set; }
        public string PROXY_IP { get; set; } = null;
        public int PROXY_PORT { get; set; }
    }
}
