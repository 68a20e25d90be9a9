/*
 * Ends the running processes whose executable sits directly in a given folder, so that files there
 * can be overwritten. Each process is checked in turn, and the current process, a fixed set of
 * system PIDs and names, and processes whose module can't be read are skipped. Otherwise the main
 * module's folder is compared with the target without regard to case. A match is killed along with
 * its child tree, and taskkill is used if that throws. The result is true once any kill was
 * attempted.
 */
using System.Diagnostics;

public static class ProcessHelper
{
    public static bool KillProcessesInDirectory(string directoryPath, bool excludeUpdater = false)
    {
        bool killedAny = false;
        // The full path is compared with GetDirectoryName output, which has no trailing separator,
        // so a target ending in a separator never matches; callers trim it first.
        string normalizedTarget = Path.GetFullPath(directoryPath);

        foreach (var process in Process.GetProcesses())
        {
            // The using disposes each Process handle when its iteration ends, including on
            // continue.
            using var proc = process;
            if (proc.Id == Environment.ProcessId)
                continue;

            string? procDir;
            try
            {
                if (IsProtectedProcess(proc))
                    continue;

                // A process whose module can't be read is not known to be in the target folder.
                string path = proc.MainModule?.FileName ?? "";
                // An empty module path makes GetFullPath throw, and MainModule can throw when
                // access is denied; both land in the catch and the process is skipped.
                procDir = Path.GetFullPath(Path.GetDirectoryName(path) ?? "");
            }
            catch
            {
                // Skip if inaccessible
                continue;
            }

            try
            {
                if (excludeUpdater)
                {
                    // This lowercase substring match is only applied when the caller targets the
                    // updater's own folder. It spares any process named like the updater, besides
                    // the current PID already skipped above.
                    if (proc.ProcessName.ToLower().Contains("vanguardupdater"))
                        continue;
                }

                if (string.Equals(procDir, normalizedTarget, StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Warning($"Attempting to kill process: {procDir}/{proc.ProcessName} (PID {proc.Id})");
                    proc.Kill(true); // entire process tree
                    // This waits up to 5 s for exit so the caller's copy is less likely to hit a
                    // lock; a timeout is not checked and the loop moves on.
                    proc.WaitForExit(5000);
                    killedAny = true;
                }
            }
            catch (Exception ex)
            {
                // This catch also receives failures from WaitForExit and from reading ProcessName,
                // not only from Kill.
                Logger.Warning($"Standard kill failed for {proc.ProcessName} (PID {proc.Id}): {ex.Message}");

                try
                {
                    Logger.Warning($"Falling back to taskkill for PID {proc.Id}");
                    // In the arguments, /F forces termination and /T includes child processes,
                    // matching Kill(true).
                    ProcessStartInfo psi = new ProcessStartInfo
                    {
                        FileName = "taskkill",
                        Arguments = $"/PID {proc.Id} /F /T",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    };
                    Process.Start(psi)?.WaitForExit();
                    // This counts as a kill once taskkill has run, whatever its exit code.
                    killedAny = true;
                }
                catch (Exception inner)
                {
                    Logger.Error($"Fallback taskkill failed for {proc.ProcessName} (PID {proc.Id}): {inner.Message}");
                }
            }
        }

        return killedAny;
    }

    /// <summary>
    /// Returns true for null, for the two fixed PIDs, for any listed name and for any process whose
    /// Id or name can't be read, so doubt always means skip.
    /// </summary>
    private static bool IsProtectedProcess(Process process)
    {
        if (process == null) return true;

        int[] protectedPids = { 0, 4 };
        string[] protectedNames = { "system", "idle", "registry", "smss", "csrss", "wininit", "services", "lsass", "winlogon", "svchost", "dwm", "fontdrvhost" };

        try
        {
            if (protectedPids.Contains(process.Id))
                return true;

            // ProcessName has no .exe extension, and lowercasing it matches the all-lowercase
            // list.
            string name = process.ProcessName.ToLower();
            if (protectedNames.Contains(name))
                return true;
        }
        catch
        {
            return true;
        }

        return false;
    }
}
