/// <summary>
/// Command kinds numbered implicitly from 0 in declaration order, so reordering members changes
/// their values.
/// </summary>
internal enum GUICommandType
{
    PvPMatchingWinner,
    UniqueMatchingWinner,
    OnDisconnect,
    OnKill,
    LuckyPartyNumber,
    Survival,
    xx,
    OnUniqueKilled,
    Trivia,
    UpdateShardPosition,
    OnPlayerDie,
    RealTimeQuery,
    ModulesPing,
    OTPVerification,
    PushLog,
    DDosProtection
}
