using System;

namespace Database.SILKROAD_R_SHARD;

/// <summary>
/// One consignment offer: an item put up for sale by a character until EndDate.
/// </summary>
public partial class OpenMarket
{
    public int PersnalId { get; set; }

    public string CharName16 { get; set; } = null!;

    public int RefItemId { get; set; }

    public long ItemId { get; set; }

    public long Price { get; set; }

    public DateTime RegDate { get; set; }

    public DateTime EndDate { get; set; }

    public virtual Item Item { get; set; }
}
