/*
 * Entity exposing a single property, the integer Id.
 */
namespace Database.VanGuard;

public partial class TempBrclientConfig
{
    public int Id { get; set; }
}
