/*
 * Per-character notification settings: a Token and a ChannelId as text, a nullable ImageQuality,
 * and nullable bool switches for each kind of event.
 */
namespace Database.VanGuard
{
    public class GameServerDiscordNotification
    {
        public GameServerDiscordNotification()
        {

        }

        public int Id { get; set; }

        public int CharId { get; set; }

        public string Token { get; set; }

        public string ChannelId { get; set; }

        public int? ImageQuality { get; set; }

        /// <summary>
        /// Each of the nullable Allow flags has three states: true, false, and null for not set.
        /// </summary>
        public bool? AllowLogin { get; set; }

        public bool? AllowDead { get; set; }

        public bool? AllowPmmessage { get; set; }

        public bool? AllowUniqueAppeared { get; set; }

        public bool? AllowUniqueKilled { get; set; }

        public bool? AllowDisconnect { get; set; }

        public bool? AllowItemSoldStall { get; set; }

        public bool? AllowStallMessage { get; set; }

        public bool? AllowRareItemPicked { get; set; }
    }
}
