/*
 * Holds an optional HWID string and description for each id.
 */
namespace Database.VanGuard;

public partial class _GatewayGMSecurity
{
    public int ID { get; set; }

    public string? HWID { get; set; } = null!;

    public string? Descr { get; set; }
}
