/*
 * Runs one update for the version given after --version. It downloads the package, extracts it
 * under updates/<version> beside the executable and copies module DLLs into the configured server
 * folders. If the package has a bellevan folder, it refreshes the updater's own folder from it and
 * starts BelleVan.exe, then runs the package's .sql scripts against the configured SQL Server.
 * SettingsManager.Settings feeds the URL, target folders and connection string, so it must be
 * initialized first. Module replacements log their own errors and don't stop the update, while
 * download and extraction errors reach the fatal handler and skip the SQL step.
 */
using Setting;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO.Compression;

class Program
{
    static async Task Main(string[] args)
    {
        try
        {
            // This must run before anything else reads SettingsManager.Settings.
            SettingsManager.Init();
            
            
            string version = GetArgumentValue(args, "--version");
            // Null means the flag is absent or is the last argument with no value after it.
            if (version == null)
            {
                Logger.Error("Missing --version argument.");
                return;
            }

            Logger.Info("Vanguard Updater starting (target version: " + version + ")");
            // For example, version 1.2.3 yields
            // <UpdateServerAddress>/files/updates/update-package-1.2.3.zip.
            string zipUrl = BuildDownloadUrl(version);


            string appFolder = AppContext.BaseDirectory;
            // This fixed name in the temp folder is truncated and rewritten on every run.
            string tempZipPath = Path.Combine(Path.GetTempPath(), "update-package.zip");
            string extractPath = Path.Combine(appFolder, "updates", version);

            await DownloadAndExtractUpdate(zipUrl, tempZipPath, extractPath);
            // The server is written as "Address,Port", the host-comma-port form SQL Server uses.
            // Scripts come from the sql subfolder of this version's extraction.
            await ExecuteSqlScriptsFromFolder(Path.Combine(extractPath, "sql"),$"data source={Setting.SettingsManager.Settings.Address},{Setting.SettingsManager.Settings.Port};initial catalog=VanGuard;persist security info =True; User Id={Setting.SettingsManager.Settings.Username};Password={Setting.SettingsManager.Settings.Password};MultipleActiveResultSets=True;Encrypt=False;");
            Logger.Success("Update complete.");

        }
        catch (Exception ex)
        {
            Logger.Error("Fatal error:");
            // This prints the full exception, including the stack trace, after the one-line log
            // entry.
            Console.WriteLine(ex.ToString());
        }

        // The window stays open on both the success and the failure path until a key is pressed.
        Console.ReadKey();
    }

    static string? GetArgumentValue(string[] args, string key)
    {
        int index = Array.IndexOf(args, key);
        // Matching is exact and case-sensitive. With args ["--version","1.2"], index 0 is below 1
        // and the result is "1.2". With ["--version"], index 0 is not below 0, giving null.
        return index >= 0 && index < args.Length - 1 ? args[index + 1] : null;
    }

    static string BuildDownloadUrl(string version)
        => $"{Setting.SettingsManager.Settings.UpdateServerAddress}/files/updates/update-package-{version}.zip";


    static async Task DownloadAndExtractUpdate(string zipUrl, string zipPath, string extractTo)
    {
        Logger.Info("Downloading update package...");
        await DownloadFileAsync(zipUrl, zipPath);
        Logger.Success("Download complete.");

       


        Logger.Info($"Extracting to: {extractTo}");
        Directory.CreateDirectory(extractTo);
        // overwriteFiles lets a rerun of the same version replace what an earlier run extracted.
        ZipFile.ExtractToDirectory(zipPath, extractTo, overwriteFiles: true);
        Logger.Success("Extraction complete.");

        Logger.Info("Replacing files...");
        // Each call looks for modules/<Name>.dll in the package; modules missing from the package
        // are skipped quietly.
        ReplaceGameServer(extractTo);
        ReplaceAgentServer(extractTo);
        ReplaceDownloadServer(extractTo);
        ReplaceGatewayServer(extractTo);
        ReplaceGlobalManager(extractTo);
        ReplaceShardManager(extractTo);
        ReplaceSMC(extractTo);
        Logger.Success("Replacing modules complete.");

        //Replace Self
        CopyAndReplaceFolderFromInto(Path.Combine(extractTo,"bellevan"), AppContext.BaseDirectory);
    }


    /// <summary>
    /// Copies the package's GameServer.dll into every configured GameServer folder, killing
    /// processes running from that folder first so the file isn't locked. An exception stops the
    /// remaining folders and is only logged.
    /// </summary>
    static void ReplaceGameServer(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "GameServer.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing GameServer.DLL");


            foreach (var path in Setting.SettingsManager.Settings.UpdatePaths.GameServer)
            {
                string dest = Path.Combine(path, "GameServer.dll");

                // Only an existing DLL is replaced; a folder without one is reported and left
                // untouched.
                if (File.Exists(dest))
                {
                    ProcessHelper.KillProcessesInDirectory(path);

                    File.Copy(sourceDLL, dest, true);

                    Logger.Success($"Replaced: {dest}");
                }
                else
                {
                    Logger.Error($"{dest} Not Found!");
                }


            }

        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }
    /// <summary>
    /// Same steps as ReplaceGameServer, over the configured AgentServer folder list.
    /// </summary>
    static void ReplaceAgentServer(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "AgentServer.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing AgentServer.DLL");


            foreach (var path in Setting.SettingsManager.Settings.UpdatePaths.AgentServer)
            {
                string dest = Path.Combine(path, "AgentServer.dll");

                if (File.Exists(dest))
                {

                    ProcessHelper.KillProcessesInDirectory(path);
                    File.Copy(sourceDLL, dest, true);

                    Logger.Success($"Replaced: {dest}");
                }
                else
                {
                    Logger.Error($"{dest} Not Found!");
                }


            }

        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }


    /// <summary>
    /// This and the next four methods follow one pattern for a single configured folder: skip if
    /// the package lacks the DLL, require the DLL to exist at the target, kill that folder's
    /// processes, then overwrite.
    /// </summary>
    static void ReplaceDownloadServer(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "DownloadServer.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing DownloadServer.DLL");

            string dest = Path.Combine(Setting.SettingsManager.Settings.UpdatePaths.DownloadServer, "DownloadServer.dll");

            if (File.Exists(dest))
            {
                ProcessHelper.KillProcessesInDirectory(Setting.SettingsManager.Settings.UpdatePaths.DownloadServer);
                File.Copy(sourceDLL, dest, true);

                Logger.Success($"Replaced: {dest}");
            }
            else
            {
                Logger.Error($"{dest} Not Found!");
            }


        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }

    static void ReplaceGatewayServer(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "GatewayServer.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing GatewayServer.DLL");

            string dest = Path.Combine(Setting.SettingsManager.Settings.UpdatePaths.GatewayServer, "GatewayServer.dll");

            if (File.Exists(dest))
            { 
          
                ProcessHelper.KillProcessesInDirectory(Setting.SettingsManager.Settings.UpdatePaths.GatewayServer);
                File.Copy(sourceDLL, dest, true);

                Logger.Success($"Replaced: {dest}");
            }
            else
            {
                Logger.Error($"{dest} Not Found!");
            }


        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }

    static void ReplaceGlobalManager(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "GlobalManager.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing GlobalManager.DLL");

            string dest = Path.Combine(Setting.SettingsManager.Settings.UpdatePaths.GlobalManager, "GlobalManager.dll");

            if (File.Exists(dest))
            {
        
                ProcessHelper.KillProcessesInDirectory(Setting.SettingsManager.Settings.UpdatePaths.GlobalManager);
                File.Copy(sourceDLL, dest, true);

                Logger.Success($"Replaced: {dest}");
            }
            else
            {
                Logger.Error($"{dest} Not Found!");
            }


        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }

    static void ReplaceShardManager(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "ShardManager.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing ShardManager.DLL");

            string dest = Path.Combine(Setting.SettingsManager.Settings.UpdatePaths.ShardManager, "ShardManager.dll");

            if (File.Exists(dest))
            {
                ProcessHelper.KillProcessesInDirectory(Setting.SettingsManager.Settings.UpdatePaths.ShardManager);
          
                File.Copy(sourceDLL, dest, true);

                Logger.Success($"Replaced: {dest}");
            }
            else
            {
                Logger.Error($"{dest} Not Found!");
            }


        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }


    static void ReplaceSMC(string extractPath)
    {
        try
        {
            string sourceDLL = Path.Combine(extractPath, "modules", "Smc.dll");

            if (!File.Exists(sourceDLL))
                return; // no update file, skip

            Logger.Info($"Replacing Smc.DLL");

            string dest = Path.Combine(Setting.SettingsManager.Settings.UpdatePaths.Smc, "Smc.dll");

            if (File.Exists(dest))
            { 
                ProcessHelper.KillProcessesInDirectory(Setting.SettingsManager.Settings.UpdatePaths.Smc);
          
                File.Copy(sourceDLL, dest, true);

                Logger.Success($"Replaced: {dest}");
            }
            else
            {
                Logger.Error($"{dest} Not Found!");
            }


        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }




    /// <summary>
    /// Copies every file under sourceDir, recursively, into targetDir under the same relative path,
    /// then starts BelleVan.exe from the app base folder. If sourceDir is absent, nothing is copied
    /// and nothing is started.
    /// </summary>
    static void CopyAndReplaceFolderFromInto(string sourceDir, string targetDir)
    {
        try
        {
            if (!Directory.Exists(sourceDir))
                return;

            // Ensure target exists
            Directory.CreateDirectory(targetDir);

            // Copy files from source into target (overwrite if already exists)
            foreach (string file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
            {
               
                // For example, sourceDir …\bellevan with file …\bellevan\lib\a.dll gives
                // lib\a.dll, which lands at targetDir\lib\a.dll.
                string relativePath = Path.GetRelativePath(sourceDir, file);
                string destFile = Path.Combine(targetDir, relativePath);

                // Make sure the target subdirectory exists
                string? destDir = Path.GetDirectoryName(destFile);
                if (!Directory.Exists(destDir))
                    Directory.CreateDirectory(destDir);

                // AppContext.BaseDirectory ends with a separator, and ProcessHelper only matches a
                // folder written without one.
                string normalizedTarget = Path.TrimEndingDirectorySeparator(targetDir); // remove trailing \ or /
                // This runs before every file, so a process started between copies is ended too.
                // Passing true spares updater-named processes living in this folder.
                ProcessHelper.KillProcessesInDirectory(normalizedTarget, true);
                File.Copy(file, destFile, true);

                Logger.Success($"Replacing {destFile} complete.");
             
            }


            try
            {
                // Launch the billing application
                var psi = new ProcessStartInfo
                {
                    FileName = "BelleVan.exe",
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    CreateNoWindow = true,
                    UseShellExecute = true
                };

                // This is only reached after all files are copied; a launch failure is logged and
                // does not undo the copies.
                Process.Start(psi);
                
                

            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.Message}");

             
            }
                

            
        }
        catch (Exception ex)
        {
            Logger.Error($"{ex.Message}");
        }
    }

    /// <summary>
    /// Streams the response body to disk in 8 KB chunks, printing a percentage whenever the server
    /// sent Content-Length.
    /// </summary>
    static async Task DownloadFileAsync(string url, string destination)
    {
        using HttpClient client = new();
        // ResponseHeadersRead returns once headers arrive, so the body is read as a stream rather
        // than buffered whole in memory.
        using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
        // A non-success status throws here, before the destination file is opened.
        response.EnsureSuccessStatusCode();

        // Minus one marks an unknown length, and then no progress is printed.
        long totalBytes = response.Content.Headers.ContentLength ?? -1L;
        using var stream = await response.Content.ReadAsStreamAsync();
        using var fileStream = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None);

        byte[] buffer = new byte[8192];
        long totalRead = 0;
        int read;

        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            await fileStream.WriteAsync(buffer, 0, read);
            totalRead += read;

            if (totalBytes > 0)
                Console.Write($"\rDownloading... {totalRead * 100 / totalBytes}%");
        }

        // This ends the progress line so later log lines start fresh.
        Console.WriteLine();
        Logger.Success("Download finished.");
    }

    /// <summary>
    /// Runs each top-level .sql file in the folder, in the order Directory.GetFiles returns, which
    /// is not guaranteed to be sorted. A failed script is counted and the rest still run.
    /// </summary>
    static async Task ExecuteSqlScriptsFromFolder(string sqlFolder, string connectionString)
    {

        if (!Directory.Exists(sqlFolder))
        {
            Logger.Warning("No SQL folder found.");
            return;
        }

        Logger.Info("Executing SQL scripts from: " + sqlFolder);

        int failedCount = 0;

        foreach (var sqlFile in Directory.GetFiles(sqlFolder, "*.sql"))
        {
            string sql = await File.ReadAllTextAsync(sqlFile);
            bool success = await ExecuteSqlAsync(sql, Path.GetFileName(sqlFile), connectionString);
            if (!success) failedCount++;
        }

        if (failedCount > 0)
            Logger.Error($"Total failed scripts: {failedCount}");
        else
            Logger.Success("All SQL scripts executed successfully.");

    }


    /// <summary>
    /// Opens a fresh connection per script and sends the whole text as one command. Batch
    /// separators such as GO, which SQL client tools split on, are not split here. Any exception is
    /// logged and turned into false.
    /// </summary>
    static async Task<bool> ExecuteSqlAsync(string sql, string source, string connectionString)
    {
        try
        {
            using SqlConnection connection = new SqlConnection(connectionString);
            await connection.OpenAsync();
            using var command = new SqlCommand(sql, connection);
            await command.ExecuteNonQueryAsync();
            Logger.Success("Executed: " + source);
            return true;
        }
        catch (Exception ex)
        {
            Logger.Error("Failed: " + source + " — " + ex.Message);
            return false;
        }

    }
}
