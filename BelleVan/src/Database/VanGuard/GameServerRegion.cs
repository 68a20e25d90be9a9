/*
 * Region row: a RegionId with nullable FlagId, WorldId and WorldLayerId, and a Flag object that
 * has no initializer.
 */
namespace Database.VanGuard
{
    public class GameServerRegion
    {
        public GameServerRegion()
        {

        }

        public int Id { get; set; }

        public int RegionId { get; set; }

        public int? FlagId { get; set; }

        public short? WorldId { get; set; }

        public short? WorldLayerId { get; set; }

        public virtual GameServerRegionsFlag Flag { get; set; }
    }
}
