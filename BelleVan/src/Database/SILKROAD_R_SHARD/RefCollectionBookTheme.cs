/*
 * Holds an int Id and an int CompleteNum, four nullable strings and a byte Service. Nothing here
 * validates them or relates one to another.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefCollectionBookTheme
{
    public byte Service { get; set; }

    public int Id { get; set; }

    public string? CodeName128 { get; set; }

    public string? ObjName128 { get; set; }

    public string? Name128 { get; set; }

    public string? Desc128 { get; set; }

    public int CompleteNum { get; set; }
}
