namespace Vanguard_GUI.Database.VanGuard
{
    /// <summary>
    /// A stall character the panel logs in and keeps spawned; its items are the
    /// PanelStallAccountsItem rows whose StallAccountRefID is this ID.
    /// </summary>
    public class PanelStallAccount
    {
        /// <summary>
        /// Stored in Status as a byte; 0 is the state ConnectAllPlayers picks up.
        /// </summary>
        public enum ConnectionStatus
        {
            Disconnected,
            Connecting,
            Connected
        }

        public PanelStallAccount()
        {

        }

        public int ID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SeconadryPassword { get; set; }
        public string CharName { get; set; }
        public string StallName { get; set; }
        public bool AllowPartyMatching { get; set; }
        public string PartyMatchingName { get; set; }
        public bool AutoRefillItems { get; set; }
        public int Region { get; set; }
        public float PosX { get; set; }
        public float PosY { get; set; }
        public float PosZ { get; set; }
        public byte Status { get; set; }
    }
}
