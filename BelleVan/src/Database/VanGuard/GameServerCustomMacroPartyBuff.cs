/*
 * Records a SkillId against a CharId, with a CharName16 text field on the same row.
 */
namespace Database.VanGuard
{
    public class GameServerCustomMacroPartyBuff
    {
        public GameServerCustomMacroPartyBuff()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public int SkillId { get; set; }

        public string CharName16 { get; set; }
    }
}
