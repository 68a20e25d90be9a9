/*
 * Monitoring row for one module: online users, overlap count, current, lowest and highest ping
 * with the date of the highest, an update flag, and LastPing kept as text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Vanguard_GUI.Database.VanGuard
{
    public class _PanelModulesMonitor
    {
        public _PanelModulesMonitor()
        {

        }

        public int ID { get; set; }
        public int ModuleID { get; set; }
        /// <summary>
        /// MaxLength(255) marks ModuleName with a 255-character limit for validation.
        /// </summary>
        [MaxLength(255)]
        public string ModuleName { get; set; }
        public int OnlineUsers { get; set; }
        public int OverlapCount { get; set; }
        public int Ping { get; set; }
        public int LowestPing { get; set; }
        public int HighestPing { get; set; }
        public DateTime HighestPingDate { get; set; }
        public bool UndergoingUpdate { get; set; }
        public string LastPing { get; set; }
    }
}
