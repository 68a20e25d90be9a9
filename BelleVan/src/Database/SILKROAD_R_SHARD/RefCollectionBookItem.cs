/*
 * Carries one row of fields: a byte Service, an int SlotIndex and five strings. Every string may
 * be null, and nothing here checks or fills them.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefCollectionBookItem
{
    public byte Service { get; set; }

    public string? CodeName128 { get; set; }

    public string? ObjName128 { get; set; }

    public string? ThemeCodeName128 { get; set; }

    public int SlotIndex { get; set; }

    public string? Story128 { get; set; }

    public string? Ddjfile128 { get; set; }
}
