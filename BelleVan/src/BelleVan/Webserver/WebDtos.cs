/*
 * Property-only classes with no logic, constructors or defaults. A member missing from a request
 * keeps null, 0 or false, so any checking of values or expiry happens in the code that reads them.
 */
namespace BelleVan.Webserver
{
    // Request and response shapes of the public site's handlers, each with the members its
    // handler reads or fills.

    /// <summary>
    /// A signed-in web user, kept in WebActions._activeTokens under its token.
    /// </summary>
    public class UserSession
    {
        public string Username { get; set; }
        public int Jid { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Expiry is a plain DateTime, which is DateTime.MinValue when never set.
        /// </summary>
        public DateTime Expiry { get; set; }
    }

    public class WebLogin_Request
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CaptchaId { get; set; }
        public string CaptchaCode { get; set; }
    }

    public class WebRegister_Request
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string CaptchaId { get; set; }
        public string CaptchaCode { get; set; }
    }

    public class ChangePasswordRequest
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }

    public class ChangeEmailRequest
    {
        public string Email { get; set; }
    }

    public class AddNewsRequest
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string Category { get; set; }
        public string ImageUrl { get; set; }
    }

    public class AddDownloadRequest
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Type { get; set; }
        public string Size { get; set; }
        public string Version { get; set; }
    }

    public class PageRequest
    {
        /// <summary>
        /// ID is an int, so a request that omits it carries 0.
        /// </summary>
        public int ID { get; set; }
        public string Slug { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public bool IsActive { get; set; }
    }

    public class GuildDetailResponse
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// Points is a long, wider than the int GatheredSp on Guild.
        /// </summary>
        public long Points { get; set; }
        public int MemberCount { get; set; }
        /// <summary>
        /// FoundationDate is text, so its date format is set by the code that fills it, not by the
        /// serializer.
        /// </summary>
        public string FoundationDate { get; set; }
        public string MasterName { get; set; }
        public bool OwnsFortress { get; set; }
        public string FortressName { get; set; }
        public string Motto { get; set; }
        /// <summary>
        /// Members has no initializer and stays null until filled, unlike the lists of the shapes
        /// in WebResponseDtos.
        /// </summary>
        public List<GuildMemberDto> Members { get; set; }
        /// <summary>
        /// UnionId is not nullable, unlike Guild.Alliance, so having no union has to be expressed
        /// as a number here.
        /// </summary>
        public int UnionId { get; set; }
        /// <summary>
        /// CrestBase64 has the form ConvertCrestToPng returns: a base64 PNG, or null.
        /// </summary>
        public string CrestBase64 { get; set; }
    }

    public class UnionDetailResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int GuildCount { get; set; }
        public int TotalMembers { get; set; }
        public int IntegratedLevel { get; set; }
        public long Points { get; set; }
        public string FoundationDate { get; set; }
        public string Alliances { get; set; }
        public bool OwnsFortress { get; set; }
        public string FortressName { get; set; }
    }

    public class GlobalLogDto
    {
        public string charName { get; set; }
        public string message { get; set; }
        public string timeAgo { get; set; }
    }

    public class EventScheduleDto
    {
        public int Id { get; set; }
        public string EventName { get; set; }
        public string CronTimerFormat { get; set; }
        public bool RegisterEnabled { get; set; }
        /// <summary>
        /// NextRun is nullable, so an event can have no next run time.
        /// </summary>
        public DateTime? NextRun { get; set; }
    }
}
