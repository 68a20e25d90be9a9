/*
 * Registers a character by CharName, not by id, for an integer EventType.
 */
namespace Database.VanGuard
{
    public class GameServerMatchingRegisterParticipant
    {
        public GameServerMatchingRegisterParticipant()
        {

        }

        public int Id { get; set; }

        public int EventType { get; set; }

        public string CharName { get; set; } = null;
    }
}
