/*
 * Entity giving the text Value for the key ValueCodeName128.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefUistringMt
{
    public string ValueCodeName128 { get; set; } = null!;

    public string Value { get; set; }
}
