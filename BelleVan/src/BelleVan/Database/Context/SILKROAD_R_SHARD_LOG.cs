/*
 * Entity Framework Core context that reads two log tables from the SILKROAD_R_SHARD_LOG SQL Server
 * database, building its connection from shared settings when no options are supplied.
 */
using Microsoft.EntityFrameworkCore;
using BelleVan.Database.Models.ShardLog;

namespace BelleVan.Database.Context
{
    public class SILKROAD_R_SHARD_LOG : DbContext
    {
        public virtual DbSet<_LogEventChar> LogEventChars { get; set; }
        public virtual DbSet<_LogEventItem> LogEventItems { get; set; }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Options passed in from outside take precedence; the settings-based connection is
            // only a fallback.
            if (!optionsBuilder.IsConfigured)
            {
                var settings = Setting.SettingsManager.Settings;
                var defaultSqlSrvConnection = $"Server={settings.Address},{settings.Port};Database=SILKROAD_R_SHARD_LOG;User Id={settings.Username};Password={settings.Password};TrustServerCertificate=True;MultipleActiveResultSets=true";
                // Compatibility level 110 makes EF Core emit only SQL that level supports.
                optionsBuilder.UseSqlServer(defaultSqlSrvConnection, o => o.UseCompatibilityLevel(110));
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<_LogEventChar>(entity =>
            {
                // Keyless entities are never tracked, so these tables can be queried but not
                // written through SaveChanges.
                entity.HasNoKey();

                entity.ToTable("_LogEventChar");
            });
            modelBuilder.Entity<_LogEventItem>(entity =>
            {
                entity.HasNoKey();

                entity.ToTable("_LogEventItem");
            });
        }
    }
}
