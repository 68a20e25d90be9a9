using System;
using System.Collections.Generic;

namespace Database.SILKROAD_R_SHARD;

public partial class Guild
{
    public int Id { get; set; }

    public string Name { get; set; } = null!;

    public byte Lvl { get; set; }

    public int GatheredSp { get; set; }

    public DateTime FoundationDate { get; set; }

    /// <summary>
    /// Id of the AlliedClan (union) the guild belongs to; 0 or null for none.
    /// </summary>
    public int? Alliance { get; set; }

    public string AllianceName { get; set; }

    public string MasterComment { get; set; }

    public virtual GuildCrest GuildCrest { get; set; }

    public virtual ICollection<GuildMember> GuildMembers { get; set; } = new List<GuildMember>();

    public virtual ICollection<SiegeFortress> SiegeFortresses { get; set; } = new List<SiegeFortress>();
}
