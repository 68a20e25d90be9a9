namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// Element of RefGameWorldGroup.RefGameWorldBindGameWorldGroups; no code reads it yet.
/// </summary>
public partial class RefGameWorldBindGameWorldGroup
{
}
