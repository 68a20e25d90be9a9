/*
 * Carries what a packet handler returns: a PacketResultType, a PacketData built from the given
 * data and that type, and possibly a replacement Packet. The four constructors cover the mixes of
 * data and packet. All properties are init-only, so they are fixed once the constructor or an
 * object initializer has run.
 */
using System;
using SilkroadSecurityAPI;

namespace API.Server;

public class PacketResult : IDisposable
{
    /// <summary>
    /// OverridePacket keeps the packet argument only when the type is Override. For any other type,
    /// the packet is dropped and OverridePacket stays null.
    /// </summary>
    public PacketResult(PacketData data, Packet packet, PacketResultType packetResultType = PacketResultType.Nothing)
    {
        Data             = new PacketData(data, packetResultType);
        OverridePacket = null;

        if ( packetResultType == PacketResultType.Override )
            OverridePacket = packet;

        PacketResultType = packetResultType;
    }

    public PacketResult(Packet packet, PacketResultType packetResultType = PacketResultType.Nothing)
    {
        Data             = new PacketData(null, packetResultType);
        OverridePacket = null;

        if ( packetResultType == PacketResultType.Override )
            OverridePacket = packet;

        PacketResultType = packetResultType;
    }

    /// <summary>
    /// This constructor and the one below take no packet, so OverridePacket stays null even when
    /// the type is Override.
    /// </summary>
    public PacketResult(object data, PacketResultType packetResultType = PacketResultType.Nothing)
    {
        Data = new PacketData(data, packetResultType);
        OverridePacket = null;
        PacketResultType = packetResultType;
    }

    public PacketResult(PacketResultType packetResultType = PacketResultType.Nothing)
    {
        Data = new PacketData(null, packetResultType);
        OverridePacket = null;
        PacketResultType = packetResultType;
    }

    public PacketData Data { get; init; }

    public Packet? OverridePacket { get; init; }
    public PacketResultType PacketResultType { get; init; }
    /// <summary>
    /// The body is empty, so disposing has no effect.
    /// </summary>
    public void Dispose()
    {
    }
}
