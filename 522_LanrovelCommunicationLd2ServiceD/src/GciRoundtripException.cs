using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci
{
    /// <summary>
    ///     Exception wrapper carrying the failed request that was sent to a GCI device
    /// </summary>
    public class GciRoundtripException : ApplicationException
    {
        /// <summary>
        ///     The request
        /// </summary>
        /// <param name="request">The request which failed</param>
        /// <param name="inner">The exception which caused the failure</param>
        public GciRoundtripException(IMessageRequest request, Exception inner)
            : base(BuildMessage(request), inner)
        {
            // Kept so callers can inspect or resend the exact request that failed, since the
            // message text alone is formatted from it.
            Request = request;
        }

        /// <summary>
        ///     Gets the request that sent
        /// </summary>
        public IMessageRequest Request { get; }

        private static string BuildMessage(IMessageRequest request)
        {
            // The request is inserted through its ToString, so the message is only as informative
            // as that override.
            return string.Format(TextData.ErrorRoundtrip, request);
        }
    }
}
