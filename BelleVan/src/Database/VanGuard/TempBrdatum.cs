/*
 * Entity whose only mapped property is the integer Id.
 */
namespace Database.VanGuard;

public partial class TempBrdatum
{
    public int Id { get; set; }
}
