/*
 * Entity for rows of the shard log's _LogEventItem table, named through its [Table] attribute; it
 * declares no [Key], and its two strings are limited to 64 and 128 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelleVan.Database.Models.ShardLog;

[Table("_LogEventItem")]
public class _LogEventItem
{
    public int CharID { get; set; }

    public DateTime EventTime { get; set; }

    public byte EventID { get; set; }

    public int ItemRefID { get; set; }

    public byte Operation { get; set; }

    public int Quantity { get; set; }

    public long Serial64 { get; set; }

    public int SitemAbility { get; set; }

    [StringLength(64)]
    public string EventPos { get; set; }

    [StringLength(128)]
    public string strDesc { get; set; }
}
