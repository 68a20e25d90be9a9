using Microsoft.EntityFrameworkCore;
using Quartz;
using BelleVan.Database.Context;

namespace BelleVan.Webserver.Services
{
    /// <summary>
    /// Lists the scheduled game events (_GameServerEventScheduling) for the public event page.
    /// </summary>
    public static class EventScheduleService
    {
        // Each event with the next time its cron expression fires; NextRun is null when the
        // expression is missing or not a valid cron expression.
        public static async Task<List<EventScheduleDto>> GetEventSchedules()
        {
            using var van = new VanGuard();
            var events = await van.GameServerEventSchedulings.AsNoTracking().ToListAsync();

            return events.Select(e => new EventScheduleDto
            {
                Id = e.Id,
                EventName = e.EventName,
                CronTimerFormat = e.CronTimerFormat,
                RegisterEnabled = e.RegisterEnabled,
                NextRun = !string.IsNullOrWhiteSpace(e.CronTimerFormat) && CronExpression.IsValidExpression(e.CronTimerFormat)
                    ? new CronExpression(e.CronTimerFormat).GetNextValidTimeAfter(DateTimeOffset.Now)?.LocalDateTime
                    : null
            }).ToList();
        }
    }
}
