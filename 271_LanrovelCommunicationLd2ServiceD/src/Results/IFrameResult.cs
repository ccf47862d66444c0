/*
 * Flags that every frame result exposes: the device is offline, or the operation timed out.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public interface IFrameResult
    {
        bool IsOffline { get; }

        bool IsTimeout { get; }
    }
}
