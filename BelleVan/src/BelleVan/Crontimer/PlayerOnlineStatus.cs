namespace BelleVan.Crontimer
{
    /// <summary>
    /// Values of GameServerOnlinePlayerStatus.Status.
    /// </summary>
    public enum PlayerOnlineStatus
    {
        Online = 1
    }
}
