/*
 * Registers one CharId for one EventId; each row is a single pair of character and event.
 */
namespace Database.VanGuard
{
    public class GameServerEventSchedulingRegisterParticipant
    {
        public GameServerEventSchedulingRegisterParticipant()
        {

        }

        public int Id { get; set; }

        public int EventId { get; set; }

        public int CharId { get; set; }
    }
}
