namespace Database.VanGuard;

public partial class SharedContentConfig
{
    public int Id { get; set; }

    /// <summary>
    /// The setting key Utility.GetSetting looks up; Value is its text, converted by the caller.
    /// </summary>
    public string? Name { get; set; }

    public string? Value { get; set; }
}
