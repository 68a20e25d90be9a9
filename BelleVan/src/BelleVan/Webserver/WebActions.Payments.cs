/*
 * Starts donations through two payment providers and credits silk once a Fawaterk payment is
 * confirmed. Each init method reads its provider's JSON config, asks the provider to create a
 * payment, and passes the provider's payment id and payer link to SavePendingDonation.
 * SavePendingDonation stores a Pending DonateLog and returns the link to the caller.
 * CallbackFawaterk runs when the payer comes back. It looks up that Pending log, asks Fawaterk
 * whether the invoice is paid, and only then marks the log Success and calls GiveSilk.
 */
using Database.SILKROAD_R_ACCOUNT;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using BelleVan.Database.Models;
using WatsonWebserver;
using WatsonWebserver.Core;

namespace BelleVan.Webserver;

public static partial class WebActions
{
    // --- FAWATERK ---

    private static async Task InitFawaterk(HttpContextBase ctx, UserSession session,
        _DonateProviders provider, DonatePackageDto package)
    {
        // Any exception, including a missing config key used as a string or a null provider reply,
        // ends here in the catch and answers a JSON 500 "Internal Error".
        try
        {
            // Config is read dynamically, so a key absent from the JSON gives null here rather
            // than failing at this point.
            dynamic config = JsonConvert.DeserializeObject(provider.Config);
            string apiKey = config.ApiKey;
            string endpoint = config.Endpoint;
            string currency = config.Currency;

            string email = "";
            // The buyer email comes from the account database by Jid. It falls back to an empty
            // string when no user row matches.
            using (var account = new SILKROAD_R_ACCOUNT())
            {
                var u = await account.TbUsers.FirstOrDefaultAsync(x => x.Jid == session.Jid);
                email = u?.Email ?? "";
            }

            var baseUrl = GetBaseUrl(ctx);

            // The cart has one item at the package price, so cartTotal equals that item's price.
            // The three redirection URLs send the payer back to the dashboard's donation tab with
            // a status.
            var payload = new
            {
                cartTotal = package.Price,
                currency = currency,
                buyer = new { name = session.Username, email = email, phone = "01000000000" },
                redirectionUrls = new
                {
                    successUrl = baseUrl + "/dashboard?tab=donation&status=success&provider=Fawaterk",
                    failUrl = baseUrl + "/dashboard?tab=donation&status=failed",
                    pendingUrl = baseUrl + "/dashboard?tab=donation&status=pending"
                },
                cartItems = new[]
                {
                    new { name = package.Name, price = package.Price, quantity = 1 }
                }
            };

            var content = new StringContent(JsonConvert.SerializeObject(payload), System.Text.Encoding.UTF8,
                "application/json");
            // The Fawaterk key is set as the default Bearer header on the shared client before the
            // POST, so this request carries it.
            _httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiKey);

            var resp = await _httpClient.PostAsync(endpoint + "/api/v2/createInvoiceLink", content);
            var respStr = await resp.Content.ReadAsStringAsync();
            dynamic respJson = JsonConvert.DeserializeObject(respStr);

            // Credit is not given here. A success only records a Pending log, and the silk waits
            // for CallbackFawaterk to confirm payment.
            if (resp.IsSuccessStatusCode && respJson.data != null)
            {
                string url = respJson.data.url;
                string invoiceId = respJson.data.invoiceId;

                await SavePendingDonation(ctx, session, package, "Fawaterk", invoiceId.ToString(), url);
            }
            else
            {
                // A non-success status, or a reply without data, is logged with the raw body and
                // answered as JSON 500 "Fawaterk Error".
                Log.Error($"Fawaterk Init Error: {respStr}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                    { status = 500, message = "Fawaterk Error" }));
            }
        }
        catch (Exception ex)
        {
            Log.Error($"InitFawaterk Error: {ex}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
        }
    }

    // Records the started payment as Pending, for the provider's callback to credit, and answers the
    // payer's redirect URL.
    private static async Task SavePendingDonation(HttpContextBase ctx, UserSession session,
        DonatePackageDto package, string provider, string transactionId, string url)
    {
        // The row is saved before the redirect URL is sent, so it already exists when the payer
        // returns and the callback searches for it.
        using (var van = new VanGuard())
        {
            // Amount and Silk are copied from the package at start time. The callback later
            // credits the stored Silk value, not a fresh package lookup.
            van.DonateLogs.Add(new DonateLog()
            {
                TransactionId = transactionId,
                Provider = provider,
                Status = "Pending",
                Amount = package.Price,
                Silk = package.Silk,
                Description = $"Wait for {package.Silk} Silk",
                JID = session.Jid,
                IpAddress = ctx.Request.Source.IpAddress
            });
            await van.SaveChangesAsync();
            await ctx.Response.Send(JsonConvert.SerializeObject(new
                { status = 200, data = new { redirectUrl = url } }));
        }
    }

    // --- PAYPAL ---

    private static async Task InitPayPal(HttpContextBase ctx, UserSession session,
        _DonateProviders provider, DonatePackageDto package)
    {
        // Failures in the token exchange or order creation land in the catch and answer a JSON
        // 500.
        try
        {
            dynamic config = JsonConvert.DeserializeObject(provider.Config);
            string clientId = config.ClientId;
            string secret = config.ClientSecret;
            string endpoint = config.Endpoint;
            string currency = config.Currency;

            // Builds the Basic credential from "clientId:secret" as ASCII bytes, which are
            // base64-encoded below.
            byte[] authBytes = System.Text.Encoding.ASCII.GetBytes(clientId + ":" + secret);
            _httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(authBytes));

            // Exchanges the client credentials for an access token. The default header must still
            // be Basic at this point, because it is replaced with Bearer only after the token is
            // read.
            var respToken = await _httpClient.PostAsync(endpoint + "/v1/oauth2/token", new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("grant_type", "client_credentials")
            }));
            dynamic jsonToken = JsonConvert.DeserializeObject(await respToken.Content.ReadAsStringAsync());
            string accessToken = jsonToken.access_token;

            var baseUrl = GetBaseUrl(ctx);

            var payload = new
            {
                intent = "CAPTURE",
                purchase_units = new[]
                {
                    new
                    {
                        // The amount is formatted with the invariant culture and two decimals, so
                        // 10.5 becomes "10.50" and never "10,50" on a comma-decimal server.
                        description = package.Name,
                        amount = new { currency_code = currency, value = package.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) }
                    }
                },
                application_context = new
                {
                    return_url = baseUrl + "/web/api/donation/callback/paypal",
                    cancel_url = baseUrl + "/dashboard?tab=donation&status=failed"
                }
            };

            var content = new StringContent(JsonConvert.SerializeObject(payload), System.Text.Encoding.UTF8,
                "application/json");
            // Swaps the shared default header from Basic to the new Bearer token for the order
            // request.
            _httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

            var resp = await _httpClient.PostAsync(endpoint + "/v2/checkout/orders", content);
            var respStr = await resp.Content.ReadAsStringAsync();
            dynamic respJson = JsonConvert.DeserializeObject(respStr);

            // The ?. lets an empty or null reply body fall to the error branch instead of
            // throwing.
            if (resp.IsSuccessStatusCode && respJson?.id != null)
            {
                string orderId = respJson.id;
                string url = null;
                // Takes the href of the "approve" link, and the last one wins if several exist. If
                // none exists, url stays null and is stored and returned as null.
                foreach (var link in respJson.links)
                    if ((string)link.rel == "approve")
                        url = link.href;

                await SavePendingDonation(ctx, session, package, "PayPal", orderId, url);
            }
            else
            {
                Log.Error($"PayPal Init Error: {respStr}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new
                    { status = 500, message = "PayPal Error" }));
            }
        }
        catch (Exception ex)
        {
            Log.Error($"InitPayPal Error: {ex}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send(JsonConvert.SerializeObject(new { status = 500, message = "Internal Error" }));
        }
    }

    private static async Task CallbackFawaterk(HttpContextBase ctx)
    {
        try
        {
            string invoiceId = null;
            // The invoice id is taken from the route parameters first, then from the query string.
            if (ctx.Request.Url.Parameters["invoice_id"] != null)
                invoiceId = ctx.Request.Url.Parameters["invoice_id"];
            else if (ctx.Request.Query.Elements["invoice_id"] != null)
                invoiceId = ctx.Request.Query.Elements["invoice_id"];

            // Without an id, the payer is redirected to the donation tab with no status and
            // nothing is touched.
            if (string.IsNullOrEmpty(invoiceId))
            {
                var baseUrl = GetBaseUrl(ctx);
                ctx.Response.StatusCode = 302;
                ctx.Response.Headers.Add("Location", baseUrl + "/dashboard?tab=donation");
                await ctx.Response.Send("");
                return;
            }

            using (var van = new VanGuard())
            {
                // Only a Pending log matches, so a log already marked Success, or an unknown id,
                // leaves paid false and ends in the plain redirect.
                var log = await van.DonateLogs.FirstOrDefaultAsync(l => l.TransactionId == invoiceId && l.Status == "Pending");
                // The payer's return proves nothing: Fawaterk is asked whether the invoice is paid.
                bool paid = false;
                if (log != null)
                {
                    // If no Fawaterk provider row exists, provider is null, and reading Config
                    // throws into the catch.
                    var provider = await van.DonateProviders.FirstOrDefaultAsync(p => p.Provider == "Fawaterk");
                    dynamic config = JsonConvert.DeserializeObject(provider.Config);
                    string apiKey = config.ApiKey;
                    string endpoint = config.Endpoint;
                    // Authorization is set on this request message only, not on the shared
                    // client's defaults.
                    var invoiceRequest = new HttpRequestMessage(System.Net.Http.HttpMethod.Get, endpoint + "/api/v2/getInvoiceData/" + invoiceId);
                    invoiceRequest.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiKey);
                    var respInvoice = await _httpClient.SendAsync(invoiceRequest);
                    dynamic invoice = JsonConvert.DeserializeObject(await respInvoice.Content.ReadAsStringAsync());
                    // Paid requires both an HTTP success and data.paid equal to 1. A missing field
                    // casts to null and counts as unpaid.
                    paid = respInvoice.IsSuccessStatusCode && (int?)invoice?.data?.paid == 1;
                }
                // The log leaves Pending in one statement before the silk is given, so a second
                // callback for the same invoice finds nothing to credit.
                if (paid && await van.DonateLogs.Where(l => l.TransactionId == invoiceId && l.Status == "Pending")
                        .ExecuteUpdateAsync(u => u.SetProperty(l => l.Status, "Success")) == 1)
                {
                    // Uses the JID and Silk values read before the update. The update changes only
                    // Status, and in the database, not on this loaded object.
                    await GiveSilk(log.JID, log.Silk, 0);

                    var baseUrl = GetBaseUrl(ctx);
                    ctx.Response.StatusCode = 302;
                    ctx.Response.Headers.Add("Location", baseUrl + "/dashboard?tab=donation&status=success");
                    await ctx.Response.Send("");
                }
                else
                {
                    // An unpaid, missing or already-credited invoice redirects to the donation tab
                    // without a success status.
                    var baseUrl = GetBaseUrl(ctx);
                    ctx.Response.StatusCode = 302;
                    ctx.Response.Headers.Add("Location", baseUrl + "/dashboard?tab=donation");
                    await ctx.Response.Send("");
                }
            }
        }
        catch (Exception ex)
        {
            // Unlike the init methods, the error reply here is plain text rather than JSON.
            Log.Error($"CallbackFawaterk Error: {ex}");
            ctx.Response.StatusCode = 500;
            await ctx.Response.Send("Error");
        }
    }

    /// <summary>
    /// Replies "OK" to every request without reading it. Silk is credited only through
    /// CallbackFawaterk's invoice check.
    /// </summary>
    private static async Task WebhookFawaterk(HttpContextBase ctx)
    {
        await ctx.Response.Send("OK");
    }
}
