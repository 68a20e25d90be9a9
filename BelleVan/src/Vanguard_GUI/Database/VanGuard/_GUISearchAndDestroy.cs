/*
 * Entity with an empty parameterless constructor and a single integer ID.
 */
namespace Vanguard_GUI.Database.VanGuard
{
    public class _GUISearchAndDestroy
    {
        public _GUISearchAndDestroy()
        {

        }

        public int ID { get; set; }
    }
}
