/*
 * Account endpoints: GetCaptcha creates a five-character code, keeps it in the shared
 * _activeCaptchas map and returns it as a base64 SVG data URI, while ChangePassword and
 * ChangeEmail require a session from GetSession and update the caller's TbUsers row in the account
 * database. Each handler sets its own status code and sends a JSON body with status_code and
 * message. The two account handlers turn any exception after the session check into a logged 500.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using BelleVan.Database.Context;
using WatsonWebserver.Core;

namespace BelleVan.Webserver
{
    public static partial class WebActions
    {
        // Issues a captcha: its code is kept in _activeCaptchas under a new id for five minutes,
        // where WebLogin and WebRegister check it, and is sent back drawn as an SVG image.
        private static async Task GetCaptcha(HttpContextBase ctx)
        {
            // 32 symbols, leaving out I, O, 0 and 1.
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            // Each character is drawn with the cryptographic generator, giving 32^5 = 33,554,432
            // possible codes.
            string code = new string(Enumerable.Range(0, 5).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
            string captchaId = Guid.NewGuid().ToString();
            // The expiry stored with the code is local time plus five minutes.
            _activeCaptchas[captchaId] = (code, DateTime.Now.AddMinutes(5));

            var svg = new StringBuilder("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"150\" height=\"50\"><rect width=\"150\" height=\"50\" fill=\"#1b1b1b\"/>");
            // Four lines from the left edge to the right edge at random heights from 0 to 49
            // clutter the background.
            for (int i = 0; i < 4; i++)
                svg.Append($"<line x1=\"0\" y1=\"{RandomNumberGenerator.GetInt32(50)}\" x2=\"150\" y2=\"{RandomNumberGenerator.GetInt32(50)}\" stroke=\"#6b5a3a\"/>");
            // Letters are placed 26 units apart starting at x = 15 (15, 41, 67, 93, 119), and each
            // is turned by a random -20 to 20 degrees around a point 10 units to the right of its
            // x.
            for (int i = 0; i < code.Length; i++)
                svg.Append($"<text x=\"{15 + i * 26}\" y=\"36\" font-family=\"monospace\" font-size=\"28\" fill=\"#e0c080\" transform=\"rotate({RandomNumberGenerator.GetInt32(-20, 21)} {25 + i * 26} 26)\">{code[i]}</text>");
            svg.Append("</svg>");

            ctx.Response.StatusCode = 200;
            // The client must send captchaId back with its answer; the code itself is only in the
            // image.
            await ctx.Response.Send(JsonConvert.SerializeObject(new
            {
                status_code = 200,
                message = "Captcha created",
                data = new
                {
                    captchaId = captchaId,
                    image = "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg.ToString()))
                }
            }));
        }

        // Changes the signed-in user's password; the old one must match, hashed as WebLogin checks it.
        private static async Task ChangePassword(HttpContextBase ctx)
        {
            // Without a session, the handler answers 401 before it reads the body.
            var session = GetSession(ctx);
            if (session == null)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 401, message = "Session expired, please re-login" }));
                return;
            }

            try
            {
                // An empty body deserializes to null and takes the 400 branch.
                var request = JsonConvert.DeserializeObject<ChangePasswordRequest>(ctx.Request.DataAsString ?? "");
                if (request == null || string.IsNullOrWhiteSpace(request.OldPassword) || string.IsNullOrWhiteSpace(request.NewPassword))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid request data" }));
                    return;
                }

                // The old password is turned into lowercase hex MD5 of its Encoding.Default bytes.
                // The query matches JID and hash together, so a wrong password and a missing
                // account both give the same 400.
                string oldHash = Convert.ToHexString(MD5.HashData(Encoding.Default.GetBytes(request.OldPassword))).ToLower();
                using (SILKROAD_R_ACCOUNT context = new SILKROAD_R_ACCOUNT())
                {
                    var user = await context.TbUsers.FirstOrDefaultAsync(x => x.Jid == session.Jid && x.Password == oldHash);
                    if (user == null)
                    {
                        ctx.Response.StatusCode = 400;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Current password is incorrect" }));
                        return;
                    }

                    // The new password is stored in the same form, so later checks that hash the
                    // same way will match it.
                    user.Password = Convert.ToHexString(MD5.HashData(Encoding.Default.GetBytes(request.NewPassword))).ToLower();
                    await context.SaveChangesAsync();
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 200, message = "Password changed" }));
            }
            catch (Exception ex)
            {
                Log.Error($"ChangePassword Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error" }));
            }
        }

        // Sets the signed-in user's e-mail address.
        private static async Task ChangeEmail(HttpContextBase ctx)
        {
            // Same session check as ChangePassword: 401 before the body is read.
            var session = GetSession(ctx);
            if (session == null)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 401, message = "Session expired, please re-login" }));
                return;
            }

            try
            {
                var request = JsonConvert.DeserializeObject<ChangeEmailRequest>(ctx.Request.DataAsString ?? "");
                // Only emptiness is checked; the address text is stored as given.
                if (request == null || string.IsNullOrWhiteSpace(request.Email))
                {
                    ctx.Response.StatusCode = 400;
                    await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 400, message = "Invalid request data" }));
                    return;
                }

                using (SILKROAD_R_ACCOUNT context = new SILKROAD_R_ACCOUNT())
                {
                    // A session whose JID has no account row gives 404.
                    var user = await context.TbUsers.FirstOrDefaultAsync(x => x.Jid == session.Jid);
                    if (user == null)
                    {
                        ctx.Response.StatusCode = 404;
                        await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 404, message = "User not found" }));
                        return;
                    }

                    user.Email = request.Email;
                    await context.SaveChangesAsync();
                }

                ctx.Response.StatusCode = 200;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 200, message = "Email changed" }));
            }
            catch (Exception ex)
            {
                Log.Error($"ChangeEmail Error: {ex}");
                ctx.Response.StatusCode = 500;
                await ctx.Response.Send(JsonConvert.SerializeObject(new { status_code = 500, message = "Internal Server Error" }));
            }
        }
    }
}
