using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter {
    /// <summary>
    /// Represents the result of a parse task.
    /// </summary>
    internal class ParseResult : IParseResult {
        /// <summary>
        /// Gets a value indicating whether the parse task completed successful.
        /// </summary>
        public bool Successful => Value != null;

        /// <summary>
        /// Gets a value containing information on an error.
        /// </summary>
        public string Message { get; internal set; }

        /// <summary>
        /// Gets the parsed value.
        /// </summary>
        public IParameterValue Value { get; internal set; }
    }
}
