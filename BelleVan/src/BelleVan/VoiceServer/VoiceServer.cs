/*
 * Relays party voice chat over UDP. Each incoming datagram carries a 4-byte name length, a UTF-8
 * character name and then audio bytes. A receive loop queues raw datagrams, a processor parses
 * them, resolves the character ID and records the sender's endpoint, and a sender loop forwards
 * the audio to the endpoints of the sender's fellow party members. A 3-second timer reloads party
 * rows from the database into two shared maps, and a cleanup loop drops endpoints that have been
 * silent for more than 30 seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using BelleVan.Database.Context;
using Timer = System.Timers.Timer;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace BelleVan.VoiceServer
{
    /// <summary>
    /// Per-endpoint record. LastUpdate is refreshed on every valid packet and read by the cleanup
    /// loop to expire the endpoint.
    /// </summary>
    internal class VoiceUser
    {
        public DateTime LastUpdate { get; set; }
        public int CharID { get; set; }
    }

    internal class VoiceServer
    {
        /// <summary>
        /// Keyed by remote endpoint, so one character can appear under several endpoints, and each
        /// of them receives forwarded audio.
        /// </summary>
        private readonly ConcurrentDictionary<IPEndPoint, VoiceUser> _clients = new();
        /// <summary>
        /// Party row per character ID, rebuilt by TimerElapsed. A sender missing here is not
        /// forwarded.
        /// </summary>
        private readonly ConcurrentDictionary<int, global::Database.VanGuard.ShardManagerParty> _parties = new();
        /// <summary>
        /// Maps a party ID to the character IDs in it. TimerElapsed swaps in fresh sets rather than
        /// editing existing ones.
        /// </summary>
        private readonly ConcurrentDictionary<int, HashSet<int>> _partyMembers = new();

        private UdpClient _udpServer;
        private Timer _timer;

        private readonly Channel<UdpReceiveResult> _receiveChannel;
        private readonly Channel<(byte[] data, int senderCharId, IPEndPoint senderEP)> _sendChannel;
        private readonly CancellationTokenSource _cts = new();

        public VoiceServer()
        {
            // Unbounded, so bursts are queued without back-pressure. Only ProcessReceivedPackets
            // reads this channel.
            _receiveChannel = Channel.CreateUnbounded<UdpReceiveResult>(new UnboundedChannelOptions
            {
                SingleReader = true,
                SingleWriter = false
            });

            _sendChannel = Channel.CreateUnbounded<(byte[], int, IPEndPoint)>(new UnboundedChannelOptions
            {
                SingleReader = true,
                SingleWriter = false
            });

            try
            {
                // Initialization runs in the background, so the constructor returns before the
                // socket exists and the background tasks have started.
                _ = Task.Run(async () =>
                {
                    await InitializeAsync(await Utility.GetSetting<int>("SERVER_VOICE_PARTY_CHAT_PORT"));
                });
            }
            catch (Exception)
            {
            }
        }

        public async Task InitializeAsync(int port)
        {
            try
            {
                var ipAddress = IPAddress.Parse(await Utility.GetSetting<string>("SERVER_VOICE_PARTY_CHAT_IP"));
                _udpServer = new UdpClient(new IPEndPoint(ipAddress, port));
                // AutoReset keeps the party refresh firing every 3000 ms until Stop.
                _timer = new Timer(3000) { AutoReset = true };
                _timer.Elapsed += TimerElapsed;
                Start();
            }
            catch (Exception ex)
            {
                Log.Error($"[VoiceServer] Failed to start: {ex}");
            }
        }

        public void Start()
        {
            _timer.Start();

            // All four loops share one token, so Stop ends them together.
            _ = Task.Run(() => ReceiveLoopAsync(_cts.Token));
            _ = Task.Run(() => ProcessReceivedPackets(_cts.Token));
            _ = Task.Run(() => SendPackets(_cts.Token));
            _ = Task.Run(() => CleanupLoopAsync(_cts.Token));
            
            Log.Information($"[VoiceServer] Listening on UDP port {_udpServer.Client.LocalEndPoint}");
        }

        public void Stop()
        {
            // Cancelling first lets the loops exit. Completing the writers afterwards ends the
            // ReadAllAsync enumerations.
            _cts.Cancel();
            _timer?.Stop();
            _udpServer?.Close();
            _receiveChannel.Writer.Complete();
            _sendChannel.Writer.Complete();
        }

        private async Task ReceiveLoopAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var result = await _udpServer.ReceiveAsync(ct);
                    await _receiveChannel.Writer.WriteAsync(result, ct);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception)
                {
                }
            }
        }
        
        private async Task ProcessReceivedPackets(CancellationToken ct)
        {
            await foreach (var result in _receiveChannel.Reader.ReadAllAsync(ct))
            {
                            try
                            {
                                var data = result.Buffer;
                                var remoteEP = result.RemoteEndPoint;
                                // The length is read in host byte order. A datagram shorter than 4
                                // bytes throws here and is dropped by the catch below.
                                var charNameLen = BitConverter.ToInt32(data, 0);
                                // Keeps the name inside the buffer. For example, a 20-byte
                                // datagram with length 5 gives name bytes 4–8 and 11 audio bytes
                                // from offset 9. A length of data.Length-4 leaves empty audio,
                                // which is still forwarded.
                                if (charNameLen < 0 || charNameLen > data.Length - 4)
                                    continue;


                                var charName = Encoding.UTF8.GetString(data, 4, charNameLen);
                                var audioData = new byte[data.Length - 4 - charNameLen];
                                Buffer.BlockCopy(data, 4 + charNameLen, audioData, 0, audioData.Length);


                                // An ID of 0 is treated as an unknown name, and the datagram is
                                // discarded without registering the endpoint.
                                var charId = await Utility.GetUserCharIDByName(charName);
                                if (charId == 0)
                                    continue;

                                // The existing record is mutated in place. Refreshing LastUpdate
                                // keeps the endpoint out of the cleanup loop's 30-second cut.
                                _clients.AddOrUpdate(remoteEP, new VoiceUser
                                {
                                    CharID = charId,
                                    LastUpdate = DateTime.Now
                                }, (_, existing) =>
                                {
                                    existing.LastUpdate = DateTime.Now;
                                    existing.CharID = charId;
                                    return existing;
                                });


                                await _sendChannel.Writer.WriteAsync((audioData, charId, remoteEP), ct);
                            }
                            catch (Exception)
                            {
                            }
            }
        }

        private async Task SendPackets(CancellationToken ct)
        {
            await foreach (var packet in _sendChannel.Reader.ReadAllAsync(ct))
            {
                var (data, senderCharId, senderEP) = packet;
                try
                {
                    // Senders with no party row are dropped silently.
                    if (!_parties.TryGetValue(senderCharId, out var senderParty)) continue;

                    var partyId = senderParty.PartyId;
                    if (!_partyMembers.TryGetValue(partyId, out var memberCharIds)) continue;

                    // Collects every registered endpoint whose character is in the sender's party,
                    // excluding all endpoints of the sender's own character. For example, party
                    // {7, 9, 12} with sender 7 yields the endpoints of 9 and 12.
                    var targets = _clients
                        .Where(kvp => kvp.Value.CharID != senderCharId && memberCharIds.Contains(kvp.Value.CharID))
                        .Select(kvp => kvp.Key)
                        .ToList();

                    if (targets.Count == 0) continue;
                    
                    // Sends run concurrently. An endpoint whose send throws is unregistered until
                    // its next incoming packet re-adds it.
                    var sendTasks = targets.Select(async ep =>
                    {
                        try
                        {
                            await _udpServer.SendAsync(data, data.Length, ep);
                        }
                        catch (Exception)
                        {
                            _clients.TryRemove(ep, out _);
                        }
                    });

                    // The next queued packet waits until this whole batch has completed.
                    await Task.WhenAll(sendTasks);
                }
                catch (Exception)
                {
                    // Any other failure while routing removes the sender's endpoint.
                    _clients.TryRemove(senderEP, out _);
                }
            }
        }
        
        // -------------------- TIMER --------------------
        private async void TimerElapsed(object? sender, ElapsedEventArgs e)
        {
          try
            {
                // A fresh context is created per tick and disposed at the end of the handler.
                using var context = new VanGuard();
                // ToDictionaryAsync throws on a duplicate CharId. The catch then skips the whole
                // refresh, and the previous maps stay in use.
                var updatedParties = await context.ShardManagerParties
                    .ToDictionaryAsync(x => x.CharId);

                // Groups rows by party. For example, rows (char 7, party 2) and (char 9, party 2)
                // become {2: {7, 9}}.
                var newPartyMembers = new ConcurrentDictionary<int, HashSet<int>>();
                foreach (var kvp in updatedParties)
                {
                    var partyId = kvp.Value.PartyId;
                    newPartyMembers.AddOrUpdate(partyId,
                        _ => new HashSet<int> { kvp.Key },
                        (_, existing) =>
                        {
                            existing.Add(kvp.Key);
                            return existing;
                        });
                }

                // Stale characters are removed before the upserts. The maps change entry by entry,
                // so SendPackets can briefly observe a mix of old and new data.
                foreach (var key in _parties.Keys)
                    if (!updatedParties.ContainsKey(key))
                        _parties.TryRemove(key, out _);

                foreach (var kvp in updatedParties)
                    _parties.AddOrUpdate(kvp.Key, kvp.Value, (_, _) => kvp.Value);

                foreach (var key in _partyMembers.Keys)
                    if (!newPartyMembers.ContainsKey(key))
                        _partyMembers.TryRemove(key, out _);

                // New set instances replace the old ones, so a set already fetched by SendPackets
                // is not modified during its lookup.
                foreach (var kvp in newPartyMembers)
                    _partyMembers[kvp.Key] = kvp.Value;
            }
            catch (Exception)
            {
            }
        }

        private async Task CleanupLoopAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // The check runs every 5 seconds, so an endpoint goes between roughly 30 and
                    // 35 seconds after its last packet.
                    var now = DateTime.Now;
                    var toRemove = _clients
                        .Where(kvp => (now - kvp.Value.LastUpdate).TotalSeconds > 30)
                        .Select(kvp => kvp.Key)
                        .ToList();

                    foreach (var ep in toRemove)
                    {
                        _clients.TryRemove(ep, out _);
                    }

                    // The delay sits inside the try, so cancellation exits through the
                    // OperationCanceledException branch.
                    await Task.Delay(5000, ct);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
