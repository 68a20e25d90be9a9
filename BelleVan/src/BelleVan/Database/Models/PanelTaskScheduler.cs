/*
 * Maps rows of _PanelTaskScheduler to a named job that pairs a cron expression with the SQL text
 * it carries, keyed by a database-generated integer id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelleVan.Database.Models;

[Table("_PanelTaskScheduler")]
public class PanelTaskScheduler
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int TaskId { get; set; }
    
    [Required]
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;
    
    [Required]
    [MaxLength(50)]
    public string CronExpression { get; set; } = string.Empty;
    
    [Required]
    public string SqlQuery { get; set; } = string.Empty;
}
