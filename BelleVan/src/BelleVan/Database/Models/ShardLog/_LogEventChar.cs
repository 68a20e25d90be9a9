/*
 * Maps rows of _LogEventChar, one event per row with a character id, a time, a byte event id and
 * two integer payloads. Optional position and description text are capped at 64 and 128
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelleVan.Database.Models.ShardLog;

[Table("_LogEventChar")]
public class _LogEventChar
{
    public int CharID { get; set; }

    public DateTime EventTime { get; set; }

    public byte EventID { get; set; }

    public int Data1 { get; set; }

    public int Data2 { get; set; }

    [StringLength(64)]
    public string EventPos { get; set; }

    [StringLength(128)]
    public string strDesc { get; set; }
}
