/*
 * Sets up the web API at startup. Register first makes sure a set of SQL Server tables exists,
 * using IF NOT EXISTS scripts that can be re-run safely. It then fills the ranking tabs, settings
 * and news tables with defaults, but only when each of those tables is empty. Last, it maps every
 * HTTP method and path to its handler on the Watson server, always with
 * WebserverManager.ExceptionHandler. All database work sits inside one try/catch, so a schema or
 * seed failure is logged and route registration still happens. Static routes match an exact path,
 * while Parameter routes capture a placeholder segment such as {provider} or {slug}.
 */
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;
using Serilog;
using HttpMethod = WatsonWebserver.Core.HttpMethod;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Needs a live server instance and must run before requests for these paths arrive. The
        /// database steps run in source order, and an exception at any step stops every step after
        /// it inside the try block.
        /// </summary>
        public static void Register(WatsonWebserver.Webserver _server)
        {
            // The try block covers only schema creation and seeding. If one statement throws, the
            // tables and seed rows after it are skipped for this run, but the route table below is
            // still filled.
            try
            {
                // One VanGuard context serves every raw SQL command and every seed, and the using
                // block disposes it before routes are added. Each ExecuteSqlRaw runs at once as
                // its own command with no shared transaction, so tables created before a failure
                // stay in place.
                using (var db = new VanGuard())
                {
                    // Ensure _WebDonateLogs table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebDonateLogs' AND xtype='U')
                    CREATE TABLE [dbo].[_WebDonateLogs](
                        [TransactionId] [nvarchar](255) NOT NULL,
                        [Provider] [nvarchar](50) NOT NULL,
                        [Status] [nvarchar](50) NOT NULL,
                        [Amount] [decimal](18, 2) NOT NULL,
                        [Silk] [int] NOT NULL,
                        [JID] [int] NOT NULL,
                        [IpAddress] [nvarchar](50) NULL,
                        [Description] [nvarchar](max) NULL,
                        [CreatedAt] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebDonateLogs] PRIMARY KEY CLUSTERED ([TransactionId] ASC)
                    );");

                    // Ensure _WebDonateProviders table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebDonateProviders' AND xtype='U')
                    CREATE TABLE [dbo].[_WebDonateProviders](
                        [Provider] [nvarchar](50) NOT NULL,
                        [IsEnabled] [bit] NOT NULL,
                        [Config] [nvarchar](max) NULL,
                        [Packages] [nvarchar](max) NULL,
                        [Image] [nvarchar](255) NULL,
                        [SortOrder] [int] NOT NULL DEFAULT 0,
                        CONSTRAINT [PK__WebDonateProviders] PRIMARY KEY CLUSTERED ([Provider] ASC)
                    );");

                    // Ensure _WebDownloadLinks table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebDownloadLinks' AND xtype='U')
                    CREATE TABLE [dbo].[_WebDownloadLinks](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Title] [nvarchar](255) NOT NULL,
                        [Url] [nvarchar](500) NOT NULL,
                        [Tags] [nvarchar](50) NULL,
                        [Size] [bigint] NOT NULL DEFAULT 0,
                        [Descr] [nvarchar](50) NULL,
                        [ImageURL] [nvarchar](255) NULL,
                        [CreatedAt] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebDownloadLinks] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebJobKillsLog table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebJobKillsLog' AND xtype='U')
                    CREATE TABLE [dbo].[_WebJobKillsLog](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [KillerCharID] [int] NOT NULL,
                        [KilledCharID] [int] NOT NULL,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebJobKillsLog] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebLatestGlobals table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebLatestGlobals' AND xtype='U')
                    CREATE TABLE [dbo].[_WebLatestGlobals](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [CharID] [int] NOT NULL,
                        [Message] [nvarchar](max) NOT NULL,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebLatestGlobals] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebLatestSoxDropLog table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebLatestSoxDropLog' AND xtype='U')
                    CREATE TABLE [dbo].[_WebLatestSoxDropLog](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [CharID] [int] NOT NULL,
                        [Serial64] [bigint] NOT NULL,
                        [DroppedMonsterRefObjID] [INT] NOT NULL DEFAULT 0,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebLatestSoxDropLog] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebNews table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebNews' AND xtype='U')
                    CREATE TABLE [dbo].[_WebNews](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Title] [nvarchar](255) NOT NULL,
                        [Content] [nvarchar](max) NOT NULL,
                        [Category] [nvarchar](50) NOT NULL,
                        [ImageURL] [nvarchar](255) NULL,
                        [Descr] [nvarchar](255) NULL,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebNews] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebPages table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebPages' AND xtype='U')
                    CREATE TABLE [dbo].[_WebPages](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Slug] [nvarchar](255) NOT NULL,
                        [Title] [nvarchar](255) NOT NULL,
                        [Content] [nvarchar](max) NOT NULL,
                        [IsActive] [bit] NOT NULL DEFAULT 1,
                        [CreatedAt] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebPages] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );
                    IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = 'IX_WebPages_Slug' AND object_id = OBJECT_ID('_WebPages'))
                    CREATE UNIQUE INDEX [IX_WebPages_Slug] ON [dbo].[_WebPages] ([Slug]);");

                    // Ensure _WebPVPKillsLog table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebPVPKillsLog' AND xtype='U')
                    CREATE TABLE [dbo].[_WebPVPKillsLog](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [KillerCharID] [int] NOT NULL,
                        [KilledCharID] [int] NOT NULL,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebPVPKillsLog] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebRankingTabs table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebRankingTabs' AND xtype='U')
                    CREATE TABLE [dbo].[_WebRankingTabs](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Name] [nvarchar](50) NOT NULL,
                        [TypeKey] [nvarchar](50) NOT NULL,
                        [TypeId] [int] NOT NULL,
                        [Icon] [nvarchar](max) NULL, -- SVG can be long
                        [SqlQuery] [nvarchar](max) NULL,
                        CONSTRAINT [PK__WebRankingTabs] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebSettings table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebSettings' AND xtype='U')
                    CREATE TABLE [dbo].[_WebSettings](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Key] [nvarchar](50) NOT NULL,
                        [Value] [nvarchar](max) NULL,
                        CONSTRAINT [PK__WebSettings] PRIMARY KEY CLUSTERED ([Key] ASC)
                    );");

                    // Ensure _WebStreams table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebStreams' AND xtype='U')
                    CREATE TABLE [dbo].[_WebStreams](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [Platform] [nvarchar](50) NOT NULL,
                        [Channel] [nvarchar](255) NOT NULL,
                        [DisplayName] [nvarchar](255) NOT NULL,
                        [AvatarURL] [nvarchar](500) NULL,
                        [CreatedAt] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebStreams] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebUniqueKillsLog table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebUniqueKillsLog' AND xtype='U')
                    CREATE TABLE [dbo].[_WebUniqueKillsLog](
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [KillerCharID] [int] NOT NULL,
                        [UniqueRefObjID] [int] NOT NULL,
                        [Date] [datetime] NOT NULL DEFAULT GETDATE(),
                        CONSTRAINT [PK__WebUniqueKillsLog] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Ensure _WebVoteLog table exists
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_WebVoteLog' AND xtype='U')
                    CREATE TABLE [dbo].[_WebVoteLog](
                       [ID] [int] IDENTITY(1,1) NOT NULL,
                       [JID] [int] NOT NULL,
                       [Site] [nvarchar](255) NOT NULL,
                       [Ip] [nvarchar](50) NOT NULL,
                       [Expire] [datetime] NOT NULL,
                       CONSTRAINT [PK__WebVoteLog] PRIMARY KEY CLUSTERED ([ID] ASC)
                    );");

                    // Creates the skills table with a composite primary key on CharID and SkillID,
                    // so each character and skill pair can appear only once. Enable defaults to 1
                    // when an insert leaves it out. Like the other checks, sysobjects with xtype
                    // 'U' limits the existence test to user tables.
                    db.Database.ExecuteSqlRaw(@"
                    IF NOT EXISTS (SELECT * FROM sysobjects WHERE name='_GameServerActiveSkills' AND xtype='U')
                    CREATE TABLE [dbo].[_GameServerActiveSkills](
                       [CharID] [int] NOT NULL,
                       [SkillID] [int] NOT NULL,
                       [Enable] [tinyint] NOT NULL DEFAULT 1,
                       PRIMARY KEY CLUSTERED ([CharID], [SkillID])
                    );");

                    // Seeding runs only when the table has zero rows, so edits or deletions of
                    // single tabs survive a restart. If every row is removed, the eight defaults
                    // come back on the next start. If the table could not be created earlier, this
                    // query throws and the catch below handles it.
                    if (!db.WebRankingTabs.Any())
                    {
                        // Adds eight tabs with TypeId 1 through 8 and a distinct TypeKey each. ID
                        // is left unset because the column is an identity. Icon stores inline SVG
                        // markup, which is why that column is nvarchar(max). SqlQuery is stored as
                        // plain text exactly as written here.
                        db.WebRankingTabs.AddRange(new _WebRankingTabs[]
                        {
                            new _WebRankingTabs { Name = "Item Points", TypeKey = "item", TypeId = 1, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><path d=""M20.2 7.8l-7.7 7.7-4-4-5.7 5.7""></path><path d=""M15 7h6v6""></path></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Level Rank", TypeKey = "level", TypeId = 2, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><polyline points=""22 12 18 12 15 21 9 3 6 12 2 12""></polyline></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Guild Ranking", TypeKey = "guild", TypeId = 3, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><path d=""M17 21v-2a4 4 0 0 0-4-4H5a4 4 0 0 0-4 4v2""></path><circle cx=""9"" cy=""7"" r=""4""></circle><path d=""M23 21v-2a4 4 0 0 0-3-3.87""></path><path d=""M16 3.13a4 4 0 0 1 0 7.75""></path></svg>", SqlQuery = "SELECT [Name], Points FROM SILKROAD_R_SHARD.DBO._Guild WHERE ID != 0 ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Union Ranking", TypeKey = "union", TypeId = 4, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><path d=""M12 2L2 7l10 5 10-5-10-5z""></path><path d=""M2 17l10 5 10-5""></path></svg>", SqlQuery = "SELECT  (SELECT TOP 1 Name FROM _Guild WHERE Alliance = G.Alliance ORDER BY Lvl DESC) AS Name, SUM(Lvl) AS Points FROM _Guild G WHERE G.Alliance > 0 GROUP BY G.Alliance ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "ELO Rank", TypeKey = "elo", TypeId = 5, Icon = @"<svg viewBox=""0 0 24 24"" fill=""currentColor""><path d=""M12 2l3.09 6.26L22 9.27l-5 4.87 1.18 6.88L12 17.77l-6.18 3.25L7 14.14 2 9.27l6.91-1.01L12 2z""/></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Honor League", TypeKey = "honor", TypeId = 6, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><circle cx=""12"" cy=""8"" r=""7""></circle><polyline points=""8.21 13.89 7 23 12 20 17 23 15.79 13.88""></polyline></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Job Rankings", TypeKey = "job", TypeId = 7, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><rect x=""2"" y=""7"" width=""20"" height=""14"" rx=""2"" ry=""2""></rect><path d=""M16 21V5a2 2 0 0 0-2-2h-4a2 2 0 0 0-2 2v16""></path></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" },
                            new _WebRankingTabs { Name = "Unique", TypeKey = "unique", TypeId = 8, Icon = @"<svg viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2""><path d=""M12 2v20M17 5H9.5a3.5 3.5 0 0 0 0 7h5a3.5 3.5 0 0 1 0 7H6""></path></svg>", SqlQuery = "SELECT CharName16, Points FROM SILKROAD_R_SHARD.DBO._Char ORDER BY Points DESC" }
                        });
                        // Each seed block saves on its own. A failure while seeding settings or
                        // news therefore does not roll back the ranking tabs already committed
                        // here.
                        db.SaveChanges();
                    }

                    // Uses the same empty-table rule as the tabs. The six keys are inserted only
                    // if _WebSettings holds no rows at all, so a single missing key is never
                    // re-added on its own.
                    if (!db.WebSettings.Any())
                    {
                        // Key is the table's primary key while ID is only an identity, so two
                        // entries with the same Key would make SaveChanges fail. The HOME_TEXT
                        // keys are numbered 1 to 4.
                        db.WebSettings.AddRange(new _WebSettings[]
                        {
                            new _WebSettings { Key = "HOME_CAP", Value = "125 CAP" },
                            new _WebSettings { Key = "HOME_RACE", Value = "EU + CH" },
                            new _WebSettings { Key = "HOME_TEXT_1", Value = "OPEN MARKET" },
                            new _WebSettings { Key = "HOME_TEXT_2", Value = "FREE SILK" },
                            new _WebSettings { Key = "HOME_TEXT_3", Value = "DROP SYSTEM" },
                            new _WebSettings { Key = "HOME_TEXT_4", Value = "SOX WEAPONS" }
                        });
                        // Commits the settings separately from the tabs and news.
                        db.SaveChanges();
                    }

                    // Seeds one news item only when _WebNews is empty. Once an admin deletes every
                    // article, this welcome item reappears at the next start.
                    if (!db.WebNews.Any())
                    {
                        // Date is set from the local DateTime.Now, so EF sends an explicit value
                        // instead of leaving it to the GETDATE() column default. Category, Title
                        // and Content are filled because those columns are NOT NULL.
                        db.WebNews.Add(new _WebNews
                        {
                            Title = "Welcome to Vanguard",
                            Content = "<p>Welcome to the new Vanguard server! We are happy to have you here.</p>",
                            Category = "NEWS",
                            ImageURL = "/assets/images/news/welcome.jpg",
                            Descr = "Welcome to the grand opening...",
                            Date = DateTime.Now
                        });
                        // Last database write. After it, the context is disposed when the using
                        // block closes.
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs only the exception message, with no stack trace, at Warning level and
                // carries on. The web tables may then be partly created or unseeded, while every
                // route below is still registered.
                Log.Warning($"Error initializing web tables: {ex.Message}");
            }

            // Every entry goes into Watson's pre-authentication routing table, which the server
            // checks before its own authentication step. Any check on the caller for a given route
            // therefore happens inside that route's handler. The second argument is an exact path,
            // and each route passes WebserverManager.ExceptionHandler for exceptions its handler
            // throws.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/login", WebLogin, WebserverManager.ExceptionHandler);
            // Registered for POST only, so a GET to this path does not match this entry.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/register", WebRegister, WebserverManager.ExceptionHandler);
            // Registered for GET, unlike login and register, which are POST entries.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/captcha", GetCaptcha, WebserverManager.ExceptionHandler);
            // Static paths match exactly, so /web/api/home and every path after it are separate,
            // independent entries with no prefix matching.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/home", GetHome, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/download", GetDownload, WebserverManager.ExceptionHandler);
            // This path and the /web/api/ranking/tabs entry below are two distinct exact matches.
            // The longer path does not fall through to this handler.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/ranking", GetRanking, WebserverManager.ExceptionHandler);
            // Served by its own handler, GetRankingTabs, separate from the admin ranking-tabs
            // routes registered further down.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/ranking/tabs", GetRankingTabs, WebserverManager.ExceptionHandler);
            // The news listing, detail and categories are three separate exact paths, each with
            // its own handler.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/news", GetNews, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/news/detail", GetNewsDetail, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/news/categories", GetNewsCategories, WebserverManager.ExceptionHandler);
            // This path sits under the ranking prefix but is matched exactly, like every Static
            // entry.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/ranking/player", GetPlayerDetail, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/map/players", GetMapPlayers, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/consignment/list", GetConsignmentItems, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/event-schedule", GetEventSchedule, WebserverManager.ExceptionHandler);
            // Guild and union detail have separate paths and separate handlers.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/guild/detail", GetGuildDetail, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/union/detail", GetUnionDetail, WebserverManager.ExceptionHandler);
            // Registered for POST only, and ChangeEmail below follows the same pattern.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/account/password", ChangePassword, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/account/email", ChangeEmail, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/streams", GetStreams, WebserverManager.ExceptionHandler);
            // The same admin streams path is registered twice with different methods. POST goes to
            // AddStream and DELETE goes to DeleteStream, because Watson matches on both method and
            // path.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/streams", AddStream, WebserverManager.ExceptionHandler);
            // DELETE entry for the streams path, routed to DeleteStream.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.DELETE, "/web/api/admin-panel/streams", DeleteStream, WebserverManager.ExceptionHandler);

            // Profile Actions
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/user/dashboard", GetDashboardStats, WebserverManager.ExceptionHandler);
            // Registered for POST rather than GET, so only POST requests to this path reach
            // GetCharacters.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/characters", GetCharacters, WebserverManager.ExceptionHandler);
            // GET lists vote sites, while the POST route below goes to SubmitVote.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/vote", GetVoteSites, WebserverManager.ExceptionHandler);
            // Submission route. It is separate from the per-site postback routes added in the loop
            // further down.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/vote/submit", SubmitVote, WebserverManager.ExceptionHandler);
            /* Donation routes */
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/donation", GetDonationConfig, WebserverManager.ExceptionHandler);
            // Static POST route. The callback and webhook routes after it use the Parameter table
            // instead because their paths contain a placeholder.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/donation/init", InitPayment, WebserverManager.ExceptionHandler);
            // Parameter route. The {provider} segment is captured from the path, so for example
            // GET /web/api/donation/callback/abc reaches ProcessPaymentCallback with provider
            // "abc" in the request's URL parameters.
            _server.Routes.PreAuthentication.Parameter.Add(HttpMethod.GET, "/web/api/donation/callback/{provider}", ProcessPaymentCallback, WebserverManager.ExceptionHandler);
            // POST is typically used for webhooks
            _server.Routes.PreAuthentication.Parameter.Add(HttpMethod.POST, "/web/api/donation/webhook/{provider}", ProcessPaymentWebhook, WebserverManager.ExceptionHandler);
            // GET and POST share this path, and the method decides whether the list handler or the
            // update handler runs.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/donation-providers", GetAdminDonationProviders, WebserverManager.ExceptionHandler);
            // POST entry for the admin donation-providers path, routed to
            // UpdateAdminDonationProvider.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/donation-providers", UpdateAdminDonationProvider, WebserverManager.ExceptionHandler);
            // The log and history routes through /web/api/global-history are all read-only GET
            // entries.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/unique-history", GetUniqueHistory, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/sox-log", GetSoxLog, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/pvp-log", GetPvpLog, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/job-log", GetJobLog, WebserverManager.ExceptionHandler);
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/global-history", GetGlobalHistory, WebserverManager.ExceptionHandler);
            // Two separate drop search paths, one per handler.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/drop/search", SearchDrops, WebserverManager.ExceptionHandler);
            // Mob drop search, an exact GET path.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/drop/mobs", SearchMobDrops, WebserverManager.ExceptionHandler);

            // Dynamic Vote Endpoints
            foreach (var site in _voteSites)
            {
                // Reads _voteSites at the moment Register runs, so that collection must already be
                // filled. Entries added later get no route. Each site yields one exact path built
                // from its Route, for example a Route of "x" gives /web/api/postback/x. Every such
                // path maps to the same ProcessVotePostback, so no site argument is passed and the
                // handler works only from the request itself.
                _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, $"/web/api/postback/{site.Route}", ProcessVotePostback, WebserverManager.ExceptionHandler);
            }

            /* Admin Panel routes */
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/home", GetAdminPanelHome, WebserverManager.ExceptionHandler);
            // Create, update and delete news share one path. POST, PUT and DELETE pick AddNews,
            // UpdateNews or DeleteNews.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/news", AddNews, WebserverManager.ExceptionHandler);
            // PUT entry for the admin news path, routed to UpdateNews.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.PUT, "/web/api/admin-panel/news", UpdateNews, WebserverManager.ExceptionHandler);
            // DELETE entry for the admin news path, routed to DeleteNews.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.DELETE, "/web/api/admin-panel/news", DeleteNews, WebserverManager.ExceptionHandler);
            // Downloads have POST and DELETE here but no PUT entry, so a PUT to this path matches
            // no route in this table.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/downloads", AddDownload, WebserverManager.ExceptionHandler);
            // DELETE entry for the admin downloads path, routed to DeleteDownload.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.DELETE, "/web/api/admin-panel/downloads", DeleteDownload, WebserverManager.ExceptionHandler);
            // GET reads settings and POST below writes them, both on one path.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/settings", GetSettings, WebserverManager.ExceptionHandler);
            // POST entry for the admin settings path, routed to UpdateSettings.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/settings", UpdateSettings, WebserverManager.ExceptionHandler);
            // The ranking-tabs admin path has all four methods registered. GET lists, POST adds,
            // PUT updates and DELETE removes.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/ranking-tabs", GetAdminRankingTabs, WebserverManager.ExceptionHandler);
            // POST entry for the admin ranking-tabs path, routed to AddRankingTab.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/ranking-tabs", AddRankingTab, WebserverManager.ExceptionHandler);
            // PUT entry for the admin ranking-tabs path, routed to UpdateRankingTab.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.PUT, "/web/api/admin-panel/ranking-tabs", UpdateRankingTab, WebserverManager.ExceptionHandler);
            // DELETE entry for the admin ranking-tabs path, routed to DeleteRankingTab.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.DELETE, "/web/api/admin-panel/ranking-tabs", DeleteRankingTab, WebserverManager.ExceptionHandler);


            // Dynamic Pages
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/pages", GetPagesNav, WebserverManager.ExceptionHandler);
            // Parameter route whose last segment becomes {slug}, for example /web/api/pages/rules
            // gives slug "rules". The unique IX_WebPages_Slug index created above keeps any slug
            // to at most one row in _WebPages. The bare /web/api/pages path is a separate Static
            // entry.
            _server.Routes.PreAuthentication.Parameter.Add(HttpMethod.GET, "/web/api/pages/{slug}", GetPageDetail, WebserverManager.ExceptionHandler);
            // The admin pages routes use a path separate from the public pages routes, with all
            // four methods on it.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.GET, "/web/api/admin-panel/pages", GetAdminPages, WebserverManager.ExceptionHandler);
            // POST entry for the admin pages path, routed to AddPage.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.POST, "/web/api/admin-panel/pages", AddPage, WebserverManager.ExceptionHandler);
            // PUT entry for the admin pages path, routed to UpdatePage.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.PUT, "/web/api/admin-panel/pages", UpdatePage, WebserverManager.ExceptionHandler);
            // DELETE entry for the admin pages path and the last route added. After Register
            // returns, the route table holds every entry above plus one postback route per vote
            // site.
            _server.Routes.PreAuthentication.Static.Add(HttpMethod.DELETE, "/web/api/admin-panel/pages", DeletePage, WebserverManager.ExceptionHandler);

        }
    }
}
