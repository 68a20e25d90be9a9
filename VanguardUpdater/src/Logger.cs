/// <summary>
/// Writes each message as one console line, prefixed with the local time as HH:mm:ss and a level
/// tag. Each level has its own color, and the color is reset after every line.
/// </summary>
public static class Logger
{
    public static void Info(string message) => WriteLine("INFO", message, ConsoleColor.Cyan);
    public static void Success(string message) => WriteLine("SUCCESS", message, ConsoleColor.Green);
    public static void Warning(string message) => WriteLine("WARNING", message, ConsoleColor.Yellow);
    public static void Error(string message) => WriteLine("ERROR", message, ConsoleColor.Red);

    private static void WriteLine(string level, string message, ConsoleColor color)
    {
        Console.ForegroundColor = color;
        Console.WriteLine($"[{DateTime.Now:HH:mm:ss}] [{level}] {message}");
        Console.ResetColor();
    }
}
