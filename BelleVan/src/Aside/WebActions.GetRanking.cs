// Moved aside unchanged from BelleVan/Webserver/WebActions.GuildsAndRanking.cs: the MySQL-syntax GetRanking body (LIMIT/OFFSET via MySQL.ExecuteReader, VanGuard Configurations/Accounts, RankingResponse{CurrentPage,TotalPages,command,tabid,Message}); the route now takes its data from GetRankingListById (WebActions.Ranking).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Webserver.Interfaces;
using WatsonWebserver.Core;
using static BelleVan.GlobalHelpers;
using static BelleVan.Webserver.WebServer;


namespace BelleVan.Webserver;

public static partial class WebActions
{
    /// <summary>
    /// Serves one page of a ranking whose SQL is stored per tab. The stored SQL is wrapped with
    /// paging, its placeholders and an optional search filter are filled in, and the rows are
    /// returned with a page count.
    /// </summary>
    private static async Task GetRanking(HttpContextBase ctx)
    {
        try
        {
            // Convert.ToInt32 turns a missing parameter into 0, while non-numeric text throws and
            // ends in the 500 response below.
            int tabId = Convert.ToInt32(ctx.Request.Query.Elements["ID"]);
            int page = Convert.ToInt32(ctx.Request.Query.Elements["page"]);
            int limit = Convert.ToInt32(ctx.Request.Query.Elements["limit"]);

            // A page below 1 becomes 1. Limit is held to 1..100, with 10 used when it is below 1,
            // so limit=500 becomes 100.
            if (page < 1) page = 1;
            if (limit < 1) limit = 10;
            if (limit > 100) limit = 100;

            string search = ctx.Request.Query.Elements["search"]?.Trim() ?? "";

            // The key holds every input that shapes the result, so each tab, page, limit and
            // search text is cached separately for five minutes.
            var result = await WebCache.GetOrSetAsync(
                $"Ranking_Tab_{tabId}_P{page}_L{limit}_S{search}",
                TimeSpan.FromMinutes(5),
                async () =>
                {
                    var response = new RankingResponse
                    {
                        CurrentPage = page,
                        TotalPages = 1,
                        command = "DynamicQuery",
                        tabid = tabId
                    };

                    using var vanContext = new Database.Context.VanGuard();
                    var tab = await vanContext.WebRankingTabs.FindAsync(tabId);

                    // A missing tab or blank SQL still returns a 200 response, with the reason in
                    // Message and TotalPages left at 1.
                    if (tab == null || string.IsNullOrWhiteSpace(tab.SqlQuery))
                    {
                        response.Message = "Tab not found or empty SQL Query.";
                        return response;
                    }

                    string cleanQuery = tab.SqlQuery.Trim();
                    // A trailing semicolon is removed because the query is nested in parentheses
                    // below, where it would be a syntax error.
                    if (cleanQuery.EndsWith(";")) cleanQuery = cleanQuery.Substring(0, cleanQuery.Length - 1).Trim();

                    // For example, page 3 with limit 20 skips 40 rows. The outer ORDER BY requires
                    // the tab's SQL to return a BinRank column.
                    int offset = (page - 1) * limit;
                    string paginatedQuery = $"SELECT * FROM ({cleanQuery}) AS SubQueryWrapper ORDER BY BinRank LIMIT {limit} OFFSET {offset};";

                    string shardConn = "";
                    // Each connection value comes from its Configurations row when that is set,
                    // otherwise from the first Accounts row, otherwise empty text.
                    var shardConfig = vanContext.Configurations.FirstOrDefault(c => c.Name == "SilkroadShardConnection");
                    if (shardConfig != null && !string.IsNullOrWhiteSpace(shardConfig.Value))
                    {
                        shardConn = shardConfig.Value;
                    }
                    else
                    {
                        var account = vanContext.Accounts.FirstOrDefault();
                        shardConn = account?.SilkroadRShardConnectionString ?? "";
                    }

                    string accountConn = "";
                    var accountConfig = vanContext.Configurations.FirstOrDefault(c => c.Name == "SilkroadAccountConnection");
                    if (accountConfig != null && !string.IsNullOrWhiteSpace(accountConfig.Value))
                    {
                        accountConn = accountConfig.Value;
                    }
                    else
                    {
                        var account = vanContext.Accounts.FirstOrDefault();
                        accountConn = account?.SilkroadRAccountConnectionString ?? "";
                    }

                    // [$BiggestCharID] defaults to 1 unless RankingCharIdOffset holds an integer.
                    int biggest = 1;
                    var offsetConfig = vanContext.Configurations.FirstOrDefault(c => c.Name == "RankingCharIdOffset");
                    if (offsetConfig != null && int.TryParse(offsetConfig.Value, out int configOffset))
                    {
                        biggest = configOffset;
                    }

                    string finalQuery = paginatedQuery;
                    // When the SQL mentions neither placeholder, the bracketed tokens are removed
                    // and any SILKROAD_R_SHARD. or SILKROAD_R_ACCOUNT. prefixes are stripped
                    // case-insensitively, leaving table names unqualified. Otherwise the tokens
                    // receive the configured values.
                    if (!cleanQuery.Contains("$Shard") && !cleanQuery.Contains("$Account"))
                    {
                        finalQuery = finalQuery
                            .Replace("[$Shard]", "")
                            .Replace("[$Account]", "");

                        finalQuery = System.Text.RegularExpressions.Regex.Replace(finalQuery, @"(?i)\bSILKROAD_R_SHARD\s*\.", "");
                        finalQuery = System.Text.RegularExpressions.Regex.Replace(finalQuery, @"(?i)\bsilkroad_r_shard\s*\.", "");
                        finalQuery = System.Text.RegularExpressions.Regex.Replace(finalQuery, @"(?i)\bSILKROAD_R_ACCOUNT\s*\.", "");
                        finalQuery = System.Text.RegularExpressions.Regex.Replace(finalQuery, @"(?i)\bsilkroad_r_account\s*\.", "");
                    }
                    else
                    {
                        finalQuery = finalQuery
                            .Replace("[$Shard]", shardConn)
                            .Replace("[$Account]", accountConn);
                    }

                    finalQuery = finalQuery.Replace("[$BiggestCharID]", biggest.ToString());

                    // The search text is lowercased and has backslashes and single quotes doubled.
                    // It then replaces everything between the --SEARCH START and --SEARCH END
                    // markers, even across lines, with an AND clause over six columns; SQL without
                    // the markers stays unfiltered.
                    if (!string.IsNullOrEmpty(search))
                    {
                        string escapedSearch = search.ToLower().Replace("\\", "\\\\").Replace("'", "''");
                        finalQuery = System.Text.RegularExpressions.Regex.Replace(
                            finalQuery,
                            "--SEARCH START.*?--SEARCH END",
                            $" AND ((lower(CharName16) LIKE '%{escapedSearch}%') OR (lower(GuildName) LIKE '%{escapedSearch}%') OR (lower(XCoords) LIKE '%{escapedSearch}%') OR (lower(YCoords) LIKE '%{escapedSearch}%') OR (lower(JobType) LIKE '%{escapedSearch}%') OR (lower(JobLevel) LIKE '%{escapedSearch}%')) ",
                            System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }

                    string? jsonResult = null;
                    // Rows go through a JSON round trip so that Message holds a plain list of
                    // objects. A null result leaves Message unset.
                    var rawResult = MySQL.ExecuteReader(vanContext, finalQuery);
                    if (rawResult != null)
                    {
                        jsonResult = JsonConvert.SerializeObject(rawResult);
                        response.Message = JsonConvert.DeserializeObject<List<dynamic>>(jsonResult);
                    }

                    int totalCount = 0;
                    // The count wraps the unpaginated SQL and gets the same placeholder values and
                    // search filter, but its database prefixes are never stripped.
                    string countQuery = $"SELECT COUNT(*) as total FROM ({cleanQuery}) AS CountSubQuery;";
                    countQuery = countQuery
                        .Replace("[$Shard]", shardConn)
                        .Replace("[$Account]", accountConn)
                        .Replace("[$BiggestCharID]", biggest.ToString());

                    if (!string.IsNullOrEmpty(search))
                    {
                        string escapedSearch = search.ToLower().Replace("\\", "\\\\").Replace("'", "''");
                        countQuery = System.Text.RegularExpressions.Regex.Replace(
                            countQuery,
                            "--SEARCH START.*?--SEARCH END",
                            $" AND ((lower(CharName16) LIKE '%{escapedSearch}%') OR (lower(GuildName) LIKE '%{escapedSearch}%') OR (lower(XCoords) LIKE '%{escapedSearch}%') OR (lower(YCoords) LIKE '%{escapedSearch}%') OR (lower(JobType) LIKE '%{escapedSearch}%') OR (lower(JobLevel) LIKE '%{escapedSearch}%')) ",
                            System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }

                    var countResult = MySQL.ExecuteReader(vanContext, countQuery);
                    if (countResult != null && countResult.Count > 0 && countResult[0].ContainsKey("total"))
                    {
                        // total is read from the first row only; a missing or empty result keeps
                        // the count at 0.
                        totalCount = Convert.ToInt32(countResult[0]["total"]);
                    }

                    // For example, 45 rows at limit 20 give 3 pages, while no rows or a failed
                    // count still report 1 page.
                    response.TotalPages = (int)Math.Ceiling(totalCount / (double)limit);
                    if (response.TotalPages < 1) response.TotalPages = 1;

                    return response;
                });

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = result }));
        }
        catch (Exception ex)
        {
            // The full exception text is logged, while the client gets only a generic 500 body.
            Log.Error($"GetRanking Error: {ex.ToString()}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }
}
