/*
 * Holds one character's details for an admin view as settable properties: account and character
 * identity, currency and progress totals, job and PK counters, dates, and item entries.
 */
using System;
using System.Collections.Generic;

namespace BelleVan.Webserver
{
    public class AdminPlayerDetailResponse
    {
        public int CharId { get; set; }
        public string CharName { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public int Level { get; set; }
        public string Guild { get; set; }
        public long Gold { get; set; }
        public long SP { get; set; }
        public int HwanLevel { get; set; }
        public int JobTrader { get; set; }
        public int JobHunter { get; set; }
        public int JobRobber { get; set; }
        public int DailyPK { get; set; }
        public int TotalPK { get; set; }
        public int PKPenalty { get; set; }
        /// <summary>
        /// Nullable, unlike LastLogout, which defaults to DateTime.MinValue when unset.
        /// </summary>
        public DateTime? RegDate { get; set; }
        public DateTime LastLogout { get; set; }
        public string RegIp { get; set; }
        public int Silk { get; set; }
        /// <summary>
        /// Starts empty rather than null on a new instance.
        /// </summary>
        public List<AdminPlayerItemDto> Items { get; set; } = new List<AdminPlayerItemDto>();
    }
}
