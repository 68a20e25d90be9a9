/*
 * Entity Framework Core context for the account database, exposing four of its tables as sets.
 * Each instance connects through DatabaseManager.SroVtAccountConnectionString, and OnModelCreating
 * binds each entity to its table and column names.
 */
using Microsoft.EntityFrameworkCore;

namespace BelleVan.Database.Context;

public partial class SILKROAD_R_ACCOUNT : DbContext
{
    /// <summary>
    /// Lets callers write new SILKROAD_R_ACCOUNT(), leaving OnConfiguring to supply the connection.
    /// </summary>
    public SILKROAD_R_ACCOUNT()
    {
    }

    public SILKROAD_R_ACCOUNT(DbContextOptions<SILKROAD_R_ACCOUNT> options)
        : base(options)
    {
    }

    public virtual DbSet<global::Database.SILKROAD_R_ACCOUNT.TB_LogEventFlag> LogEventFlagInfos { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_ACCOUNT.RigidItemNameDesc> RigidItemNameDescs { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_ACCOUNT.SecondaryPassword> SecondaryPasswords { get; set; }

    public virtual DbSet<global::Database.SILKROAD_R_ACCOUNT.TbUser> TbUsers { get; set; }

    /// <summary>
    /// EF Core calls this for every instance, including one built with options, so the SQL Server
    /// connection string here is applied in either case.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlServer(DatabaseManager.SroVtAccountConnectionString);

    /// <summary>
    /// Maps each entity to the account database's table and column names. Flag and UserJid are
    /// written by the code itself, so the database does not generate them.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<global::Database.SILKROAD_R_ACCOUNT.TB_LogEventFlag>(entity =>
        {
            // The flag value itself is the key, so each flag can have at most one row.
            entity.HasKey(e => e.Flag);

            entity.ToTable("TB_LogEventFlag");

            entity.Property(e => e.Flag).ValueGeneratedNever();
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_ACCOUNT.RigidItemNameDesc>(entity =>
        {
            entity.HasKey(e => e.StrId);

            entity.ToTable("_RigidItemNameDesc");

            // Column names are given wherever they differ from the property names, such as StrID
            // and ENG, since EF would otherwise use the property names.
            entity.Property(e => e.StrId).HasColumnName("StrID");
            entity.Property(e => e.Eng).HasColumnName("ENG");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_ACCOUNT.SecondaryPassword>(entity =>
        {
            entity.HasKey(e => e.UserJid);

            entity.ToTable("_SecondaryPassword");

            entity.Property(e => e.UserJid)
                .ValueGeneratedNever()
                .HasColumnName("UserJID");
        });

        modelBuilder.Entity<global::Database.SILKROAD_R_ACCOUNT.TbUser>(entity =>
        {
            // Unlike UserJid, Jid is not marked ValueGeneratedNever, so EF's default key
            // conventions decide whether the database generates it.
            entity.HasKey(e => e.Jid);

            entity.ToTable("TB_User");

            entity.Property(e => e.Jid).HasColumnName("JID");
            entity.Property(e => e.PortalJid).HasColumnName("PortalJID");
            entity.Property(e => e.StrUserId).HasColumnName("StrUserID");
            entity.Property(e => e.Password).HasColumnName("password");
            entity.Property(e => e.SecPrimary).HasColumnName("sec_primary");
            entity.Property(e => e.SecContent).HasColumnName("sec_content");
            entity.Property(e => e.UserIp).HasColumnName("UserIP");
        });
    }
}
