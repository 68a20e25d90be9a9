/*
 * Drop row: a RefItemId for a RefObjId, with a short MaxQuantity on each row.
 */
namespace Database.VanGuard
{
    public class GameServerRefMonsterDropDatum
    {
        public GameServerRefMonsterDropDatum()
        {

        }

        public int Id { get; set; }

        public int RefObjId { get; set; }

        public int RefItemId { get; set; }

        public short MaxQuantity { get; set; }
    }
}
