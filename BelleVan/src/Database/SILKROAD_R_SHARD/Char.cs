/*
 * Shard character row: identity, level and experience, stats, position, gold, PK counts, job
 * levels and further numeric fields, plus its skill masteries as a navigation collection.
 */
using System;
using System.Collections.Generic;

namespace Database.SILKROAD_R_SHARD;

public partial class Char
{
    public int CharId { get; set; }

    /// <summary>
    /// Deleted is a byte flag, and GetJobSuitStats counts only rows where it is 0.
    /// </summary>
    public byte Deleted { get; set; }

    public int RefObjId { get; set; }

    public string CharName16 { get; set; } = null!;

    public string NickName16 { get; set; }

    public byte CurLevel { get; set; }

    public long ExpOffset { get; set; }

    public short Strength { get; set; }

    public short Intellect { get; set; }

    /// <summary>
    /// 0 or null both mean the character has no guild.
    /// </summary>
    public int? GuildId { get; set; }

    public long RemainGold { get; set; }

    public short RemainStatPoint { get; set; }

    public int RemainSkillPoint { get; set; }

    public int Hp { get; set; }

    public int Mp { get; set; }

    public short LatestRegion { get; set; }

    public float PosX { get; set; }

    public float PosY { get; set; }

    public float PosZ { get; set; }

    public byte DailyPk { get; set; }

    public short TotalPk { get; set; }

    public int PkpenaltyPoint { get; set; }

    public byte HwanLevel { get; set; }

    public DateTime LastLogout { get; set; }

    /// <summary>
    /// GetJobSuitStats counts a character under each job whose level here is above 0, so one
    /// character can count in several jobs.
    /// </summary>
    public byte JobLvlTrader { get; set; }

    public byte JobLvlHunter { get; set; }

    public byte JobLvlRobber { get; set; }

    /// <summary>
    /// AlchemyXp through PVPCape are written only by the admin panel's SetActionNumberAndIp.
    /// </summary>
    public long AlchemyXp { get; set; }

    public string Title { get; set; }

    public int TitleStatus { get; set; }

    public int DefenseRatio { get; set; }

    public int ChanceRatio { get; set; }

    public int RandomRatio { get; set; }

    public byte CharLevel { get; set; }

    public int PVPCape { get; set; }

    /// <summary>
    /// Starts as an empty list, so it is not null on a newly created object.
    /// </summary>
    public virtual ICollection<CharSkillMastery> CharSkillMasteries { get; set; } = new List<CharSkillMastery>();
}
