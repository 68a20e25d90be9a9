/*
 * Per-character color setting: a byte ColorType (0–255) and an int Color value.
 */
namespace Database.VanGuard
{
    public class GameServerCustomColorDatum
    {
        public GameServerCustomColorDatum()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public byte ColorType { get; set; }

        public int Color { get; set; }
    }
}
