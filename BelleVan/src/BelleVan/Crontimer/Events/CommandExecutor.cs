/*
 * Drains a database command queue on each scheduled run. Every GUICommands row whose ExecuteDate
 * has passed is loaded and dispatched by its Type, reading its meaning from the Data1 to Data5
 * strings, and then the whole loaded batch is deleted in one save. A static flag makes a trigger
 * that arrives while a run is still in progress return at once. Handlers that catch their own
 * errors let the batch go on, while an uncaught error ends the run before deletion, so those rows
 * load again next run.
 */
using Database.VanGuard;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Vanguard_GUI.Database.VanGuard;
using BelleVan.Database.Context;
using BelleVan.Webserver;
using static BelleVan.Webserver.WebserverManager;

namespace BelleVan.Crontimer.Events
{
    public class CommandExecutor : IJob
    {
        /// <summary>
        /// Static, so every job instance the scheduler creates shares it. It is set before the work
        /// and cleared on both the success path and the exception path.
        /// </summary>
        private static bool isRunning = false;
       
        public async Task Execute(IJobExecutionContext context)
        {
            if (!isRunning)
            {
                isRunning = true;
                try
                {
                    using var ctx = new VanGuard();

                    // ExecuteDate is compared with local time, so future-dated commands stay
                    // queued for a later run. The list is materialized so these same tracked
                    // entities can be removed at the end.
                    var commands = await ctx.GUICommands.Where(x => x.ExecuteDate <= DateTime.Now).ToListAsync();

                    foreach (var command in commands)
                    {
                        // The stored integer is cast straight to the enum. A value with no
                        // matching case falls through the switch and is still deleted with the
                        // batch.
                        GUICommandType type = (GUICommandType)command.Type;

                        switch (type)
                        {
                            case GUICommandType.PvPMatchingWinner:
                                {
                                    // The winner is assigned before Set, so code released by the
                                    // wait handle reads the new value.
                                    MatchingPvP.winner = command.Data1;
                                    MatchingPvP.eventWaitHandle.Set();
                                }break;
                            case GUICommandType.UniqueMatchingWinner:
                                {
                                    MatchingUnique.winner = command.Data1;
                                    MatchingUnique.eventWaitHandle.Set();
                                }break;
                            case GUICommandType.OnDisconnect:
                            {
                                int iUserJID = 0;
                                // A non-numeric user id skips the whole disconnect handling,
                                // including the matching and online-tracker updates, and the
                                // command is still deleted.
                                if (!int.TryParse(command.Data1, out iUserJID))
                                    break;

                                try
                                {
                                    // Failures of the event handlers are logged here so that the
                                    // matching and tracker cleanup below still runs for this user.
                                    await EventFactory<int>.ExecuteAsync("OnDisconnect", iUserJID);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }

                                // These calls sit outside any inner try, so an exception here
                                // abandons the run before the batch is deleted.
                                await MatchingPvP.OnPlayerDisconnect(iUserJID);
                                await MatchingUnique.OnPlayerDisconnect(iUserJID);
                                OnlinePerHourTracker.OnPlayerDisconnect(iUserJID);
                            }
                            break;
                            case GUICommandType.OnKill:
                                try
                                {
                                    // All four ids must parse. int.Parse throws on null or
                                    // non-numeric text, the error is logged and OnKill is not
                                    // raised.
                                    int iKillerUserJID = int.Parse(command.Data1);
                                    int iKillerCharID = int.Parse(command.Data2);
                                    int iKilledUserJID = int.Parse(command.Data3);
                                    int iKilledCharID = int.Parse(command.Data4);
                                    await EventFactory<(int, int, int, int)>.ExecuteAsync("OnKill", (iKillerUserJID, iKillerCharID, iKilledUserJID, iKilledCharID));
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }

                                break;
                            case GUICommandType.OnPlayerDie:
                                break;
                            case GUICommandType.RealTimeQuery:
                                // Unguarded, like the firewall call below: an exception from it
                                // ends the run before deletion.
                                RunTimeQueryExecutor.AddQuery(command.Data1, command.Data2);
                                break;
                            case GUICommandType.ModulesPing:
                                {
                                    // Missing values fall back to zero; a non-numeric value throws
                                    // inside the try, is logged, and the command is still removed
                                    // with the batch.
                                    try
                                    {
                                        // Data1 is read as a 16-bit module id, so a value outside
                                        // -32768..32767 throws an OverflowException that is logged
                                        // below.
                                        var sModuleId = Convert.ToInt16(command.Data1 == null ? "0" : command.Data1);
                                        int iPing = Convert.ToInt32(command.Data2 == null ? "0" : command.Data2);
                                        int iOverlap = Convert.ToInt32(command.Data3 == null ? "0" : command.Data3);
                                        int iOnline = Convert.ToInt32(command.Data4 == null ? "0" : command.Data4);

                                        using var modCtx = new VanGuard();
                                        // A second context keeps the monitor update and its saves
                                        // apart from the outer context that deletes the command
                                        // batch.
                                        var mod = await modCtx.PanelModulesMonitor.FirstOrDefaultAsync(x => x.ModuleID == sModuleId);

                                        if (mod != null)
                                        {
                                            mod.Ping = iPing;
                                            mod.OverlapCount = iOverlap;
                                            mod.OnlineUsers = iOnline;

                                            // A LowestPing of 0 is treated as unset. With a stored
                                            // 0 and a ping of 40 it becomes 40; a later ping of 25
                                            // lowers it to 25, and 60 leaves it alone.
                                            if (mod.LowestPing == 0 || mod.LowestPing > iPing)
                                                mod.LowestPing = iPing;

                                            // HighestPingDate uses local time, while LastPing
                                            // below is a round-trip ("o") UTC string.
                                            if (mod.HighestPing < iPing)
                                            {
                                                mod.HighestPing = iPing;
                                                mod.HighestPingDate = DateTime.Now;
                                            }

                                            mod.UndergoingUpdate = false;
                                            mod.LastPing = DateTime.UtcNow.ToString("o");

                                        }
                                        else
                                        {
                                            // An unknown module id creates its row with both ping
                                            // extremes set to the current ping. The fixed name is
                                            // replaced by the UPDATE below when the id joins to a
                                            // server body and module.
                                            await modCtx.AddAsync(new Vanguard_GUI.Database.VanGuard._PanelModulesMonitor()
                                            {
                                                HighestPing = iPing,
                                                HighestPingDate = DateTime.Now,
                                                LowestPing = iPing,
                                                LastPing = DateTime.UtcNow.ToString("o"),
                                                ModuleID = sModuleId,
                                                ModuleName = "TEST",
                                                OnlineUsers = iOnline,
                                                OverlapCount = iOverlap,
                                                UndergoingUpdate = false,
                                            });
                                        }

                                        // Saved before the raw UPDATE, so a newly added row
                                        // already exists when the name is copied onto it.
                                        await modCtx.SaveChangesAsync();

                                        //Update Module Name
                                        await modCtx.Database.ExecuteSqlRawAsync(@"
                                            UPDATE PM
                                            SET PM.ModuleName = M.szName
                                            FROM Vanguard.DBO._PanelModulesMonitor PM
                                            JOIN SILKROAD_CERTIFICATION.DBO._ServerBody SB ON PM.ModuleID = SB.nID
                                            JOIN SILKROAD_CERTIFICATION.DBO._Module M ON SB.nModuleID = M.nID
                                            WHERE SB.nID = {0};", sModuleId);

                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Error(ex.ToString());
                                    }
                                }
                                break;
                            case GUICommandType.OTPVerification:
                                // A non-numeric field is logged and the command is still removed
                                // with the batch.
                                try
                                {
                                    var target = command.Data1 ?? "";
                                    // Defaults apply only to null. An empty or non-numeric string
                                    // reaches Convert.ToInt32 and throws a FormatException.
                                    var channel = Convert.ToInt32(command.Data2 ?? "2");
                                    var gateway = Convert.ToInt32(command.Data3 ?? "2");
                                    var content = command.Data4 ?? "";
                                    var otpGenLength = Convert.ToInt32(command.Data5 ?? "0");
                                    await TwilioHandler.HandleRequest(target, channel, gateway, content, otpGenLength);

                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }
                                break;
                            case GUICommandType.PushLog:
                                try
                                {
                                    // The number from Data1 is cast to LogType without a range
                                    // check. Null falls back to 2, and Data2 is passed as it is,
                                    // possibly null.
                                    await SendLog((LogType)Convert.ToInt32(command.Data1 ?? "2"), command.Data2);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }
                                break;

                            case GUICommandType.DDosProtection:
                                FirewallHelper.AddIpBlock(command.Data1, "#Vanguard Shield - Agents");
                                break;

                        }
                    }

                    // Rows are deleted only after every loaded command has been dispatched.
                    // Commands queued during the run are not in this list and wait for the next
                    // run.
                    if (commands.Any())
                    {
                        ctx.GUICommands.RemoveRange(commands);
                        await ctx.SaveChangesAsync();
                    }

                    // If an exception happens before this point, the flag is cleared in the catch
                    // instead and the loaded rows stay in the table.
                    isRunning = false;


                }
                catch (Exception ex)
                {
                    isRunning = false;
                    // Outer failures are written to the console, not to the Serilog logger used by
                    // the inner handlers.
                    Console.WriteLine(ex.ToString());
                }
            }
        }
    }
}
