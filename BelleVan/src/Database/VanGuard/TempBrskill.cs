/*
 * Stores a skill id for a character together with an Enable byte.
 */
namespace Database.VanGuard;

public partial class TempBrskill
{
    public int CharId { get; set; }

    public int SkillId { get; set; }

    public byte Enable { get; set; }
}
