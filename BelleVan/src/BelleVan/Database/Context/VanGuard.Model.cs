/*
 * Builds the VanGuard model in two passes: a reflection loop first maps each DbSet whose entity
 * has no [Table] attribute to an underscore plus the set's property name, then explicit calls
 * rename tables and declare keys. The explicit ToTable calls come after the loop, so their names
 * replace whatever the loop assigned. The last call relates epin code records to their code
 * through EpinCode_ID.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Vanguard_GUI.Database.VanGuard;
using BelleVan.Database.Models;

namespace BelleVan.Database.Context;

public partial class VanGuard
{
    /// <summary>
    /// The VanGuard tables carry a leading underscore before the set's name, as the code's own SQL
    /// names them (_PanelStallAccounts, _GameServerMacroUseLimitations, _PanelModulesMonitor);
    /// entities with a [Table] keep theirs. _WebVoteLog is named as WebActions.Register creates it;
    /// DonateLog's columns are not those of Register's _WebDonateLog, so it maps to _WebDonateLogs.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Only public properties typed as DbSet<T> are picked up; an entity reached only through a
        // navigation gets no prefix from this loop.
        foreach (var set in typeof(VanGuard).GetProperties().Where(x => x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
        {
            // Example: a set named DonateProviders of type DbSet<_DonateProviders> would be mapped
            // to _DonateProviders here, then renamed to _WebDonateProviders further down.
            var type = set.PropertyType.GetGenericArguments()[0];
            // Entities annotated with [Table] keep the name the attribute gives them.
            if (type.GetCustomAttribute<TableAttribute>() == null)
                modelBuilder.Entity(type).ToTable("_" + set.Name);
        }

        // These names differ from the prefixed set name, so they are set after the loop to take
        // precedence.
        modelBuilder.Entity<global::Database.VanGuard.GameServerEventScheduling>().ToTable("_GameServerEventScheduling");
        modelBuilder.Entity<global::Database.VanGuard.GameServerEventSchedulingRegisterParticipant>().ToTable("_GameServerEventScheduling_Register_Participants");

        modelBuilder.Entity<VoteLog>().ToTable("_WebVoteLog");
        modelBuilder.Entity<DonateLog>(entity =>
        {
            // DonateLog is keyed by TransactionId instead of a property EF would choose by
            // convention.
            entity.HasKey(x => x.TransactionId);
            entity.ToTable("_WebDonateLogs");
        });
        modelBuilder.Entity<_DonateProviders>(entity =>
        {
            // Providers are keyed by their name, the value InitPayment and the admin endpoints
            // look up.
            entity.HasKey(x => x.Provider);
            entity.ToTable("_WebDonateProviders");
        });
        modelBuilder.Entity<_WebUniqueKillsLog>().ToTable("_WebUniqueKillsLog");
        modelBuilder.Entity<_WebLatestSoxDropLog>().ToTable("_WebLatestSoxDropLog");
        modelBuilder.Entity<_WebPVPKillsLog>().ToTable("_WebPVPKillsLog");
        modelBuilder.Entity<_WebJobKillsLog>().ToTable("_WebJobKillsLog");

        // Keys are declared explicitly; the Temp tables use CharId combined with Slot, SkillId or
        // MasteryId.
        modelBuilder.Entity<global::Database.VanGuard.SilkTransactionLog>().HasKey(x => x.LogId);
        modelBuilder.Entity<global::Database.VanGuard.TempBravatarInventory>().HasKey(x => new { x.CharId, x.Slot });
        modelBuilder.Entity<global::Database.VanGuard.TempBrinventory>().HasKey(x => new { x.CharId, x.Slot });
        modelBuilder.Entity<global::Database.VanGuard.TempBrskill>().HasKey(x => new { x.CharId, x.SkillId });
        modelBuilder.Entity<global::Database.VanGuard.TempBrskillMastery>().HasKey(x => new { x.CharId, x.MasteryId });
        // Each ranking table is keyed by Rank, so a rank appears at most once per table.
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingHunterActivity>().HasKey(x => x.Rank);
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingHunterContribution>().HasKey(x => x.Rank);
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingRobberActivity>().HasKey(x => x.Rank);
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingRobberContribution>().HasKey(x => x.Rank);
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingTraderActivity>().HasKey(x => x.Rank);
        modelBuilder.Entity<global::Database.VanGuard.GameServerRefRankingTraderContribution>().HasKey(x => x.Rank);

        // The records hold their code's ID in EpinCode_ID.
        modelBuilder.Entity<GameServerEpinCodeRecords>().HasOne(x => x.EpinCode).WithMany(x => x.EpinCodeRecords).HasForeignKey(x => x.EpinCode_ID);
    }
}
