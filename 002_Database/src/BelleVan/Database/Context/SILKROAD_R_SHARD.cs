using Microsoft.EntityFrameworkCore;

namespace BelleVan.Database.Context;

public partial class SILKROAD_R_SHARD : DbContext
{
    public SILKROAD_R_SHARD()
    {
    }

    public SILKROAD_R_SHARD(DbContextOptions<SILKROAD_R_SHARD> options)
        : base(options)
    {
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlServer(DatabaseManager.SroVtShardConnectionString);
}
