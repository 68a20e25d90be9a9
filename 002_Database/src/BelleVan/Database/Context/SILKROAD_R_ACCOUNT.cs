using Microsoft.EntityFrameworkCore;

namespace BelleVan.Database.Context;

public partial class SILKROAD_R_ACCOUNT : DbContext
{
    public SILKROAD_R_ACCOUNT()
    {
    }

    public SILKROAD_R_ACCOUNT(DbContextOptions<SILKROAD_R_ACCOUNT> options)
        : base(options)
    {
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlServer(DatabaseManager.SroVtAccountConnectionString);
}
