using BelleVan.Crontimer.Events;
using BelleVan.Database;
using BelleVan.Database.Context;
using BelleVan.Stall;
using BelleVan.Webserver;
using Microsoft.EntityFrameworkCore;
using Quartz;
using Quartz.Impl;
using Serilog;

namespace BelleVan;

/// <summary>
/// Starts BelleVan: settings, the database check, the web server on BillingIP:BillingPort, the
/// scheduled jobs, the voice relay and the stall accounts; then runs until Ctrl+C.
/// </summary>
internal static class Program
{
    private static async Task Main()
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        Setting.SettingsManager.Init();
        // Ctrl+C lets the start finish, then stops the scheduler and the server.
        var stop = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stop.TrySetResult();
        };

        new DatabaseManager();

        WebserverManager.Start();

        var scheduler = await new StdSchedulerFactory().GetScheduler();
        await Schedule<CommandExecutor>(scheduler, "0/5 * * * * ?");
        await Schedule<MacroLimitTracker>(scheduler, "0 * * * * ?");
        await Schedule<UpdateStatistics>(scheduler, "0 * * * * ?");
        await Schedule<MacroLimitReset>(scheduler, "0 0 0 * * ?");
        await Schedule<JackPot>(scheduler, "0 0 0 * * ?");
        try
        {
            using var van = new VanGuard();
            // Rows are read once at start; an EventExecuter job's Id is the row's Id + 7. A row whose
            // cron Quartz refuses is logged and skipped.
            foreach (var task in await van.PanelTaskScheduler.ToListAsync())
                try { await Schedule<BelleVan.Crontimer.Events.TaskScheduler>(scheduler, task.CronExpression, task.TaskId); }
                catch (Exception ex) { Log.Error($"Skipped _PanelTaskScheduler row {task.TaskId}: {ex.Message}"); }
            foreach (var scheduledEvent in await van.GameServerEventSchedulings.ToListAsync())
                try { await Schedule<EventExecuter>(scheduler, scheduledEvent.CronTimerFormat, scheduledEvent.Id + 7); }
                catch (Exception ex) { Log.Error($"Skipped _GameServerEventScheduling row {scheduledEvent.Id}: {ex.Message}"); }
        }
        catch (Exception ex)
        {
            Log.Error($"Failed to load the scheduled tasks and events: {ex.Message}");
        }
        await scheduler.Start();

        Log.Information("Starting the voice relay");
        new BelleVan.VoiceServer.VoiceServer();

        Log.Information("Starting the stall accounts");
        StallManager.Init();
        await StallManager.ConnectAllPlayers();
        await stop.Task;

        await scheduler.Shutdown();
        WebserverManager.Server.Stop();
        Log.CloseAndFlush();
    }

    private static async Task Schedule<T>(IScheduler scheduler, string cron, int? id = null) where T : IJob
    {
        var job = JobBuilder.Create<T>();
        if (id != null)
            job = job.UsingJobData("Id", id.Value);
        await scheduler.ScheduleJob(job.Build(), TriggerBuilder.Create().WithCronSchedule(cron).Build());
        Log.Information($"Scheduled {typeof(T).Name} ({cron})");
    }
}
