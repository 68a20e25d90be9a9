/*
 * Entity exposing a single property, the integer Id.
 */
namespace Database.VanGuard;

public partial class ClientLessLoginDatum
{
    public int Id { get; set; }
}
