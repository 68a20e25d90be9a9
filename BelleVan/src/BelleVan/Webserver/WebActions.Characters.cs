/*
 * Returns, as JSON, the characters owned by the account behind an admin session token. The request
 * is checked against the shared `_activeTokens` sessions first. Then the session's Jid is mapped
 * to character ids through the User table, and those ids are used to load non-deleted characters.
 * Guild names are resolved one character at a time. Every outcome is sent as a JSON body that
 * carries its own StatusCode field.
 */
using Database;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using RestSharp;
using Serilog;
using System.Net;
using BelleVan.Database.Context;
using BelleVan.Webserver.Services;
using WatsonWebserver.Core;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace BelleVan.Webserver;

public static partial class WebActions
{
    public static async Task GetCharacters(HttpContextBase ctx)
    {
        var token = ctx.Request.Headers["Admin-Token"];
        // Three cases all get the same 401 reply: the header is missing or empty, the token is
        // unknown, or the session has expired. Expiry is compared with local time, so it must be
        // stored in local time too.
        if (string.IsNullOrEmpty(token) || !_activeTokens.TryGetValue(token, out var session) || session.Expiry < DateTime.Now)
        {
            ctx.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { StatusCode = (int)HttpStatusCode.Unauthorized, Message = "Session expired, please re-login" }));
            return;
        }

        try
        {
            // The context is disposed when the try block ends, and a failure while creating it
            // still reaches the catch below.
            using var context = new Database.Context.SILKROAD_R_SHARD();

            // Fetch the character ids that belong to session.Jid
            var userChars = await context.Set<global::Database.SILKROAD_R_SHARD.User>()
                .Where(u => u.UserJid == session.Jid)
                .Select(u => u.CharId)
                .ToListAsync();

            // Returning early skips the Chars query when there are no ids, yet keeps the normal
            // success shape with an empty Data array.
            if (userChars.Count == 0)
            {
                ctx.Response.StatusCode = (int)HttpStatusCode.OK;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { StatusCode = (int)HttpStatusCode.OK, Data = new List<object>() }));
                return;
            }

            // Fetch the characters that are not deleted
            var chars = await context.Chars
                .Where(c => userChars.Contains(c.CharId) && c.Deleted == 0)
                .Select(c => new
                {
                    c.CharId,
                    c.CharName16,
                    c.CurLevel,
                    c.GuildId,
                    c.RefObjId,
                    c.LastLogout
                })
                .ToListAsync();

            // Fetch guild names if GuildId > 0
            var charList = new List<object>();
            // Each guild lookup is awaited before the next one starts, because one EF Core context
            // cannot run overlapping operations.
            foreach (var c in chars)
            {
                // Fetch guild name
                string guildName = "";
                // A GuildId of zero or less, or an id with no matching guild, leaves GuildName as
                // an empty string.
                if (c.GuildId > 0)
                {
                    var guild = await context.Guilds.FirstOrDefaultAsync(x => x.Id == c.GuildId);
                    if (guild != null)
                        guildName = guild.Name;
                }

                // These property names become the JSON keys that clients read.
                charList.Add(new
                {
                    Id = c.CharId,
                    CharName = c.CharName16,
                    Level = c.CurLevel,
                    GuildName = guildName,
                    RefObjId = c.RefObjId,
                    LastLogout = c.LastLogout
                });
            }

            ctx.Response.StatusCode = (int)HttpStatusCode.OK;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { StatusCode = (int)HttpStatusCode.OK, Data = charList }));
        }
        catch (Exception ex)
        {
            // The full exception is logged only on the server, and the client gets just a generic
            // message.
            Log.Error($"GetCharacters Error: {ex}");
            ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { StatusCode = (int)HttpStatusCode.InternalServerError, Message = "Internal Server Error" }));
        }
    }
}
