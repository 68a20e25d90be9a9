using System.Collections.Generic;

namespace Setting
{
    public class Settings
    {
        // Database configs
        public string Address { get; set; }
        public int? Port { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string PortalDB { get; set; } = "";
        public string AccDB { get; set; } = "";
        public string ShardDB { get; set; } = "";

        //BillingSetting
        public string BillingIP { get; set; }
        public int BillingPort { get; set; }

        //Update Path for Update Engine
        public ServerPaths UpdatePaths { get; set; }

        //Base address of the update server the packages are downloaded from
        public string UpdateServerAddress { get; set; }

        //Allow to Verify Mail
        public bool AllowPortalVerification { get; set; }

        //SaltKey for Encrypting
        public string SaltKey { get; set; }

        //Service Company id
        public int ServiceCompany { get; set; }

        //Allow to use Service Type
        public bool AllowPingService { get; set; }
        //Service Address that route to our Service
        public string PingServiceAddress { get; set; }
        //Server Address router port that route to our service.
        public int PingServicePort { get; set; }

        //Service Module Key
        public string ModuleKey { get; set; }

        //Email Service
        public string EmailService { get; set; } 

        //Name that display when user get mail.
        public string FromFriendlyName { get; set; }

        //SMTP SERVER IP
        public string SmtpServer { get; set; }

        //Allow to secure connection
        public bool UseSSL { get; set; }

        //Email Service Port
        public int EmailServicePort { get; set; }

        //Email Service Username
        public string EmailServiceUsername { get; set; }

        //Email Service Password
        public string EmailServicePassword { get; set; }

        public bool SkipTokenValidation { get; set; }




        public Settings()
        {
            Address = "0.0.0.0";
            Port = 1433;

            Username = "sa";
            Password = "123456";

            PortalDB = "GB_JoymaxPortal";
            AccDB = "SILKROAD_R_ACCOUNT";
            ShardDB = "SILKROAD_R_SHARD";

            BillingIP = "127.0.0.1";
            BillingPort = 18080;

            UpdateServerAddress = "https://updates.example";

            UpdatePaths = new ServerPaths() { GameServer = new List<string> { }, AgentServer = new List<string> { }, GlobalManager = "C:\\Silkroad\\GlobalManager", DownloadServer = "C:\\Silkroad\\DownloadServer", Smc = "C:\\Silkroad\\SMC", ShardManager = "C:\\Silkroad\\ShardManager", GatewayServer = "C:\\Silkroad\\GatewayServer" };

            AllowPortalVerification = true;

            SaltKey = "YOUR_SALT_KEY";

            ServiceCompany = 11;

            AllowPingService  = true;

            PingServiceAddress = "127.0.0.1";

            PingServicePort = 12989;

            ModuleKey = "";

            EmailService = "yourEmail";

            FromFriendlyName = "YourServerName";

            SmtpServer = "smtp.gmail.com";

            UseSSL = true;

            EmailServicePort = 465;

            EmailServiceUsername = "FOLLOW https://code-maze.com/aspnetcore-send-email/";

            EmailServicePassword = "FOLLOW https://code-maze.com/aspnetcore-send-email/";

            SkipTokenValidation = false;
        }


    }

    public class ServerPaths
    {
        public List<string> GameServer { get; set; }
        public List<string> AgentServer { get; set; }
        public string GlobalManager { get; set; }
        public string DownloadServer { get; set; }
        public string Smc { get; set; }
        public string ShardManager { get; set; }
        public string GatewayServer { get; set; }

        public ServerPaths()
        {
            GameServer = new List<string>();
            AgentServer = new List<string>();
            GlobalManager = "";
            DownloadServer = "";
            Smc = "";
            ShardManager = "";
            GatewayServer = "";
        }
    }
}
