/*
 * Holds an optional description and optional text for each id.
 */
namespace Database.VanGuard;

public partial class SharedPlainText
{
    public int Id { get; set; }

    public string? Descr { get; set; } = null!;

    public string? Text { get; set; } = null!;
}
