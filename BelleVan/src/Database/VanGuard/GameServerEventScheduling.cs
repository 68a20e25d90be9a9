/*
 * Schedule row for an event: EventName and CronTimerFormat text, a RegisterEnabled flag, an
 * optional QueryName, and nullable QueryTimeOutSeconds and NextOccurance.
 */
namespace Database.VanGuard
{
    public class GameServerEventScheduling
    {
        public GameServerEventScheduling()
        {

        }

        public int Id { get; set; }

        public string EventName { get; set; } = null;

        public string CronTimerFormat { get; set; } = null;

        public bool RegisterEnabled { get; set; }

        public string QueryName { get; set; }

        public int? QueryTimeOutSeconds { get; set; }

        public int? NextOccurance { get; set; }
    }
}
