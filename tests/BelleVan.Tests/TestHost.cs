using System.Net;
using System.Net.Sockets;

namespace BelleVan.Tests;

/// <summary>
/// What the tests that start a server or a built program share: a free port on 127.0.0.1, and a
/// copy of a project's build output in a folder of its own.
/// </summary>
internal static class TestHost
{
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Copies the build output of the project in <paramref name="projectFolder"/> (e.g. VanguardUpdater/src) into <paramref name="destination"/>.</summary>
    public static void CopyBuiltProgram(string projectFolder, string destination)
    {
        var built = Path.GetDirectoryName(typeof(TestHost).Assembly.Location)!
            .Replace(Path.Combine("tests", "BelleVan.Tests"), projectFolder);
        foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
        {
            var dest = Path.Combine(destination, Path.GetRelativePath(built, file));
            Directory.CreateDirectory(Path.GetDirectoryName(dest)!);
            File.Copy(file, dest);
        }
    }
}
