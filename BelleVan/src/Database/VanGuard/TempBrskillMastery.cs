/*
 * Stores a mastery level byte for each character and mastery id.
 */
namespace Database.VanGuard;

public partial class TempBrskillMastery
{
    public int CharId { get; set; }

    public int MasteryId { get; set; }

    public byte Level { get; set; }
}
