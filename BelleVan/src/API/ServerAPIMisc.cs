using API.Server;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using RestSharp;
using SilkroadSecurityAPI;
using System;
using System.Buffers;
using System.Diagnostics;
using System.Threading.Tasks;
using BelleVan;



/// <summary>
/// Type of VIP user
/// </summary>
public enum VipUserType
{
    /// <summary>
    /// Values are explicit, so reordering members keeps their numbers.
    /// </summary>
    Unknown = 0,
    Vip = 1,
    New = 2,
    Returning = 3,
    Free = 4
}


namespace API
{
    // Enums

    /// <summary>
    /// Ban types
    /// </summary>
    public enum BanType
    {
        IP,
        HWID
    }


    /// <summary>
    /// Bypass types
    /// </summary>
    public enum BypassType
    {
        IP,
        HWID,
        Username
    }


    /// <summary>
    /// Server types
    /// </summary>
    public enum ServerType
    {
        /// <summary>
        /// None is 0, so a default ServerType reads as None.
        /// </summary>
        None,
        DownloadServer,
        GatewayServer,
        AgentServer
    }


    /// <summary>
    /// Packet result
    /// </summary>
    public enum PacketResultType
    {
        /// <summary>
        /// Values count up from 0 in this order; inserting a member renumbers the ones after it.
        /// </summary>
        Disconnect,
        Override,
        Block,
        Nothing
    }


    /// <summary>
    /// Debug logging level
    /// </summary>
    public enum DebugLevel
    {
        /// <summary>
        /// Numbered 0-7 in this order; a new level inserted in the middle shifts every later value.
        /// </summary>
        Nothing,
        Fatal,
        Critical,
        Warning,
        Info,
        Connections,
        Debug,
        Everything
    }


    /// <summary>
    /// Command/feature types
    /// </summary>
    public enum CommandType
    {
        UniqueSpawned,
        UniqueKilled,
        UniqueKilledById,
        GateControl,
        Notice,
        CustomTitlesIcons,
        MapRender,
        AddCounter,
        RemoveCounter,
        AddCounterSubscriber,
        RemoveCounterSubscriber,
        AddCounterSubscriberKill,
        AddTimer
    }


    /// <summary>
    /// Achievement actions
    /// </summary>
    public enum AchievementType : byte
    {
        /// <summary>
        /// Byte-backed; members are 0, 1 and 2 in declaration order.
        /// </summary>
        LoadAchiement,
        AddAchievement,
        RemoveAchievement
    }


    /// <summary>
    /// Title actions
    /// </summary>
    public enum TitleType : byte
    {
        LoadTitles,
        AddTitle,
        RemoveTitle
    }
    /// <summary>
    /// Shop item purchasing actions
    /// </summary>
    public enum BuyActions
    {
        BuyTitleName,
        BuyTitleColor,
        BuyNameColor
    }

    /// <summary>
    /// Various available notice colors
    /// </summary>
    public enum NoticeType
    {
        /// <summary>
        /// Lower-case names are kept as written, so ToString returns "red", "green" and so on.
        /// </summary>
        red,
        green,
        blue,
        orange,
        purple
    }

    /// <summary>
    /// Epin reward types
    /// </summary>
    public enum EpinRewardType
    {
        SILK,
        GOLD,
        ITEM
    }


    /// <summary>
    /// SkillCast Type
    /// </summary>
    public enum SkillCast : byte
    {
        /// <summary>
        /// Values are explicit; 0x01 has no member.
        /// </summary>
        Buff = 0x00,
        Attack = 0x02
    }

    /// <summary>
    /// ActionState Type
    /// </summary>
    public enum ActionStateFlag : byte
    {
        /// <summary>
        /// Each value is a single bit, so they can be combined with bitwise OR; 0x00 means no bit
        /// set.
        /// </summary>
        None = 0x00,
        Attack = 0x01,
        Teleport = 0x08,
    }

    /// <summary>
    /// Defense Tower Type
    /// </summary>
    public enum DefenseTowerType : byte
    {
        /// <summary>
        /// Byte-backed with explicit values, so reordering keeps them.
        /// </summary>
        RedTeam = 0x00,
        BlueTeam = 0x01,
    }

}


namespace API.Server
{
    #region Packet types
    /// <summary>
    /// Packet handlers take the packet, its session and its data, and return a PacketResult
    /// asynchronously.
    /// </summary>
    public delegate Task<PacketResult> _PacketHandler(Packet packet, Stall.Extra.ISession session, PacketData data);

    #endregion

}
