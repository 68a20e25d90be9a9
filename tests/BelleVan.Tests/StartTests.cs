/*
 * Launches the built program as its own dotnet process in a temporary folder, gives it a
 * Settings.json, collects its output, and checks the startup log, the web server and shutdown on
 * SIGINT. A second test runs one Quartz job directly with a hand-built context and expects it to
 * fail on its job data.
 */
using System.Diagnostics;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using Xunit;

namespace BelleVan.Tests;

/// <summary>
/// Starts BelleVan as its users do: the built program in a folder of its own, where it writes
/// Settings.json; here no SQL Server answers.
/// </summary>
public class StartTests
{
    [Fact]
    public async Task ProgramServesWithoutDatabaseAndStopsOnCtrlC()
    {
        var dir = Directory.CreateTempSubdirectory("bellevan-start").FullName;
        TestHost.CopyBuiltProgram(Path.Combine("BelleVan", "src"), dir);
        int port = TestHost.FreePort();
        // The HTTP client below reaches the web server on BillingPort (port), while Port gets a
        // second free port of its own.
        File.WriteAllText(Path.Combine(dir, "Settings.json"), new JObject { ["Address"] = "127.0.0.1", ["Port"] = TestHost.FreePort(), ["BillingIP"] = "127.0.0.1", ["BillingPort"] = port }.ToString());

        var log = new StringBuilder();
        var psi = new ProcessStartInfo("dotnet", Path.Combine(dir, "BelleVan.dll")) { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardInput = true };
        using var process = Process.Start(psi)!;
        // Output arrives on another thread, so every append and every read goes through the lock
        // on log.
        process.OutputDataReceived += (_, e) => { lock (log) log.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        string Log() { lock (log) return log.ToString(); }
        try
        {
            var deadline = DateTime.Now.AddMinutes(4);
            // Polls every half second for up to four minutes; reaching the deadline does not fail
            // the test here, but the assertions below do.
            while (!Log().Contains("Starting the stall accounts") && DateTime.Now < deadline)
                await Task.Delay(500);

            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            var captcha = await client.GetAsync("/web/api/captcha");
            Assert.Equal(HttpStatusCode.OK, captcha.StatusCode);

            var output = Log();
            Assert.Contains("Failed to connect to database", output);
            foreach (var job in new[] { "CommandExecutor", "MacroLimitTracker", "MacroLimitReset", "UpdateStatistics", "JackPot" })
                Assert.Contains($"Scheduled {job}", output);
            Assert.Contains("Starting the voice relay", output);

            // kill -INT sends SIGINT, the signal Ctrl+C sends in a terminal, so this step needs a
            // Unix kill command.
            Process.Start("kill", $"-INT {process.Id}")!.WaitForExit();
            Assert.True(process.WaitForExit(60_000), "the program did not stop on Ctrl+C");
        }
        finally
        {
            // Kill(true) takes down the whole process tree when an assertion failed before the
            // program stopped.
            if (!process.HasExited) process.Kill(true);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task TaskSchedulerTakesOnlyAnIntIdBeforeTheDatabase()
    {
        var job = JobBuilder.Create<BelleVan.Crontimer.Events.TaskScheduler>().UsingJobData("Id", "5").Build();
        var trigger = (IOperableTrigger)TriggerBuilder.Create().StartNow().Build();
        // TriggerFiredBundle takes an IOperableTrigger, hence the cast above; the scheduler,
        // calendar and fire times are left null.
        var context = new JobExecutionContextImpl(null, new TriggerFiredBundle(job, trigger, null, false, DateTimeOffset.UtcNow, null, null, null), new BelleVan.Crontimer.Events.TaskScheduler());

        // The Id is the string "5", so the job is expected to throw InvalidCastException when it
        // reads the Id.
        await Assert.ThrowsAsync<InvalidCastException>(() => new BelleVan.Crontimer.Events.TaskScheduler().Execute(context));
    }
}
