// Moved aside unchanged from BelleVan/Webserver/WebActions.GuildsAndRanking.cs: the routed GetMapPlayers body reads SILKROAD_R_SHARD.Characters/RefObjID, SroTools.ConvertPosition, GetJobCode and PlayerMapData, found nowhere else; the route now takes its data from GetLivePlayers (WebActions.LivePlayers).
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
    /// Serves the map player list as JSON wrapped in Status, Message and Data.
    /// </summary>
    private static async Task GetMapPlayers(HttpContextBase ctx)
    {
        try
        {
            // The whole response is cached for ten seconds under one key, so callers within that
            // window share the same snapshot.
            var response = await WebCache.GetOrSetAsync(
                "Map_Players_V1",
                TimeSpan.FromSeconds(10),
                async () =>
                {
                    using var context = new Database.Context.VanGuard();

                    // Only rows with Status 1 are plotted.
                    var onlinePlayers = await context.GameServerOnlinePlayerStatuses
                        .Where(p => p.Status == 1)
                        .ToListAsync();

                    if (!onlinePlayers.Any())
                    {
                        // With nobody online, an empty response is returned before the shard
                        // database is opened.
                        return new PlayerMapResponse();
                    }

                    using var gameDb = new Database.Context.SILKROAD_R_SHARD();
                    var charNames = onlinePlayers.Select(p => p.CharName).ToList();

                    // One query covers all names: Contains on the list becomes a single IN filter
                    // instead of one lookup per player.
                    var charDetailsList = await gameDb.Characters
                        .AsNoTracking()
                        .Where(c => charNames.Contains(c.CharName16))
                        .Select(c => new { CharName = c.CharName16, c.RefObjID, CurLevel = (int)c.CurLevel })
                        .ToListAsync();

                    // ToDictionary throws on a duplicate character name, and the catch below turns
                    // that into a 500 response.
                    var charDetailsDict = charDetailsList.ToDictionary(c => c.CharName, c => c);

                    var mapItems = onlinePlayers.Select(p =>
                    {
                        int jobCode = 0;
                        int lvl = 0;
                        float localX = 0.0f;
                        float localY = 0.0f;

                        // A player without a shard row keeps job code 0 and level 0 but is still
                        // placed on the map.
                        if (charDetailsDict.TryGetValue(p.CharName, out var dims))
                        {
                            jobCode = GetJobCode(dims.RefObjID);
                            lvl = dims.CurLevel;
                        }

                        // ConvertPosition's return value picks the direction of the height
                        // correction. The offset is |PosZ − 192| × 5.47, so PosZ 292 gives 547,
                        // which is added to localY when it returns true and subtracted otherwise.
                        bool inTown = SroTools.ConvertPosition(p.PosX, p.PosY, out localX, out localY);
                        float minimapOffset = Math.Abs((p.PosZ - 192f) * 5.47f);
                        if (inTown)
                        {
                            localY += minimapOffset;
                        }
                        else
                        {
                            localY -= minimapOffset;
                        }

                        return new PlayerMapData
                        {
                            CharName = p.CharName,
                            JobCode = jobCode,
                            Level = lvl,
                            LocalX = localX,
                            LocalY = localY
                        };
                    }).ToList();

                    // active and unique both carry the same count.
                    return new PlayerMapResponse
                    {
                        players = mapItems,
                        active = mapItems.Count,
                        unique = mapItems.Count
                    };
                });

            ctx.Response.StatusCode = 200;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 200, Message = "Success", Data = response }));
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, and the client gets a generic 500 body.
            Log.Error($"GetMapPlayers Error: {ex.Message}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { Status = 500, Message = "Internal Server Error" }));
        }
    }
}
