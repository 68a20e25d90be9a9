namespace Database.SILKROAD_R_SHARD;

public partial class SiegeFortress
{
    public int FortressId { get; set; }

    /// <summary>
    /// Owning guild; 0 while the fortress is unoccupied. Nullable so that loading Guild with the
    /// fortress keeps fortresses whose guild row is missing.
    /// </summary>
    public int? GuildId { get; set; }

    public int TaxRatio { get; set; }

    public string Introduction { get; set; }

    public virtual Guild Guild { get; set; }
}
