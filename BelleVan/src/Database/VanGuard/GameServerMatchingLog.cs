/*
 * Logs one match result: a byte Type, the WinnerCharId and the LoserCharId.
 */
using System;

namespace Database.VanGuard
{
    public class GameServerMatchingLog
    {
        public GameServerMatchingLog()
        {

        }

        public int Id { get; set; }

        public byte Type { get; set; }

        public int WinnerCharId { get; set; }

        public int LoserCharId { get; set; }
    }
}
