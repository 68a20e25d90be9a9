/*
 * Row that holds one nullable SkillId under an Id.
 */
namespace Database.VanGuard
{
    public class GameServerHideVisualEffectSkillId
    {
        public GameServerHideVisualEffectSkillId()
        {

        }

        public int Id { get; set; }

        public int? SkillId { get; set; }
    }
}
