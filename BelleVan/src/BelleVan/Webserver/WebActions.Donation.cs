/*
 * Donation endpoints backed by the VanGuard DonateProviders table, whose Packages column holds a
 * JSON array of packages and Config a JSON text. GetDonationConfig lists the enabled providers for
 * the public page. InitPayment checks a posted provider and price against the stored packages and
 * hands off to the initializer for that provider. Callback and webhook requests are routed by the
 * provider route parameter to the handlers of the same two providers. The admin pair lists and
 * upserts provider rows after IsAdmin, and each handler answers JSON with a status field.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        // The enabled providers, in their order, with their packages: what InitPayment accepts.
        private static async Task GetDonationConfig(HttpContextBase ctx)
        {
            try
            {
                // The context is disposed right after the read; the projection below runs in
                // memory.
                List<_DonateProviders> rows;
                using (var van = new VanGuard())
                    rows = await van.DonateProviders.Where(p => p.IsEnabled).OrderBy(p => p.SortOrder).ToListAsync();

                // Config is left out of this public list, and only the admin listing returns it.
                // Packages is parsed per row, so a malformed value in any enabled row throws, and
                // the whole request returns 500.
                var providers = rows.Select(p => new SimpleDonateProviderDto
                {
                    Provider = p.Provider,
                    Image = p.Image,
                    Packages = JsonConvert.DeserializeObject<List<DonatePackageDto>>(p.Packages)
                }).ToList();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = providers }));
            }
            catch (Exception ex)
            {
                Log.Error($"GetDonationConfig Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }

        // Starts a payment of the signed-in user for the enabled provider's package of the given price.
        private static async Task InitPayment(HttpContextBase ctx)
        {
            // The session is required before the body is even parsed.
            var session = GetSession(ctx);
            if (session == null)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 401, message = "Session expired, please re-login" }));
                return;
            }

            try
            {
                var req = JsonConvert.DeserializeObject<InitPaymentRequest>(ctx.Request.DataAsString ?? "");
                // Only the provider name is checked here; the price is checked against the stored
                // packages below.
                if (req == null || string.IsNullOrEmpty(req.Provider))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Invalid request" }));
                    return;
                }

                _DonateProviders provider;
                using (var van = new VanGuard())
                    provider = await van.DonateProviders.FirstOrDefaultAsync(p => p.Provider == req.Provider && p.IsEnabled);
                if (provider == null)
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, message = "Provider not found" }));
                    return;
                }

                // Packages are parsed again from the stored row, so the price must match a package
                // that is saved now.
                var packages = JsonConvert.DeserializeObject<List<DonatePackageDto>>(provider.Packages);
                // Prices match when they differ by less than 0.01: 9.995 matches a 10.00 package
                // (difference 0.005), but 9.99 does not (0.01 is not below 0.01). If two packages
                // share a price, the first in the array wins.
                var package = packages?.FirstOrDefault(p => Math.Abs(p.Price - req.Price) < 0.01m);
                if (package == null)
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Package not found" }));
                    return;
                }

                // The name is compared ignoring case. An enabled provider with a matching package
                // but no initializer here gets 400 "Unsupported provider".
                if (provider.Provider.Equals("Fawaterk", StringComparison.OrdinalIgnoreCase))
                {
                    await InitFawaterk(ctx, session, provider, package);
                    return;
                }
                if (provider.Provider.Equals("PayPal", StringComparison.OrdinalIgnoreCase))
                {
                    await InitPayPal(ctx, session, provider, package);
                    return;
                }

                ctx.Response.StatusCode = 400;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Unsupported provider" }));
            }
            catch (Exception ex)
            {
                Log.Error($"InitPayment Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }

        /// <summary>
        /// Routes a payment callback to the handler of the provider named in the route.
        /// </summary>
        private static async Task ProcessPaymentCallback(HttpContextBase ctx)
        {
            // The parameter is lowercased, so any casing reaches the same handler; a null
            // parameter becomes empty and falls through to 404.
            switch ((ctx.Request.Url.Parameters["provider"] ?? "").ToLower())
            {
                case "fawaterk": await CallbackFawaterk(ctx); break;
                case "paypal": await CallbackPayPal(ctx); break;
                default:
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, message = "Provider not found" }));
                    break;
            }
        }

        /// <summary>
        /// Same routing as the callbacks, but to the webhook handlers of each provider.
        /// </summary>
        private static async Task ProcessPaymentWebhook(HttpContextBase ctx)
        {
            switch ((ctx.Request.Url.Parameters["provider"] ?? "").ToLower())
            {
                case "fawaterk": await WebhookFawaterk(ctx); break;
                case "paypal": await WebhookPayPal(ctx); break;
                default:
                    ctx.Response.StatusCode = 404;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 404, message = "Provider not found" }));
                    break;
            }
        }

        /// <summary>
        /// Admin listing: every provider, enabled or not, ordered by SortOrder, with Config
        /// included and Packages returned as stored text rather than parsed.
        /// </summary>
        private static async Task GetAdminDonationProviders(HttpContextBase ctx)
        {
            if (!IsAdmin(ctx))
            {
                ctx.Response.StatusCode = 403;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, message = "Forbidden" }));
                return;
            }

            try
            {
                using var van = new VanGuard();
                // The Select is translated into SQL, so only the listed columns are read.
                var providers = await van.DonateProviders
                    .OrderBy(p => p.SortOrder)
                    .Select(p => new AdminDonateProviderDto
                    {
                        Provider = p.Provider,
                        IsEnabled = p.IsEnabled,
                        Config = p.Config,
                        Packages = p.Packages,
                        Image = p.Image
                    })
                    .ToListAsync();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, data = providers }));
            }
            catch (Exception ex)
            {
                Log.Error($"GetAdminDonationProviders Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }

        // Saves a provider's settings, adding the provider when it is not stored yet.
        private static async Task UpdateAdminDonationProvider(HttpContextBase ctx)
        {
            // Non-admins get 403 before the body is read.
            if (!IsAdmin(ctx))
            {
                ctx.Response.StatusCode = 403;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 403, message = "Forbidden" }));
                return;
            }

            try
            {
                var req = JsonConvert.DeserializeObject<UpdateProviderRequest>(ctx.Request.DataAsString ?? "");
                if (req == null || string.IsNullOrEmpty(req.Provider))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 400, message = "Invalid request" }));
                    return;
                }

                using var van = new VanGuard();
                // Upsert by provider name: update the row if it exists, otherwise insert a new
                // one.
                var provider = await van.DonateProviders.FirstOrDefaultAsync(p => p.Provider == req.Provider);
                if (provider == null)
                {
                    // The new row gets only its name here; the assignments below fill it exactly
                    // as they would for an update.
                    provider = new _DonateProviders { Provider = req.Provider };
                    van.DonateProviders.Add(provider);
                }
                // Every field is overwritten: a missing Config or Packages becomes "{}" or "[]",
                // and a missing Image sets Image to null. SortOrder is not touched by this
                // endpoint.
                provider.IsEnabled = req.IsEnabled;
                provider.Config = req.Config ?? "{}";
                provider.Packages = req.Packages ?? "[]";
                provider.Image = req.Image;
                await van.SaveChangesAsync();

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 200, message = "Provider updated" }));
            }
            catch (Exception ex)
            {
                Log.Error($"UpdateAdminDonationProvider Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
            }
        }
    }
}
