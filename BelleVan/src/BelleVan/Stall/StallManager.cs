/*
 * Manages stall accounts: it registers accounts through a database stored procedure, starts and
 * stops client sessions for them, and routes server packets to registered handlers. Account rows
 * live in the VanGuard PanelStallAccounts table. ConnectPlayer and ConnectAllPlayers copy
 * credentials from a row into a session's SessionData and start that session, and SetPlayerStatus
 * writes the connection status back and refreshes the web panel's stall table. DisconnectPlayer
 * stops a session that it finds in the shared Sessions map by account ID. HandleServer sends each
 * incoming packet, by opcode, to the handlers added through RegisterModuleHandler, and the
 * remaining helpers build packets, hash strings and format bytes for logs.
 */
using Microsoft.EntityFrameworkCore;
using RestSharp;
using Serilog;
using SilkroadSecurityAPI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BelleVan.Database.Context;
using BelleVan.Webserver;
using Vanguard_GUI.Database.VanGuard;

namespace BelleVan.Stall
{

    public static class StallManager
    {

        public static void Init()
        {
        }
        public static async Task ConnectPlayer(int Id)
        {

            try
            {
                // The status is set to Connecting before the row is read. When no row matches,
                // SetPlayerStatus returns without writing anything, so a missing ID leaves the
                // table unchanged.
                await SetPlayerStatus(Id, Vanguard_GUI.Database.VanGuard.PanelStallAccount.ConnectionStatus.Connecting);

                using (var context = new VanGuard())
                {
                    var user = context.PanelStallAccounts.FirstOrDefault(x => x.ID == Id);

                    if (user == null)
                    {
                        await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Failed to connect {Id}: User Not found!");
                        return;
                    }
                    await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Trying to connect [{user.CharName}]");

                    // The session gets its login details only through these SessionData keys, and
                    // the ID key ties the session back to its PanelStallAccounts row.
                    global::Stall.Extra.Session session = new global::Stall.Extra.Session();
                    session.SessionData["username"] = user.UserName;
                    session.SessionData["password"] = user.Password;
                    session.SessionData["charname"] = user.CharName;
                    session.SessionData["secpassword"] = user.SeconadryPassword;
                    session.SessionData["ID"] = user.ID;
                    await session.Start("", 0, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by Start, is logged, and the account is marked
                // Disconnected so the panel does not keep showing Connecting.
                await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Failed to connect {Id}: {ex.ToString()}");
                await SetPlayerStatus(Id, Vanguard_GUI.Database.VanGuard.PanelStallAccount.ConnectionStatus.Disconnected);
            }
        }

        /// <summary>
        /// Each call opens its own context, so it can be used while another method holds a context
        /// open. The enum is stored as a byte. A missing row returns from inside the try and skips
        /// the reload. A failed save is logged as Fatal and swallowed, and the stall table is still
        /// reloaded.
        /// </summary>
        public static async Task SetPlayerStatus(int Id,Vanguard_GUI.Database.VanGuard.PanelStallAccount.ConnectionStatus Status)
        {
            try
            {
                using (var context = new VanGuard())
                {
                    var user = context.PanelStallAccounts.FirstOrDefault(x => x.ID == Id);
                    if(user == null)
                    {
                       
                        return;
                    }
                    user.Status = (byte)Status;
                    await context.SaveChangesAsync();                    
                }
            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"Failed to save the status of {Id}: {ex}");
            }
            await WebserverManager.ReloadStallTable();
        }
        public static async Task ConnectAllPlayers()
        {
            try
            {
                using (var context = new VanGuard())
                {
                    // All rows are loaded into a list before the loop, so the Status checked below
                    // is the value at load time, not the value that SetPlayerStatus writes through
                    // its separate context.
                    var users = await context.PanelStallAccounts.ToListAsync();
                    foreach (var user in users)
                    {
                        // Only rows whose stored Status is 0 are tried, which includes rows that
                        // CreateAccount has just inserted with Status 0.
                        if (user.Status != 0)
                            continue;


                        await SetPlayerStatus(user.ID, Vanguard_GUI.Database.VanGuard.PanelStallAccount.ConnectionStatus.Connecting);  
                        await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Trying to connect [{user.CharName}]");
                        // The try is per account, so one failed Start marks only that account
                        // Disconnected and the loop moves on. Sessions start one after another,
                        // each awaited before the next.
                        try
                        {
                            global::Stall.Extra.Session session = new global::Stall.Extra.Session();
                            session.SessionData["username"] = user.UserName;
                            session.SessionData["password"] = user.Password;
                            session.SessionData["charname"] = user.CharName;
                            session.SessionData["secpassword"] = user.SeconadryPassword;
                            session.SessionData["ID"] = user.ID;
                            await session.Start("", 0, true);
                            continue;                          
                        }
                        catch (Exception ex)
                        {
            
                            await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Failed to connect {user.CharName}: {ex.ToString()}");
                            await SetPlayerStatus(user.ID, Vanguard_GUI.Database.VanGuard.PanelStallAccount.ConnectionStatus.Disconnected);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer handler is reached only by failures outside the per-account try, such
                // as the query that loads the list.
                await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Failed to connect {ex.ToString()}");
            }
        }

        public static async Task DisconnectPlayer(int Id)
        {
            // The row is marked Disconnected first, whether or not a live session is found below.
            await SetPlayerStatus(Id, PanelStallAccount.ConnectionStatus.Disconnected);

            await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Trying to disconnect character with id {Id}");

            try {
               // FirstOrDefault on the dictionary returns a default KeyValuePair with a null Value
               // when no key matches, and the null check below tests for that.
               var session = Sessions.FirstOrDefault(x => x.Key == Id);
                if (session.Value != null)
                {
                    // The character name is read from SessionData after Stop, and the entry is
                    // removed from Sessions last.
                    session.Value.Stop();
                    await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Successfully disconnected {session.Value.SessionData["charname"]}");
                    Sessions.TryRemove(Id, out _);
                }
                else
                {
                    await  WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"Character was not found in sessions list");
                }
                     
                }
           catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"Character was not found in sessions list {ex.ToString()}");
            }
        }

        public static void DisconnectAllPlayers()
        {
        }

        /// <summary>
        /// Register the login in two databases first, then insert the panel row. If the first step
        /// fails or the account row cannot be found, the method returns before any
        /// PanelStallAccounts row is written.
        /// </summary>
        public static async Task CreateAccount(string charName, string stallName, bool autoRefill, int nRegion, float flX, float flY, float flZ, bool allowPartyMatching, string partyMatchingName)
        {
            var random = new Random();
            // Both upper bounds are exclusive, so the numeric suffixes run from 0 to 999998, for
            // example User42 and Pass517003.
            string userName = $"User{random.Next(0, 999999)}";
            string password = $"Pass{RandomNumberGenerator.GetInt32(0, 999999)}";
            string email = $"user{random.Next(1000, 9999)}@example.com";
            string country = "EG";
            string secondary = "112233";
            string registrantIp = $"{random.Next(1, 255)}.{random.Next(1, 255)}.{random.Next(1, 255)}.{random.Next(1, 255)}";
            try
            {

                using (VanGuard db = new VanGuard())
                {

                    string query = "EXEC _GatewayCreateBetaAccount {0}, {1}";
                    // ExecuteSqlRawAsync turns the {0} and {1} placeholders into database
                    // parameters carrying userName and password, instead of pasting the text into
                    // the SQL.
                    await db.Database.ExecuteSqlRawAsync(query, userName, password);
                    

                    using (Database.Context.SILKROAD_R_ACCOUNT acc = new Database.Context.SILKROAD_R_ACCOUNT())
                    {

                       // The stored procedure's result is not read. Success is judged only by
                       // whether TbUsers now holds a row with the generated user ID.
                       var entry = await acc.TbUsers.FirstOrDefaultAsync(x => x.StrUserId == userName);


                        if (entry != null)
                        {
                            var secondaryEntry = await acc.SecondaryPasswords.FirstOrDefaultAsync(x => x.UserJid == entry.Jid);

                            // A secondary password row is added only when the account's Jid has
                            // none, so an existing row is kept as it is.
                            if (secondaryEntry == null)
                            {
                                await acc.SecondaryPasswords.AddAsync(new global::Database.SILKROAD_R_ACCOUNT.SecondaryPassword
                                {
                                    UserJid = entry.Jid,
                                    SecondPassword = "19DBBC6E1709AB1E60D23D850606CA93",
                                    BlockedStartTime = null,
                                    ErrorCount = 0
                                });
                            }
                            await acc.SaveChangesAsync();
                        }
                        else
                        {
                            await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[Failed to register account] [{charName}] Check Vanguard.dbo._GatewayCreateBetaAccount procedure");
                            return;
                        }
                        await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Successfully registered [{charName}] at database [{query}]");

                    }
                }

            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[Register account error: ]{ex.ToString()}");
                return;
            }

            try
            {
                using (VanGuard context = new VanGuard())
                {
                    // The panel row stores the same generated credentials that were registered
                    // above, along with the stall settings and position passed in. Status 0 makes
                    // it eligible for ConnectAllPlayers.
                    await context.PanelStallAccounts.AddAsync(new Vanguard_GUI.Database.VanGuard.PanelStallAccount()
                    {
                        UserName = userName,
                        Password = password,
                        SeconadryPassword = secondary,
                        StallName = stallName,
                        AllowPartyMatching = allowPartyMatching,
                        AutoRefillItems = autoRefill,
                        CharName = charName,
                        PartyMatchingName = partyMatchingName,
                        Region = nRegion,
                        PosX = flX,
                        PosY = flY,
                        PosZ = flZ,
                        Status = 0
                    });

                    await context.SaveChangesAsync();


                    await WebserverManager.SendLog(WebserverManager.LogType.Notify, $"Successfully saved [{charName}] at _PanelStallAccounts");

                    await WebserverManager.ReloadStallTable();

                }

            }
            catch (Exception ex)
            {
                await WebserverManager.SendLog(WebserverManager.LogType.Fatal, $"[Saving account at database error: ]{ex.ToString()}");
                return;
            }
        }

     

        /// <summary>
        /// Each handler gets a new read-only copy of the packet, so one handler's reads cannot move
        /// the read position seen by the next. Handlers are awaited in turn, and an exception stops
        /// the remaining handlers and is logged only by its message.
        /// </summary>
        public static async Task HandleServer(Packet packet, global::Stall.Extra.ISession session)
        {
            try
            {
                if (_serverHandlers.TryGetValue(packet.Opcode, out HashSet<API.Server._PacketHandler> handlers))
                {
                  Packet tempPacket = packet;
                    foreach (var packetHandler in handlers)
                    {
                        tempPacket = new Packet(tempPacket);
                        tempPacket.ToReadOnly();
                        await packetHandler.Invoke(tempPacket, (global::Stall.Extra.Session)session, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        public static void RegisterModuleHandler(ushort msgId, API.Server._PacketHandler handler)
        {
            // A missing opcode gets an empty set first. Because it is a HashSet, registering the
            // same delegate twice for one opcode adds it only once.
            if (_serverHandlers.GetValueOrDefault(msgId, null) == null)
                _serverHandlers.TryAdd(msgId, new HashSet<API.Server._PacketHandler>());
            
            _serverHandlers[msgId].Add(handler);
        }

        /// <summary>
        /// Maps an opcode to the handlers that HandleServer runs for packets with that opcode.
        /// </summary>
        public static ConcurrentDictionary<ushort, HashSet<API.Server._PacketHandler>> _serverHandlers { get; set; } = new ConcurrentDictionary<ushort, HashSet<API.Server._PacketHandler>>();

        /// <summary>
        /// Builds the uppercase hex form of the MD5 digest, always two characters per byte, so a
        /// successful call gives 32 characters.
        /// </summary>
        public static string UserMd5(string str)
        {
            try
            {
                string pwd = "";
                MD5 m = MD5.Create();
                // Encoding.Default is UTF-8 on .NET, so non-ASCII input is hashed as UTF-8
                // bytes.
                byte[] testbyte = m.ComputeHash(Encoding.Default.GetBytes(str));
                for (int n = 0; n < testbyte.Length; n++)
                {
                    // Bytes up to 0x0F format as one hex digit and get a leading zero, so 0x0A
                    // gives "0A" and 0x0F gives "0F", while 0xAB gives "AB".
                    if (testbyte[n] > 0xF)
                    {
                        pwd += testbyte[n].ToString("X");
                    }
                    else
                    {
                        pwd = pwd + "0" + testbyte[n].ToString("X");
                    }
                }
                return pwd;
            }
            catch
            {
                return "asd";
            }
        }

        /// <summary>
        /// Returns the index of the first occurrence of searchBytes in srcBytes, or -1 when either
        /// array is null or empty, when the pattern is longer, or when there is no match.
        /// </summary>
        public static int BytesFind(byte[] srcBytes, byte[] searchBytes)
        {
            try
            {
                if (srcBytes == null)
                {
                    return -1;
                }
                if (searchBytes == null)
                {
                    return -1;
                }
                if (srcBytes.Length == 0)
                {
                    return -1;
                }
                if (searchBytes.Length == 0)
                {
                    return -1;
                }
                if (srcBytes.Length < searchBytes.Length)
                {
                    return -1;
                }
                // The bound keeps i + j inside srcBytes. For src {1,2,3,2,3} and search {2,3} the
                // loop stops at i = 3, and it returns 1 at the first full match.
                for (int i = 0; i <= srcBytes.Length - searchBytes.Length; i++)
                {
                    if (srcBytes[i] == searchBytes[0])
                    {
                        if (searchBytes.Length == 1)
                        {
                            return i;
                        }
                        bool matched = true;
                        for (int j = 1; j < searchBytes.Length; j++)
                        {
                            if (srcBytes[i + j] != searchBytes[j])
                            {
                                matched = false;
                                break;
                            }
                        }
                        if (matched)
                        {
                            return i;
                        }
                    }
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Builds a 0x7007 packet with the given name and randomly chosen values, logs its hex
        /// dump, then sends it through the session.
        /// </summary>
        public static async Task CreateCharChinese(string Name, global::Stall.Extra.ISession session)
        {
            Random rnd = new Random();
            bool bMale = (rnd.Next(2) == 0);

            Packet CharPackage = new Packet(0x7007);
            CharPackage.WriteUInt8(1);
            CharPackage.WriteAscii(Name);

            // Random.Next excludes its upper bound, so the first value falls in 1907 to 1918 and
            // the second in 1920 to 1931. Only the one chosen by bMale is written.
            int male = new Random(Guid.NewGuid().GetHashCode()).Next(1907, 1919);
            int female = new Random(Guid.NewGuid().GetHashCode()).Next(1920, 1932);
            CharPackage.WriteInt16(bMale == true ? male : female);

            CharPackage.WriteInt16(0);
            CharPackage.WriteUInt8(0x22);

            // Set is 0 or 1, and it shifts the three consecutive values below by 3. With bMale
            // true and Set 1 they are 3640, 3641 and 3642.
            int Set = new Random(Guid.NewGuid().GetHashCode()).Next(0, 2);          
            CharPackage.WriteUInt32(bMale == true ? 3637 + (Set * 3) : 3646 + (Set * 3));
            CharPackage.WriteUInt32(bMale == true ? 3638 + (Set * 3) : 3647 + (Set * 3));
            CharPackage.WriteUInt32(bMale == true ? 3639 + (Set * 3) : 3648 + (Set * 3));

            // Weapon is 0 to 3, so the value written is 3632 to 3635.
            int Weapon = new Random(Guid.NewGuid().GetHashCode()).Next(0, 4);
            CharPackage.WriteUInt32(3632 + Weapon);
            await WebserverManager.SendLog(WebserverManager.LogType.Notify, HexDump(CharPackage.GetBytes()));
            

          
            await session.SendToServer(CharPackage);
        }
       
        /// <summary>
        /// Writes, in order, a 64-bit zero, the bytes 7, 0, 1 and 0x8C, and then the name as
        /// Unicode, and sends the result as a 0x7069 packet.
        /// </summary>
        public static async Task OpenPartyMatching(string Name, global::Stall.Extra.ISession session)
        {
            Packet pckMatching = new Packet(0x7069);
            pckMatching.WriteInt64(0);
            pckMatching.WriteInt8(7);
            pckMatching.WriteInt8(0);
            pckMatching.WriteInt8(1);
            pckMatching.WriteInt8(0x8C);
            pckMatching.WriteUnicode(Name);
            await session.SendToServer(pckMatching);
        }

        public static string HexDump(byte[] buffer)
        {
            return HexDump(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Lays bytes out in rows of 16. Each row starts with its zero-based position from offset
        /// as ten decimal digits, followed by the hex bytes and then a text column.
        /// </summary>
        public static string HexDump(byte[] buffer, int offset, int count)
        {
            StringBuilder output = new StringBuilder();
            StringBuilder asciiOutput = new StringBuilder();
            int paddedCount = count;
            if (paddedCount % 16 != 0)
            {
                // Rounds up to a whole row, so a count of 20 becomes 32. Positions 20 to 31 then
                // print blanks in the hex column and dots in the text column.
                paddedCount += 16 - paddedCount % 16;
            }
            // Runs to paddedCount inclusive so the text column of the last row is flushed at
            // index == paddedCount without starting a new offset.
            for (int index = 0; index <= paddedCount; ++index)
            {
                if (index % 16 == 0)
                {
                    if (index > 0)
                    {
                        output.AppendFormat("  {0}{1}", asciiOutput, Environment.NewLine);
                        asciiOutput.Clear();
                    }
                    if (index != paddedCount)
                    {
                        output.AppendFormat("{0:d10}   ", index);
                    }
                }
                if (index < count)
                {
                    output.AppendFormat("{0:X2} ", buffer[offset + index]);
                    // Each byte is cast straight to a char, and control characters print as a dot.
                    char ch = (char)buffer[offset + index];
                    if (!char.IsControl(ch))
                    {
                        asciiOutput.AppendFormat("{0}", ch);
                    }
                    else
                    {
                        asciiOutput.Append('.');
                    }
                }
                else
                {
                    output.Append("   ");
                    asciiOutput.Append('.');
                }
            }
            return output.ToString();
        }
        /// <summary>
        /// Live sessions keyed by account ID, which DisconnectPlayer looks up and removes from.
        /// </summary>
        public static ConcurrentDictionary<int, global::Stall.Extra.ISession> Sessions = new ConcurrentDictionary<int, global::Stall.Extra.ISession>();
    }
}
