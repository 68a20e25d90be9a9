/*
 * Per-monster set of boolean restriction flags grouped by job, faction, build and cape colour,
 * plus a team id and DisableIgnore.
 */
namespace Database.VanGuard;

public partial class GameServerMonster
{
    public int ID { get; set; }

    public int RefMonsterID { get; set; }

    public bool RestrictTraders { get; set; }

    public bool RestrictHunters { get; set; }

    public bool RestrictThieves { get; set; }

    public bool RestrictChinese { get; set; }

    public bool RestrictEurope { get; set; }

    public bool RestrictSTR { get; set; }

    public bool RestrictINT { get; set; }

    public bool RestrictCapeRed { get; set; }

    public bool RestrictCapeBlack { get; set; }

    public bool RestrictCapeBlue { get; set; }

    public bool RestrictCapeWhite { get; set; }

    /// <summary>
    /// Unlike the other Restrict members, this is a byte team id rather than an on/off flag.
    /// </summary>
    public byte RestrictTeamID { get; set; }

    public bool DisableIgnore { get; set; }
}
