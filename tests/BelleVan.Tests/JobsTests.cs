using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BelleVan.Crontimer;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Setting;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// The background jobs and the parts CommandExecutor calls, each through the line that calls
    /// it. No SQL Server exists here, so everything that reaches the database answers through its
    /// own catch.
    /// </summary>
    [Collection("static")]
    public class JobsTests
    {
        private class ListSink : ILogEventSink
        {
            public readonly ConcurrentQueue<LogEvent> Events = new();
            public void Emit(LogEvent logEvent) => Events.Enqueue(logEvent);
        }

        private readonly ListSink _log = new ListSink();

        public JobsTests()
        {
            Log.Logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(_log).CreateLogger();
        }

        private bool Logged(LogEventLevel level, string text) =>
            _log.Events.Any(e => e.Level == level && e.RenderMessage().Contains(text));

        [Fact]
        public void DDosProtectionRefusesWhatIsNotOneAddress()
        {
            // "any" is a valid netsh remoteip and would block every inbound connection.
            FirewallHelper.AddIpBlock("any", "#Vanguard Shield - Agents");

            Assert.True(Logged(LogEventLevel.Warning, "[any] is not an IP address"));
        }

        [Fact]
        public async Task OTPVerificationToAPhoneIsLoggedAsNotSent()
        {
            await TwilioHandler.HandleRequest("+15550100", 2, 2, "Your code: 1234", 0);

            Assert.True(Logged(LogEventLevel.Warning, "[+15550100] (channel 2, gateway 2) could not be sent"));
        }

        [Fact]
        public async Task OTPVerificationToAnEmailGoesThroughTheSmtpSettingsWithTheGeneratedCode()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SettingsManager.Settings = new Settings { SmtpServer = "127.0.0.1", EmailServicePort = ((IPEndPoint)listener.LocalEndpoint).Port, UseSSL = false };
            var received = ReceiveOneMail(listener);

            await TwilioHandler.HandleRequest("player@example.com", 2, 2, "Your code: ", 6);

            var mail = await received.WaitAsync(TimeSpan.FromSeconds(20));
            listener.Stop();
            Assert.Contains("RCPT TO:<player@example.com>", mail);
            Assert.Matches(@"Your code: \d{6}\r\n", mail);
            Assert.True(Logged(LogEventLevel.Information, "[OTP] Message sent to [player@example.com]"));
        }

        /// <summary>
        /// Answers one SMTP session with AUTH PLAIN and returns everything the client sent.
        /// </summary>
        private static async Task<string> ReceiveOneMail(TcpListener listener)
        {
            using var client = await listener.AcceptTcpClientAsync();
            using var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
            using var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var all = new StringBuilder();
            await writer.WriteLineAsync("220 localhost");
            bool data = false;
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                all.Append(line).Append("\r\n");
                if (data)
                {
                    if (line == ".") { data = false; await writer.WriteLineAsync("250 OK"); }
                    continue;
                }
                string verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "EHLO") await writer.WriteLineAsync("250-localhost\r\n250 AUTH PLAIN");
                else if (verb == "AUTH") await writer.WriteLineAsync("235 OK");
                else if (verb == "DATA") { data = true; await writer.WriteLineAsync("354 Go"); }
                else if (verb == "QUIT") { await writer.WriteLineAsync("221 Bye"); break; }
                else await writer.WriteLineAsync("250 OK");
            }
            return all.ToString();
        }
    }
}
