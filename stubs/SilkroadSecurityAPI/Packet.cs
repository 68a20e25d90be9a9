// Stand-in for the Packet class of SilkroadSecurityAPI, which NuGet does not serve here.
// Only what BelleVan's stall code calls (the constructors, Opcode, the Write* calls with the argument
// types it passes, ToReadOnly, GetBytes), the Read* calls the stall session and the game-server
// stand-in use, and a plain framing for the wire: [ushort body size][ushort opcode][body], little-endian,
// with no encryption. Strings are written as [ushort length][chars]: ASCII one byte a char, Unicode
// UTF-16LE two bytes a char.
using System.Buffers.Binary;
using System.Text;

namespace SilkroadSecurityAPI
{
    public class Packet
    {
        private readonly MemoryStream _body;
        private readonly BinaryWriter _writer;
        private readonly BinaryReader _reader;
        private bool _readOnly;

        public Packet(ushort opcode)
        {
            Opcode = opcode;
            _body = new MemoryStream();
            _writer = new BinaryWriter(_body);
            _reader = new BinaryReader(_body);
        }

        private Packet(ushort opcode, byte[] body) : this(opcode)
        {
            _body.Write(body, 0, body.Length);
            _body.Position = 0;
        }

        /// <summary>
        /// A writable copy of the packet's opcode and body, read from the start.
        /// </summary>
        public Packet(Packet packet) : this(packet.Opcode, packet.GetBytes())
        {
        }

        public ushort Opcode { get; }

        /// <summary>
        /// Ends writing; reading starts from the beginning of the body.
        /// </summary>
        public void ToReadOnly()
        {
            _readOnly = true;
            _body.Position = 0;
        }

        public byte[] GetBytes()
        {
            return _body.ToArray();
        }

        private BinaryWriter Writer
        {
            get
            {
                if (_readOnly)
                    throw new InvalidOperationException("Cannot write to a read-only packet.");
                return _writer;
            }
        }

        public void WriteUInt8(int value) => Writer.Write((byte)value);
        public void WriteUInt8(int? value) => WriteUInt8(value.Value);
        public void WriteInt8(int value) => Writer.Write((sbyte)value);
        public void WriteInt16(int value) => Writer.Write((short)value);
        public void WriteUInt16(int value) => Writer.Write((ushort)value);
        public void WriteUInt16(int? value) => WriteUInt16(value.Value);
        public void WriteUInt32(int value) => Writer.Write((uint)value);
        public void WriteUInt64(long value) => Writer.Write((ulong)value);
        public void WriteInt64(long value) => Writer.Write(value);

        public void WriteAscii(string value)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(value ?? "");
            Writer.Write((ushort)bytes.Length);
            Writer.Write(bytes);
        }

        public void WriteUnicode(string value)
        {
            value ??= "";
            Writer.Write((ushort)value.Length);
            Writer.Write(Encoding.Unicode.GetBytes(value));
        }

        public byte ReadUInt8() => _reader.ReadByte();
        public ushort ReadUInt16() => _reader.ReadUInt16();

        public string ReadAscii()
        {
            int length = _reader.ReadUInt16();
            return Encoding.ASCII.GetString(ReadExactly(length));
        }

        public string ReadUnicode()
        {
            int length = _reader.ReadUInt16();
            return Encoding.Unicode.GetString(ReadExactly(length * 2));
        }

        private byte[] ReadExactly(int count)
        {
            byte[] bytes = _reader.ReadBytes(count);
            if (bytes.Length != count)
                throw new EndOfStreamException();
            return bytes;
        }

        /// <summary>
        /// The packet as sent on the wire: [ushort body size][ushort opcode][body].
        /// </summary>
        public byte[] ToFrame()
        {
            byte[] body = GetBytes();
            byte[] frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(0), checked((ushort)body.Length));
            BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(2), Opcode);
            body.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>
        /// Reads one framed packet from the stream, read-only; null when the stream ends between packets.
        /// </summary>
        public static async Task<Packet> ReadFrameAsync(Stream stream, CancellationToken cancellationToken = default)
        {
            byte[] header = new byte[4];
            int read = await stream.ReadAtLeastAsync(header, header.Length, false, cancellationToken);
            if (read == 0)
                return null;
            if (read < header.Length)
                throw new EndOfStreamException();

            byte[] body = new byte[BinaryPrimitives.ReadUInt16LittleEndian(header)];
            await stream.ReadExactlyAsync(body, cancellationToken);

            Packet packet = new Packet(BinaryPrimitives.ReadUInt16LittleEndian(header.AsSpan(2)), body);
            packet.ToReadOnly();
            return packet;
        }
    }
}
