/*
 * Property-only reply classes with no logic. Every list property starts as an empty list, so code
 * adding to it needs no null check, and a list that is never filled is empty rather than null.
 * ConsignmentItemDto.ItemDetails, the one member of another DTO type that is not a list, starts
 * null. Member names mix lower case and Pascal case, and no attribute renames them, so their form
 * in the output depends on the serializer's settings.
 */
using System;
using System.Collections.Generic;

namespace BelleVan.Webserver
{
    // Shapes as the WebActions handlers fill them.

    public class SoxLogDto
    {
        public string charName { get; set; }
        public string monsterName { get; set; }
        public string itemName { get; set; }
        /// <summary>
        /// Only plus and degree are numbers; the item, type, race and slot fields hold display
        /// strings.
        /// </summary>
        public int plus { get; set; }
        public string icon { get; set; }
        public string soxType { get; set; }
        public int degree { get; set; }
        public string race { get; set; }
        public string sortOfItem { get; set; }
        public string mountingPart { get; set; }
        /// <summary>
        /// Each white stat is one preformatted string, and blueStats works the same way.
        /// </summary>
        public List<string> whiteStats { get; set; } = new List<string>();
        public List<string> blueStats { get; set; } = new List<string>();
        public string timeAgo { get; set; }
    }

    public class UniqueLogDto
    {
        public string charName { get; set; }
        public string mobName { get; set; }
        public int mobId { get; set; }
        public string timeAgo { get; set; }
        public string icon { get; set; }
    }

    public class KillLogDto
    {
        public string killer { get; set; }
        public string victim { get; set; }
        public int killerModel { get; set; }
        public int victimModel { get; set; }
        public string timeAgo { get; set; }
    }

    public class PlayerMapResponse
    {
        /// <summary>
        /// count is set apart from players, and nothing here keeps it equal to players.Count.
        /// </summary>
        public int count { get; set; }
        public List<PlayerMapDto> players { get; set; } = new List<PlayerMapDto>();
    }

    public class PlayerMapDto
    {
        public string name { get; set; }
        /// <summary>
        /// The coordinates are floats like Char.PosX to PosZ; region is an int, while
        /// Char.LatestRegion is a short.
        /// </summary>
        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }
        public int region { get; set; }
        public int modelId { get; set; }
    }

    public class ItemDropDto
    {
        public string ItemName { get; set; }
        public string MonsterName { get; set; }
        public string IconPath { get; set; }
        /// <summary>
        /// Rate is a string, so the drop rate arrives as formatted text.
        /// </summary>
        public string Rate { get; set; }
    }

    public class MobDropDto
    {
        public string MonsterName { get; set; }
        public int Level { get; set; }
        public string ItemName { get; set; }
        public string IconPath { get; set; }
        public string Rate { get; set; }
    }

    public class RankingResponse
    {
        /// <summary>
        /// total is independent of data.Count, so it can hold a number larger than the rows
        /// returned.
        /// </summary>
        public int total { get; set; }
        public List<RankingDTO> data { get; set; } = new List<RankingDTO>();
    }

    public class RankingDTO
    {
        public string character { get; set; }
        public int points { get; set; }
        public int level { get; set; }
        public string guild { get; set; }
        /// <summary>
        /// modelId is a long, unlike the int model ids of the other shapes.
        /// </summary>
        public long modelId { get; set; }
        public bool isGuild { get; set; }
        public bool isUnion { get; set; }
        public string crestBase64 { get; set; }
        /// <summary>
        /// jobType is nullable, so a row can carry no job, while vipLevel defaults to 0.
        /// </summary>
        public int? jobType { get; set; }
        public int vipLevel { get; set; }
    }

    public class CharDetailTmp
    {
        public string Name { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// GuildId mirrors Char.GuildId, where 0 and null both mean no guild.
        /// </summary>
        public int? GuildId { get; set; }
    }

    public class ConsignmentItemDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string CodeName { get; set; }
        /// <summary>
        /// Price is a long, so prices beyond the int range fit.
        /// </summary>
        public long Price { get; set; }
        public string SellerName { get; set; }
        public string IconPath { get; set; }
        public int OptLevel { get; set; }
        public int RefObjId { get; set; }
        public int Level { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// ItemDetails has no initializer and stays null until set.
        /// </summary>
        public AdminPlayerItemDto ItemDetails { get; set; }
    }

    public class DashboardCharacterDto
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public int ModelId { get; set; }
        public string GuildName { get; set; }
        public long Gold { get; set; }
        /// <summary>
        /// LastLogout is nullable here, though Char.LastLogout is not.
        /// </summary>
        public DateTime? LastLogout { get; set; }
    }

    public class ActivityLogDto
    {
        public string Type { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public string Data { get; set; }
        public string Icon { get; set; }
        public bool IsImage { get; set; }
    }

    public class DashboardResponse
    {
        /// <summary>
        /// Silk, SilkGift and SilkPoint are three separate ints, with no total among them.
        /// </summary>
        public int Silk { get; set; }
        public int SilkGift { get; set; }
        public int SilkPoint { get; set; }
        public string Email { get; set; }
        public List<DashboardCharacterDto> Characters { get; set; } = new List<DashboardCharacterDto>();
        public List<ActivityLogDto> Activities { get; set; } = new List<ActivityLogDto>();
    }

    public class PlayerDetailResponse
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public string Guild { get; set; }
        public string Race { get; set; }
        public int Str { get; set; }
        public int Int { get; set; }
        public int Hp { get; set; }
        public int Mp { get; set; }
        public string Title { get; set; }
        public int ModelId { get; set; }
        public bool IsOnline { get; set; }
        public int ItemPoints { get; set; }
        public int VipLevel { get; set; }
        public List<AdminPlayerItemDto> Items { get; set; } = new List<AdminPlayerItemDto>();
        /// <summary>
        /// The job levels are ints here and bytes on Char, so any value taken from Char fits.
        /// </summary>
        public int JobLvlTrader { get; set; }
        public int JobLvlHunter { get; set; }
        public int JobLvlRobber { get; set; }
        public List<PlayerMasteryDto> Masteries { get; set; } = new List<PlayerMasteryDto>();
        public List<PlayerSkillDto> ActiveSkills { get; set; } = new List<PlayerSkillDto>();
    }

    public class PlayerMasteryDto
    {
        public int Id { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// Code is a string kept next to the numeric mastery Id.
        /// </summary>
        public string Code { get; set; }
    }

    public class PlayerSkillDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public int Level { get; set; }
    }
}
