namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a parse result.
    /// </summary>
    public interface IParseResult
    {
        /// <summary>
        /// Indicates whether the parse action was successful.
        /// </summary>
        bool Successful { get; }

        /// <summary>
        /// An error message if <see cref="Successful"/> is <c>false</c>.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// The parsed value if <see cref="Successful"/> is <c>true</c>.
        /// </summary>
        IParameterValue Value { get; }
    }
}
