namespace Stall.Extra
{
    /// <summary>
    /// Per-session values by name ("username", "password", "secpassword", "charname", "ID").
    /// </summary>
    public interface ISessionData
    {
        object this[string field] { get; set; }
    }
}
