/*
 * Associates an item reference id with a mask value and a flag about applying that mask.
 */
namespace Database.VanGuard;

public partial class GameServerCustomPills
{
    public int Id { get; set; }

    public int RefObjID { get; set; }

    public int Mask { get; set; }

    public bool UseItemOnlyIfMaskApply { get; set; }
}
