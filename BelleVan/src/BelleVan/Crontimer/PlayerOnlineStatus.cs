namespace BelleVan.Crontimer
{
    /// <summary>
    /// Values of GameServerOnlinePlayerStatus.Status; the web pages count a player as online with
    /// the literal 1.
    /// </summary>
    public enum PlayerOnlineStatus
    {
        Online = 1
    }
}
