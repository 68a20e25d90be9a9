namespace API.Server;

/// <summary>
/// The data a packet handler passes on with its result type.
/// </summary>
public class PacketData
{
    public PacketData(object data, PacketResultType packetResultType)
    {
        Data = data;
        PacketResultType = packetResultType;
    }

    public object Data { get; init; }
    public PacketResultType PacketResultType { get; init; }
}
