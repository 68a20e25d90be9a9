using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Serilog;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// Sends one-time-password messages (GUICommandType.OTPVerification). The code names no
    /// account or number of an SMS provider, so only an e-mail target can be reached: it goes out
    /// through the SMTP settings of Settings.json. Any other target is logged as not sent.
    /// </summary>
    public static class TwilioHandler
    {
        /// <summary>
        /// Never throws: the command loop that awaits it has no catch of its own.
        /// </summary>
        public static async Task HandleRequest(string target, int channel, int gateway, string content, int otpGenLength)
        {
            // A length above 0 asks for a generated numeric code, which follows the content.
            if (otpGenLength > 0)
            {
                string code = "";
                for (int i = 0; i < otpGenLength; i++)
                    code += RandomNumberGenerator.GetInt32(10).ToString();
                content += code;
            }

            if (!MailboxAddress.TryParse(target, out var address) || !target.Contains('@'))
            {
                Log.Warning($"[OTP] The message to [{target}] (channel {channel}, gateway {gateway}) could not be sent: no SMS provider account is configured.");
                return;
            }

            try
            {
                var settings = Setting.SettingsManager.Settings;

                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(settings.FromFriendlyName, settings.EmailService));
                message.To.Add(address);
                message.Subject = settings.FromFriendlyName;
                message.Body = new TextPart("plain") { Text = content };

                using (var client = new SmtpClient())
                {
                    await client.ConnectAsync(settings.SmtpServer, settings.EmailServicePort, settings.UseSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
                    await client.AuthenticateAsync(settings.EmailServiceUsername, settings.EmailServicePassword);
                    await client.SendAsync(message);
                    await client.DisconnectAsync(true);
                }

                Log.Information($"[OTP] Message sent to [{target}].");
            }
            catch (Exception ex)
            {
                Log.Error($"[OTP] The message to [{target}] could not be sent: {ex.Message}");
            }
        }
    }
}
