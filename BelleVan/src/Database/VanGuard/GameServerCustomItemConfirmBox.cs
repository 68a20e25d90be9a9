/*
 * Associates an ItemId with the name of a Procedure, held as text.
 */
namespace Database.VanGuard
{
    public class GameServerCustomItemConfirmBox
    {
        public GameServerCustomItemConfirmBox()
        {

        }

        public int Id { get; set; }

        public int ItemId { get; set; }

        public string Procedure { get; set; } = null;
    }
}
