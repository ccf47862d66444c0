/*
 * Outcome of sending one frame; IsOk holds only when the frame neither timed out nor found the
 * device offline.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class WriteFrameResult : IFrameResult
    {
        public WriteFrameResult(bool isTimeout = false, bool isOffline = false)
        {
            IsTimeout = isTimeout;
            IsOffline = isOffline;
        }

        public bool IsOffline { get; }

        public bool IsOk => !IsOffline && !IsTimeout;

        public bool IsTimeout { get; }
    }
}
