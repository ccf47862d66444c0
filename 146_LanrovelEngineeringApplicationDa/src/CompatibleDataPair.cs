namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// Enum for holding possible compatible value types.
    /// </summary>
    public enum CompatibleValue
    {
        PlcLicense,
        IdentKey,
        None,
        ParameterFile
    }

    /// <summary>
    /// Class for holding compatible data, for setting compatible mode of communication.
    /// </summary>
    public class CompatibleDataPair
    {
        /// <summary>
        /// Stores both values as given, with no null or empty check.
        /// </summary>
        public CompatibleDataPair(string ident, string license)
        {
            IdentKey = ident;
            License = license;
        }

        /// <summary>
        /// The setters are internal, so code outside this assembly can only set these values
        /// through the constructor.
        /// </summary>
        public string IdentKey
        {
            get;
            internal set;
        }

        public string License
        {
            get;
            internal set;
        }
    }
}
