/*
 * Code row with a use count, an expiry date, a reward type and reward count, and an
 * EpinCodeRecords collection that starts as an empty List rather than null.
 */
using System;
using System.Collections.Generic;

namespace Vanguard_GUI.Database.VanGuard
{
    public class GameServerEpinCode
    {
        public GameServerEpinCode()
        {

        }

        public int ID { get; set; }
        public int UseCount { get; set; }
        public DateTime ExpireDate { get; set; }
        public int RewardType { get; set; }
        public string Code { get; set; } = null;
        public string CodeName { get; set; } = null;
        public int RewardCount { get; set; }
        public virtual ICollection<GameServerEpinCodeRecords> EpinCodeRecords { get; set; } = new List<GameServerEpinCodeRecords>();
    }
}
