using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Serilog;
using SilkroadSecurityAPI;
using BelleVan.Database.Context;
using BelleVan.Stall;
using BelleVan.Webserver;
using Vanguard_GUI.Database.VanGuard;

namespace Stall.Extra
{
    /// <summary>
    /// A stall account in the game without a game client. It logs in with SessionData "username",
    /// "password" and "secpassword", selects "charname" (creating it first when the account has no
    /// such character), and hands every server packet to StallManager.HandleServer and the
    /// PlayerUtils hooks. Packets go framed as [ushort size][ushort opcode][body] (see Packet).
    /// </summary>
    public class Session : ISession
    {
        private readonly SessionData _sessionData = new SessionData();
        private readonly PlayerUtils _playerUtils = new PlayerUtils();
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private readonly TaskCompletionSource<bool> _login = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private TcpClient _client;
        private NetworkStream _stream;
        private bool _charCreated;
        private bool _stopped;

        public ISessionData SessionData => _sessionData;

        /// <summary>
        /// Connects and logs in; returns once the login is accepted (the character is then selected
        /// and spawned as the server answers) and throws when it is refused. An empty host or port 0
        /// means the game's gateway module of the VanGuard forwarding entry. clientless: the session
        /// has no game client behind it (StallManager always passes true).
        /// </summary>
        public async Task Start(string host, int port, bool clientless)
        {
            if (string.IsNullOrEmpty(host) || port == 0)
            {
                using (var context = new VanGuard())
                {
                    var gateway = await context.GatewayForwardingPortDatas.FirstOrDefaultAsync()
                        ?? throw new Exception("No _GatewayForwardingPortDatas entry gives the game server's address");
                    host = gateway.MODULE_IP;
                    port = gateway.MODULE_PORT;
                }
            }

            _client = new TcpClient();
            await _client.ConnectAsync(host, port);
            _stream = _client.GetStream();
            _ = Task.Run(Receive);

            Packet login = new Packet(0x6102);
            login.WriteAscii((string)SessionData["username"]);
            login.WriteAscii((string)SessionData["password"]);
            login.WriteAscii((string)SessionData["secpassword"]);
            await SendToServer(login);

            if (!await _login.Task)
            {
                Stop();
                throw new Exception($"The game server refused the login of [{SessionData["username"]}]");
            }

            StallManager.Sessions[(int)SessionData["ID"]] = this;
            await SendToServer(CharListRequest());
            await StallManager.SetPlayerStatus((int)SessionData["ID"], PanelStallAccount.ConnectionStatus.Connected);
        }

        public async Task SendToServer(Packet packet)
        {
            byte[] frame = packet.ToFrame();
            await _sendLock.WaitAsync();
            try
            {
                await _stream.WriteAsync(frame);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public void Stop()
        {
            _stopped = true;
            _client?.Close();
        }

        private static Packet CharListRequest()
        {
            Packet packet = new Packet(0x7007);
            packet.WriteUInt8(2);
            return packet;
        }

        private async Task Receive()
        {
            try
            {
                Packet packet;
                while ((packet = await Packet.ReadFrameAsync(_stream)) != null)
                {
                    await StallManager.HandleServer(packet, this);
                    await Handle(packet);
                }
                if (!_stopped)
                    await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{SessionData["charname"]}] The game server closed the connection");
            }
            catch (Exception ex)
            {
                if (!_stopped)
                    Log.Error($"[{SessionData["charname"]}] {ex.Message}");
            }
            _login.TrySetException(new Exception("The game server closed the connection"));
        }

        private async Task Handle(Packet packet)
        {
            switch (packet.Opcode)
            {
                case 0xA102: // login result
                    _login.TrySetResult(packet.ReadUInt8() == 1);
                    break;
                case 0xB007: // character list (2) or character created (1)
                    if (packet.ReadUInt8() == 2)
                    {
                        packet.ReadUInt8();
                        List<string> names = new List<string>();
                        for (int count = packet.ReadUInt8(); count > 0; count--)
                            names.Add(packet.ReadAscii());

                        string charName = (string)SessionData["charname"];
                        if (names.Contains(charName))
                        {
                            Packet select = new Packet(0x7001);
                            select.WriteAscii(charName);
                            await SendToServer(select);
                        }
                        else if (!_charCreated)
                        {
                            _charCreated = true;
                            await StallManager.CreateCharChinese(charName, this);
                        }
                    }
                    else if (packet.ReadUInt8() == 1)
                    {
                        await SendToServer(CharListRequest());
                    }
                    else
                    {
                        await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[{SessionData["charname"]}] The game server refused to create the character");
                    }
                    break;
                case 0x3013: // character spawned
                    if (!_sessionData.FirstSpawn)
                    {
                        _sessionData.FirstSpawn = true;
                        _playerUtils.HandlePostSpawnFireAndForget(this);
                    }
                    _playerUtils.HandleEverySpawn(this);
                    break;
                case 0xB0B1: // stall opened
                    if (packet.ReadUInt8() == 1)
                        _ = Task.Run(() => _playerUtils.OnStallOpened(this));
                    break;
                case 0x30B7: // an item of the stall was bought: stall slot, buyer
                    int slot = packet.ReadUInt8();
                    string buyer = packet.ReadAscii();
                    _ = Task.Run(() => _playerUtils.OnPurchase(this, slot, buyer));
                    break;
            }
        }
    }
}
