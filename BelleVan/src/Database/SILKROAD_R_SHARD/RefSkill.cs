namespace Database.SILKROAD_R_SHARD;

public partial class RefSkill
{
    public int Id { get; set; }

    public byte BasicLevel { get; set; }

    public string UiIconFile { get; set; } = null!;

    /// <summary>
    /// String ids, translated through the account database's RigidItemNameDescs or RefUistringMts.
    /// </summary>
    public string UiSkillName { get; set; } = null!;

    public string UiSkillToolTipDesc { get; set; } = null!;
}
