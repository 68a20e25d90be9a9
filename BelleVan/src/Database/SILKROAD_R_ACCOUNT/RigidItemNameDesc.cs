namespace Database.SILKROAD_R_ACCOUNT;

/// <summary>
/// English text of a game string id (NameStrId128, UiSkillName, ...).
/// </summary>
public partial class RigidItemNameDesc
{
    public string StrId { get; set; } = null!;

    public string Eng { get; set; }
}
