// Stand-in for the game's Gateway and Agent servers (Silkroad Online), which are not rebuilt here.
// It serves only what BelleVan's stall session (Stall.Extra.Session) needs, on one TCP connection,
// with the plain framing of the SilkroadSecurityAPI stand-in (no game encryption):
//   client 0x6102 login [ascii username][ascii password][ascii secpassword] -> 0xA102 [u8 1 ok | 2 refused]
//   client 0x7007 [u8 2]                 character list  -> 0xB007 [u8 2][u8 1][u8 count][ascii name]*count
//   client 0x7007 [u8 1][ascii name]...  create character -> 0xB007 [u8 1][u8 1 ok | 2 refused]
//   client 0x7001 [ascii charname]       select character -> 0xB001 [u8 1 | 2], then spawn 0x3013 [ascii charname]
//   client 0x70B1 [unicode stall name].. open stall       -> 0xB0B1 [u8 1]
//   client 0x70B2 ...                    stall update     -> 0xB0B2 [u8 1]
//   client 0x7069 ...                    party matching   -> 0xB069 [u8 1]
//   server 0x30B7 [u8 stall slot][ascii buyer]           an item was bought from the stall (ReportPurchase)
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using SilkroadSecurityAPI;

namespace GameServer
{
    public class Server
    {
        private class Account
        {
            public string Password;
            public string SecPassword;
            public List<string> Chars = new List<string>();
        }

        private class Client
        {
            public NetworkStream Stream;
            public SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);

            public async Task Send(Packet packet)
            {
                byte[] frame = packet.ToFrame();
                await SendLock.WaitAsync();
                try
                {
                    await Stream.WriteAsync(frame);
                }
                finally
                {
                    SendLock.Release();
                }
            }
        }

        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, Account> _accounts = new ConcurrentDictionary<string, Account>();
        private readonly ConcurrentDictionary<string, Client> _spawned = new ConcurrentDictionary<string, Client>();
        private readonly ConcurrentDictionary<TcpClient, byte> _connections = new ConcurrentDictionary<TcpClient, byte>();

        public Server(int port)
        {
            // It binds to the loopback address only, so unlike the real servers it accepts
            // connections from this machine alone.
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Names of the characters spawned on a live connection.
        /// </summary>
        public ICollection<string> Spawned => _spawned.Keys;

        public void AddAccount(string username, string password, string secPassword, params string[] chars)
        {
            Account account = new Account { Password = password, SecPassword = secPassword };
            account.Chars.AddRange(chars);
            _accounts[username] = account;
        }

        public void Start()
        {
            _listener.Start();
            _ = Task.Run(Accept);
        }

        public void Stop()
        {
            _listener.Stop();
            foreach (TcpClient tcp in _connections.Keys)
                tcp.Close();
        }

        public async Task<bool> ReportPurchase(string charName, int slot, string buyer)
        {
            if (!_spawned.TryGetValue(charName, out Client client))
                return false;
            Packet packet = new Packet(0x30B7);
            packet.WriteUInt8(slot);
            packet.WriteAscii(buyer);
            await client.Send(packet);
            return true;
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(tcp));
            }
        }

        private static Packet Reply(ushort opcode, params int[] values)
        {
            Packet packet = new Packet(opcode);
            foreach (int value in values)
                packet.WriteUInt8(value);
            return packet;
        }

        private async Task Serve(TcpClient tcp)
        {
            _connections[tcp] = 0;
            Client client = new Client { Stream = tcp.GetStream() };
            Account account = null;
            string charName = null;
            try
            {
                Packet packet;
                while ((packet = await Packet.ReadFrameAsync(client.Stream)) != null)
                {
                    Console.WriteLine($"[{charName ?? "-"}] 0x{packet.Opcode:X4} {Convert.ToHexString(packet.GetBytes())}");
                    switch (packet.Opcode)
                    {
                        case 0x6102:
                            {
                                string username = packet.ReadAscii();
                                string password = packet.ReadAscii();
                                string secPassword = packet.ReadAscii();
                                bool ok = _accounts.TryGetValue(username, out Account found) && found.Password == password && found.SecPassword == secPassword;
                                account = ok ? found : null;
                                Console.WriteLine($"login {username}: {(ok ? "accepted" : "refused")}");
                                // A successful reply carries only the result byte and keeps the
                                // session on this connection, unlike the real gateway, which hands
                                // the client on to an agent server.
                                await client.Send(Reply(0xA102, ok ? 1 : 2));
                                break;
                            }
                        case 0x7007 when account != null:
                            {
                                byte type = packet.ReadUInt8();
                                if (type == 2)
                                {
                                    Packet list = Reply(0xB007, 2, 1);
                                    lock (account.Chars)
                                    {
                                        list.WriteUInt8(account.Chars.Count);
                                        foreach (string name in account.Chars)
                                            list.WriteAscii(name);
                                    }
                                    await client.Send(list);
                                }
                                else if (type == 1)
                                {
                                    // Creation reads only the name and ignores the rest of the
                                    // request, where the real server also takes the character's
                                    // appearance and starting equipment.
                                    string name = packet.ReadAscii();
                                    bool taken = _accounts.Values.Any(a => { lock (a.Chars) return a.Chars.Contains(name); });
                                    if (!taken)
                                        lock (account.Chars)
                                            account.Chars.Add(name);
                                    Console.WriteLine($"create {name}: {(taken ? "refused" : "created")}");
                                    await client.Send(Reply(0xB007, 1, taken ? 2 : 1));
                                }
                                break;
                            }
                        case 0x7001 when account != null && charName == null:
                            {
                                string name = packet.ReadAscii();
                                bool ok;
                                lock (account.Chars)
                                    ok = account.Chars.Contains(name);
                                await client.Send(Reply(0xB001, ok ? 1 : 2));
                                if (ok)
                                {
                                    charName = name;
                                    _spawned[charName] = client;
                                    Console.WriteLine($"spawn {charName}");
                                    // The spawn packet carries only the name, while the real
                                    // character data packet carries the character's whole state.
                                    Packet spawn = new Packet(0x3013);
                                    spawn.WriteAscii(charName);
                                    await client.Send(spawn);
                                }
                                break;
                            }
                        case 0x70B1 when charName != null:
                            Console.WriteLine($"stall of {charName} open: {packet.ReadUnicode()}");
                            await client.Send(Reply(0xB0B1, 1));
                            break;
                        // Stall updates and party matching always answer success without reading
                        // the request, unlike the real server, which checks them.
                        case 0x70B2 when charName != null:
                            await client.Send(Reply(0xB0B2, 1));
                            break;
                        case 0x7069 when charName != null:
                            await client.Send(Reply(0xB069, 1));
                            break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is EndOfStreamException)
            {
            }
            finally
            {
                if (charName != null)
                {
                    _spawned.TryRemove(charName, out _);
                    Console.WriteLine($"{charName} left");
                }
                _connections.TryRemove(tcp, out _);
                tcp.Close();
            }
        }
    }
}
