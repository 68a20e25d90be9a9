/*
 * Exposes the VanGuard SQL Server database to Entity Framework Core as one context class, where
 * each DbSet property gives LINQ query and change-tracking access to one entity type. An instance
 * can be built with no arguments or with prebuilt options, and in both cases OnConfiguring then
 * points the SQL Server provider at DatabaseManager.VanGuardConnectionString. Entities loaded or
 * added through any of these sets are tracked by the instance that produced them and are written
 * back by calling SaveChanges on that same instance. Most entity types are spelled with a
 * global::Database.VanGuard prefix, and the rest resolve through the using directives.
 */
using Microsoft.EntityFrameworkCore;
using Vanguard_GUI.Database.VanGuard;
using BelleVan.Database.Models;

namespace BelleVan.Database.Context;

public partial class VanGuard : DbContext
{
    /// <summary>
    /// With this constructor no options come in, so the connection depends entirely on
    /// OnConfiguring below. DatabaseManager.VanGuardConnectionString must therefore be set before
    /// an instance built this way runs its first query.
    /// </summary>
    public VanGuard()
    {
    }

    /// <summary>
    /// Options passed here are combined with OnConfiguring rather than replacing it, because EF
    /// Core calls OnConfiguring for both constructors. The UseSqlServer call there still runs after
    /// these options are applied.
    /// </summary>
    public VanGuard(DbContextOptions<VanGuard> options)
        : base(options)
    {
    }
    
    /// <summary>
    /// The global:: prefix is needed because, inside namespace BelleVan.Database.Context, a bare
    /// Database.VanGuard would bind to BelleVan.Database first. The explicit null initializer does
    /// not leave the set null: initializers run before the DbContext base constructor, and EF Core
    /// then assigns every DbSet property that has a setter.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.GameServerBlackMarket_Withdraw_PaymentMethods> GameServerBlackMarket_Withdraw_PaymentMethods { get; set; } = null;
    /// <summary>
    /// This entity type is unqualified, so it resolves through the imported namespaces or the
    /// enclosing ones. Adding a same-named type to another imported namespace would make the
    /// reference ambiguous and break compilation.
    /// </summary>
    public virtual DbSet<GameServerActiveSkill> GameServerActiveSkills { get; set; } = null;

    /// <summary>
    /// By EF Core convention, the default table name comes from the property, not the class. Here
    /// that gives ClientLessLoginData rather than ClientLessLoginDatum, unless the model maps the
    /// table explicitly.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.ClientLessLoginDatum> ClientLessLoginData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerAchievementItem> GameServerAchievementItems { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerAchievementItemsRecord> GameServerAchievementItemsRecords { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerBanDatum> GameServerBanData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomColorDatum> GameServerCustomColorData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomExp> GameServerCustomExps { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomIconDatum> GameServerCustomIconData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomIconRecord> GameServerCustomIconRecords { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomItemConfirmBox> GameServerCustomItemConfirmBoxes { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomMacroOption> GameServerCustomMacroOptions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomMacroPartyBuff> GameServerCustomMacroPartyBuffs { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomMacroPartyOption> GameServerCustomMacroPartyOptions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomNpcinteraction> GameServerCustomNpcinteractions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomRanking> GameServerCustomRankings { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomRankingRecord> GameServerCustomRankingRecords { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerCustomTitleStorage> GameServerCustomTitleStorages { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerDisableInteraction> GameServerDisableInteractions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerDiscordNotification> GameServerDiscordNotifications { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerEventScheduling> GameServerEventSchedulings { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerEventSchedulingRegisterParticipant> GameServerEventSchedulingRegisterParticipants { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerHideVisualEffectRegion> GameServerHideVisualEffectRegions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerHideVisualEffectSkillId> GameServerHideVisualEffectSkillIds { get; set; }

    /// <summary>
    /// Each set here is virtual, so a test double or proxy can override it. Renaming any property
    /// changes its default table name, and the mapping breaks unless the model configures the name.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.GameServerJackpot> GameServerJackpots { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerJobbingGood> GameServerJobbingGoods { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerJobbingQuotation> GameServerJobbingQuotations { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerJobbingShop> GameServerJobbingShops { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerMatchingLog> GameServerMatchingLogs { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerMatchingRegisterParticipant> GameServerMatchingRegisterParticipants { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerOnlinePlayerStatus> GameServerOnlinePlayerStatuses { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefMonsterDropDatum> GameServerRefMonsterDropData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingHunterActivity> GameServerRefRankingHunterActivities { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingHunterContribution> GameServerRefRankingHunterContributions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingRobberActivity> GameServerRefRankingRobberActivities { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingRobberContribution> GameServerRefRankingRobberContributions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingTraderActivity> GameServerRefRankingTraderActivities { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRefRankingTraderContribution> GameServerRefRankingTraderContributions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRegion> GameServerRegions { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRegionsFlag> GameServerRegionsFlags { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerRollDiceDropItem> GameServerRollDiceDropItems { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerStarEffectColor> GameServerStarEffectColors { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerTrader> GameServerTraders { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerTraderJobSuit> GameServerTraderJobSuits { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerWebAppsKey> GameServerWebAppsKeys { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameserverAnalyzerDatum> GameserverAnalyzerData { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameserverChatCommand> GameserverChatCommands { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameserverPandoraMonstersReplace> GameserverPandoraMonstersReplaces { get; set; }

    public virtual DbSet<global::Database.VanGuard.GatewayOverrideServerList> GatewayOverrideServerLists { get; set; }

    /// <summary>
    /// ShardManagerBattlePasses and ShardManagerBattlePassRecords, declared here and on the next
    /// line, are separate entity types with separate sets. Saving rows from both in one SaveChanges
    /// call commits them in a single transaction.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.ShardManagerBattlePass> ShardManagerBattlePasses { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerBattlePassRecord> ShardManagerBattlePassRecords { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerBattleRoyaleGroup> ShardManagerBattleRoyaleGroups { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerBattleRoyaleInstantPosition> ShardManagerBattleRoyaleInstantPositions { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerBattleRoyalePhase> ShardManagerBattleRoyalePhases { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerBattleRoyalePhaseRender> ShardManagerBattleRoyalePhaseRenders { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerCommand> ShardManagerCommands { get; set; }

    /// <summary>
    /// The property name ShardManagerEventTrivia, not the class name ShardManagerEventTrivium,
    /// gives the default table name.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.ShardManagerEventTrivium> ShardManagerEventTrivia { get; set; }

    public virtual DbSet<global::Database.VanGuard.ShardManagerParty> ShardManagerParties { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedContentConfig> SharedContentConfigs { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedGlobalColorConfig> SharedGlobalColorConfigs { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedHwidlogin> SharedHwidlogins { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedPlainText> SharedPlainTexts { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedReferralSystemDatum> SharedReferralSystemData { get; set; }

    public virtual DbSet<global::Database.VanGuard.SharedReferredSystemReward> SharedReferredSystemRewards { get; set; }

    public virtual DbSet<global::Database.VanGuard.SilkTransactionLog> SilkTransactionLogs { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBravatarInventory> TempBravatarInventories { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrclientConfig> TempBrclientConfigs { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrdatum> TempBrdata { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrinventory> TempBrinventories { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrskill> TempBrskills { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrskillMastery> TempBrskillMasteries { get; set; }

    public virtual DbSet<global::Database.VanGuard.TempBrtimedJob> TempBrtimedJobs { get; set; }
    
    /// <summary>
    /// From here on, several entity types are referenced without global::. They bind through the
    /// using directives, so moving a type between namespaces needs no change here as long as it
    /// stays in an imported one.
    /// </summary>
    public virtual DbSet<GatewayForwardingPortData> GatewayForwardingPortDatas { get; set; }

    /// <summary>
    /// The property name differs from the entity type. By convention the default table is EpinCode,
    /// not GameServerEpinCode, so renaming this property to match the type would point queries at a
    /// different table.
    /// </summary>
    public virtual DbSet<GameServerEpinCode> EpinCode { get; set; }
    
    public virtual DbSet<GameServerEpinCodeRecords> EpinCodeRecords { get; set; }
    
    public virtual DbSet<GUICommands> GUICommands { get; set; }
    
    /// <summary>
    /// The leading underscore belongs only to the class name. The property, and so the default
    /// table name, is GUISearchAndDestroy.
    /// </summary>
    public virtual DbSet<_GUISearchAndDestroy> GUISearchAndDestroy { get; set; }
    
    public virtual DbSet<_PanelModulesMonitor> PanelModulesMonitor { get; set; }

    public virtual DbSet<PanelTaskScheduler> PanelTaskScheduler { get; set; }

    public virtual DbSet<global::Database.VanGuard.GameServerMonster> GameServerMonsters { get; set; }
    /// <summary>
    /// The sets from here on sit on consecutive lines, but each one still maps its own entity type
    /// independently of its neighbours.
    /// </summary>
    public virtual DbSet<GameServerBlockPurchaseBackItem> GameServerBlockPurchaseBackItems { get; set; }
    public virtual DbSet<GameServerChatAutomaticBanWord> GameServerChatAutomaticBanWords { get; set; }
    /// <summary>
    /// The singular property name GameServerCustomAlchemyElixirRate becomes the default table name.
    /// The same holds for the powder-rate set on the next line.
    /// </summary>
    public virtual DbSet<GameServerCustomAlchemyElixirRate> GameServerCustomAlchemyElixirRate { get; set; }
    public virtual DbSet<GameServerCustomAlchemyPowderRate> GameServerCustomAlchemyPowderRate { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerCustomNpcInteractionDefault> GameServerCustomNpcInteractionDefault { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerGuideIcon> GameServerGuideIcons { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerRegionItem> GameServerRegionItem { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerRegionSkill> GameServerRegionSkill { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerHideItemsData> GameServerHideItemsData { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerEventTeamData> GameServerEventTeamData { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerChatReport> GameServerChatReports { get; set; }
    public virtual DbSet<global::Database.VanGuard.GameServerCustomPills> GameServerCustomPills { get; set; }
    /// <summary>
    /// This type is fully qualified even though its namespace is imported at the top. That pins the
    /// reference to Vanguard_GUI.Database.VanGuard regardless of which other imported namespace
    /// might declare the same simple name.
    /// </summary>
    public virtual DbSet<global::Vanguard_GUI.Database.VanGuard.GatewayOTPVerificationUsers> GatewayOTPVerificationUser { get; set; }
    public virtual DbSet<global::Vanguard_GUI.Database.VanGuard.PanelStallAccount> PanelStallAccounts { get; set; }
    /// <summary>
    /// PanelStallAccountsItem is unqualified while PanelStallAccount on the line above is fully
    /// qualified. Both still reach the same model, because every referenced type becomes an entity
    /// of this context.
    /// </summary>
    public virtual DbSet<PanelStallAccountsItem> PanelStallAccountsItems { get; set; }
    /// <summary>
    /// GameServerBlackMarketWithdraw here and GameServerBlackMarket_Withdraw_PaymentMethods near
    /// the top are different types, mapped to different default tables.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.GameServerBlackMarketWithdraw> GameServerBlackMarketWithdraw { get; set; }
    /// <summary>
    /// The underscore-prefixed web types map to properties without the underscore. For example,
    /// _WebSettings is exposed as WebSettings, and that property name is its default table name.
    /// </summary>
    public virtual DbSet<_WebSettings> WebSettings { get; set; }
    public virtual DbSet<_WebNews> WebNews { get; set; }
    public virtual DbSet<_WebDownloadLinks> WebDownloadLinks { get; set; }
    public virtual DbSet<_WebRankingTabs> WebRankingTabs { get; set; }
    public virtual DbSet<_WebPages> WebPages { get; set; }
    public virtual DbSet<VoteLog> VoteLogs { get; set; }
    public virtual DbSet<DonateLog> DonateLogs { get; set; }
    public virtual DbSet<_DonateProviders> DonateProviders { get; set; }
    public virtual DbSet<_WebUniqueKillsLog> WebUniqueKillsLogs { get; set; }
    public virtual DbSet<_WebLatestSoxDropLog> WebLatestSoxDropLogs { get; set; }
    public virtual DbSet<_WebPVPKillsLog> WebPVPKillsLogs { get; set; }
    public virtual DbSet<_WebJobKillsLog> WebJobKillsLogs { get; set; }
    public virtual DbSet<_WebLatestGlobals> WebLatestGlobals { get; set; }
    /// <summary>
    /// The last group returns to global::Database.VanGuard types. Two of them start with an
    /// underscore, and as above the property names drop it.
    /// </summary>
    public virtual DbSet<global::Database.VanGuard.GameServerMacroUseLimitation> GameServerMacroUseLimitations { get; set; }
    public virtual DbSet<global::Database.VanGuard._GameServerJobbingExportDetails> GameServerJobbingExportDetails { get; set; }
    public virtual DbSet<global::Database.VanGuard._GatewaySecurityTools> GatewaySecurityTools { get; set; }
    public virtual DbSet<global::Database.VanGuard._GatewayGMSecurity> GatewayGMSecurity { get; set; }

    /// <summary>
    /// The connection string is read when an instance is configured, which EF Core does lazily on
    /// first use. A change to DatabaseManager.VanGuardConnectionString therefore reaches every
    /// instance configured after the change, but not one already configured. If the value is null
    /// or empty at that moment, the first query on the instance fails, not the constructor.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlServer(DatabaseManager.VanGuardConnectionString);
}
