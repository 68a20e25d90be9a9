/*
 * Icon row with TooltipName and IconPath text, plus an optional WebUrl that has no initializer.
 */
namespace Database.VanGuard
{
    public class GameServerGuideIcon
    {
        public GameServerGuideIcon()
        {

        }

        public int Id { get; set; }

        public string TooltipName { get; set; } = null;

        public string IconPath { get; set; } = null;

        public string WebUrl { get; set; }
    }
}
