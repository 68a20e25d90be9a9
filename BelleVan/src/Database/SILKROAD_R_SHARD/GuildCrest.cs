/*
 * A guild's crest bytes, which ConvertCrestToPng turns into a base64 PNG.
 */
namespace Database.SILKROAD_R_SHARD;

public partial class GuildCrest
{
    public int GuildId { get; set; }

    public byte[] CrestBinary { get; set; } = null!;
}
