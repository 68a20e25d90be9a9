/*
 * Per-character party settings. AutoParty and AutoTrace are bytes, not bools, so they can hold any
 * value from 0 to 255; CharName16 is text.
 */
namespace Database.VanGuard
{
    public class GameServerCustomMacroPartyOption
    {
        public GameServerCustomMacroPartyOption()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public byte AutoParty { get; set; }

        public byte AutoTrace { get; set; }

        public string CharName16 { get; set; } = null;
    }
}
