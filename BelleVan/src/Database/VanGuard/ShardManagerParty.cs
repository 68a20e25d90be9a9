/*
 * Links a character id to a party id and an integer party type.
 */
namespace Database.VanGuard;

public partial class ShardManagerParty
{
    public int Id { get; set; }

    public int PartyId { get; set; }

    public int PartyType { get; set; }

    public int CharId { get; set; }
}
