namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// The error codes the configuration strategy reports in ErrorInfo.ErrorCode (the numbers the trend strategy writes).
    /// </summary>
    public enum ErrorCodes
    {
        FileOpenFailed = 11,
        DeviceNotMatched = 15,
        InvalidTriggerVariable = 16,
        DeviceNotSupported = 17
    }
}
