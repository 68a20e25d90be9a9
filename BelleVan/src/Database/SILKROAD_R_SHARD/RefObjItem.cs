/*
 * Entity holding one item's stat columns, reached from RefObjCommon through its Link value. Most
 * columns come in pairs suffixed L and U, and several pairs are followed by an inc column. Types
 * differ by group: int for the Dur pair, short for the Pdstr, Mdint, Pastr and Maint groups, and
 * float for the rest.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class RefObjItem
{
    /// <summary>
    /// Must equal the Link of the matching RefObjCommon row, or that lookup finds nothing.
    /// </summary>
    public int Id { get; set; }

    public int ItemClass { get; set; }

    public byte ReqGender { get; set; }

    public int DurL { get; set; }

    public int DurU { get; set; }

    public float PdL { get; set; }

    public float PdU { get; set; }

    public float Pdinc { get; set; }

    public float ErL { get; set; }

    public float ErU { get; set; }

    public float Erinc { get; set; }

    public float ParL { get; set; }

    public float ParU { get; set; }

    public float Parinc { get; set; }

    public float BrL { get; set; }

    public float BrU { get; set; }

    public float MdL { get; set; }

    public float MdU { get; set; }

    public float Mdinc { get; set; }

    public float MarL { get; set; }

    public float MarU { get; set; }

    public float Marinc { get; set; }

    /// <summary>
    /// These are short, not float, so any value stored here must fit -32768 to 32767.
    /// </summary>
    public short PdstrL { get; set; }

    public short PdstrU { get; set; }

    public short MdintL { get; set; }

    public short MdintU { get; set; }

    public float PattackMinL { get; set; }

    public float PattackMinU { get; set; }

    public float PattackMaxL { get; set; }

    public float PattackMaxU { get; set; }

    public float PattackInc { get; set; }

    public float MattackMinL { get; set; }

    public float MattackMinU { get; set; }

    public float MattackMaxL { get; set; }

    public float MattackMaxU { get; set; }

    public float MattackInc { get; set; }

    public short PastrMinL { get; set; }

    public short PastrMinU { get; set; }

    public short PastrMaxL { get; set; }

    public short PastrMaxU { get; set; }

    public short MaintMinL { get; set; }

    public short MaintMinU { get; set; }

    public short MaintMaxL { get; set; }

    public short MaintMaxU { get; set; }

    /// <summary>
    /// The last group switches back to float, and ChrL and ChrU have no inc column after them.
    /// </summary>
    public float HrL { get; set; }

    public float HrU { get; set; }

    public float Hrinc { get; set; }

    public float ChrL { get; set; }

    public float ChrU { get; set; }
}
