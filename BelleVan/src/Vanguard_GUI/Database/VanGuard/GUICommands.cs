using System;

namespace Vanguard_GUI.Database.VanGuard
{
    /// <summary>
    /// A queued panel command: Type is a GUICommandType, Data1..Data5 its arguments as text.
    /// </summary>
    public class GUICommands
    {
        public GUICommands()
        {

        }

        public int ID { get; set; }
        public int Type { get; set; }
        public DateTime ExecuteDate { get; set; }
        public string Data1 { get; set; }
        public string Data2 { get; set; }
        public string Data3 { get; set; }
        public string Data4 { get; set; }
        public string Data5 { get; set; }
    }
}
