namespace Lanrovel.OpcUaModel.InformationModel.Util
{
    using OpcInformationModel;

    /// <summary>
    /// Supplies a fallback version so callers can always parse the result with System.Version, even
    /// when the model entry leaves it blank.
    /// </summary>
    public static class ModelTableEntryExtensions
    {
        private const string DefaultVersion = "1.0.0";

        /// <summary>
        ///     Returns the version string of the specified model table entry. If the version is empty or whitespace, a
        ///     default string is returned.
        /// </summary>
        public static string GetVersion(this ModelTableEntry modelTableEntry)
        {
            if (!string.IsNullOrWhiteSpace(modelTableEntry.Version))
            {
                return modelTableEntry.Version;
            }

            return DefaultVersion;
        }
    }
}
