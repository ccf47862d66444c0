/*
 * Raw bytes received for one frame, with timeout and offline flags.
 */
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class ReadFrameResult : IFrameResult
    {
        public ReadFrameResult(byte[] data, bool isTimeout = false, bool isOffline = false)
        {
            Data = data;
            IsTimeout = isTimeout;
            IsOffline = isOffline;
        }

        public byte[] Data { get; }

        /// <summary>
        /// False for both a null and an empty array.
        /// </summary>
        public bool HasData => Data?.Any() == true;

        public bool IsTimeout { get; }

        public bool IsOffline { get; }
    }
}
