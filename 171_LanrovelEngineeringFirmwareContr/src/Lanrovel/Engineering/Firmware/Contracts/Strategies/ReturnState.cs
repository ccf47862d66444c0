namespace Lanrovel.Engineering.Firmware.Contracts.Strategies
{
    /// <summary>
    /// Return codes of <see cref="ICommandLineParser.RunValidation"/>: 0 on success, otherwise the error found.
    /// </summary>
    public enum ReturnState
    {
        Success = 0,

        /// <summary>An argument is missing or malformed (the validators' "Argument Error").</summary>
        CommandlineError = 2,

        /// <summary>The adapter named for the communication cannot be used as given.</summary>
        CommunicationError = 3
    }
}
