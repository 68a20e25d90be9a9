/*
 * Stores a chat log that one character name reported against another, with a boolean status.
 */
namespace Database.VanGuard;

public partial class GameServerChatReport
{
    public int ID { get; set; }

    public string ReporterCharName { get; set; } = null!;

    public string ReportedCharName { get; set; } = null!;

    public string ChatLog { get; set; } = null!;

    public bool Status { get; set; }
}
