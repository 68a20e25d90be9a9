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
            // If the file is still locked, copy the new one beside it as .new and schedule it to replace the file after reboot
            File.Copy(source, destination + ".new", true);
            MoveFileEx(destination + ".new", destination, MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT | MoveFileFlags.MOVEFILE_REPLACE_EXISTING);
        }
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool MoveFileEx(string lpExistingFileName, string? lpNewFileName, MoveFileFlags dwFlags);

    [Flags]
    enum MoveFileFlags : uint
    {
        MOVEFILE_REPLACE_EXISTING = 0x1,
        MOVEFILE_DELAY_UNTIL_REBOOT = 0x4
    }
}
