/*
 * One use of a code: the used date, CharName, IP and HWID text, tied to the code by EpinCode_ID
 * and by the EpinCode object, which has no initializer.
 */
using System;

namespace Vanguard_GUI.Database.VanGuard
{
    public class GameServerEpinCodeRecords
    {
        public GameServerEpinCodeRecords()
        {

        }

        public int ID { get; set; }
        public DateTime UsedDate { get; set; }
        public string CharName { get; set; } = null;
        public int EpinCode_ID { get; set; }
        public string IP { get; set; } = null;
        public string HWID { get; set; } = null;
        public GameServerEpinCode EpinCode { get; set; }
    }

}
