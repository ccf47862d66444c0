namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;

/// <summary>
/// How ItemCache reads: IncludeOffline also reads items of closed connections; InitiatedByPoll
/// raises the value event even when the value is unchanged.
/// </summary>
[Flags]
internal enum ItemReadOptions
{
    None = 0,
    IncludeOffline = 1,
    InitiatedByPoll = 2
}
