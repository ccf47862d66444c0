namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    /// <summary>
    /// Frame result that can carry data and a DriverResult.
    /// </summary>
    public class FrameResult : WriteFrameResult
    {
        public FrameResult(object data = null, bool isTimeout = false, bool isOffline = false)
            : base(isTimeout, isOffline)
        {
            Data = data;
            IsTimeout = isTimeout;
            IsOffline = isOffline;
        }

        /// <summary>
        /// Here IsOffline is always false, so IsOk on the base follows the timeout flag alone.
        /// </summary>
        public FrameResult(
            SoltanoError soltanoError,
            SoltanoErrorCategory errorCategory,
            object data = null,
            bool isTimeout = false)
            : base(isTimeout)
        {
            Data = data;
            IsTimeout = isTimeout;
            Result = new DriverResult(soltanoError, errorCategory);
        }

        public object Data { get; }

        /// <summary>
        /// Hides the base property. Callers that go through WriteFrameResult or IFrameResult see
        /// the base value, which the constructors set to the same flag.
        /// </summary>
        public new bool IsTimeout { get; }

        public new bool IsOffline { get; }

        public DriverResult Result { get; }
    }
}
