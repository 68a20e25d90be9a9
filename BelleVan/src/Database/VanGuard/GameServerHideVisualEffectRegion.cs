/*
 * Row with a nullable RegionId and a nullable WorldId; either one may be absent.
 */
namespace Database.VanGuard
{
    public class GameServerHideVisualEffectRegion
    {
        public GameServerHideVisualEffectRegion()
        {

        }

        public int Id { get; set; }

        public int? RegionId { get; set; }

        public short? WorldId { get; set; }
    }
}
