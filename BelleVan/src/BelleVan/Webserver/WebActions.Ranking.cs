/*
 * Serves one page of a ranking tab: it runs the SQL text stored for the tab in the VanGuard
 * database against the shard database and reads name, points and optional model and job columns.
 * It then filters the rows by name, counts them and pages them. Only the rows on that page are
 * enriched with guild, union or character data. The tab name picks which kind of enrichment runs.
 * Characters also get a VIP level looked up through the account and portal databases named in the
 * settings.
 */
using Database.SILKROAD_R_SHARD;
using Microsoft.EntityFrameworkCore;
using Serilog;
using Setting;
using System;
using BelleVan.Database.Context;
using System.Linq;
using System.Text.Json;
using System.Text;
using System.Collections.Generic;
using BelleVan.Database.Models;
using Microsoft.EntityFrameworkCore.Query;
using SilkroadSecurityAPI;
using WatsonWebserver;
using System.Text.Json.Serialization;
using System.Net.Http;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using RestSharp;
using System.Threading.Tasks;
using Quartz;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        /// <summary>
        /// Returns the rows on the given page and the total count after filtering. An unknown tab
        /// or one with a blank query gives total 0 and an empty list.
        /// </summary>
        public static async Task<RankingResponse> GetRankingListById(int tabId, int page, int limit, string search)
        {
            // VanGuard supplies only the tab definition; the SILKROAD_R_SHARD context supplies the
            // ranking rows and every lookup that follows.
            using var vanGuard = new BelleVan.Database.Context.VanGuard();
            using var db = new SILKROAD_R_SHARD();

            // Get SQL Query
            var tab = await vanGuard.WebRankingTabs.FindAsync(tabId);
            if (tab == null || string.IsNullOrWhiteSpace(tab.SqlQuery))
                return new RankingResponse { total = 0, data = new List<RankingDTO>() };

            var simpleRankList = new List<SimpleRankingResult>();
            // The stored query runs as raw ADO.NET on the context's own connection, so its columns
            // are read by position instead of being mapped to an entity.
            var conn = db.Database.GetDbConnection();
            await conn.OpenAsync(); // Open connection explicitly

            using (var command = conn.CreateCommand())
            {
                command.CommandText = tab.SqlQuery;
                using (var reader = await command.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        // Column 0 is the name. A NULL here becomes an empty string because DBNull
                        // converts to an empty string.
                        var name = reader.GetValue(0)?.ToString() ?? "";
                        var points = 0;
                        // Column 1 is the score. A NULL or non-numeric value makes Convert throw,
                        // and points then stays 0.
                        try { points = Convert.ToInt32(reader.GetValue(1)); } catch { }

                        int? modelId = null;
                        // Columns 2 and 3 are optional. A query that returns only two columns
                        // leaves the model id and job type null, and the model id is then filled
                        // from _Char later.
                        if (reader.FieldCount > 2)
                        {
                            try { modelId = Convert.ToInt32(reader.GetValue(2)); } catch { }
                        }

                        int? jobType = null;
                        if (reader.FieldCount > 3)
                        {
                            try { jobType = Convert.ToInt32(reader.GetValue(3)); } catch { }
                        }
                        simpleRankList.Add(new SimpleRankingResult
                        {
                            CharName = name,
                            Points = points,
                            CharacterModelId = modelId,
                            JobType = jobType
                        });
                    }
                }
            } // Reader and Command are safely disposed here

            // Search
            if (!string.IsNullOrEmpty(search))
            {
                // The search is a case-insensitive substring match and runs before counting, so
                // total is the number of filtered rows, not all rows.
                simpleRankList = simpleRankList
                    .Where(r => r.CharName.Contains(search, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // Example: 95 rows match, page 3 and limit 20. The code skips 40 rows and takes rows
            // 41 to 60, and total is 95.
            int total = simpleRankList.Count;

            // Pagination
            var pagedList = simpleRankList
                .Skip((page - 1) * limit)
                .Take(limit)
                .ToList();

            // A page past the end, or a limit of 0, returns the total with no rows and makes no
            // further queries.
            if (pagedList.Count == 0)
                return new RankingResponse { total = total, data = new List<RankingDTO>() };

            // The tab name picks the branch. A name containing "Guild" is checked first, so a name
            // containing both "Guild" and "Union" is treated as a guild ranking.
            bool isGuildRank = tab.Name.Contains("Guild", StringComparison.OrdinalIgnoreCase);
            var finalData = new List<RankingDTO>();

            if (isGuildRank)
            {
                // In guild and union tabs, the first column holds guild names, even though the
                // field is called CharName.
                var guildNames = pagedList.Select(x => x.CharName).ToList();

                // Query Guilds AND Crests
                var guilds = await db.Guilds
                    .AsNoTracking()
                    .Include(g => g.GuildCrest)
                    .Where(g => guildNames.Contains(g.Name))
                    .Select(g => new {
                        g.Id,
                        g.Name,
                        g.Lvl,
                        CrestBinary = g.GuildCrest.CrestBinary
                    })
                    .ToListAsync();

                foreach (var rank in pagedList)
                {
                    // Each ranked name takes the first guild with the same name. A name with no
                    // guild gets level 0, model id 0 and no crest.
                    var guildInfo = guilds.FirstOrDefault(g => g.Name == rank.CharName);

                    // Convert Crest
                    string? crestBase64 = null;
                    if (guildInfo?.CrestBinary != null)
                    {
                        // Only guilds that have crest bytes get a converted crest. The crest is
                        // never looked up for character rows.
                        crestBase64 = ConvertCrestToPng(guildInfo.CrestBinary);
                    }

                    finalData.Add(new RankingDTO
                    {
                        character = rank.CharName,
                        points = rank.Points,
                        level = guildInfo?.Lvl ?? 0,
                        guild = "",
                        modelId = guildInfo?.Id ?? 0,
                        isGuild = true,
                        crestBase64 = crestBase64
                    });
                }
            }
            else if (tab.Name.Contains("Union", StringComparison.OrdinalIgnoreCase))
            {
                // Union rows use the same guild lookup, but they report the guild's Alliance value
                // in modelId and a fixed level of 0.
                var guildNames = pagedList.Select(x => x.CharName).ToList();

                var guilds = await db.Guilds
                    .AsNoTracking()
                    .Include(g => g.GuildCrest) //  Needed for Crest
                    .Where(g => guildNames.Contains(g.Name))
                    .Select(g => new {
                        g.Id,
                        g.Name,
                        g.Alliance,
                        CrestBinary = g.GuildCrest.CrestBinary
                    })
                    .ToListAsync();

                foreach (var rank in pagedList)
                {
                    var guildInfo = guilds.FirstOrDefault(g => g.Name == rank.CharName);

                    // Convert Crest
                    string? crestBase64 = null;
                    if (guildInfo?.CrestBinary != null)
                    {
                        crestBase64 = ConvertCrestToPng(guildInfo.CrestBinary);
                    }

                    finalData.Add(new RankingDTO
                    {
                        character = rank.CharName,
                        points = rank.Points,
                        level = 0,
                        guild = "",
                        modelId = guildInfo?.Alliance ?? 0,
                        isGuild = false,
                        isUnion = true,
                        crestBase64 = crestBase64
                    });
                }
            }
            else
            {
                // The character branch loads level, guild id and model reference only for the
                // names on this page.
                var namesToCheck = pagedList.Select(x => x.CharName).ToList();
                var charDetails = new List<CharDetailTmp>();

                var charsRaw = await db.Chars
                    .AsNoTracking()
                    .Where(c => namesToCheck.Contains(c.CharName16))
                    .Select(c => new {
                        c.CharName16,
                        c.CurLevel,
                        c.GuildId,
                        c.RefObjId
                    })
                    .ToListAsync();

                // --- VIP LEVEL LOGIC ---
                var vipLookup = new Dictionary<string, int>();
                // Any failure in the VIP lookup is logged and swallowed, so the ranking is still
                // returned and every VIP level falls back to 0.
                try
                {
                    // _Char, _User, TB_User and VIP tables are all reached 
                    // through the SILKROAD_R_SHARD connection.
                    if (namesToCheck.Any())
                    {
                        // The VIP query runs on the same connection as the ranking query, so the
                        // joined tables must be reachable from the shard database.
                        var vipConn = db.Database.GetDbConnection();
                        // This reuses the connection opened above, which is normally still
                        // open. The check only opens it when it is not.
                        if (vipConn.State != System.Data.ConnectionState.Open) await vipConn.OpenAsync();

                        using var cmd = vipConn.CreateCommand();

                        // The account and portal database names come from settings and are put
                        // into the SQL text. The character names are sent as parameters instead.
                        var accDb = SettingsManager.Settings.AccDB;     // Account DB
                        var portalDb = SettingsManager.Settings.PortalDB; // Portal DB

                        // Parameterize names
                        var paramNames = new List<string>();
                        // One parameter is made per name, @n0, @n1 and so on, for the IN list. A
                        // 20-row page gives @n0 to @n19.
                        for (int i = 0; i < namesToCheck.Count; i++)
                        {
                            var pName = $"@n{i}";
                            var param = cmd.CreateParameter();
                            param.ParameterName = pName;
                            param.Value = namesToCheck[i];
                            cmd.Parameters.Add(param);
                            paramNames.Add(pName);
                        }

                        // Char -> User (CharID) -> Account DB..TB_User (JID) -> Portal DB..MU_VIP_Info (PortalJID -> JID)
                        cmd.CommandText = $@"
                                        SELECT c.CharName16, v.VIPLv 
                                        FROM _Char c
                                        INNER JOIN _User u ON c.CharID = u.CharID
                                        INNER JOIN [{accDb}]..TB_User acc ON u.UserJID = acc.JID
                                        INNER JOIN [{portalDb}]..MU_VIP_Info v ON acc.PortalJID = v.JID
                                        WHERE c.CharName16 IN ({string.Join(",", paramNames)})";

                        // Each row maps a character to its VIP level. A NULL level stays 0, and a
                        // character with no matching account or VIP row gets no entry.
                        using var r = await cmd.ExecuteReaderAsync();
                        while (await r.ReadAsync())
                        {
                            var cName = r.IsDBNull(0) ? "" : r.GetString(0);
                            var vip = 0;
                            if (!r.IsDBNull(1))
                            {
                                try { vip = Convert.ToInt32(r.GetValue(1)); } catch { }
                            }

                            // A later row for the same name overwrites an earlier one. Lookups use
                            // exact, case-sensitive name matching.
                            if (!string.IsNullOrEmpty(cName)) vipLookup[cName] = vip;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Ranking VIP Optimization Error: " + ex.ToString());
                }
                // -----------------------

                foreach (var c in charsRaw)
                {
                    charDetails.Add(new CharDetailTmp
                    {
                        Name = c.CharName16,
                        Level = c.CurLevel,
                        GuildId = c.GuildId
                    });
                }

                // Guild ids of null or 0 and below mean no guild and are dropped. Distinct keeps
                // one query per guild even when several ranked characters share it.
                var guildIds = charDetails
                    .Where(d => d.GuildId != null && d.GuildId > 0)
                    .Select(d => d.GuildId!.Value)
                    .Distinct()
                    .ToList();

                var guildNameMap = new Dictionary<int, string>();
                if (guildIds.Any())
                {
                    var gData = await db.Guilds.AsNoTracking()
                        .Where(g => guildIds.Contains(g.Id))
                        .Select(g => new { g.Id, g.Name })
                        .ToListAsync();

                    // The map from guild id to guild name lets each row find its guild without
                    // another query.
                    foreach (var g in gData)
                        guildNameMap[g.Id] = g.Name;
                }

                foreach (var rank in pagedList)
                {
                    // Names come from the ranking query and may not exist in _Char. Such rows keep
                    // level 0, guild "None" and VIP 0.
                    var details = charDetails.FirstOrDefault(d => d.Name == rank.CharName);
                    var charInfo = charsRaw.FirstOrDefault(c => c.CharName16 == rank.CharName);

                    // A model id from the ranking query wins over the character's RefObjId.
                    // Example: a query value of 1907 is used as is. With only two columns,
                    // RefObjId is used, and 0 if the character is not found.
                    long modelId = rank.CharacterModelId ?? charInfo?.RefObjId ?? 0;

                    string guildName = "None";
                    if (details != null && details.GuildId > 0 && guildNameMap.ContainsKey(details.GuildId.Value))
                        guildName = guildNameMap[details.GuildId.Value];

                    // Guild is "None" unless the character's guild id is in the loaded map. The
                    // job type is passed through unchanged from the fourth column.
                    finalData.Add(new RankingDTO
                    {
                        character = rank.CharName,
                        points = rank.Points,
                        level = details?.Level ?? 0,
                        guild = details?.GuildId.HasValue == true && guildNameMap.ContainsKey(details.GuildId.Value)
                                ? guildNameMap[details.GuildId.Value] : "None",
                        modelId = modelId,
                        isGuild = false,
                        jobType = rank.JobType,
                        vipLevel = vipLookup.ContainsKey(rank.CharName) ? vipLookup[rank.CharName] : 0
                    });
                }
            }
            // Rows keep the order of the ranking query, because each branch loops over the paged
            // list and not over the lookup results.
            return new RankingResponse { total = total, data = finalData };
        }
    }
}
