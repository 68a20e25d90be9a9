/*
 * Stores one required tool name for each integer id.
 */
namespace Database.VanGuard;

public partial class _GatewaySecurityTools
{
    public int ID { get; set; }

    public string ToolName { get; set; } = null!;
}
