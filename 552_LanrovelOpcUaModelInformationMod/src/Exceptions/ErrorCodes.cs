namespace Lanrovel.OpcUaModel.InformationModel.Exceptions
{
    /// <summary>
    /// Resource-style keys, not messages; callers look up the text to show.
    /// </summary>
    public class ErrorCodes
    {
        /// <summary>
        ///     Not all required models can be found from the provided info.
        /// </summary>
        public const string MissingRequiredModels = "Error_MissingRequiredModels";

        /// <summary>
        ///     Not all required models can be resolved(loaded).
        /// </summary>
        public const string FailedToResolveRequiredModels = "Error_FailedToResolveRequiredModels";

        /// <summary>
        ///     UA Project is not provided.
        /// </summary>
        public const string CreateProjectFirst = "Error_ProjectNeedsToBeCreatedFirst";
    }
}
