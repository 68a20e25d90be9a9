using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BelleVan.Crontimer;
using BelleVan.Crontimer.Events;
using BelleVan.Database;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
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
        internal class ListSink : ILogEventSink
        {
            public readonly ConcurrentQueue<LogEvent> Events = new();
            public void Emit(LogEvent logEvent) => Events.Enqueue(logEvent);
        }

        private readonly ListSink _log = new ListSink();

        public JobsTests()
        {
            Log.Logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(_log).CreateLogger();
            // The program's connection strings, pointed at a port where no SQL Server listens.
            SettingsManager.Settings = new Settings();
            DatabaseManager.VanGuardConnectionString = "data source=127.0.0.1,1;initial catalog=VanGuard;Connect Timeout=3;Encrypt=False;";
            DatabaseManager.SroVtShardConnectionString = "data source=127.0.0.1,1;initial catalog=SILKROAD_R_SHARD;Connect Timeout=3;Encrypt=False;";
        }

        /// <summary>
        /// The context Quartz hands a job when its trigger fires, with the job data the start gives.
        /// </summary>
        private static IJobExecutionContext Fire(IJob job, int? id = null)
        {
            var detail = JobBuilder.Create(job.GetType()).Build();
            if (id != null)
                detail.JobDataMap["Id"] = id.Value;
            var trigger = (IOperableTrigger)TriggerBuilder.Create().StartNow().Build();
            return new JobExecutionContextImpl(null, new TriggerFiredBundle(detail, trigger, null, false, DateTimeOffset.UtcNow, null, null, null), job);
        }

        public static TheoryData<IJob> JobsWithTheirOwnCatch => new() { new EventExecuter(), new JackPot(), new MacroLimitReset(), new MacroLimitTracker(), new UpdateStatistics() };

        [Theory]
        [MemberData(nameof(JobsWithTheirOwnCatch))]
        public async Task JobWithoutADatabaseAnswersThroughItsOwnCatch(IJob job)
        {
            await job.Execute(Fire(job, 8));
        }

        [Fact]
        public async Task CommandExecutorReleasesItsGuardAfterAFailedRun()
        {
            // The failure goes to the console; a guard left set would skip the second run.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var job = new CommandExecutor();
                await job.Execute(Fire(job));
                await job.Execute(Fire(job));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(2, output.ToString().Split("Microsoft.Data.SqlClient.SqlException").Length - 1);
        }

        [Fact]
        public async Task TaskSchedulerLooksUpItsRowOutsideItsTry()
        {
            // The row lookup precedes the try, so a missing database reaches the scheduler.
            var job = new BelleVan.Crontimer.Events.TaskScheduler();
            await Assert.ThrowsAnyAsync<Exception>(() => job.Execute(Fire(job, 1)));
        }

        [Fact]
        public async Task UpdateStatisticsSlotsAreSeededCopiedAndKeptWhenTheCountFails()
        {
            UpdateStatistics.InitializeAll(7);
            var snapshot = UpdateStatistics.GetSnapshot();
            Assert.Equal(Enumerable.Repeat(7, 60), snapshot);

            // A snapshot is a copy.
            snapshot[0] = 99;
            Assert.Equal(7, UpdateStatistics.GetSnapshot()[0]);

            // A run whose count fails leaves every slot, the current minute's and the later ones.
            await new UpdateStatistics().Execute(Fire(new UpdateStatistics()));
            Assert.Equal(Enumerable.Repeat(7, 60), UpdateStatistics.GetSnapshot());
            Assert.Contains(_log.Events, e => e.Level == LogEventLevel.Error);
        }

        [Fact]
        public async Task MatchingWinnerWakesOneWaitingMatchWithTheWinner()
        {
            string seen = null;
            var match = Task.Run(() => { if (MatchingPvP.eventWaitHandle.WaitOne(10000)) seen = MatchingPvP.winner; });

            // CommandExecutor, PvPMatchingWinner
            MatchingPvP.winner = "Winner16";
            MatchingPvP.eventWaitHandle.Set();

            await match;
            Assert.Equal("Winner16", seen);
            // The signal was used up by the match that woke.
            Assert.False(MatchingPvP.eventWaitHandle.WaitOne(0));
        }

        [Fact]
        public async Task OnDisconnectCleanupWithoutADatabaseLogsAndGoesOn()
        {
            // CommandExecutor, OnDisconnect: both awaited with no catch around them.
            await MatchingPvP.OnPlayerDisconnect(5);
            await MatchingUnique.OnPlayerDisconnect(5);

            Assert.True(_log.Events.Count(e => e.Level == LogEventLevel.Error && e.RenderMessage().StartsWith("Microsoft.Data.SqlClient.SqlException")) >= 2);
        }

        [Fact]
        public async Task RealTimeQueryIsQueuedAndAFailureIsLogged()
        {
            // CommandExecutor, RealTimeQuery: AddQuery returns before the query runs.
            RunTimeQueryExecutor.AddQuery("EXEC _ShardManagerJackpotWinners @param", "5");

            for (int i = 0; i < 100 && !Logged(LogEventLevel.Error, "Run-time query [EXEC _ShardManagerJackpotWinners @param] failed"); i++)
                await Task.Delay(100);
            Assert.True(Logged(LogEventLevel.Error, "Run-time query [EXEC _ShardManagerJackpotWinners @param] failed"));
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
