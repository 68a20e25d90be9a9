using Microsoft.EntityFrameworkCore;

namespace BelleVan.Database.Context;

public class GB_JoymaxPortal : DbContext
{
    /// <summary>
    /// Lets the context be created without options, relying on OnConfiguring.
    /// </summary>
    public GB_JoymaxPortal()    { }

    public GB_JoymaxPortal(DbContextOptions<GB_JoymaxPortal> options) : base(options) { }

    /// <summary>
    /// Always uses DatabaseManager.PortalConnectionString with a five-second command timeout, even when
    /// options are passed in.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) => optionsBuilder.UseSqlServer(DatabaseManager.PortalConnectionString, sqlOptions => sqlOptions.CommandTimeout(5));
}
