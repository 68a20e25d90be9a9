using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Serilog;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// Blocks an address through the operating system's own firewall command: netsh advfirewall on
    /// Windows, iptables/ip6tables elsewhere.
    /// </summary>
    public static class FirewallHelper
    {
        /// <summary>
        /// Adds an inbound block rule for one address under the given rule name. It never throws:
        /// the command loop that calls it has no catch of its own.
        /// </summary>
        public static void AddIpBlock(string ip, string ruleName)
        {
            // Only a single address is blocked; words that netsh reads as ranges ("any",
            // "LocalSubnet") or other text never reach the command.
            if (!IPAddress.TryParse(ip, out var address))
            {
                Log.Warning($"[Firewall] [{ip}] is not an IP address, no rule added.");
                return;
            }

            var psi = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            if (OperatingSystem.IsWindows())
            {
                psi.FileName = "netsh";
                psi.Arguments = $"advfirewall firewall add rule name=\"{ruleName}\" dir=in action=block remoteip={address}";
            }
            else
            {
                psi.FileName = address.AddressFamily == AddressFamily.InterNetworkV6 ? "ip6tables" : "iptables";
                foreach (var arg in new[] { "-I", "INPUT", "-s", address.ToString(), "-m", "comment", "--comment", ruleName, "-j", "DROP" })
                    psi.ArgumentList.Add(arg);
            }

            try
            {
                using (var proc = Process.Start(psi))
                {
                    string output = proc.StandardOutput.ReadToEnd() + proc.StandardError.ReadToEnd();
                    proc.WaitForExit();

                    if (proc.ExitCode == 0)
                        Log.Information($"[Firewall] Blocked {address} ({ruleName}).");
                    else
                        Log.Error($"[Firewall] Blocking {address} failed ({psi.FileName} exit code {proc.ExitCode}): {output.Trim()}");
                }
            }
            catch (Exception ex)
            {
                Log.Error($"[Firewall] Blocking {address} failed: {ex.Message}");
            }
        }
    }
}
