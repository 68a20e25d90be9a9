using API.Server;
using BelleVan.Stall;
using Serilog;
using Serilog.Events;
using SilkroadSecurityAPI;
using Xunit;

namespace BelleVan.Tests;

/// <summary>
/// The stall session against the game-server stand-in (stubs/GameServer) on 127.0.0.1; the
/// database parts of the stall jobs answer through their own catches.
/// </summary>
[Collection("static")]
public class StallSessionTests
{
    private static global::Stall.Extra.Session NewSession(int id, string password)
    {
        var session = new global::Stall.Extra.Session();
        session.SessionData["username"] = "stalluser";
        session.SessionData["password"] = password;
        session.SessionData["charname"] = "Stall" + id;
        session.SessionData["secpassword"] = "112233";
        session.SessionData["ID"] = id;
        return session;
    }

    /// <summary>
    /// Captures the first packet with this opcode; TrySetResult ignores any repeats. Asynchronous
    /// continuations keep the awaiting test off the handler's thread.
    /// </summary>
    private static TaskCompletionSource<Packet> OnServerPacket(ushort opcode)
    {
        var received = new TaskCompletionSource<Packet>(TaskCreationOptions.RunContinuationsAsynchronously);
        StallManager.RegisterModuleHandler(opcode, (packet, session, data) =>
        {
            received.TrySetResult(packet);
            return Task.FromResult(new PacketResult());
        });
        return received;
    }

    [Fact]
    public async Task SessionLogsInCreatesAndSpawnsItsCharacterOpensPartyMatchingAndDisconnects()
    {
        // Passing 0 and connecting to server.Port afterwards leaves the choice of port to the
        // server.
        var server = new GameServer.Server(0);
        server.AddAccount("stalluser", "secret", "112233");
        server.Start();
        var spawn = OnServerPacket(0x3013);
        var matching = OnServerPacket(0xB069);
        try
        {
            var session = NewSession(81, "secret");
            await session.Start("127.0.0.1", server.Port, true);
            Assert.Same(session, StallManager.Sessions[81]);

            // The account has no character: the session creates it, selects it and is spawned.
            Assert.Equal("Stall81", (await spawn.Task.WaitAsync(TimeSpan.FromSeconds(10))).ReadAscii());
            Assert.Contains("Stall81", server.Spawned);

            await StallManager.OpenPartyMatching("Trade", session);
            Assert.Equal(1, (await matching.Task.WaitAsync(TimeSpan.FromSeconds(10))).ReadUInt8());

            await StallManager.DisconnectPlayer(81);
            Assert.False(StallManager.Sessions.ContainsKey(81));
            // Spawned may still hold the character after DisconnectPlayer returns, so the test
            // polls up to 100 times at 50 ms, five seconds in all.
            for (int i = 0; i < 100 && server.Spawned.Count > 0; i++)
                await Task.Delay(50);
            Assert.Empty(server.Spawned);
        }
        finally
        {
            StallManager._serverHandlers.TryRemove(0x3013, out _);
            StallManager._serverHandlers.TryRemove(0xB069, out _);
            StallManager.Sessions.TryRemove(81, out _);
            server.Stop();
        }
    }

    [Fact]
    public async Task SessionWithAWrongPasswordIsRefused()
    {
        var server = new GameServer.Server(0);
        // Here the account already owns Stall82, yet the bad password must stop the session before
        // it is registered or spawned.
        server.AddAccount("stalluser", "secret", "112233", "Stall82");
        server.Start();
        try
        {
            await Assert.ThrowsAnyAsync<Exception>(() => NewSession(82, "wrong").Start("127.0.0.1", server.Port, true));
            Assert.False(StallManager.Sessions.ContainsKey(82));
            Assert.Empty(server.Spawned);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public async Task SessionLogsARefusedCharacterAndAConnectionTheServerCloses()
    {
        var log = new JobsTests.ListSink();
        // Replaces the global logger with one that writes to this test's sink. Its default minimum
        // level still lets through the Fatal events checked below.
        Log.Logger = new LoggerConfiguration().WriteTo.Sink(log).CreateLogger();
        var server = new GameServer.Server(0);
        server.AddAccount("owner", "pass", "1", "Stall83");
        server.AddAccount("stalluser", "secret", "112233");
        server.Start();
        async Task Logged(string message)
        {
            for (int i = 0; i < 100 && !log.Events.Any(e => e.RenderMessage() == message); i++)
                await Task.Delay(50);
            Assert.Contains(log.Events, e => e.Level == LogEventLevel.Fatal && e.RenderMessage() == message);
        }
        try
        {
            // Another account holds the name, so the creation is refused.
            await NewSession(83, "secret").Start("127.0.0.1", server.Port, true);
            await Logged("[Stall83] The game server refused to create the character");

            // Stopping the server closes the live connection, which the session reports as a
            // second Fatal message.
            server.Stop();
            await Logged("[Stall83] The game server closed the connection");
        }
        finally
        {
            StallManager.Sessions.TryRemove(83, out _);
            server.Stop();
        }
    }

    [Fact]
    public async Task PacketRoundTripsThroughTheFraming()
    {
        var sent = new Packet(0x70B2);
        sent.WriteAscii("Bob");
        sent.WriteUnicode("Shop");
        sent.WriteUInt8((int?)2);
        sent.WriteUInt16((int?)500);
        sent.WriteInt8(0x8C);
        sent.WriteInt16(-1);
        sent.WriteUInt32(7);
        sent.WriteUInt64(1000000);
        sent.WriteInt64(0);
        var stream = new MemoryStream();
        stream.Write(sent.ToFrame());
        stream.Write(new Packet(0x7069).ToFrame());
        stream.Position = 0;

        var received = await Packet.ReadFrameAsync(stream);
        Assert.Equal(0x70B2, received.Opcode);
        // Traced by the framing rules: 0300 and 426F62 are length 3 and Bob; 0400 and eight bytes
        // are four UTF-16LE chars; 02 and F401 (500) are the nullable writes. Then come 8C, FFFF
        // for -1, 7 in four bytes, 1000000 as 40420F padded to eight bytes, and eight zeros.
        Assert.Equal(Convert.FromHexString("0300426F62" + "0400530068006F007000" + "02" + "F401" + "8C" + "FFFF" + "07000000" + "40420F0000000000" + "0000000000000000"), received.GetBytes());
        Assert.Equal("Bob", received.ReadAscii());
        Assert.Equal("Shop", received.ReadUnicode());
        Assert.Equal(2, received.ReadUInt8());
        Assert.Equal(500, received.ReadUInt16());

        Assert.Equal(0x7069, (await Packet.ReadFrameAsync(stream)).Opcode);
        // The stream ends exactly between frames, so ReadFrameAsync returns null instead of
        // throwing.
        Assert.Null(await Packet.ReadFrameAsync(stream));
    }

    [Theory]
    [InlineData("", "D41D8CD98F00B204E9800998ECF8427E")]
    [InlineData("abc", "900150983CD24FB0D6963F7D28E17F72")]
    public void UserMd5GivesUppercaseHexWithLeadingZeros(string input, string expected)
    {
        // Expected digests are 32 uppercase hex characters, and bytes below 0x10, like the 01
        // inside the second digest, keep their leading zero.
        Assert.Equal(expected, StallManager.UserMd5(input));
    }

    [Fact]
    public void HexDumpPrintsRowsOf16WithDecimalOffsets()
    {
        var bytes = new byte[17];
        System.Text.Encoding.ASCII.GetBytes("Stall account #1").CopyTo(bytes, 0);
        bytes[16] = 0x01;

        // Each row is a ten-digit decimal offset, three spaces, the hex bytes and the ASCII
        // column. The 17th byte starts row 16, padded by 45 spaces for the 15 missing
        // three-character hex cells. The dump ends with a newline and three spaces.
        string expected =
            "0000000000   53 74 61 6C 6C 20 61 63 63 6F 75 6E 74 20 23 31   Stall account #1" + Environment.NewLine +
            "0000000016   01 " + new string(' ', 45) + "  " + new string('.', 16) + Environment.NewLine + "   ";
        Assert.Equal(expected, StallManager.HexDump(bytes));
    }
}
