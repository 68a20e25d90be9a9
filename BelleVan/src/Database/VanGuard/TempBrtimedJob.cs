/*
 * Timed job entry for a character with a category, job id, time to keep, eight optional data
 * integers and a 64-bit serial.
 */
namespace Database.VanGuard;

public partial class TempBrtimedJob
{
    public int Id { get; set; }

    public int CharId { get; set; }

    public byte Category { get; set; }

    public int JobId { get; set; }

    public int TimeToKeep { get; set; }

    /// <summary>
    /// Data1 through Data8 are nullable, so unused slots can hold null rather than zero.
    /// </summary>
    public int? Data1 { get; set; }

    public int? Data2 { get; set; }

    public int? Data3 { get; set; }

    public int? Data4 { get; set; }

    public int? Data5 { get; set; }

    public int? Data6 { get; set; }

    public int? Data7 { get; set; }

    public int? Data8 { get; set; }

    public long Serial64 { get; set; }
}
