/*
 * Entity Framework Core context for the shard database: each DbSet exposes one table, and
 * OnModelCreating binds every entity to its underscore-prefixed table, its key and the column
 * spellings that differ from the property names. OnConfiguring calls UseSqlServer with
 * DatabaseManager.SroVtShardConnectionString without checking whether options were already
 * supplied, so both constructors end up on the same connection setup. Many entities use composite
 * keys, such as character plus slot or guild plus character, so Find needs every key part in the
 * order HasKey lists them. The relations declared here let queries include a character's
 * masteries, a guild's crest, members and fortresses, and the item behind a pet inventory slot or
 * a market entry.
 */
using Microsoft.EntityFrameworkCore;

namespace BelleVan.Database.Context;

public partial class SILKROAD_R_SHARD : DbContext
{
    /// <summary>
    /// Used when code creates the context directly with new; the provider and connection then come
    /// only from OnConfiguring.
    /// </summary>
    public SILKROAD_R_SHARD()
    {
    }

    /// <summary>
    /// OnConfiguring still runs after these options are applied and calls UseSqlServer without
    /// testing IsConfigured.
    /// </summary>
    public SILKROAD_R_SHARD(DbContextOptions<SILKROAD_R_SHARD> options)
        : base(options)
    {
    }

    /// <summary>
    /// Keyed by CharId; the CharSkillMasteries navigation is filled from _CharSkillMastery rows
    /// that carry the same CharID.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.Char> Chars { get; set; }

    /// <summary>
    /// Guild rows can include their crest, members and siege fortresses through the navigations
    /// configured below.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.Guild> Guilds { get; set; }

    /// <summary>
    /// One row per CosID and Slot pair; the Item navigation reaches the _Items row whose ID64
    /// equals the slot's ItemID.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.InvCo> InvCos { get; set; }

    /// <summary>
    /// Keyed by CharId and Slot, so a character has at most one row per slot.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.Inventory> Inventories { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.InventoryForAvatar> InventoryForAvatars { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.Item> Items { get; set; }

    /// <summary>
    /// Keyed by PersnalId, spelled exactly as the column; each entry can include its _Items row
    /// through ItemID.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.OpenMarket> OpenMarkets { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefFmnTidGroupMap> RefFmnTidGroupMaps { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefObjCommon> RefObjCommons { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefObjItem> RefObjItems { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefSkill> RefSkills { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefSkillMastery> RefSkillMasteries { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.RefUistringMt> RefUistringMts { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_SHARD.SiegeFortress> SiegeFortresses { get; set; }

    /// <summary>
    /// The key is the pair UserJid and CharId, so each account and character pair appears once and
    /// one account can own several character rows.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.User> Users { get; set; }

    /// <summary>
    /// Keyed by UserJid alone, so there is at most one row per account.
    /// </summary>
    public virtual DbSet<global::Database.SILKROAD_R_SHARD.UserTradeConflictJob> UserTradeConflictJobs { get; set; }

    /// <summary>
    /// Runs on every context instance, whichever constructor built it.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlServer(DatabaseManager.SroVtShardConnectionString);

    /// <summary>
    /// Maps each entity to the game's table and column names (the spelling the code's raw SQL
    /// uses). CharSkillMastery, GuildMember, GuildCrest and TradeEquipInventory have no set of
    /// their own: they are reached through navigations or Set&lt;T&gt;().
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Properties whose names match their column need no HasColumnName; only those whose casing
        // or underscores differ are listed.
        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.Char>(entity =>
        {
            entity.HasKey(e => e.CharId);

            entity.ToTable("_Char");

            // Without these renames EF would use the property name as the column name, for example
            // CharId instead of CharID.
            entity.Property(e => e.CharId).HasColumnName("CharID");
            entity.Property(e => e.RefObjId).HasColumnName("RefObjID");
            entity.Property(e => e.GuildId).HasColumnName("GuildID");
            entity.Property(e => e.Hp).HasColumnName("HP");
            entity.Property(e => e.Mp).HasColumnName("MP");
            entity.Property(e => e.DailyPk).HasColumnName("DailyPK");
            entity.Property(e => e.TotalPk).HasColumnName("TotalPK");
            entity.Property(e => e.PkpenaltyPoint).HasColumnName("PKPenaltyPoint");
            // The job level columns carry an underscore that the property names drop.
            entity.Property(e => e.JobLvlTrader).HasColumnName("JobLvl_Trader");
            entity.Property(e => e.JobLvlHunter).HasColumnName("JobLvl_Hunter");
            entity.Property(e => e.JobLvlRobber).HasColumnName("JobLvl_Robber");

            // WithOne() names no back reference, so CharSkillMastery has no navigation to its
            // character; its CharId is the foreign key and also part of its own key, so moving a
            // mastery to another character means a new row, not an edited one.
            entity.HasMany(d => d.CharSkillMasteries).WithOne().HasForeignKey(d => d.CharId);
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.CharSkillMastery>(entity =>
        {
            // One row per character per mastery: the key is CharId plus MasteryId.
            entity.HasKey(e => new { e.CharId, e.MasteryId });

            entity.ToTable("_CharSkillMastery");

            entity.Property(e => e.CharId).HasColumnName("CharID");
            entity.Property(e => e.MasteryId).HasColumnName("MasteryID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.Guild>(entity =>
        {
            entity.HasKey(e => e.Id);

            entity.ToTable("_Guild");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.GatheredSp).HasColumnName("GatheredSP");

            // One-to-one: the crest's GuildId is both its key and its foreign key, so a guild has
            // at most one crest row.
            entity.HasOne(d => d.GuildCrest).WithOne().HasForeignKey<global::Database.SILKROAD_R_SHARD.GuildCrest>(d => d.GuildId);
            // Members are keyed by GuildId plus CharId, so a character appears at most once in a
            // given guild.
            entity.HasMany(d => d.GuildMembers).WithOne().HasForeignKey(d => d.GuildId);
            // Unlike the crest and members, SiegeFortress has a Guild navigation back, so a
            // fortress query can include its owning guild.
            entity.HasMany(d => d.SiegeFortresses).WithOne(p => p.Guild).HasForeignKey(d => d.GuildId);
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.GuildCrest>(entity =>
        {
            entity.HasKey(e => e.GuildId);

            entity.ToTable("_GuildCrest");

            entity.Property(e => e.GuildId).HasColumnName("GuildID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.GuildMember>(entity =>
        {
            entity.HasKey(e => new { e.GuildId, e.CharId });

            entity.ToTable("_GuildMember");

            entity.Property(e => e.GuildId).HasColumnName("GuildID");
            entity.Property(e => e.CharId).HasColumnName("CharID");
            // GP_Donation has an underscore the property name drops.
            entity.Property(e => e.GpDonation).HasColumnName("GP_Donation");
            entity.Property(e => e.RefObjId).HasColumnName("RefObjID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.InvCo>(entity =>
        {
            // The pet inventory key is the pet's CosID plus the slot number.
            entity.HasKey(e => new { e.Cosid, e.Slot });

            entity.ToTable("_InvCOS");

            entity.Property(e => e.Cosid).HasColumnName("CosID");
            entity.Property(e => e.ItemId).HasColumnName("ItemID");

            // WithMany() leaves Item without a collection back to the pet slots that hold it.
            entity.HasOne(d => d.Item).WithMany().HasForeignKey(d => d.ItemId);
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.Inventory>(entity =>
        {
            // Same key shape as TradeEquipInventory and InventoryForAvatar: character plus slot.
            entity.HasKey(e => new { e.CharId, e.Slot });

            entity.ToTable("_Inventory");

            entity.Property(e => e.CharId).HasColumnName("CharID");
            entity.Property(e => e.ItemId).HasColumnName("ItemID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.InventoryForAvatar>(entity =>
        {
            entity.HasKey(e => new { e.CharId, e.Slot });

            entity.ToTable("_InventoryForAvatar");

            entity.Property(e => e.CharId).HasColumnName("CharID");
            entity.Property(e => e.ItemId).HasColumnName("ItemID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.Item>(entity =>
        {
            // Items are keyed by ID64, which is the value InvCo and OpenMarket rows hold in ItemID
            // for their navigations.
            entity.HasKey(e => e.Id64);

            entity.ToTable("_Items");

            entity.Property(e => e.Id64).HasColumnName("ID64");
            entity.Property(e => e.RefItemId).HasColumnName("RefItemID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.OpenMarket>(entity =>
        {
            // The column and property keep the PersnalID spelling, so queries must use PersnalId
            // as written.
            entity.HasKey(e => e.PersnalId);

            entity.ToTable("_OpenMarket");

            entity.Property(e => e.PersnalId).HasColumnName("PersnalID");
            entity.Property(e => e.RefItemId).HasColumnName("RefItemID");
            entity.Property(e => e.ItemId).HasColumnName("ItemID");

            entity.HasOne(d => d.Item).WithMany().HasForeignKey(d => d.ItemId);
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefFmnTidGroupMap>(entity =>
        {
            // A five-part key: each combination of the group ID and the four type IDs is stored
            // once.
            entity.HasKey(e => new { e.TidGroupId, e.TypeId1, e.TypeId2, e.TypeId3, e.TypeId4 });

            entity.ToTable("_RefFmnTidGroupMap");

            entity.Property(e => e.TidGroupId).HasColumnName("TidGroupID");
            entity.Property(e => e.TypeId1).HasColumnName("TypeID1");
            entity.Property(e => e.TypeId2).HasColumnName("TypeID2");
            entity.Property(e => e.TypeId3).HasColumnName("TypeID3");
            entity.Property(e => e.TypeId4).HasColumnName("TypeID4");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefObjCommon>(entity =>
        {
            entity.HasKey(e => e.Id);

            entity.ToTable("_RefObjCommon");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.NameStrId128).HasColumnName("NameStrID128");
            // The same TypeID1 to TypeID4 spellings as RefFmnTidGroupMap, so the two tables can be
            // matched on these columns.
            entity.Property(e => e.TypeId1).HasColumnName("TypeID1");
            entity.Property(e => e.TypeId2).HasColumnName("TypeID2");
            entity.Property(e => e.TypeId3).HasColumnName("TypeID3");
            entity.Property(e => e.TypeId4).HasColumnName("TypeID4");
        });

        // Item reference stats come in pairs of lower and upper columns, _L and _U, which the
        // properties end with L and U and no underscore.
        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefObjItem>(entity =>
        {
            entity.HasKey(e => e.Id);

            entity.ToTable("_RefObjItem");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.DurL).HasColumnName("Dur_L");
            entity.Property(e => e.DurU).HasColumnName("Dur_U");
            entity.Property(e => e.PdL).HasColumnName("PD_L");
            entity.Property(e => e.PdU).HasColumnName("PD_U");
            entity.Property(e => e.Pdinc).HasColumnName("PDInc");
            entity.Property(e => e.ErL).HasColumnName("ER_L");
            entity.Property(e => e.ErU).HasColumnName("ER_U");
            entity.Property(e => e.Erinc).HasColumnName("ERInc");
            entity.Property(e => e.ParL).HasColumnName("PAR_L");
            entity.Property(e => e.ParU).HasColumnName("PAR_U");
            entity.Property(e => e.Parinc).HasColumnName("PARInc");
            entity.Property(e => e.BrL).HasColumnName("BR_L");
            entity.Property(e => e.BrU).HasColumnName("BR_U");
            entity.Property(e => e.MdL).HasColumnName("MD_L");
            entity.Property(e => e.MdU).HasColumnName("MD_U");
            entity.Property(e => e.Mdinc).HasColumnName("MDInc");
            entity.Property(e => e.MarL).HasColumnName("MAR_L");
            entity.Property(e => e.MarU).HasColumnName("MAR_U");
            entity.Property(e => e.Marinc).HasColumnName("MARInc");
            entity.Property(e => e.PdstrL).HasColumnName("PDStr_L");
            entity.Property(e => e.PdstrU).HasColumnName("PDStr_U");
            entity.Property(e => e.MdintL).HasColumnName("MDInt_L");
            entity.Property(e => e.MdintU).HasColumnName("MDInt_U");
            entity.Property(e => e.PattackMinL).HasColumnName("PAttackMin_L");
            entity.Property(e => e.PattackMinU).HasColumnName("PAttackMin_U");
            entity.Property(e => e.PattackMaxL).HasColumnName("PAttackMax_L");
            entity.Property(e => e.PattackMaxU).HasColumnName("PAttackMax_U");
            entity.Property(e => e.PattackInc).HasColumnName("PAttackInc");
            entity.Property(e => e.MattackMinL).HasColumnName("MAttackMin_L");
            entity.Property(e => e.MattackMinU).HasColumnName("MAttackMin_U");
            entity.Property(e => e.MattackMaxL).HasColumnName("MAttackMax_L");
            entity.Property(e => e.MattackMaxU).HasColumnName("MAttackMax_U");
            entity.Property(e => e.MattackInc).HasColumnName("MAttackInc");
            entity.Property(e => e.PastrMinL).HasColumnName("PAStrMin_L");
            entity.Property(e => e.PastrMinU).HasColumnName("PAStrMin_U");
            entity.Property(e => e.PastrMaxL).HasColumnName("PAStrMax_L");
            entity.Property(e => e.PastrMaxU).HasColumnName("PAStrMax_U");
            // The magic attack strength columns have an extra underscore (MAInt_Min_L) that the
            // physical ones (PAStrMin_L) lack, so these names can't be derived from the pattern
            // above.
            entity.Property(e => e.MaintMinL).HasColumnName("MAInt_Min_L");
            entity.Property(e => e.MaintMinU).HasColumnName("MAInt_Min_U");
            entity.Property(e => e.MaintMaxL).HasColumnName("MAInt_Max_L");
            entity.Property(e => e.MaintMaxU).HasColumnName("MAInt_Max_U");
            entity.Property(e => e.HrL).HasColumnName("HR_L");
            entity.Property(e => e.HrU).HasColumnName("HR_U");
            entity.Property(e => e.Hrinc).HasColumnName("HRInc");
            entity.Property(e => e.ChrL).HasColumnName("CHR_L");
            entity.Property(e => e.ChrU).HasColumnName("CHR_U");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefSkill>(entity =>
        {
            entity.HasKey(e => e.Id);

            entity.ToTable("_RefSkill");

            entity.Property(e => e.Id).HasColumnName("ID");
            // The skill columns mix underscores into otherwise plain names, so each one is
            // renamed.
            entity.Property(e => e.BasicLevel).HasColumnName("Basic_Level");
            entity.Property(e => e.UiIconFile).HasColumnName("UI_IconFile");
            entity.Property(e => e.UiSkillName).HasColumnName("UI_SkillName");
            entity.Property(e => e.UiSkillToolTipDesc).HasColumnName("UI_SkillToolTip_Desc");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefSkillMastery>(entity =>
        {
            entity.HasKey(e => e.Id);

            entity.ToTable("_RefSkillMastery");

            entity.Property(e => e.Id).HasColumnName("ID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.RefUistringMt>(entity =>
        {
            // Keyed by the code name text, with no column renames; the table name keeps its _MT
            // suffix.
            entity.HasKey(e => e.ValueCodeName128);

            entity.ToTable("_RefUIString_MT");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.SiegeFortress>(entity =>
        {
            // Fortress rows are keyed by FortressID; GuildID links them to the owning guild set up
            // in the Guild mapping.
            entity.HasKey(e => e.FortressId);

            entity.ToTable("_SiegeFortress");

            entity.Property(e => e.FortressId).HasColumnName("FortressID");
            entity.Property(e => e.GuildId).HasColumnName("GuildID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.TradeEquipInventory>(entity =>
        {
            // Keyed by character plus slot, like the other inventory tables.
            entity.HasKey(e => new { e.CharId, e.Slot });

            entity.ToTable("_TradeEquipInventory");

            entity.Property(e => e.CharId).HasColumnName("CharID");
            entity.Property(e => e.ItemId).HasColumnName("ItemID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.User>(entity =>
        {
            // The mapping matches UserJID and CharID columns to the composite key above.
            entity.HasKey(e => new { e.UserJid, e.CharId });

            entity.ToTable("_User");

            entity.Property(e => e.UserJid).HasColumnName("UserJID");
            entity.Property(e => e.CharId).HasColumnName("CharID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_SHARD.UserTradeConflictJob>(entity =>
        {
            // The account JID alone is the key here, unlike _User, which pairs it with CharID.
            entity.HasKey(e => e.UserJid);

            entity.ToTable("_UserTradeConflictJob");

            entity.Property(e => e.UserJid).HasColumnName("UserJID");
        });
    }
}
