/*
 * Holds the program's configuration. The constructor gives every property a default: database
 * connection details and database names, billing and socket ports, portal verification and salt
 * key, the ping service endpoint, the module key, and outgoing mail settings. Every property has a
 * public setter, so callers can overwrite any default after construction.
 */
namespace Setting
{
    public class Settings
    {
        public string Address { get; set; }
        /// <summary>
        /// Port is the only nullable port here. The constructor sets it, but a later assignment can
        /// make it null; BillingPort, SocketPort, PingServicePort and EmailServicePort cannot be
        /// null.
        /// </summary>
        public int? Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string PortalDB { get; set; }
        public string AccDB { get; set; }
        public string ShardDB { get; set; }

        public string BillingIP { get; set; }
        public int BillingPort { get; set; }
        public int SocketPort { get; set; }
        public bool AllowPortalVerification { get; set; } 
        public string SaltKey { get; set; }
        public int ServiceCompany { get; set; }
        public bool AllowPingService { get; set; }
        public string PingServiceAddress { get; set; }
        public int PingServicePort { get; set; }
        public string ModuleKey { get; set; }

        public string EmailService { get; set; }
        public string FromFriendlyName { get; set; }
        public string SmtpServer { get; set; }
        public bool UseSSL { get; set; }
        public int EmailServicePort { get; set; }
        public string EmailServiceUsername { get; set; }
        public string EmailServicePassword { get; set; }

        public bool SkipTokenValidation { get; set; }
        public Settings()
        {
            // Set Db strings
            Address = "0.0.0.0";
            Port = 1433;
            Username = "sa";
            Password = "123456";
            // dbase
            PortalDB = "GB_JoymaxPortal";
            AccDB = "SILKROAD_R_ACCOUNT";
            ShardDB = "SILKROAD_R_SHARD";

            // Billing
            BillingIP = "127.0.0.1";
            BillingPort = 18080;
            // SocketPort defaults to the port just above BillingPort: 18081 against 18080.
            SocketPort = 18081;
            AllowPortalVerification = true;
            SaltKey = "<salt-key>";

            // Service
            ServiceCompany = 11;
            AllowPingService = true;
            PingServiceAddress = "127.0.0.1";
            PingServicePort = 12989;
            ModuleKey = "";

            EmailService = "yourEmail";
            FromFriendlyName = "YourServerName??";
            SmtpServer = "smtp.gmail.com";
            UseSSL = true;
            // Port 465 is the standard SMTP port for a connection wrapped in TLS from the start,
            // which matches UseSSL being true.
            EmailServicePort = 465;
            EmailServiceUsername = "FOLLOW https://code-maze.com/aspnetcore-send-email/";
            EmailServicePassword = "FOLLOW https://code-maze.com/aspnetcore-send-email/";

            SkipTokenValidation = false;
        }
    }
}
