/*
 * Turns stored item rows from the shard database into display text for a web view. GetItemInfo
 * combines a RefObjCommon row, its RefObjItem row, the stored Item row and a slot number into an
 * ItemMetaInfo: type, degree, race, gender, seal grade and set name, expiry and mastery
 * requirement. GetWhiteStats builds formatted base-stat lines by decoding one 5-bit roll per stat
 * from the packed Variance value. GetBlueStats unpacks the twelve MagParam columns and renders
 * each through the MagOptDefinitions table. The static constructor fills that table once, before
 * any member can run, and no other method writes to it, so every call only reads shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelleVan.Data;
using Database.SILKROAD_R_SHARD;

namespace BelleVan.Webserver.Services
{
    /// <summary>
    /// Every member is static, so callers use the type name directly and never create an instance.
    /// The nested WhiteStats, BlueStat and MagOptDefinition types are the result and lookup shapes
    /// the methods return or read, and nothing is carried from one call to the next.
    /// </summary>
    public class SroItemStatsService
    {
        /// <summary>
        /// Maps a magic-option id, as found in the low 32 bits of an Item MagParam value, to its
        /// definition. Field initializers run before the static constructor body, so this
        /// dictionary already exists when PopulateDefinitions writes into it. GetBlueStats reads it
        /// with TryGetValue, so an id without an entry adds no line instead of throwing.
        /// </summary>
        private static readonly Dictionary<int, MagOptDefinition> MagOptDefinitions = new Dictionary<int, MagOptDefinition>();

        /// <summary>
        /// Mastery id to display name, read by GetItemInfo for the mastery requirement line. The
        /// keys run 1 to 7 and then 11 to 16, so a requirement type of 8, 9 or 10, or any other
        /// absent key, is rendered as "Unknown" rather than causing a lookup failure.
        /// </summary>
        public static readonly Dictionary<int, string> MasteryNames = new Dictionary<int, string>
        {
            { 1, "Cold" }, { 2, "Lightning" }, { 3, "Fire" }, { 4, "Force" }, { 5, "Bicheon" }, { 6, "Heuksal" }, { 7, "Pacheon" },
            { 11, "Warrior" }, { 12, "Wizard" }, { 13, "Rogue" }, { 14, "Bard" }, { 15, "Warlock" }, { 16, "Cleric" }
        };

        /// <summary>
        /// Seal grade lookup keyed first by a class threshold and then by a CodeName128 fragment.
        /// GetItemInfo consults the 30 table only for ItemClass above 30 and falls back to the 0
        /// table whenever the result is still "Normal". Matching uses Contains, so in the 0 table a
        /// code name holding SET_B_RARE also contains B_RARE and maps to "Seal of Moon", and one
        /// holding SET_A_RARE also contains A_RARE.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<string, string>> SoxTypes = new Dictionary<int, Dictionary<string, string>>
        {
            { 30, new Dictionary<string, string> { { "A_RARE", "Seal of Nova" }, { "SET_A_RARE", "Seal of Nova" }, { "SET_B_RARE", "Seal of Nova" } } },
            { 0,  new Dictionary<string, string> { { "A_RARE", "Seal of Star" }, { "B_RARE", "Seal of Moon" }, { "C_RARE", "Seal of Sun" } } }
        };

        /// <summary>
        /// Set-piece names keyed first by a CodeName128 fragment and then by the slot number the
        /// caller passes to GetItemInfo. A slot with no entry in the matching inner table leaves
        /// the name empty: a SET_A_RARE item passed with slot 6 gets "Power", while the same item
        /// with slot 8 gets "".
        /// </summary>
        private static readonly Dictionary<string, Dictionary<int, string>> SoxNames = new Dictionary<string, Dictionary<int, string>>
        {
            { "SET_A_RARE", new Dictionary<int, string> { { 0, "Destruction" }, { 1, "Destruction" }, { 2, "Destruction" }, { 3, "Destruction" }, { 4, "Destruction" }, { 5, "Destruction" }, { 6, "Power" }, { 7, "Protection" }, { 9, "Myth" }, { 10, "Myth" }, { 11, "Myth" }, { 12, "Myth" }, { 30, "Myth" } } },
            { "SET_B_RARE", new Dictionary<int, string> { { 0, "Immortality" }, { 1, "Immortality" }, { 2, "Immortality" }, { 3, "Immortality" }, { 4, "Immortality" }, { 5, "Immortality" }, { 6, "Fight" }, { 7, "Guard" }, { 9, "Legend" }, { 10, "Legend" }, { 11, "Legend" }, { 12, "Legend" }, { 44, "Legend" } } }
        };

        private static readonly Dictionary<int, string> JobDegrees = new Dictionary<int, string>
        {
            { 1, "Lowest Quality" }, { 2, "Low Quality" }, { 3, "Medium Quality" }, { 4, "High Quality" }, { 5, "Highest Quality" }
        };

        /// <summary>
        /// Slot number to mounting-part label for GetItemInfo; only slots 0 to 5 have a label, and
        /// any other slot leaves MountingPart unassigned.
        /// </summary>
        private static readonly Dictionary<int, string> SlotDetails = new Dictionary<int, string>
        {
            { 0, "Head" }, { 1, "Chest" }, { 2, "Shoulder" }, { 3, "Hands" }, { 4, "Legs" }, { 5, "Foot" }
        };
        
        private static readonly Dictionary<string, int> DevilTypes = new Dictionary<string, int>
        {
            { "NASRUN", 5 }, { "NASRUN_BASIC", 25 }, { "NASRUN_BLUE", 25 }, { "NASRUN_RED", 25 }, { "NASRUN_YELLOW", 25 }, { "NASRUN_UNIQUE", 30 },
            { "AMALRUN", 5 }, { "AMALRUN_BLUE", 25 }, { "AMALRUN_WHITE", 25 }, { "AMALRUN_YELLOW", 25 }, { "AMALRUN_UNIQUE", 30 }
        };

        /// <summary>
        /// Runs once, before the first access to any static member, so GetBlueStats always reads a
        /// fully built MagOptDefinitions table. If population threw here, the runtime would raise
        /// TypeInitializationException on every later use of this type rather than retrying.
        /// </summary>
        static SroItemStatsService()
        {
            PopulateDefinitions();
        }

        /// <summary>
        /// Builds the descriptive header of an item. refCommon supplies the type ids, country, code
        /// name and level requirements, refItem supplies class and required gender, item supplies
        /// the expiry value in Data, and slot and advance come from the caller. Each field is
        /// worked out on its own, so a failed lookup leaves only that field at its default.
        /// CodeName128 is searched with Contains several times and must not be null.
        /// </summary>
        public static ItemMetaInfo GetItemInfo(RefObjCommon refCommon, RefObjItem refItem, global::Database.SILKROAD_R_SHARD.Item item, int slot, int advance = 0)
        {
            // The result starts empty; every step below assigns only the properties it can decide,
            // so any property not reached keeps the default of ItemMetaInfo.
            var info = new ItemMetaInfo();
            
            // Type
            info.ItemType = GetItemTypeName(refCommon.TypeId1, refCommon.TypeId2, refCommon.TypeId3, refCommon.TypeId4);
            // GetItemTypeName returns the empty string for any id combination it does not name,
            // including every TypeId1 other than 3. In that case the label is chosen from TypeId2
            // alone: 1 gives "Equipment" and any other value gives "Item".
            if (string.IsNullOrEmpty(info.ItemType)) info.ItemType = refCommon.TypeId2 == 1 ? "Equipment" : "Item";

            // Degree
            int degree = (int)Math.Ceiling(refItem.ItemClass / 3.0);
            // The degree is ItemClass divided by three and rounded up: class 7 gives ceil(2.33) =
            // 3, class 30 gives 10, class 31 gives 11 and class 0 gives "0 degrees". Dividing by
            // 3.0 keeps the fraction for Math.Ceiling; integer division would floor it first. The
            // race and gender lines below treat Country 0 as Chinese and any other value as
            // European, and ReqGender 0 and 1 as Female and Male, with anything else giving the
            // empty string.
            info.Degree = $"{degree} degrees";

            // Race
            info.Race = refCommon.Country == 0 ? "Chinese" : "European";

            // Gender
            info.Gender = refItem.ReqGender == 0 ? "Female" : (refItem.ReqGender == 1 ? "Male" : "");

            // Slot
            if(SlotDetails.ContainsKey(slot))
            {
                // Indexed only after ContainsKey succeeds, so a slot without a label, such as 6 or
                // 30, skips the assignment instead of throwing KeyNotFoundException.
                info.MountingPart = SlotDetails[slot];
            }

            // SoxType
            info.SoxType = "Normal";
            
            // Only items above class 30 try the 30 table; an item at exactly class 30 goes
            // straight to the 0 table. SoxType starts as "Normal", and that value doubles as the
            // marker the next step checks to see whether anything has matched yet.
            if (refItem.ItemClass > 30)
            {
                // Every key in this inner table maps to the same label, so which fragment happens
                // to match first cannot change the result.
                foreach(var kvp in SoxTypes[30])
                {
                    // String.Contains with a string argument is an ordinal, case-sensitive search,
                    // so a fragment written in another case in the code name would not match.
                    if(refCommon.CodeName128.Contains(kvp.Key))
                    {
                        info.SoxType = kvp.Value;
                        // Stops at the first hit, which leaves SoxType different from "Normal" and
                        // so skips the fallback below.
                        break;
                    }
                }
            }
            
            // Runs for items at or below class 30 and also for higher-class items whose code name
            // held none of the 30-table fragments; a class 33 item whose code name contains B_RARE
            // but not SET_B_RARE or A_RARE still ends up as "Seal of Moon".
            if(info.SoxType == "Normal")
            {
                 // The first fragment the enumeration reaches wins because of the break, so a code
                 // name containing more than one of these fragments takes a single label, not a
                 // combination.
                 foreach(var kvp in SoxTypes[0])
                {
                    if(refCommon.CodeName128.Contains(kvp.Key))
                    {
                       info.SoxType = kvp.Value;
                       break;
                    }
                }
            }

             // Sox Name
            info.SoxName = "";
            // Unlike the two seal loops there is no break here: every outer key is tested, and a
            // later match overwrites an earlier name. A fragment that matches but has no entry for
            // the slot leaves the name as it was, which starts as the empty string.
            foreach(var kvp in SoxNames)
            {
                if(refCommon.CodeName128.Contains(kvp.Key))
                {
                    if(kvp.Value.ContainsKey(slot))
                    {
                        info.SoxName = kvp.Value[slot];
                    }
                }
            }

            // ReqLevel1 and the caller's advance value are copied through unchanged; advance
            // defaults to 0 when the caller omits the argument.
            info.ReqLevel = refCommon.ReqLevel1;
            info.Advance = advance;

            // Data at zero or below means the item carries no expiry, so TimeEnd stays unset and
            // no time line is produced.
            if (item.Data > 0)
            {
                // The current time is taken as UTC Unix seconds so it compares directly with Data,
                // which the branch below treats as a Unix timestamp.
                long unixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // Only values above 1600000000 are read as an expiry timestamp; smaller positive
                // values are left alone and produce no time text.
                if (item.Data > 1600000000)
                {
                    // An expiry strictly in the past reads "Expired"; an expiry equal to the
                    // current second falls to the else branch and shows "0Day 0Hour".
                    if (unixTime > item.Data) info.TimeEnd = "Expired";
                    else 
                    {
                        // Positive here because the expired case was handled above, so TimeSpan
                        // never receives a negative span.
                        long secondsLeft = item.Data - unixTime;
                        var ts = TimeSpan.FromSeconds(secondsLeft);
                        // TimeSpan splits the remaining seconds and only days and hours are
                        // printed, so minutes and seconds are dropped. For example 93,600 seconds
                        // left gives 1 day and 2 hours, shown as "1Day 2Hour", while 3,599 seconds
                        // shows "0Day 0Hour". Days is not capped, so long durations show large day
                        // counts.
                        info.TimeEnd = $"{ts.Days}Day {ts.Hours}Hour";
                    }
                }
            }

            // Mastery
            if (refCommon.ReqLevelType2 > 0 && refCommon.ReqLevel2 > 0)
            {
                 // The mastery line appears only when both the requirement type and its level are
                 // positive, otherwise MasteryLevel stays unset. Type 3 with level 50 yields "Fire
                 // Mastery 50"; type 9 with level 50 yields "Unknown Mastery 50".
                 string mastery = MasteryNames.ContainsKey(refCommon.ReqLevelType2) ? MasteryNames[refCommon.ReqLevelType2] : "Unknown";
                 info.MasteryLevel = $"{mastery} Mastery {refCommon.ReqLevel2}";
            }

            // Properties not reached above, such as MountingPart for an unlabeled slot or TimeEnd
            // for an item without expiry, keep the defaults of ItemMetaInfo.
            return info;
        }


        /// <summary>
        /// Holds the ready-to-show base-stat lines built by GetWhiteStats. Each property is either
        /// a full sentence with the value and its roll percentage, or null when the reference row
        /// has no positive lower bound for that stat, so a view can skip the null ones.
        /// </summary>
        public class WhiteStats
        {
            public string PhyAttack { get; set; }
            public string MagAttack { get; set; }
            public string PhyDefense { get; set; }
            public string MagDefense { get; set; }
            public string Durability { get; set; }
            public string Parry { get; set; }
            public string Hit { get; set; }
            public string Critical { get; set; }
            public string Block { get; set; }
            /// <summary>
            /// Both reinforce properties can be written by two different blocks in GetWhiteStats;
            /// the value left here is the last one assigned.
            /// </summary>
            public string PhyReinforce { get; set; }
            public string MagReinforce { get; set; }
            public string PhyAbsorption { get; set; }
            public string MagAbsorption { get; set; }
        }

        /// <summary>
        /// Computes each base stat as the reference lower bound, plus a per-plus increment times
        /// OptLevel where the stat has one, plus a share of the upper-minus-lower range given by
        /// that stat's 5-bit roll in Variance. Stats whose lower bound is not positive stay null. A
        /// null OptLevel or Variance counts as 0, which yields the bare lower bounds with "(+0%)"
        /// on every line that is produced.
        /// </summary>
        public static WhiteStats GetWhiteStats(RefObjItem refItem, global::Database.SILKROAD_R_SHARD.Item item)
        {
            // Treating null as 0 keeps every formula below defined for rows that were never plused
            // or never rolled.
            long optLevel = item.OptLevel ?? 0; 
            long variance = item.Variance ?? 0;

            // Variance packs one 5-bit roll per stat, and gap pulls out field number index and
            // scales it to a percentage. Dividing by 32 to the power index moves the field to the
            // bottom, the long cast drops the fraction and & 0x1f keeps five bits. The factor 3.23
            // lets the top value 31 reach floor(100.13) = 100, while 15 gives floor(48.45) = 48
            // and 1 gives 3.
            Func<long, int, int> gap = (long val, int index) =>
            {
                // Math.Pow returns a double, so val is divided as a double before the cast. The
                // indexes used below are 0 to 6, so only the lowest 35 bits of Variance are ever
                // read.
                return (int)Math.Floor((((long)(val / Math.Pow(32, index))) & 0x1f) * 3.23);
            };

            // Every property starts null; each block below fills at most one of them.
            var stats = new WhiteStats();

            // An attack range needs both lower bounds positive, and both ends take the same roll
            // from field 4. Example: PattackMinL 100, PattackMinU 120, PattackInc 5, OptLevel 2
            // and a field value of 15 (48%) give 100 + 10 + 20 × 48 / 100 = 119.6 for the minimum,
            // shown as 120.
            if (refItem.PattackMinL > 0 && refItem.PattackMaxL > 0)
            {
                double min = refItem.PattackMinL + refItem.PattackInc * optLevel + (refItem.PattackMinU - refItem.PattackMinL) * gap(variance, 4) / 100.0;
                double max = refItem.PattackMaxL + refItem.PattackInc * optLevel + (refItem.PattackMaxU - refItem.PattackMaxL) * gap(variance, 4) / 100.0;
                // The field is decoded once more for the suffix, so the printed percentage is
                // exactly the share of the range that was added to both ends; with field 15 the
                // text ends "(+48%)".
                int g = gap(variance, 4);
                // Math.Round with no mode uses banker's rounding, so an exact 120.5 prints as 120
                // while 121.5 prints as 122. Interpolation formats numbers with the current
                // culture, so on some cultures the decimal values below print with a comma.
                stats.PhyAttack = $"Phy. atk. pwr. {Math.Round(min)} ~ {Math.Round(max)} (+{g}%)";
            }

            // Magic attack uses the same formula as physical attack but reads field 5, which Parry
            // also reads, so on one item those two lines always show the same percentage.
            if (refItem.MattackMinL > 0 && refItem.MattackMaxL > 0)
            {
                double min = refItem.MattackMinL + refItem.MattackInc * optLevel + (refItem.MattackMinU - refItem.MattackMinL) * gap(variance, 5) / 100.0;
                double max = refItem.MattackMaxL + refItem.MattackInc * optLevel + (refItem.MattackMaxU - refItem.MattackMaxL) * gap(variance, 5) / 100.0;
                int g = gap(variance, 5);
                stats.MagAttack = $"Mag. atk. pwr. {Math.Round(min)} ~ {Math.Round(max)} (+{g}%)";
            }

            // Physical defense reads field 3, shared with attack rate and blocking ratio, and
            // keeps one decimal place. Example: PdL 40, PdU 50, Pdinc 2, OptLevel 1 and field 31
            // give 40 + 2 + 10 × 100 / 100 = 52, printed "Phy. def. pwr. 52 (+100%)"; a value of
            // 45.25 would print as 45.2 under banker's rounding.
            if (refItem.PdL > 0)
            {
                double val = refItem.PdL + refItem.Pdinc * optLevel + (refItem.PdU - refItem.PdL) * gap(variance, 3) / 100.0;
                int g = gap(variance, 3);
                stats.PhyDefense = $"Phy. def. pwr. {Math.Round(val, 1)} (+{g}%)"; 
            }

            // Magic defense reads field 4, the same field physical attack reads, and is also shown
            // to one decimal place.
            if (refItem.MdL > 0)
            {
                double val = refItem.MdL + refItem.Mdinc * optLevel + (refItem.MdU - refItem.MdL) * gap(variance, 4) / 100.0;
                int g = gap(variance, 4);
                stats.MagDefense = $"Mag. def. pwr. {Math.Round(val, 1)} (+{g}%)";
            }

            // Durability has no per-plus increment and reads field 0. The same rounded value is
            // printed on both sides of the slash, so DurL 40, DurU 60 and field 31 give
            // "Durability 60/60 (+100%)".
            if (refItem.DurL > 0)
            {
                double val = refItem.DurL + (refItem.DurU - refItem.DurL) * gap(variance, 0) / 100.0;
                int g = gap(variance, 0);
                stats.Durability = $"Durability {Math.Round(val)}/{Math.Round(val)} (+{g}%)";
            }

            // Parry rate adds Erinc for each plus level, reads field 5 and is rounded to a whole
            // number.
            if (refItem.ErL > 0)
            {
                double val = refItem.ErL + refItem.Erinc * optLevel + (refItem.ErU - refItem.ErL) * gap(variance, 5) / 100.0;
                int g = gap(variance, 5);
                stats.Parry = $"Parry rate {Math.Round(val)} (+{g}%)";
            }

             // Attack rate adds Hrinc for each plus level and reads field 3, so its percentage
             // always equals the one on the physical defense and blocking lines.
             if (refItem.HrL > 0)
            {
                double val = refItem.HrL + refItem.Hrinc * optLevel + (refItem.HrU - refItem.HrL) * gap(variance, 3) / 100.0;
                int g = gap(variance, 3);
                stats.Hit = $"Attack rate {Math.Round(val)} (+{g}%)";
            }

            // Critical has no per-plus increment and reads field 6, the highest field decoded
            // anywhere in this method.
            if (refItem.ChrL > 0)
            {
                double val = refItem.ChrL + (refItem.ChrU - refItem.ChrL) * gap(variance, 6) / 100.0;
                int g = gap(variance, 6);
                stats.Critical = $"Critical {Math.Round(val)} (+{g}%)";
            }

             // Blocking ratio has no per-plus increment and reads field 3, shared with physical
             // defense and attack rate.
             if (refItem.BrL > 0)
            {
                double val = refItem.BrL + (refItem.BrU - refItem.BrL) * gap(variance, 3) / 100.0 ;
                int g = gap(variance, 3);
                stats.Block = $"Blocking ratio {Math.Round(val)} (+{g}%)";
            }

            // Reinforce values are kept in tenths of a percent and the roll comes from field 1.
            // Example: PastrMinL 150, PastrMinU 160 and field 15 (48%) give 150 + 10 × 48 / 100 =
            // 154.8, divided by ten and rounded to one place as "Phy. reinforce 15.5 % (+48%)".
            if (refItem.PastrMinL > 0 && refItem.PastrMaxL > 0)
            {
                double min = refItem.PastrMinL + (refItem.PastrMinU - refItem.PastrMinL) * gap(variance, 1) / 100.0;
                double max = refItem.PastrMaxL + (refItem.PastrMaxU - refItem.PastrMaxL) * gap(variance, 1) / 100.0;
                int g = gap(variance, 1);
                stats.PhyReinforce = $"Phy. reinforce {Math.Round(min / 10.0, 1)} % (+{g}%)";
            }

             // Magic reinforce mirrors the physical one with the Maint columns and field 2, and is
             // also printed in tenths of a percent.
             if (refItem.MaintMinL > 0 && refItem.MaintMaxL > 0)
            {
                double min = refItem.MaintMinL + (refItem.MaintMinU - refItem.MaintMinL) * gap(variance, 2) / 100.0;
                 double max = refItem.MaintMaxL + (refItem.MaintMaxU - refItem.MaintMaxL) * gap(variance, 2) / 100.0;
                int g = gap(variance, 2);
                stats.MagReinforce = $"Mag. reinforce {Math.Round(min / 10.0, 1)} % (+{g}%)";
            }

            // A second source for physical reinforce, from the Pdstr columns and the same field 1.
            // When both this and the Pastr block apply, this assignment is the one the caller
            // sees.
            if (refItem.PdstrL > 0)
            {
                 double val = refItem.PdstrL + (refItem.PdstrU - refItem.PdstrL) * gap(variance, 1) / 100.0; 
                 int g = gap(variance, 1);
                 stats.PhyReinforce = $"Phy. reinforce {Math.Round(val / 10.0, 1)} % (+{g}%)";
            }
             
             // The Mdint columns feed magic reinforce the same way from field 2; if the Maint
             // block also ran, this value replaces that one.
             if (refItem.MdintL > 0)
            {
                double val = refItem.MdintL + (refItem.MdintU - refItem.MdintL) * gap(variance, 2) / 100.0;
                int g = gap(variance, 2);
                stats.MagReinforce = $"Mag. reinforce {Math.Round(val / 10.0, 1)} % (+{g}%)";
            }

             // Physical absorption adds Parinc for each plus level, reads field 0 like durability,
             // and is printed in tenths as a percent: ParL 35 with no plus and field 0 gives "Phy.
             // absorption 3.5% (+0%)".
             if (refItem.ParL > 0)
            {
                double val = refItem.ParL + refItem.Parinc * optLevel + (refItem.ParU - refItem.ParL) * gap(variance, 0) / 100.0;
                int g = gap(variance, 0);
                stats.PhyAbsorption = $"Phy. absorption {Math.Round(val / 10.0, 1)}% (+{g}%)";
            }
            
            // Magic absorption adds Marinc for each plus level and reads field 1, the same field
            // both physical reinforce blocks read.
            if (refItem.MarL > 0)
            {
                double val = refItem.MarL + refItem.Marinc * optLevel + (refItem.MarU - refItem.MarL) * gap(variance, 1) / 100.0;
                int g = gap(variance, 1);
                stats.MagAbsorption = $"Mag. absorption {Math.Round(val / 10.0, 1)}% (+{g}%)";
            }

            // Returned even when every property is still null, as for a row with no positive lower
            // bound at all.
            return stats;
        }

        /// <summary>
        /// One rendered magic-option line. IsNegative marks the lines GetBlueStats treats as
        /// drawbacks, the durability-reduction options, a durability option of exactly 400 and the
        /// fixed repair-invalid text, so a view can style them apart.
        /// </summary>
        public class BlueStat
        {
            public string Desc { get; set; }
            public bool IsNegative { get; set; }
        }

        /// <summary>
        /// Reads the twelve MagParam columns of a stored item, decodes each into an option id and
        /// value, and returns the matching text lines ordered by each definition's SortKey. Null
        /// columns count as 0 and are skipped along with other values of 0 or 1. Unknown ids and
        /// the two pet resist names in skippedOpts add nothing, so the list can be empty but is
        /// never null.
        /// </summary>
        public static List<BlueStat> GetBlueStats(global::Database.SILKROAD_R_SHARD.Item item)
        {
             // Each line is paired with its sort key so ordering happens once at the end instead
             // of while decoding.
             var statsWithKeys = new List<(BlueStat stat, int key)>();
             
             // Gathered into an array so a single loop can treat the twelve separate nullable
             // columns alike, with null becoming 0.
             long[] mParams = {
                item.MagParam1 ?? 0, item.MagParam2 ?? 0, item.MagParam3 ?? 0, item.MagParam4 ?? 0,
                item.MagParam5 ?? 0, item.MagParam6 ?? 0, item.MagParam7 ?? 0, item.MagParam8 ?? 0,
                item.MagParam9 ?? 0, item.MagParam10 ?? 0, item.MagParam11 ?? 0, item.MagParam12 ?? 0
             };

             // Definitions with these names are dropped even when their id is in the table; every
             // other name is shown.
             var skippedOpts = new HashSet<string> { "MATTR_PET_RESIST_FEAR", "MATTR_PET_RESIST_SLEEP" };

             for (int i = 0; i < 12; i++)
             {
                long complex = mParams[i];
                // Values 0 and 1, and any negative value, carry no option and are skipped before
                // decoding.
                if (complex <= 1) continue;

                // The exact value 65, with nothing in the upper bits, becomes a fixed negative
                // line with sort key 0 and never goes through the table; entry 65 would otherwise
                // print its raw name, since its Desc has no placeholder.
                if (complex == 65)
                {
                     statsWithKeys.Add((new BlueStat { Desc = "Repair invalid (Maximum durability 400% increase)", IsNegative = true }, 0));
                     continue;
                }

                // The low 32 bits hold the option id and bits 32 to 43 hold the value, so the
                // value ranges from 0 to 4095. Example: (5L << 32) | 12 gives optID 12 and
                // optValue 5, which entry 12 renders as "Str 5 Increase".
                int optID = (int)(complex & 0xffffffff);
                long optValue = (complex >> 32) & 0xfff;

                // TryGetValue keeps an id without a definition from throwing; such a column simply
                // adds no line.
                if (MagOptDefinitions.TryGetValue(optID, out var def))
                {
                    if (skippedOpts.Contains(def.Name)) continue;

                    // The repair count is shown one lower than stored, so a stored 3 prints
                    // "Available Number of Repair (2 Time/times)", and a stored 0 would print -1.
                    if (def.Name == "MATTR_REPAIR") optValue -= 1;
                    
                    // Negative styling applies to every durability-reduction line and to a
                    // durability increase only when its value is exactly 400; every other value of
                    // either kind of durability increase is shown as a normal line.
                    bool isNeg = (def.Name == "MATTR_DEC_MAXDUR" || (def.Name == "MATTR_DUR" && optValue == 400));
                    
                    // The value replaces the %desc% placeholder. Templates written as %desc%% end
                    // with a literal percent sign after it, so value 6 in "Parry rate %desc%%
                    // Increase" becomes "Parry rate 6% Increase". A Desc with no placeholder is
                    // printed unchanged and the value does not appear.
                    string desc = def.Desc.Replace("%desc%", optValue.ToString());
                    // The roll suffix is added only when the definition has a positive mValue and
                    // the decoded value, after any repair adjustment, is positive; otherwise the
                    // text ends at the template.
                    if (def.mValue > 0 && optValue > 0)
                    {
                        double percentage = 0;
                        // With mValue of exactly 1 the division would be by zero, so percentage
                        // stays 0 and the suffix reads "(+0%)". Above 1, value 1 maps to 0% and
                        // mValue maps to 100%: value 8 with mValue 15 gives ceil(7 / 14 × 100) =
                        // 50, so the line ends "(+50%)".
                        if (def.mValue > 1)
                        {
                             percentage = Math.Ceiling((double)(optValue - 1) / (def.mValue - 1) * 100.0);
                        }
                        if (percentage < 0) percentage = 0;
                        desc += $" (+{percentage}%)";
                    }

                    // The definition's SortKey, not the column index, decides where this line
                    // lands in the returned list.
                    statsWithKeys.Add((new BlueStat { Desc = desc, IsNegative = isNeg }, def.SortKey));
                }
             }

             // OrderBy is a stable sort, so lines with equal SortKey, including every key 0 line
             // such as the repair-invalid text, keep the order of their MagParam columns.
             return statsWithKeys.OrderBy(x => x.key).Select(x => x.stat).ToList();
        }

        /// <summary>
        /// Returns a coarse type label, a slot label and a level tier for an item, using TypeId2,
        /// TypeId3 and substrings of CodeName128. Anything that is not equipment, or equipment with
        /// a TypeId3 not handled below, comes back as ("Item", "None", tier). CodeName128 is
        /// searched with Contains and must not be null for armor and accessories.
        /// </summary>
        public static (string, string, int) GetItemTypeInfo(RefObjItem refItem, RefObjCommon common)
        {
            int reqLvl = 1;
            int lvl = common.ReqLevel1; 
            // Maps ReqLevel1 onto tiers 1 to 11 using lower bounds checked from the top down:
            // level 45 is below 52 but at least 42, so it gets tier 6; levels 7 and below,
            // including 0 and negatives, stay at tier 1, and anything from 101 up is tier 11.
            if (lvl >= 101) reqLvl = 11;
            else if (lvl >= 90) reqLvl = 10;
            else if (lvl >= 76) reqLvl = 9;
            else if (lvl >= 64) reqLvl = 8;
            else if (lvl >= 52) reqLvl = 7;
            else if (lvl >= 42) reqLvl = 6;
            else if (lvl >= 32) reqLvl = 5;
            else if (lvl >= 24) reqLvl = 4;
            else if (lvl >= 16) reqLvl = 3;
            else if (lvl >= 8) reqLvl = 2;

            // Defaults returned for non-equipment and for equipment subtypes that none of the
            // branches below handle.
            string type = "Item";
            string slotName = "None";

            // Only TypeId2 1 is examined; within it TypeId3 3 is armor, 6 a weapon, 4 a shield,
            // and 5 or 12 an accessory. For accessories EAR is tested before NECK and RING, so a
            // code name containing EARRING is an Earring even though it also contains RING; a code
            // with none of the three keeps slot "None".
            if (common.TypeId2 == 1) // Equipment
            {
                 if (common.TypeId3 == 3) 
                 {
                      if (common.TypeId4 == 1) type = "Heavy armor"; else if (common.TypeId4 == 2) type = "Light armor"; else if (common.TypeId4 == 3) type = "Robe"; else if (common.TypeId4 == 4) type = "Head";
                      // The label that is returned comes from CodeName128: HEAVY is tested first,
                      // then LIGHT, then CLOTHES, and plain "Armor" remains when none of them
                      // appears.
                      type = "Armor"; if (common.CodeName128.Contains("HEAVY")) type = "Heavy armor"; else if (common.CodeName128.Contains("LIGHT")) type = "Light armor"; else if (common.CodeName128.Contains("CLOTHES")) type = "Robe";
                      // Slot fragments are tested in order starting with head, and the first match
                      // wins; _CA_, _BA_ and _LA_ all mean Chest, and a code containing none of
                      // them keeps "None".
                      if(common.CodeName128.Contains("_HA_")) slotName = "Head"; else if(common.CodeName128.Contains("_CA_")||common.CodeName128.Contains("_BA_")||common.CodeName128.Contains("_LA_")) slotName="Chest"; else if(common.CodeName128.Contains("_AA_")) slotName="Shoulder"; else if(common.CodeName128.Contains("_SA_")) slotName="Legs"; else if(common.CodeName128.Contains("_FA_")) slotName="Foot"; else if(common.CodeName128.Contains("_MA_")) slotName="Hands";
                 }
                 else if (common.TypeId3 == 6) { type = "Weapon"; slotName = "Hand"; }
                 else if (common.TypeId3 == 4) { type = "Shield"; slotName = "Hand"; }
                 else if (common.TypeId3 == 5 || common.TypeId3 == 12) { type = "Accessory"; if(common.CodeName128.Contains("EAR")) slotName="Earring"; else if(common.CodeName128.Contains("NECK")) slotName="Necklace"; else if(common.CodeName128.Contains("RING")) slotName="Ring"; }
            }
             // Returned as an unnamed tuple, so callers read Item1 for the type, Item2 for the
             // slot and Item3 for the tier.
             return (type, slotName, reqLvl);
        }

        /// <summary>
        /// Static description of one magic-option id. Name is what GetBlueStats compares for
        /// skipping, the repair adjustment and negative styling; Desc is the display template with
        /// %desc% marking where the value goes; SortKey orders the output lines. Many ids share one
        /// Name and Desc and differ only by mLevel.
        /// </summary>
        public struct MagOptDefinition
        {
            /// <summary>
            /// Compared by exact, case-sensitive string equality in GetBlueStats, so the spelling
            /// here controls which special rules apply.
            /// </summary>
            public string Name;
            public string Desc;
            public int mLevel;
            /// <summary>
            /// Read by GetBlueStats as the top of the value range for the roll suffix; at 0 or
            /// below no suffix is added.
            /// </summary>
            public int mValue;
            public string Extension;
            /// <summary>
            /// Lower keys print first, and entries at 0 sort ahead of every line with a positive
            /// key.
            /// </summary>
            public int SortKey;
        }

        /// <summary>
        /// Names the item class from its four type ids. Only TypeId1 3 is named; TypeId2 then picks
        /// equipment, cash or etc, and TypeId3 and TypeId4 refine it. Any combination not covered,
        /// such as a weapon with TypeId4 1, falls through every check to the empty string, which
        /// GetItemInfo replaces with its own fallback.
        /// </summary>
        private static string GetItemTypeName(int t1, int t2, int t3, int t4)
        {
            if (t1 == 3)
            {
                 if (t2 == 1) // Equipment
                 {
                      // Garment, protector, armor, shield, robe and the two armor weights are
                      // named from TypeId3 alone, whatever TypeId4 holds.
                      if (t3 == 1) return "Garment";
                      if (t3 == 2) return "Protector";
                      if (t3 == 3) return "Armor";
                      if (t3 == 4) return "Shield";
                      // Accessories name only TypeId4 1 to 3; any other TypeId4 matches none of
                      // the later branches, since none of them tests TypeId3 5, and ends at the
                      // empty string.
                      if (t3 == 5) { if (t4 == 1) return "Earring"; if (t4 == 2) return "Necklace"; if (t4 == 3) return "Ring"; }
                      if (t3 == 6) 
                      {
                           // Example: ids (3, 1, 6, 7) return "Onehand sword"; TypeId4 values not
                           // listed, such as 1 or 17, leave the switch and reach the final return.
                           switch(t4) {
                               case 2: return "Sword";
                               case 3: return "Blade";
                               case 4: return "Spear";
                               case 5: return "Glaive";
                               case 6: return "Bow";
                               case 7: return "Onehand sword";
                               case 8: return "Twohand sword";
                               case 9: return "Dual axe";
                               case 10: return "Dark staff";
                               case 11: return "Twohand staff";
                               case 12: return "Crossbow";
                               case 13: return "Dagger";
                               case 14: return "Harp";
                               case 15: return "Light staff";
                               case 16: return "Fortress Item";
                           }
                      }
                      if (t3 == 7) 
                      {
                           // TypeId4 1 and 6 share one label, as do 3 and 7, while 4 has no label
                           // and ends up empty.
                           if (t4 == 1 || t4 == 6) return "Trader suit"; 
                           if (t4 == 2) return "Thief suit";
                           if (t4 == 3 || t4 == 7) return "Hunter suit";
                           if (t4 == 5) return "PvP Suit";
                      }
                      if (t3 == 9) return "Robe";
                      if (t3 == 10) return "Light armor";
                      if (t3 == 11) return "Heavy armor";
                      // Same three labels as TypeId3 5, keyed again by TypeId4.
                      if (t3 == 12) { if (t4 == 1) return "Earring"; if (t4 == 2) return "Necklace"; if (t4 == 3) return "Ring"; }
                      if (t3 == 13) 
                      { 
                          // The four avatar labels cover TypeId4 1 to 4; any other TypeId4 under
                          // TypeId3 13 gives the empty string.
                          if (t4 == 1) return "Avatar Hat"; 
                          if (t4 == 2) return "Avatar Dress"; 
                          if (t4 == 3) return "Avatar Accessory"; 
                          if (t4 == 4) return "Avatar Flag"; 
                      }
                      // This label needs TypeId4 to be exactly 1; TypeId3 14 with any other
                      // TypeId4 is unnamed.
                      if (t3 == 14 && t4 == 1) return "Devil's Spirit";
                 }
                 else if (t2 == 2) // Cash
                 {
                     // Summon scrolls are named from TypeId3 alone, while the next two cash labels
                     // also require a specific TypeId4: 0 for a transform item and 1 for a magic
                     // cube.
                     if (t3 == 1) return "Summon scroll";
                     if (t3 == 2 && t4 == 0) return "Transform item";
                     if (t3 == 3 && t4 == 1) return "Magic cube";
                 }
                 else if (t2 == 3) // Etc
                 {
                     // The etc labels other than the currency one ignore TypeId4; TypeId3 values 6
                     // to 9 and above 11 have no label.
                     if (t3 == 1) return "Recovery pill/COS/Repair";
                     if (t3 == 2) return "Universal pill";
                     if (t3 == 3) return "Scroll/Item";
                     if (t3 == 4) return "Arrows/Bolts";
                     // TypeId4 0 gives "Gold" and any other TypeId4 gives "Money", including
                     // negative values.
                     if (t3 == 5) return t4 == 0 ? "Gold" : "Money";
                     if (t3 == 10) return "Alchemy";
                     if (t3 == 11) return "Alchemy Material";
                 }
            }
            // The empty string is the signal GetItemInfo's string.IsNullOrEmpty check uses to
            // choose its own label.
            return "";
        }

        /// <summary>
        /// Fills MagOptDefinitions from six blocks that together assign ids 594 down to 1, each id
        /// once. The blocks cover separate ranges, so their call order does not change the final
        /// table. Assignment through the indexer means a repeated id would quietly replace the
        /// earlier entry, where Add would have thrown.
        /// </summary>
        private static void PopulateDefinitions()
        {
            PopulateIds495To594();
            PopulateIds395To494();
            PopulateIds295To394();
            PopulateIds195To294();
            PopulateIds95To194();
            PopulateIds1To94();
        }

        /// <summary>
        /// Ids 495 to 594: Str through resist options at mLevel 13 to 15, party title effects, and
        /// the start of the pet options. Entries whose Desc equals their Name have no placeholder,
        /// so GetBlueStats prints that raw text without the value.
        /// </summary>
        private static void PopulateIds495To594()
        {
            // The four party title entries use SortKey 0, so if present they print ahead of any
            // option with a positive key.
            MagOptDefinitions[594] = new MagOptDefinition { Name = "MATTR_SELF_PARTY_DAMAGE_ABS_INC_TITLE", Desc = "MATTR_SELF_PARTY_DAMAGE_ABS_INC_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[593] = new MagOptDefinition { Name = "MATTR_SELF_PARTY_HWAN_REGEN_TITLE", Desc = "MATTR_SELF_PARTY_HWAN_REGEN_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[592] = new MagOptDefinition { Name = "MATTR_SHARE_PARTY_DAMAGE_ABS_INC_TITLE", Desc = "MATTR_SHARE_PARTY_DAMAGE_ABS_INC_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[591] = new MagOptDefinition { Name = "MATTR_SHARE_PARTY_HWAN_REGEN_TITLE", Desc = "MATTR_SHARE_PARTY_HWAN_REGEN_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            // Fear and sleep resist print their raw names, since Desc has no placeholder; the same
            // names recur at mLevel 14 and 13 and again at mLevel 1 to 12.
            MagOptDefinitions[590] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[589] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[588] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[587] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[586] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "MATTR_REGENHPMP", mLevel = 15, Extension = "", SortKey = 0 };
            // The stun template puts a percent sign after the value, so value 4 prints
            // "StunProbaility 4% Reduce".
            MagOptDefinitions[585] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[584] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[583] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[582] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 7 };
            MagOptDefinitions[581] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 6 };
            MagOptDefinitions[580] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 4 };
            MagOptDefinitions[579] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 5 };
            MagOptDefinitions[578] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 15, Extension = "", SortKey = 3 };
            // MP and HP use "%desc% Increase" with no percent sign, while parry and attack rate
            // use %desc%%, so value 10 prints "MP 10 Increase" but "Parry rate 10% Increase".
            MagOptDefinitions[577] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 15, Extension = "", SortKey = 9 };
            MagOptDefinitions[576] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 15, Extension = "", SortKey = 8 };
            MagOptDefinitions[575] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 15, Extension = "", SortKey = 7 };
            MagOptDefinitions[574] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 15, Extension = "", SortKey = 7 };
            MagOptDefinitions[573] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 15, Extension = "", SortKey = 8 };
            MagOptDefinitions[572] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 15, Extension = "", SortKey = 7 };
            // SortKey 6 places durability after the frostbite, burn, shock and poison lines of
            // this group and before parry and attack rate at 7.
            MagOptDefinitions[571] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 15, Extension = "", SortKey = 6 };
            // Str and Int in this block carry SortKey 0, unlike the lower-id Str and Int entries
            // with keys 1 and 2, so at these levels they sort to the front.
            MagOptDefinitions[570] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[569] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 15, Extension = "", SortKey = 0 };
            MagOptDefinitions[568] = new MagOptDefinition { Name = "MATTR_INC_MV_SPEED_R", Desc = "MATTR_INC_MV_SPEED_R", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[567] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[566] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[565] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[564] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[563] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "MATTR_REGENHPMP", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[562] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[561] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[560] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[559] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 7 };
            MagOptDefinitions[558] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 6 };
            MagOptDefinitions[557] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 4 };
            MagOptDefinitions[556] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 5 };
            MagOptDefinitions[555] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 14, Extension = "", SortKey = 3 };
            MagOptDefinitions[554] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 14, Extension = "", SortKey = 9 };
            MagOptDefinitions[553] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 14, Extension = "", SortKey = 8 };
            MagOptDefinitions[552] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 14, Extension = "", SortKey = 7 };
            MagOptDefinitions[551] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 14, Extension = "", SortKey = 7 };
            MagOptDefinitions[550] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 14, Extension = "", SortKey = 8 };
            MagOptDefinitions[549] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 14, Extension = "", SortKey = 7 };
            MagOptDefinitions[548] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 14, Extension = "", SortKey = 6 };
            MagOptDefinitions[547] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 14, Extension = "", SortKey = 0 };
            MagOptDefinitions[546] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 14, Extension = "", SortKey = 0 };
            // Pet fear ids 517 to 521 and pet sleep ids 512 to 516 are named in skippedOpts, so
            // GetBlueStats drops them whatever their value.
            MagOptDefinitions[545] = new MagOptDefinition { Name = "MATTR_SELF_PARTY_DAMAGE_UP_TITLE", Desc = "MATTR_SELF_PARTY_DAMAGE_UP_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[544] = new MagOptDefinition { Name = "MATTR_SHARE_PARTY_DAMAGE_UP_TITLE", Desc = "MATTR_SHARE_PARTY_DAMAGE_UP_TITLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[543] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[542] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[541] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[540] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[539] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "MATTR_REGENHPMP", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[538] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[537] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[536] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[535] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 7 };
            MagOptDefinitions[534] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 6 };
            MagOptDefinitions[533] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 4 };
            MagOptDefinitions[532] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 5 };
            MagOptDefinitions[531] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 13, Extension = "", SortKey = 3 };
            MagOptDefinitions[530] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 13, Extension = "", SortKey = 9 };
            MagOptDefinitions[529] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 13, Extension = "", SortKey = 8 };
            MagOptDefinitions[528] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 13, Extension = "", SortKey = 7 };
            MagOptDefinitions[527] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 13, Extension = "", SortKey = 7 };
            MagOptDefinitions[526] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 13, Extension = "", SortKey = 8 };
            MagOptDefinitions[525] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 13, Extension = "", SortKey = 7 };
            MagOptDefinitions[524] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 13, Extension = "", SortKey = 6 };
            MagOptDefinitions[523] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[522] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 13, Extension = "", SortKey = 0 };
            MagOptDefinitions[521] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FEAR", Desc = "MATTR_PET_RESIST_FEAR", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[520] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FEAR", Desc = "MATTR_PET_RESIST_FEAR", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[519] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FEAR", Desc = "MATTR_PET_RESIST_FEAR", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[518] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FEAR", Desc = "MATTR_PET_RESIST_FEAR", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[517] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FEAR", Desc = "MATTR_PET_RESIST_FEAR", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[516] = new MagOptDefinition { Name = "MATTR_PET_RESIST_SLEEP", Desc = "MATTR_PET_RESIST_SLEEP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[515] = new MagOptDefinition { Name = "MATTR_PET_RESIST_SLEEP", Desc = "MATTR_PET_RESIST_SLEEP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[514] = new MagOptDefinition { Name = "MATTR_PET_RESIST_SLEEP", Desc = "MATTR_PET_RESIST_SLEEP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[513] = new MagOptDefinition { Name = "MATTR_PET_RESIST_SLEEP", Desc = "MATTR_PET_RESIST_SLEEP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[512] = new MagOptDefinition { Name = "MATTR_PET_RESIST_SLEEP", Desc = "MATTR_PET_RESIST_SLEEP", mLevel = 1, Extension = "", SortKey = 0 };
            // The remaining pet resist entries are not skipped, and they print their raw names
            // because their Desc has no placeholder.
            MagOptDefinitions[511] = new MagOptDefinition { Name = "MATTR_PET_RESIST_DISEASE", Desc = "MATTR_PET_RESIST_DISEASE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[510] = new MagOptDefinition { Name = "MATTR_PET_RESIST_DISEASE", Desc = "MATTR_PET_RESIST_DISEASE", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[509] = new MagOptDefinition { Name = "MATTR_PET_RESIST_DISEASE", Desc = "MATTR_PET_RESIST_DISEASE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[508] = new MagOptDefinition { Name = "MATTR_PET_RESIST_DISEASE", Desc = "MATTR_PET_RESIST_DISEASE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[507] = new MagOptDefinition { Name = "MATTR_PET_RESIST_DISEASE", Desc = "MATTR_PET_RESIST_DISEASE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[506] = new MagOptDefinition { Name = "MATTR_PET_RESIST_CSMP", Desc = "MATTR_PET_RESIST_CSMP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[505] = new MagOptDefinition { Name = "MATTR_PET_RESIST_CSMP", Desc = "MATTR_PET_RESIST_CSMP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[504] = new MagOptDefinition { Name = "MATTR_PET_RESIST_CSMP", Desc = "MATTR_PET_RESIST_CSMP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[503] = new MagOptDefinition { Name = "MATTR_PET_RESIST_CSMP", Desc = "MATTR_PET_RESIST_CSMP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[502] = new MagOptDefinition { Name = "MATTR_PET_RESIST_CSMP", Desc = "MATTR_PET_RESIST_CSMP", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[501] = new MagOptDefinition { Name = "MATTR_PET_RESIST_STUN", Desc = "MATTR_PET_RESIST_STUN", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[500] = new MagOptDefinition { Name = "MATTR_PET_RESIST_STUN", Desc = "MATTR_PET_RESIST_STUN", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[499] = new MagOptDefinition { Name = "MATTR_PET_RESIST_STUN", Desc = "MATTR_PET_RESIST_STUN", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[498] = new MagOptDefinition { Name = "MATTR_PET_RESIST_STUN", Desc = "MATTR_PET_RESIST_STUN", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[497] = new MagOptDefinition { Name = "MATTR_PET_RESIST_STUN", Desc = "MATTR_PET_RESIST_STUN", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[496] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ZOMBIE", Desc = "MATTR_PET_RESIST_ZOMBIE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[495] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ZOMBIE", Desc = "MATTR_PET_RESIST_ZOMBIE", mLevel = 4, Extension = "", SortKey = 0 };
        }

        /// <summary>
        /// Ids 395 to 494: the rest of the pet options at mLevel 1 to 5, followed by trade Str,
        /// Int, HP and MP options at mLevel 1 and 2. Every entry in this block sorts with key 0.
        /// </summary>
        private static void PopulateIds395To494()
        {
            MagOptDefinitions[494] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ZOMBIE", Desc = "MATTR_PET_RESIST_ZOMBIE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[493] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ZOMBIE", Desc = "MATTR_PET_RESIST_ZOMBIE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[492] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ZOMBIE", Desc = "MATTR_PET_RESIST_ZOMBIE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[491] = new MagOptDefinition { Name = "MATTR_PET_RESIST_POISON", Desc = "MATTR_PET_RESIST_POISON", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[490] = new MagOptDefinition { Name = "MATTR_PET_RESIST_POISON", Desc = "MATTR_PET_RESIST_POISON", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[489] = new MagOptDefinition { Name = "MATTR_PET_RESIST_POISON", Desc = "MATTR_PET_RESIST_POISON", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[488] = new MagOptDefinition { Name = "MATTR_PET_RESIST_POISON", Desc = "MATTR_PET_RESIST_POISON", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[487] = new MagOptDefinition { Name = "MATTR_PET_RESIST_POISON", Desc = "MATTR_PET_RESIST_POISON", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[486] = new MagOptDefinition { Name = "MATTR_PET_RESIST_BURN", Desc = "MATTR_PET_RESIST_BURN", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[485] = new MagOptDefinition { Name = "MATTR_PET_RESIST_BURN", Desc = "MATTR_PET_RESIST_BURN", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[484] = new MagOptDefinition { Name = "MATTR_PET_RESIST_BURN", Desc = "MATTR_PET_RESIST_BURN", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[483] = new MagOptDefinition { Name = "MATTR_PET_RESIST_BURN", Desc = "MATTR_PET_RESIST_BURN", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[482] = new MagOptDefinition { Name = "MATTR_PET_RESIST_BURN", Desc = "MATTR_PET_RESIST_BURN", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[481] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ESHOCK", Desc = "MATTR_PET_RESIST_ESHOCK", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[480] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ESHOCK", Desc = "MATTR_PET_RESIST_ESHOCK", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[479] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ESHOCK", Desc = "MATTR_PET_RESIST_ESHOCK", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[478] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ESHOCK", Desc = "MATTR_PET_RESIST_ESHOCK", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[477] = new MagOptDefinition { Name = "MATTR_PET_RESIST_ESHOCK", Desc = "MATTR_PET_RESIST_ESHOCK", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[476] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FROSTBITE", Desc = "MATTR_PET_RESIST_FROSTBITE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[475] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FROSTBITE", Desc = "MATTR_PET_RESIST_FROSTBITE", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[474] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FROSTBITE", Desc = "MATTR_PET_RESIST_FROSTBITE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[473] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FROSTBITE", Desc = "MATTR_PET_RESIST_FROSTBITE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[472] = new MagOptDefinition { Name = "MATTR_PET_RESIST_FROSTBITE", Desc = "MATTR_PET_RESIST_FROSTBITE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[471] = new MagOptDefinition { Name = "MATTR_PET_REGENHPMP", Desc = "MATTR_PET_REGENHPMP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[470] = new MagOptDefinition { Name = "MATTR_PET_REGENHPMP", Desc = "MATTR_PET_REGENHPMP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[469] = new MagOptDefinition { Name = "MATTR_PET_REGENHPMP", Desc = "MATTR_PET_REGENHPMP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[468] = new MagOptDefinition { Name = "MATTR_PET_REGENHPMP", Desc = "MATTR_PET_REGENHPMP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[467] = new MagOptDefinition { Name = "MATTR_PET_REGENHPMP", Desc = "MATTR_PET_REGENHPMP", mLevel = 1, Extension = "", SortKey = 0 };
            // Pet HP and the pet stats after it follow the same five-level pattern, with ids
            // rising together with mLevel.
            MagOptDefinitions[466] = new MagOptDefinition { Name = "MATTR_PET_HP", Desc = "MATTR_PET_HP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[465] = new MagOptDefinition { Name = "MATTR_PET_HP", Desc = "MATTR_PET_HP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[464] = new MagOptDefinition { Name = "MATTR_PET_HP", Desc = "MATTR_PET_HP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[463] = new MagOptDefinition { Name = "MATTR_PET_HP", Desc = "MATTR_PET_HP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[462] = new MagOptDefinition { Name = "MATTR_PET_HP", Desc = "MATTR_PET_HP", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[461] = new MagOptDefinition { Name = "MATTR_PET_ER", Desc = "MATTR_PET_ER", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[460] = new MagOptDefinition { Name = "MATTR_PET_ER", Desc = "MATTR_PET_ER", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[459] = new MagOptDefinition { Name = "MATTR_PET_ER", Desc = "MATTR_PET_ER", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[458] = new MagOptDefinition { Name = "MATTR_PET_ER", Desc = "MATTR_PET_ER", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[457] = new MagOptDefinition { Name = "MATTR_PET_ER", Desc = "MATTR_PET_ER", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[456] = new MagOptDefinition { Name = "MATTR_PET_CRITICAL", Desc = "MATTR_PET_CRITICAL", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[455] = new MagOptDefinition { Name = "MATTR_PET_CRITICAL", Desc = "MATTR_PET_CRITICAL", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[454] = new MagOptDefinition { Name = "MATTR_PET_CRITICAL", Desc = "MATTR_PET_CRITICAL", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[453] = new MagOptDefinition { Name = "MATTR_PET_CRITICAL", Desc = "MATTR_PET_CRITICAL", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[452] = new MagOptDefinition { Name = "MATTR_PET_CRITICAL", Desc = "MATTR_PET_CRITICAL", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[451] = new MagOptDefinition { Name = "MATTR_PET_EVADE_BLOCK", Desc = "MATTR_PET_EVADE_BLOCK", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[450] = new MagOptDefinition { Name = "MATTR_PET_EVADE_BLOCK", Desc = "MATTR_PET_EVADE_BLOCK", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[449] = new MagOptDefinition { Name = "MATTR_PET_EVADE_BLOCK", Desc = "MATTR_PET_EVADE_BLOCK", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[448] = new MagOptDefinition { Name = "MATTR_PET_EVADE_BLOCK", Desc = "MATTR_PET_EVADE_BLOCK", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[447] = new MagOptDefinition { Name = "MATTR_PET_EVADE_BLOCK", Desc = "MATTR_PET_EVADE_BLOCK", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[446] = new MagOptDefinition { Name = "MATTR_PET_HR", Desc = "MATTR_PET_HR", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[445] = new MagOptDefinition { Name = "MATTR_PET_HR", Desc = "MATTR_PET_HR", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[444] = new MagOptDefinition { Name = "MATTR_PET_HR", Desc = "MATTR_PET_HR", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[443] = new MagOptDefinition { Name = "MATTR_PET_HR", Desc = "MATTR_PET_HR", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[442] = new MagOptDefinition { Name = "MATTR_PET_HR", Desc = "MATTR_PET_HR", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[441] = new MagOptDefinition { Name = "MATTR_PET_BLOCKRATE", Desc = "MATTR_PET_BLOCKRATE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[440] = new MagOptDefinition { Name = "MATTR_PET_BLOCKRATE", Desc = "MATTR_PET_BLOCKRATE", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[439] = new MagOptDefinition { Name = "MATTR_PET_BLOCKRATE", Desc = "MATTR_PET_BLOCKRATE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[438] = new MagOptDefinition { Name = "MATTR_PET_BLOCKRATE", Desc = "MATTR_PET_BLOCKRATE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[437] = new MagOptDefinition { Name = "MATTR_PET_BLOCKRATE", Desc = "MATTR_PET_BLOCKRATE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[436] = new MagOptDefinition { Name = "MATTR_PET_EVADE_CRITICAL", Desc = "MATTR_PET_EVADE_CRITICAL", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[435] = new MagOptDefinition { Name = "MATTR_PET_EVADE_CRITICAL", Desc = "MATTR_PET_EVADE_CRITICAL", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[434] = new MagOptDefinition { Name = "MATTR_PET_EVADE_CRITICAL", Desc = "MATTR_PET_EVADE_CRITICAL", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[433] = new MagOptDefinition { Name = "MATTR_PET_EVADE_CRITICAL", Desc = "MATTR_PET_EVADE_CRITICAL", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[432] = new MagOptDefinition { Name = "MATTR_PET_EVADE_CRITICAL", Desc = "MATTR_PET_EVADE_CRITICAL", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[431] = new MagOptDefinition { Name = "MATTR_PET_INT", Desc = "MATTR_PET_INT", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[430] = new MagOptDefinition { Name = "MATTR_PET_INT", Desc = "MATTR_PET_INT", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[429] = new MagOptDefinition { Name = "MATTR_PET_INT", Desc = "MATTR_PET_INT", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[428] = new MagOptDefinition { Name = "MATTR_PET_INT", Desc = "MATTR_PET_INT", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[427] = new MagOptDefinition { Name = "MATTR_PET_INT", Desc = "MATTR_PET_INT", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[426] = new MagOptDefinition { Name = "MATTR_PET_STR", Desc = "MATTR_PET_STR", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[425] = new MagOptDefinition { Name = "MATTR_PET_STR", Desc = "MATTR_PET_STR", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[424] = new MagOptDefinition { Name = "MATTR_PET_STR", Desc = "MATTR_PET_STR", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[423] = new MagOptDefinition { Name = "MATTR_PET_STR", Desc = "MATTR_PET_STR", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[422] = new MagOptDefinition { Name = "MATTR_PET_STR", Desc = "MATTR_PET_STR", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[421] = new MagOptDefinition { Name = "MATTR_PET_DUR", Desc = "MATTR_PET_DUR", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[420] = new MagOptDefinition { Name = "MATTR_PET_DUR", Desc = "MATTR_PET_DUR", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[419] = new MagOptDefinition { Name = "MATTR_PET_DUR", Desc = "MATTR_PET_DUR", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[418] = new MagOptDefinition { Name = "MATTR_PET_DUR", Desc = "MATTR_PET_DUR", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[417] = new MagOptDefinition { Name = "MATTR_PET_DUR", Desc = "MATTR_PET_DUR", mLevel = 1, Extension = "", SortKey = 0 };
            // Trade entries reuse the player stat templates, so a trade MP option with value 30
            // prints exactly like a plain MP option: "MP 30 Increase".
            MagOptDefinitions[416] = new MagOptDefinition { Name = "MATTR_TRADE_MP_3", Desc = "MP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[415] = new MagOptDefinition { Name = "MATTR_TRADE_MP_3", Desc = "MP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[414] = new MagOptDefinition { Name = "MATTR_TRADE_MP_2", Desc = "MP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[413] = new MagOptDefinition { Name = "MATTR_TRADE_MP_2", Desc = "MP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[412] = new MagOptDefinition { Name = "MATTR_TRADE_MP", Desc = "MP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[411] = new MagOptDefinition { Name = "MATTR_TRADE_MP", Desc = "MP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[410] = new MagOptDefinition { Name = "MATTR_TRADE_HP_3", Desc = "HP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[409] = new MagOptDefinition { Name = "MATTR_TRADE_HP_3", Desc = "HP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[408] = new MagOptDefinition { Name = "MATTR_TRADE_HP_2", Desc = "HP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[407] = new MagOptDefinition { Name = "MATTR_TRADE_HP_2", Desc = "HP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[406] = new MagOptDefinition { Name = "MATTR_TRADE_HP", Desc = "HP %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[405] = new MagOptDefinition { Name = "MATTR_TRADE_HP", Desc = "HP %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[404] = new MagOptDefinition { Name = "MATTR_TRADE_INT_3", Desc = "Int %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[403] = new MagOptDefinition { Name = "MATTR_TRADE_INT_3", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[402] = new MagOptDefinition { Name = "MATTR_TRADE_INT_2", Desc = "Int %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[401] = new MagOptDefinition { Name = "MATTR_TRADE_INT_2", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[400] = new MagOptDefinition { Name = "MATTR_TRADE_INT", Desc = "Int %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[399] = new MagOptDefinition { Name = "MATTR_TRADE_INT", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[398] = new MagOptDefinition { Name = "MATTR_TRADE_STR_3", Desc = "Str %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[397] = new MagOptDefinition { Name = "MATTR_TRADE_STR_3", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[396] = new MagOptDefinition { Name = "MATTR_TRADE_STR_2", Desc = "Str %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[395] = new MagOptDefinition { Name = "MATTR_TRADE_STR_2", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
        }

        /// <summary>
        /// Ids 295 to 394: trade and avatar Str and Int, the APE series, avatar luck,
        /// ignore-defense and stat tiers, set bonuses, the NASRUN options, and the mLevel 1 to 12
        /// runs of fear, sleep, disease and CSMP resist plus the upper regen levels.
        /// </summary>
        private static void PopulateIds295To394()
        {
            MagOptDefinitions[394] = new MagOptDefinition { Name = "MATTR_TRADE_STR", Desc = "Str %desc% Increase", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[393] = new MagOptDefinition { Name = "MATTR_TRADE_STR", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 0 };
            // Avatar Str and Int at ids 391 and 392 share SortKeys 1 and 2 with their mLevel 1
            // entries at ids 232 and 233.
            MagOptDefinitions[392] = new MagOptDefinition { Name = "MATTR_INT_AVATAR", Desc = "Int %desc% Increase", mLevel = 5, Extension = "", SortKey = 2 };
            MagOptDefinitions[391] = new MagOptDefinition { Name = "MATTR_STR_AVATAR", Desc = "Str %desc% Increase", mLevel = 5, Extension = "", SortKey = 1 };
            MagOptDefinitions[390] = new MagOptDefinition { Name = "MATTR_RESIST_ALL_SET", Desc = "MATTR_RESIST_ALL_SET", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[389] = new MagOptDefinition { Name = "MATTR_REINFORCE_ITEM_SET", Desc = "MATTR_REINFORCE_ITEM_SET", mLevel = 1, Extension = "", SortKey = 0 };
            // All twelve APE entries print the raw name and sort at key 0.
            MagOptDefinitions[388] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[387] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[386] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[385] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[384] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[383] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[382] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[381] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[380] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[379] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[378] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[377] = new MagOptDefinition { Name = "MATTR_APE", Desc = "MATTR_APE", mLevel = 1, Extension = "", SortKey = 0 };
            // Avatar luck, ignore-defense, Int and Str tiers each carry their own SortKey, so an
            // avatar's lines come out in a fixed sequence regardless of MagParam column order; for
            // example Str tier 2 at key 2 prints before luck at key 9.
            MagOptDefinitions[376] = new MagOptDefinition { Name = "MATTR_AVATAR_LUCK_4", Desc = "Luck %desc% Increase", mLevel = 1, Extension = "", SortKey = 12 };
            MagOptDefinitions[375] = new MagOptDefinition { Name = "MATTR_AVATAR_LUCK_3", Desc = "Luck %desc% Increase", mLevel = 1, Extension = "", SortKey = 11 };
            MagOptDefinitions[374] = new MagOptDefinition { Name = "MATTR_AVATAR_LUCK_2", Desc = "Luck %desc% Increase", mLevel = 1, Extension = "", SortKey = 10 };
            MagOptDefinitions[373] = new MagOptDefinition { Name = "MATTR_AVATAR_LUCK", Desc = "Luck %desc% Increase", mLevel = 1, Extension = "", SortKey = 9 };
            // The ignore-defense template has no percent sign after the value: value 5 prints
            // "Ignore Monster Defense 5 Proability".
            MagOptDefinitions[372] = new MagOptDefinition { Name = "MATTR_AVATAR_MDIA_4", Desc = "Ignore Monster Defense %desc% Proability", mLevel = 1, Extension = "", SortKey = 16 };
            MagOptDefinitions[371] = new MagOptDefinition { Name = "MATTR_AVATAR_MDIA_3", Desc = "Ignore Monster Defense %desc% Proability", mLevel = 1, Extension = "", SortKey = 15 };
            MagOptDefinitions[370] = new MagOptDefinition { Name = "MATTR_AVATAR_MDIA_2", Desc = "Ignore Monster Defense %desc% Proability", mLevel = 1, Extension = "", SortKey = 14 };
            MagOptDefinitions[369] = new MagOptDefinition { Name = "MATTR_AVATAR_INT_4", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 8 };
            MagOptDefinitions[368] = new MagOptDefinition { Name = "MATTR_AVATAR_INT_3", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 7 };
            MagOptDefinitions[367] = new MagOptDefinition { Name = "MATTR_AVATAR_INT_2", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 6 };
            MagOptDefinitions[366] = new MagOptDefinition { Name = "MATTR_AVATAR_STR_4", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 4 };
            MagOptDefinitions[365] = new MagOptDefinition { Name = "MATTR_AVATAR_STR_3", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 3 };
            MagOptDefinitions[364] = new MagOptDefinition { Name = "MATTR_AVATAR_STR_2", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 2 };
            // Of the set entries only Luck, Int and Str have templates; the DUR, MP, HP and ER set
            // entries print their raw names.
            MagOptDefinitions[363] = new MagOptDefinition { Name = "MATTR_LUCK_SET", Desc = "Luck %desc% Increase", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[362] = new MagOptDefinition { Name = "MATTR_DUR_SET", Desc = "MATTR_DUR_SET", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[361] = new MagOptDefinition { Name = "MATTR_MP_SET", Desc = "MATTR_MP_SET", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[360] = new MagOptDefinition { Name = "MATTR_HP_SET", Desc = "MATTR_HP_SET", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[359] = new MagOptDefinition { Name = "MATTR_ER_SET", Desc = "MATTR_ER_SET", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[358] = new MagOptDefinition { Name = "MATTR_INT_SET", Desc = "Int %desc% Increase", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[357] = new MagOptDefinition { Name = "MATTR_STR_SET", Desc = "Str %desc% Increase", mLevel = 10, Extension = "", SortKey = 0 };
            // The NASRUN entries carry keys 1 to 4, so HPNA prints first and BLOCKRATE last among
            // them; only UMDU has a template, which puts the value at the front of its sentence.
            MagOptDefinitions[356] = new MagOptDefinition { Name = "MATTR_NASRUN_BLOCKRATE", Desc = "MATTR_NASRUN_BLOCKRATE", mLevel = 1, Extension = "", SortKey = 4 };
            MagOptDefinitions[355] = new MagOptDefinition { Name = "MATTR_NASRUN_MPNA", Desc = "MATTR_NASRUN_MPNA", mLevel = 1, Extension = "", SortKey = 2 };
            MagOptDefinitions[354] = new MagOptDefinition { Name = "MATTR_NASRUN_HPNA", Desc = "MATTR_NASRUN_HPNA", mLevel = 1, Extension = "", SortKey = 1 };
            MagOptDefinitions[353] = new MagOptDefinition { Name = "MATTR_NASRUN_UMDU", Desc = "%desc% Damage increase (it will apply to Unique monster only)", mLevel = 1, Extension = "", SortKey = 3 };
            // Fear resist ids 341 to 352 run mLevel 1 to 12; unlike the pet variants they are not
            // in skippedOpts, so they do appear, as raw names.
            MagOptDefinitions[352] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[351] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[350] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[349] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[348] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[347] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[346] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[345] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[344] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[343] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[342] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[341] = new MagOptDefinition { Name = "MATTR_RESIST_FEAR", Desc = "MATTR_RESIST_FEAR", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[340] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[339] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[338] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[337] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[336] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[335] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[334] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[333] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[332] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[331] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[330] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[329] = new MagOptDefinition { Name = "MATTR_RESIST_SLEEP", Desc = "MATTR_RESIST_SLEEP", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[328] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[327] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[326] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[325] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[324] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[323] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[322] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[321] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[320] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[319] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[318] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[317] = new MagOptDefinition { Name = "MATTR_RESIST_DISEASE", Desc = "MATTR_RESIST_DISEASE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[316] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[315] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[314] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[313] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[312] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[311] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[310] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[309] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[308] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[307] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[306] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[305] = new MagOptDefinition { Name = "MATTR_RESIST_CSMP", Desc = "MATTR_RESIST_CSMP", mLevel = 1, Extension = "", SortKey = 0 };
            // From here down the regen option has a template, unlike the mLevel 13 to 15 regen
            // entries, which print raw names.
            MagOptDefinitions[304] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[303] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[302] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[301] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[300] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[299] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[298] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[297] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[296] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[295] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 3, Extension = "", SortKey = 0 };
        }

        /// <summary>
        /// Ids 195 to 294: the last regen levels, stun, block rate, critical, the avatar stat
        /// options, repair, avatar and 3JOB Str and Int, astral, and luck, steady and immortal at
        /// mLevel 7 and above.
        /// </summary>
        private static void PopulateIds195To294()
        {
            MagOptDefinitions[294] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[293] = new MagOptDefinition { Name = "MATTR_REGENHPMP", Desc = "HP recovery/MP recovery %desc%", mLevel = 1, Extension = "", SortKey = 0 };
            // Stun resist keeps its percent after the value, while block rate and critical print
            // the bare number, as "Critical 3".
            MagOptDefinitions[292] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[291] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[290] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[289] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[288] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[287] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[286] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[285] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[284] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[283] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[282] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[281] = new MagOptDefinition { Name = "MATTR_RESIST_STUN", Desc = "StunProbaility %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[280] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[279] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[278] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[277] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[276] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[275] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[274] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[273] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[272] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[271] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[270] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[269] = new MagOptDefinition { Name = "MATTR_BLOCKRATE", Desc = "Blocking rate %desc%", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[268] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[267] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[266] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[265] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[264] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[263] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[262] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[261] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[260] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[259] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[258] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[257] = new MagOptDefinition { Name = "MATTR_CRITICAL", Desc = "Critical %desc%", mLevel = 1, Extension = "", SortKey = 0 };
            // The avatar options each get their own key between 1 and 20, except Int and DARA,
            // which share 5; equal keys keep MagParam column order.
            MagOptDefinitions[256] = new MagOptDefinition { Name = "MATTR_AVATAR_MPRG", Desc = "MP Recovery %desc% Increase", mLevel = 1, Extension = "", SortKey = 6 };
            MagOptDefinitions[255] = new MagOptDefinition { Name = "MATTR_AVATAR_HPRG", Desc = "HP Recovery %desc% Increase", mLevel = 1, Extension = "", SortKey = 20 };
            MagOptDefinitions[254] = new MagOptDefinition { Name = "MATTR_AVATAR_MDIA", Desc = "Ignore Monster Defense %desc% Proability", mLevel = 1, Extension = "", SortKey = 13 };
            MagOptDefinitions[253] = new MagOptDefinition { Name = "MATTR_AVATAR_DARA", Desc = "Damage Absorption %desc% Increase", mLevel = 1, Extension = "", SortKey = 5 };
            MagOptDefinitions[252] = new MagOptDefinition { Name = "MATTR_AVATAR_DRUA", Desc = "Damage %desc% Increase", mLevel = 1, Extension = "", SortKey = 19 };
            MagOptDefinitions[251] = new MagOptDefinition { Name = "MATTR_AVATAR_MP", Desc = "MP %desc% Increase", mLevel = 1, Extension = "", SortKey = 4 };
            MagOptDefinitions[250] = new MagOptDefinition { Name = "MATTR_AVATAR_HP", Desc = "HP %desc% Increase", mLevel = 1, Extension = "", SortKey = 18 };
            // The avatar parry and attack rate templates have no percent after the value, unlike
            // the MATTR_ER and MATTR_HR templates.
            MagOptDefinitions[249] = new MagOptDefinition { Name = "MATTR_AVATAR_ER", Desc = "Parry rate %desc% Increase", mLevel = 1, Extension = "", SortKey = 3 };
            MagOptDefinitions[248] = new MagOptDefinition { Name = "MATTR_AVATAR_HR", Desc = "Attack rate %desc% Increase", mLevel = 1, Extension = "", SortKey = 17 };
            MagOptDefinitions[247] = new MagOptDefinition { Name = "MATTR_AVATAR_INT", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 5 };
            MagOptDefinitions[246] = new MagOptDefinition { Name = "MATTR_AVATAR_STR", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 1 };
            // All twelve MATTR_REPAIR ids, 234 to 245, go through the decrement in GetBlueStats
            // and sort at key 9 together with luck and MP.
            MagOptDefinitions[245] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 12, Extension = "", SortKey = 9 };
            MagOptDefinitions[244] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 11, Extension = "", SortKey = 9 };
            MagOptDefinitions[243] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 10, Extension = "", SortKey = 9 };
            MagOptDefinitions[242] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 9, Extension = "", SortKey = 9 };
            MagOptDefinitions[241] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 8, Extension = "", SortKey = 9 };
            MagOptDefinitions[240] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 7, Extension = "", SortKey = 9 };
            MagOptDefinitions[239] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 6, Extension = "", SortKey = 9 };
            MagOptDefinitions[238] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 5, Extension = "", SortKey = 9 };
            MagOptDefinitions[237] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 4, Extension = "", SortKey = 9 };
            MagOptDefinitions[236] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 3, Extension = "", SortKey = 9 };
            MagOptDefinitions[235] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 2, Extension = "", SortKey = 9 };
            MagOptDefinitions[234] = new MagOptDefinition { Name = "MATTR_REPAIR", Desc = "Available Number of Repair (%desc% Time/times)", mLevel = 1, Extension = "", SortKey = 9 };
            MagOptDefinitions[233] = new MagOptDefinition { Name = "MATTR_INT_AVATAR", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 2 };
            MagOptDefinitions[232] = new MagOptDefinition { Name = "MATTR_STR_AVATAR", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 1 };
            // 3JOB Str and Int come in four levels each, ids 224 to 231, and sort with the
            // ordinary Str at 1 and Int at 2.
            MagOptDefinitions[231] = new MagOptDefinition { Name = "MATTR_INT_3JOB", Desc = "Int %desc% Increase", mLevel = 4, Extension = "", SortKey = 2 };
            MagOptDefinitions[230] = new MagOptDefinition { Name = "MATTR_INT_3JOB", Desc = "Int %desc% Increase", mLevel = 3, Extension = "", SortKey = 2 };
            MagOptDefinitions[229] = new MagOptDefinition { Name = "MATTR_INT_3JOB", Desc = "Int %desc% Increase", mLevel = 2, Extension = "", SortKey = 2 };
            MagOptDefinitions[228] = new MagOptDefinition { Name = "MATTR_INT_3JOB", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 2 };
            MagOptDefinitions[227] = new MagOptDefinition { Name = "MATTR_STR_3JOB", Desc = "Str %desc% Increase", mLevel = 4, Extension = "", SortKey = 1 };
            MagOptDefinitions[226] = new MagOptDefinition { Name = "MATTR_STR_3JOB", Desc = "Str %desc% Increase", mLevel = 3, Extension = "", SortKey = 1 };
            MagOptDefinitions[225] = new MagOptDefinition { Name = "MATTR_STR_3JOB", Desc = "Str %desc% Increase", mLevel = 2, Extension = "", SortKey = 1 };
            MagOptDefinitions[224] = new MagOptDefinition { Name = "MATTR_STR_3JOB", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 1 };
            // Astral sorts at key 0, steady at 4, immortal at 8 and luck at 9, so on one item
            // those lines print in that order.
            MagOptDefinitions[223] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 12, Extension = "", SortKey = 0 };
            MagOptDefinitions[222] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 11, Extension = "", SortKey = 0 };
            MagOptDefinitions[221] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 10, Extension = "", SortKey = 0 };
            MagOptDefinitions[220] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 9, Extension = "", SortKey = 0 };
            MagOptDefinitions[219] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 8, Extension = "", SortKey = 0 };
            MagOptDefinitions[218] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 7, Extension = "", SortKey = 0 };
            MagOptDefinitions[217] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 6, Extension = "", SortKey = 0 };
            MagOptDefinitions[216] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 5, Extension = "", SortKey = 0 };
            MagOptDefinitions[215] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[214] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[213] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[212] = new MagOptDefinition { Name = "MATTR_ASTRAL", Desc = "Astral (%desc% Time/times)", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[211] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 12, Extension = "", SortKey = 9 };
            MagOptDefinitions[210] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 11, Extension = "", SortKey = 9 };
            MagOptDefinitions[209] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 10, Extension = "", SortKey = 9 };
            MagOptDefinitions[208] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 9, Extension = "", SortKey = 9 };
            MagOptDefinitions[207] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 8, Extension = "", SortKey = 9 };
            MagOptDefinitions[206] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 7, Extension = "", SortKey = 9 };
            MagOptDefinitions[205] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 12, Extension = "", SortKey = 4 };
            MagOptDefinitions[204] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 11, Extension = "", SortKey = 4 };
            MagOptDefinitions[203] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 10, Extension = "", SortKey = 4 };
            MagOptDefinitions[202] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 9, Extension = "", SortKey = 4 };
            MagOptDefinitions[201] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 8, Extension = "", SortKey = 4 };
            MagOptDefinitions[200] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 7, Extension = "", SortKey = 4 };
            MagOptDefinitions[199] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 12, Extension = "", SortKey = 8 };
            MagOptDefinitions[198] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 11, Extension = "", SortKey = 8 };
            MagOptDefinitions[197] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 10, Extension = "", SortKey = 8 };
            MagOptDefinitions[196] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 9, Extension = "", SortKey = 8 };
            MagOptDefinitions[195] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 8, Extension = "", SortKey = 8 };
        }

        /// <summary>
        /// Ids 95 to 194: the last immortal level, the mLevel 7 to 12 resist entries, the full
        /// mLevel 1 to 12 runs of MP, HP, parry, EVADE_CRITICAL and EVADE_BLOCK, and the upper
        /// attack rate levels.
        /// </summary>
        private static void PopulateIds95To194()
        {
            MagOptDefinitions[194] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 7, Extension = "", SortKey = 8 };
            // Resist keys order the status lines frostbite 3, burn 4, shock 5, poison 6 and zombie
            // 7, whatever order the MagParam columns hold them in.
            MagOptDefinitions[193] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 7 };
            MagOptDefinitions[192] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 7 };
            MagOptDefinitions[191] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 7 };
            MagOptDefinitions[190] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 7 };
            MagOptDefinitions[189] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 7 };
            MagOptDefinitions[188] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 7 };
            MagOptDefinitions[187] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 6 };
            MagOptDefinitions[186] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 6 };
            MagOptDefinitions[185] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 6 };
            MagOptDefinitions[184] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 6 };
            MagOptDefinitions[183] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 6 };
            MagOptDefinitions[182] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 6 };
            MagOptDefinitions[181] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 4 };
            MagOptDefinitions[180] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 4 };
            MagOptDefinitions[179] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 4 };
            MagOptDefinitions[178] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 4 };
            MagOptDefinitions[177] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 4 };
            MagOptDefinitions[176] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 4 };
            MagOptDefinitions[175] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 5 };
            MagOptDefinitions[174] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 5 };
            MagOptDefinitions[173] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 5 };
            MagOptDefinitions[172] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 5 };
            MagOptDefinitions[171] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 5 };
            MagOptDefinitions[170] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 5 };
            MagOptDefinitions[169] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 12, Extension = "", SortKey = 3 };
            MagOptDefinitions[168] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 11, Extension = "", SortKey = 3 };
            MagOptDefinitions[167] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 10, Extension = "", SortKey = 3 };
            MagOptDefinitions[166] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 9, Extension = "", SortKey = 3 };
            MagOptDefinitions[165] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 8, Extension = "", SortKey = 3 };
            MagOptDefinitions[164] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 7, Extension = "", SortKey = 3 };
            MagOptDefinitions[163] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 12, Extension = "", SortKey = 9 };
            MagOptDefinitions[162] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 11, Extension = "", SortKey = 9 };
            MagOptDefinitions[161] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 10, Extension = "", SortKey = 9 };
            MagOptDefinitions[160] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 9, Extension = "", SortKey = 9 };
            MagOptDefinitions[159] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 8, Extension = "", SortKey = 9 };
            MagOptDefinitions[158] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 7, Extension = "", SortKey = 9 };
            MagOptDefinitions[157] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 6, Extension = "", SortKey = 9 };
            MagOptDefinitions[156] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 5, Extension = "", SortKey = 9 };
            MagOptDefinitions[155] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 4, Extension = "", SortKey = 9 };
            MagOptDefinitions[154] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 3, Extension = "", SortKey = 9 };
            MagOptDefinitions[153] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 2, Extension = "", SortKey = 9 };
            MagOptDefinitions[152] = new MagOptDefinition { Name = "MATTR_MP", Desc = "MP %desc% Increase", mLevel = 1, Extension = "", SortKey = 9 };
            MagOptDefinitions[151] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 12, Extension = "", SortKey = 8 };
            MagOptDefinitions[150] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 11, Extension = "", SortKey = 8 };
            MagOptDefinitions[149] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 10, Extension = "", SortKey = 8 };
            MagOptDefinitions[148] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 9, Extension = "", SortKey = 8 };
            MagOptDefinitions[147] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 8, Extension = "", SortKey = 8 };
            MagOptDefinitions[146] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 7, Extension = "", SortKey = 8 };
            MagOptDefinitions[145] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 6, Extension = "", SortKey = 8 };
            MagOptDefinitions[144] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 5, Extension = "", SortKey = 8 };
            MagOptDefinitions[143] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 4, Extension = "", SortKey = 8 };
            MagOptDefinitions[142] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 3, Extension = "", SortKey = 8 };
            MagOptDefinitions[141] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 2, Extension = "", SortKey = 8 };
            MagOptDefinitions[140] = new MagOptDefinition { Name = "MATTR_HP", Desc = "HP %desc% Increase", mLevel = 1, Extension = "", SortKey = 8 };
            MagOptDefinitions[139] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 12, Extension = "", SortKey = 7 };
            MagOptDefinitions[138] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 11, Extension = "", SortKey = 7 };
            MagOptDefinitions[137] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 10, Extension = "", SortKey = 7 };
            MagOptDefinitions[136] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 9, Extension = "", SortKey = 7 };
            MagOptDefinitions[135] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 8, Extension = "", SortKey = 7 };
            MagOptDefinitions[134] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 7, Extension = "", SortKey = 7 };
            MagOptDefinitions[133] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 6, Extension = "", SortKey = 7 };
            MagOptDefinitions[132] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 5, Extension = "", SortKey = 7 };
            MagOptDefinitions[131] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 4, Extension = "", SortKey = 7 };
            MagOptDefinitions[130] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 3, Extension = "", SortKey = 7 };
            MagOptDefinitions[129] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 2, Extension = "", SortKey = 7 };
            MagOptDefinitions[128] = new MagOptDefinition { Name = "MATTR_ER", Desc = "Parry rate %desc%% Increase", mLevel = 1, Extension = "", SortKey = 7 };
            // EVADE_CRITICAL reuses the "Critical %desc%" template and EVADE_BLOCK the "Blocking
            // ratio %desc%" one, so their text can match other options; the sort key, 7 or 8, is
            // what differs.
            MagOptDefinitions[127] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 12, Extension = "", SortKey = 7 };
            MagOptDefinitions[126] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 11, Extension = "", SortKey = 7 };
            MagOptDefinitions[125] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 10, Extension = "", SortKey = 7 };
            MagOptDefinitions[124] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 9, Extension = "", SortKey = 7 };
            MagOptDefinitions[123] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 8, Extension = "", SortKey = 7 };
            MagOptDefinitions[122] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 7, Extension = "", SortKey = 7 };
            MagOptDefinitions[121] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 6, Extension = "", SortKey = 7 };
            MagOptDefinitions[120] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 5, Extension = "", SortKey = 7 };
            MagOptDefinitions[119] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 4, Extension = "", SortKey = 7 };
            MagOptDefinitions[118] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 3, Extension = "", SortKey = 7 };
            MagOptDefinitions[117] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 2, Extension = "", SortKey = 7 };
            MagOptDefinitions[116] = new MagOptDefinition { Name = "MATTR_EVADE_CRITICAL", Desc = "Critical %desc%", mLevel = 1, Extension = "", SortKey = 7 };
            MagOptDefinitions[115] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 12, Extension = "", SortKey = 8 };
            MagOptDefinitions[114] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 11, Extension = "", SortKey = 8 };
            MagOptDefinitions[113] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 10, Extension = "", SortKey = 8 };
            MagOptDefinitions[112] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 9, Extension = "", SortKey = 8 };
            MagOptDefinitions[111] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 8, Extension = "", SortKey = 8 };
            MagOptDefinitions[110] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 7, Extension = "", SortKey = 8 };
            MagOptDefinitions[109] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 6, Extension = "", SortKey = 8 };
            MagOptDefinitions[108] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 5, Extension = "", SortKey = 8 };
            MagOptDefinitions[107] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 4, Extension = "", SortKey = 8 };
            MagOptDefinitions[106] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 3, Extension = "", SortKey = 8 };
            MagOptDefinitions[105] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 2, Extension = "", SortKey = 8 };
            MagOptDefinitions[104] = new MagOptDefinition { Name = "MATTR_EVADE_BLOCK", Desc = "Blocking ratio %desc%", mLevel = 1, Extension = "", SortKey = 8 };
            MagOptDefinitions[103] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 12, Extension = "", SortKey = 7 };
            MagOptDefinitions[102] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 11, Extension = "", SortKey = 7 };
            MagOptDefinitions[101] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 10, Extension = "", SortKey = 7 };
            MagOptDefinitions[100] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 9, Extension = "", SortKey = 7 };
            MagOptDefinitions[99] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 8, Extension = "", SortKey = 7 };
            MagOptDefinitions[98] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 7, Extension = "", SortKey = 7 };
            MagOptDefinitions[97] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 6, Extension = "", SortKey = 7 };
            MagOptDefinitions[96] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 5, Extension = "", SortKey = 7 };
            MagOptDefinitions[95] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 4, Extension = "", SortKey = 7 };
        }

        /// <summary>
        /// Ids 1 to 94: the low attack rate levels, durability, Int and Str at mLevel 7 to 12 and 1
        /// to 6, reinforce, the not-repairable id, luck, steady, immortal and the resists at mLevel
        /// 1 to 6, and the four durability reductions.
        /// </summary>
        private static void PopulateIds1To94()
        {
            MagOptDefinitions[94] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 3, Extension = "", SortKey = 7 };
            MagOptDefinitions[93] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 2, Extension = "", SortKey = 7 };
            MagOptDefinitions[92] = new MagOptDefinition { Name = "MATTR_HR", Desc = "Attack rate %desc%% Increase", mLevel = 1, Extension = "", SortKey = 7 };
            // Durability increase ids 80 to 91 share one name, so the value-400 negative rule in
            // GetBlueStats applies to whichever of these ids carries it.
            MagOptDefinitions[91] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 12, Extension = "", SortKey = 6 };
            MagOptDefinitions[90] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 11, Extension = "", SortKey = 6 };
            MagOptDefinitions[89] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 10, Extension = "", SortKey = 6 };
            MagOptDefinitions[88] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 9, Extension = "", SortKey = 6 };
            MagOptDefinitions[87] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 8, Extension = "", SortKey = 6 };
            MagOptDefinitions[86] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 7, Extension = "", SortKey = 6 };
            MagOptDefinitions[85] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 6, Extension = "", SortKey = 6 };
            MagOptDefinitions[84] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 5, Extension = "", SortKey = 6 };
            MagOptDefinitions[83] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 4, Extension = "", SortKey = 6 };
            MagOptDefinitions[82] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 3, Extension = "", SortKey = 6 };
            MagOptDefinitions[81] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 2, Extension = "", SortKey = 6 };
            MagOptDefinitions[80] = new MagOptDefinition { Name = "MATTR_DUR", Desc = "Durability %desc%% Increase", mLevel = 1, Extension = "", SortKey = 6 };
            MagOptDefinitions[79] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 12, Extension = "", SortKey = 2 };
            MagOptDefinitions[78] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 11, Extension = "", SortKey = 2 };
            MagOptDefinitions[77] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 10, Extension = "", SortKey = 2 };
            MagOptDefinitions[76] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 9, Extension = "", SortKey = 2 };
            MagOptDefinitions[75] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 8, Extension = "", SortKey = 2 };
            MagOptDefinitions[74] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 7, Extension = "", SortKey = 2 };
            MagOptDefinitions[73] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 12, Extension = "", SortKey = 1 };
            MagOptDefinitions[72] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 11, Extension = "", SortKey = 1 };
            MagOptDefinitions[71] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 10, Extension = "", SortKey = 1 };
            MagOptDefinitions[70] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 9, Extension = "", SortKey = 1 };
            MagOptDefinitions[69] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 8, Extension = "", SortKey = 1 };
            MagOptDefinitions[68] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 7, Extension = "", SortKey = 1 };
            // Reinforce entries print their raw names at key 0.
            MagOptDefinitions[67] = new MagOptDefinition { Name = "MATTR_REINFORCE_ITEM", Desc = "MATTR_REINFORCE_ITEM", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[66] = new MagOptDefinition { Name = "MATTR_REINFORCE_ITEM", Desc = "MATTR_REINFORCE_ITEM", mLevel = 1, Extension = "", SortKey = 0 };
            // GetBlueStats intercepts this id only when the whole MagParam value is 65; a value
            // with the same low bits but a nonzero value field reaches this entry and prints its
            // raw name.
            MagOptDefinitions[65] = new MagOptDefinition { Name = "MATTR_NOT_REPARABLE", Desc = "MATTR_NOT_REPARABLE", mLevel = 1, Extension = "", SortKey = 0 };
            MagOptDefinitions[64] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 6, Extension = "", SortKey = 9 };
            MagOptDefinitions[63] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 5, Extension = "", SortKey = 9 };
            MagOptDefinitions[62] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 4, Extension = "", SortKey = 9 };
            MagOptDefinitions[61] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 3, Extension = "", SortKey = 9 };
            MagOptDefinitions[60] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 2, Extension = "", SortKey = 9 };
            MagOptDefinitions[59] = new MagOptDefinition { Name = "MATTR_LUCK", Desc = "Luck (%desc% Time/times)", mLevel = 1, Extension = "", SortKey = 9 };
            MagOptDefinitions[58] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 6, Extension = "", SortKey = 4 };
            MagOptDefinitions[57] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 5, Extension = "", SortKey = 4 };
            MagOptDefinitions[56] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 4, Extension = "", SortKey = 4 };
            MagOptDefinitions[55] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 3, Extension = "", SortKey = 4 };
            MagOptDefinitions[54] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 2, Extension = "", SortKey = 4 };
            MagOptDefinitions[53] = new MagOptDefinition { Name = "MATTR_SOLID", Desc = "Steady (%desc% Time/times)", mLevel = 1, Extension = "", SortKey = 4 };
            MagOptDefinitions[52] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 6, Extension = "", SortKey = 8 };
            MagOptDefinitions[51] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 5, Extension = "", SortKey = 8 };
            MagOptDefinitions[50] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 4, Extension = "", SortKey = 8 };
            MagOptDefinitions[49] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 3, Extension = "", SortKey = 8 };
            MagOptDefinitions[48] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 2, Extension = "", SortKey = 8 };
            MagOptDefinitions[47] = new MagOptDefinition { Name = "MATTR_ATHANASIA", Desc = "Immortal (%desc% Time/times)", mLevel = 1, Extension = "", SortKey = 8 };
            MagOptDefinitions[46] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 7 };
            MagOptDefinitions[45] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 7 };
            MagOptDefinitions[44] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 7 };
            MagOptDefinitions[43] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 7 };
            MagOptDefinitions[42] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 7 };
            MagOptDefinitions[41] = new MagOptDefinition { Name = "MATTR_RESIST_ZOMBIE", Desc = "ZombieHour %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 7 };
            MagOptDefinitions[40] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 6 };
            MagOptDefinitions[39] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 6 };
            MagOptDefinitions[38] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 6 };
            MagOptDefinitions[37] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 6 };
            MagOptDefinitions[36] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 6 };
            MagOptDefinitions[35] = new MagOptDefinition { Name = "MATTR_RESIST_POISON", Desc = "PosioningHour %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 6 };
            MagOptDefinitions[34] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 4 };
            MagOptDefinitions[33] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 4 };
            MagOptDefinitions[32] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 4 };
            MagOptDefinitions[31] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 4 };
            MagOptDefinitions[30] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 4 };
            MagOptDefinitions[29] = new MagOptDefinition { Name = "MATTR_RESIST_BURN", Desc = "BurnHour %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 4 };
            MagOptDefinitions[28] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 5 };
            MagOptDefinitions[27] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 5 };
            MagOptDefinitions[26] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 5 };
            MagOptDefinitions[25] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 5 };
            MagOptDefinitions[24] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 5 };
            MagOptDefinitions[23] = new MagOptDefinition { Name = "MATTR_RESIST_ESHOCK", Desc = "Electric shockHour %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 5 };
            MagOptDefinitions[22] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 6, Extension = "", SortKey = 3 };
            MagOptDefinitions[21] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 5, Extension = "", SortKey = 3 };
            MagOptDefinitions[20] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 4, Extension = "", SortKey = 3 };
            MagOptDefinitions[19] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 3, Extension = "", SortKey = 3 };
            MagOptDefinitions[18] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 2, Extension = "", SortKey = 3 };
            MagOptDefinitions[17] = new MagOptDefinition { Name = "MATTR_RESIST_FROSTBITE", Desc = "Freezing,FrostbiteHour %desc%% Reduce", mLevel = 1, Extension = "", SortKey = 3 };
            MagOptDefinitions[16] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 6, Extension = "", SortKey = 1 };
            MagOptDefinitions[15] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 5, Extension = "", SortKey = 1 };
            MagOptDefinitions[14] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 4, Extension = "", SortKey = 1 };
            MagOptDefinitions[13] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 3, Extension = "", SortKey = 1 };
            MagOptDefinitions[12] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 2, Extension = "", SortKey = 1 };
            MagOptDefinitions[11] = new MagOptDefinition { Name = "MATTR_STR", Desc = "Str %desc% Increase", mLevel = 1, Extension = "", SortKey = 1 };
            MagOptDefinitions[10] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 6, Extension = "", SortKey = 2 };
            MagOptDefinitions[9] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 5, Extension = "", SortKey = 2 };
            MagOptDefinitions[8] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 4, Extension = "", SortKey = 2 };
            MagOptDefinitions[7] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 3, Extension = "", SortKey = 2 };
            MagOptDefinitions[6] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 2, Extension = "", SortKey = 2 };
            MagOptDefinitions[5] = new MagOptDefinition { Name = "MATTR_INT", Desc = "Int %desc% Increase", mLevel = 1, Extension = "", SortKey = 2 };
            // All four reduction levels share one template and are always styled negative; value
            // 20 prints "Maximum Durability 20 Reduce".
            MagOptDefinitions[4] = new MagOptDefinition { Name = "MATTR_DEC_MAXDUR", Desc = "Maximum Durability %desc% Reduce", mLevel = 4, Extension = "", SortKey = 0 };
            MagOptDefinitions[3] = new MagOptDefinition { Name = "MATTR_DEC_MAXDUR", Desc = "Maximum Durability %desc% Reduce", mLevel = 3, Extension = "", SortKey = 0 };
            MagOptDefinitions[2] = new MagOptDefinition { Name = "MATTR_DEC_MAXDUR", Desc = "Maximum Durability %desc% Reduce", mLevel = 2, Extension = "", SortKey = 0 };
            MagOptDefinitions[1] = new MagOptDefinition { Name = "MATTR_DEC_MAXDUR", Desc = "Maximum Durability %desc% Reduce", mLevel = 1, Extension = "", SortKey = 0 };
        }
    }
}
