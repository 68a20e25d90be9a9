/*
 * Plain data classes for web settings, news, ranking tabs, downloads, pages, vote and donation
 * logs, payment providers, and kill, drop and global-message logs. Two classes carry attributes
 * mapping them to _GameServerActiveSkills and _Schedule. Most properties have defaults, so a new
 * instance is usable without setting every field: nullable text starts null, counters start at
 * zero, and timestamps start at the local time the instance is created. NewsResponse pairs a list
 * of _WebNews with a separate total count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelleVan.Database.Models;


public class _WebSettings
{
    public int ID { get; set; } = 0;
    public string? Key { get; set; } = null;
    public string? Value { get; set; } = null;
}

public class _WebNews
{
    public int ID { get; set; } = 0;
    public string? ImageURL { get; set; } = null;
    public string? Title { get; set; } = null;
    public string? Descr { get; set; } = null;
    public string? Content { get; set; } = null;
    public string Category { get; set; } = "News";
    /// <summary>
    /// DateTime.Now is local server time, taken when the instance is constructed, not when it is
    /// saved.
    /// </summary>
    public DateTime Date { get; set; } = DateTime.Now;
}

public class NewsResponse
{
    public int total { get; set; }
    /// <summary>
    /// The list starts empty, so data is not null on a new instance. The total is set independently
    /// and is not derived from data.Count.
    /// </summary>
    public List<_WebNews> data { get; set; } = new();
}

public class _WebRankingTabs
{
    public int ID { get; set; } = 0;
    public string? Name { get; set; } = null;
    public string? TypeKey { get; set; } = null;
    public int TypeId { get; set; } = 0;
    public string? Icon { get; set; } = null;
    /// <summary>
    /// Defaults to an empty string rather than null, unlike the other text fields in this class.
    /// </summary>
    public string SqlQuery { get; set; } = "";
}

public class _WebDownloadLinks
{
    public int ID { get; set; } = 0;
    public string? ImageURL { get; set; } = null;
    public string? Title { get; set; } = null;
    public string? Descr { get; set; } = null;
    public string? Url { get; set; } = null;
    /// <summary>
    /// Size is a long, so values above int's 2,147,483,647 limit still fit.
    /// </summary>
    public long Size { get; set; } = 0;
    public string? Tags { get; set; } = null;
}

public class _WebPages
{
    public int ID { get; set; }
    public string? Slug { get; set; } = null;
    public string? Title { get; set; } = null;
    public string? Content { get; set; } = null;
    public bool IsActive { get; set; } = true;
    public DateTime CreatedAt { get; set; } = DateTime.Now;
}

public class VoteLog
{
    public int ID { get; set; }
    public int Jid { get; set; }
    public string? Site { get; set; } = null;
    public string? Ip { get; set; } = null;
    /// <summary>
    /// Fingerprint defaults to an empty string while Ip defaults to null, so the two unset values
    /// read differently.
    /// </summary>
    public string? Fingerprint { get; set; } = "";
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    /// <summary>
    /// Expire has no default and holds DateTime.MinValue until it is assigned.
    /// </summary>
    public DateTime Expire { get; set; }
}

public class DonateLog
{
    /// <summary>
    /// DonateLog declares no ID property, so TransactionId is its only identifying field.
    /// </summary>
    public string? TransactionId { get; set; } = null;
    public decimal Amount { get; set; } = 0;
    public int Silk { get; set; } = 0;
    public string? Provider { get; set; } = null;
    public string? Status { get; set; } = null;
    public string? Description { get; set; } = null;
    public int JID { get; set; } = 0;
    public string? IpAddress { get; set; } = null;
    public DateTime CreatedAt { get; set; } = DateTime.Now;
}

public class _DonateProviders
{
    public bool IsEnabled { get; set; } = false;
    public string? Provider { get; set; } = null;
    /// <summary>
    /// Config and Packages default to an empty JSON object and an empty JSON array, so parsing them
    /// as JSON on a new instance gets valid input.
    /// </summary>
    public string Config { get; set; } = "{}"; 
    public string Packages { get; set; } = "[]";
    public string? Image { get; set; } = null;
    public int SortOrder { get; set; }
}

public class _WebUniqueKillsLog
{
    public int ID { get; set; } = 0;
    public int UniqueRefObjID { get; set; } = 0;
    public int KillerCharID { get; set; } = 0;
    public DateTime Date { get; set; } = DateTime.Now;
}

public class _WebLatestSoxDropLog
{
    public int ID { get; set; }
    public int CharID { get; set; }
    public long Serial64 { get; set; }
    public int DroppedMonsterRefObjID { get; set; }
    public DateTime Date { get; set; } = DateTime.Now;
}

public class _WebPVPKillsLog
{
    public int ID { get; set; } = 0;
    public int KillerCharID { get; set; } = 0;
    public int KilledCharID { get; set; } = 0;
    public DateTime Date { get; set; } = DateTime.Now;
}

public class _WebJobKillsLog
{
    public int ID { get; set; } = 0;
    public int KillerCharID { get; set; } = 0;
    public int KilledCharID { get; set; } = 0;
    public DateTime Date { get; set; } = DateTime.Now;
}

public class _WebLatestGlobals
{
    public int ID { get; set; } = 0;
    public int CharID { get; set; } = 0;
    public string? Message { get; set; } = null;
    public DateTime Date { get; set; } = DateTime.Now;
}

[Table("_GameServerActiveSkills")]
public class GameServerActiveSkill
{
    [Key]
    public int ID { get; set; } = 0;
    public int CharID { get; set; } = 0;
    public string ActiveSkills { get; set; } = "";
}

[Table("_Schedule")]
public class Schedule
{
    [Key]
    public int ScheduleIdx { get; set; }
    public int ScheduleDefineIdx { get; set; }
    public int MainInterval_Type { get; set; }
    public int SubInterval_StartTimeHour { get; set; }
    public int SubInterval_StartTimeMinute { get; set; }
    public int SubInterval_StartTimeSecond { get; set; }
    public int SubInterval_DurationSecond { get; set; }
    public int SubInterval_DayOfWeek { get; set; }
    /// <summary>
    /// Description is a non-nullable string with no default, so it starts null on a new instance
    /// despite its type.
    /// </summary>
    public string Description { get; set; }
}
