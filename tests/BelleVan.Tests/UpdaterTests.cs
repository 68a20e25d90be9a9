/*
 * Copies the built updater into a temporary folder for each test and runs it as a dotnet process,
 * then checks its console output and the files it leaves. One test runs it without arguments. The
 * other serves a zip package from a local HttpListener, points Settings.json at that listener and
 * at two module folders, and checks file replacement, extraction, copying and the SQL script
 * report.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BelleVan.Tests;

/// <summary>
/// Runs the built Vanguard Updater as its users do: copied into a folder of its own with its
/// Settings.json, started with dotnet.
/// </summary>
public class UpdaterTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own root, which Dispose
    /// deletes.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("updater-test").FullName;
    private readonly string _app;

    public UpdaterTests()
    {
        _app = Path.Combine(_root, "app");
        TestHost.CopyBuiltProgram(Path.Combine("VanguardUpdater", "src"), _app);
    }

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Stdout is read asynchronously before waiting, so a full pipe cannot stall the updater; a run
    /// longer than two minutes fails the test.
    /// </summary>
    private string Run(params string[] args)
    {
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = _app, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
        psi.ArgumentList.Add(Path.Combine(_app, "VanguardUpdater.dll"));
        foreach (var arg in args) psi.ArgumentList.Add(arg);
        using var process = Process.Start(psi)!;
        var output = process.StandardOutput.ReadToEndAsync();
        Assert.True(process.WaitForExit(120_000), "the updater did not stop");
        return output.Result;
    }

    [Fact]
    public void WithoutVersionItStopsWithTheError()
    {
        var output = Run();

        Assert.Contains("[ERROR] Missing --version argument.", output);
        Assert.DoesNotContain("Downloading", output);
        // Settings.json is expected in the app folder even though the run stopped on the missing
        // argument.
        Assert.True(File.Exists(Path.Combine(_app, "Settings.json")));
    }

    [Fact]
    public async Task VersionDownloadsExtractsReplacesAndCopies()
    {
        var zipPath = Path.Combine(_root, "package.zip");
        using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
        {
            // The entry prefixes match what the assertions check: modules/ files replace
            // same-named files in the UpdatePaths folders, bellevan/ files land in the app folder,
            // and sql/ files are kept under updates/<version>.
            foreach (var (name, text) in new[] { ("modules/GameServer.dll", "new game"), ("modules/AgentServer.dll", "new agent"), ("bellevan/notes.txt", "copied"), ("sql/001.sql", "SELECT 1") })
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    writer.Write(text);
        }

        var gameServer = Directory.CreateDirectory(Path.Combine(_root, "GameServer")).FullName;
        File.WriteAllText(Path.Combine(gameServer, "GameServer.dll"), "old game");
        // AgentServer's folder has no AgentServer.dll, so that module is reported as not found and
        // nothing is written there.
        var agentServer = Directory.CreateDirectory(Path.Combine(_root, "AgentServer")).FullName;

        int httpPort = TestHost.FreePort();
        var settings = new JObject
        {
            ["Address"] = "127.0.0.1",
            ["Port"] = TestHost.FreePort(),
            ["UpdateServerAddress"] = $"http://127.0.0.1:{httpPort}",
            ["UpdatePaths"] = new JObject { ["GameServer"] = new JArray(gameServer), ["AgentServer"] = new JArray(agentServer) },
        };
        File.WriteAllText(Path.Combine(_app, "Settings.json"), settings.ToString());

        using var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{httpPort}/");
        http.Start();
        var requested = new List<string>();
        // Answers exactly one request with the zip bytes and records the path that was asked for.
        var serving = Task.Run(async () =>
        {
            var ctx = await http.GetContextAsync();
            requested.Add(ctx.Request.Url!.AbsolutePath);
            var bytes = await File.ReadAllBytesAsync(zipPath);
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        });

        var output = Run("--version", "1.2");

        // The updater has already exited, so the one request must have been served; the second of
        // waiting is only slack.
        await serving.WaitAsync(TimeSpan.FromSeconds(1));
        Assert.Equal(["/files/updates/update-package-1.2.zip"], requested);
        Assert.Equal("new game", File.ReadAllText(Path.Combine(gameServer, "GameServer.dll")));
        Assert.Contains($"{Path.Combine(agentServer, "AgentServer.dll")} Not Found!", output);
        // Processes whose module can't be read (kernel threads here) are outside the module folder.
        Assert.DoesNotContain("Falling back to taskkill", output);
        Assert.False(File.Exists(Path.Combine(agentServer, "AgentServer.dll")));
        Assert.Equal("SELECT 1", File.ReadAllText(Path.Combine(_app, "updates", "1.2", "sql", "001.sql")));
        Assert.Equal("copied", File.ReadAllText(Path.Combine(_app, "notes.txt")));
        // With no SQL Server answering, the one script under sql/ is counted as failed.
        Assert.Contains("Total failed scripts: 1", output);
    }
}
