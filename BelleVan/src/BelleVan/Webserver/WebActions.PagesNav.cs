/*
 * Answers a navigation request with a JSON list of active web pages: an extension on the Watson
 * request context queries the page table and replies 200 with a Code/Result envelope, or logs the
 * error and replies 500. A small outcome class sits alongside.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using RestSharp;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver;
using WatsonWebserver.Core;
using System.Threading.Channels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using MailKit;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using System.Net.Http.Headers;
using System.Security.Claims;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Net;
using System.Data;
using System.Text.Encodings.Web;
using Quartz.Impl;
using Quartz;
using System.Text.Json.Nodes;
using SilkroadSecurityAPI;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        #region Pages

        #region GetPagesNav GET
        public static async Task GetPagesNav(this HttpContextBase ctx)
        {
            try
            {
                using VanGuard dbContext = new();
                // Filters to active pages, sorts by title and keeps only Title and Slug, so other
                // page fields never reach the response; no matches yields an empty Result array.
                var posts =await  dbContext.WebPages
                    .Where(p => p.IsActive == true)
                    .OrderBy(p => p.Title)
                    .Select(p => new
                    {
                        Title = p.Title,
                        Slug = p.Slug
                    })
                    .ToListAsync();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                {
                    Code = 200,
                    Result = posts
                }));
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the client gets a fixed text.
                Log.Error($"GetPagesNav Error: {ex.Message}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { Code = 500, Message = "Internal Server Error" }));
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Success flag with optional messages; either string may be null.
    /// </summary>
    public class emailResult
    {
        public bool Success { get; set; }
        public string? SuccessMessage { get; set; }
        public string? ErrorMessage { get; set; }
    }
}
