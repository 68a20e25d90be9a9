/*
 * Keeps state for a session: identity fields, last known region and position, transport and
 * party-matching ids, a timestamp field for each tracked action, some flags, title and block
 * lists, and a string-keyed bag of extra values. Many fields are nullable, so an unset value reads
 * as null rather than zero. The constructor only creates the three collections and leaves
 * everything else at its initializer or default.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Stall.Extra
{
    public class SessionData : ISessionData
    {
        /// <summary>
        /// Backs the string indexer at the end of the class. It uses the default string comparer,
        /// so keys are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, object> _extraData;

        public SessionData()
        {
            _extraData = new Dictionary<string, object>();
            TitleData = new List<string>();
            BlockData = new ConcurrentDictionary<int, List<string>>();
        }

        public bool FirstSpawn { get; set; } = false;

        public long? LastSnowshieldUsage { get; set; }

        public long? LastClientReady { get; set; }

        public long? LastOnlineRecorded { get; set; }

        public int? JID { get; set; }

        public int? Charid { get; set; }

        public string? Charname { get; set; }

        public string Nickname { get; set; }

        public uint UniqueCharId { get; set; }

        public int? LatestRegionId { get; set; }

        public int? SectorX { get; set; }

        public int? SectorY { get; set; }

        public float? PositionX { get; set; }

        public float? PositionY { get; set; }

        public float? PositionZ { get; set; }

        public uint? PartyMatchingId { get; set; }

        public bool OnTransport { get; set; }

        public uint TransportUniqueId { get; set; }

        public string Username { get; set; }

        public long? LastStallUsage { get; set; }

        public long? LastGuildUsage { get; set; }

        public long? LastUnionUsage { get; set; }

        public long? LastExchangeUsage { get; set; }

        public long? LastExitUsage { get; set; }

        public long? LastRestartUsage { get; set; }

        public long? LastZerkUsage { get; set; }

        public long? LastJobResUsage { get; set; }

        public long? LastReloadUsage { get; set; }

        public long? LastOpenStall { get; set; }

        public long? LastEntryRegistered { get; set; }
        public int? curLevel { get; set; }

        public bool insideFW { get; set; } = false;
        public bool jobFlag { get; set; } = false;
        public bool gmFlag { get; set; } = false;

        public int? EntityStartId { get; set; }

        /// <summary>
        /// WorldID is a plain int that starts at 0, unlike the nullable ids above.
        /// </summary>
        public int WorldID { get; set; } = 0;
        public List<string> TitleData { get; set; }
        public ConcurrentDictionary<int, List<string>> BlockData { get; set; }
        /// <summary>
        /// Reading a missing key returns an empty string instead of throwing KeyNotFoundException;
        /// writing adds the key or replaces its value. For example, this["x"] gives "" until
        /// this["x"] = 5 runs, and after that it gives the boxed 5.
        /// </summary>
        public object this[string field] { get => _extraData.ContainsKey(field) ? _extraData[field] : ""; set => _extraData[field] = value; }
    }
}
