using System.Runtime.InteropServices;
public static class FileHelper
{
    public static void ReplaceFile(string source, string destination)
    {
        try
        {
            if (File.Exists(destination))
                File.Delete(destination);

            File.Copy(source, destination, true);
        }
        catch (IOException)
        {
            // If the file is still locked, schedule its deletion after reboot and copy the new one beside it as .new
            MoveFileEx(destination, null, MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
            File.Copy(source, destination + ".new", true);
        }
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool MoveFileEx(string lpExistingFileName, string? lpNewFileName, MoveFileFlags dwFlags);

    [Flags]
    enum MoveFileFlags : uint
    {
        MOVEFILE_DELAY_UNTIL_REBOOT = 0x4
    }
}
