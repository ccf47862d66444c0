/*
 * Looks up the adapters' localized message texts by key from one lazily created ResourceManager,
 * in the culture set on Culture.
 */
namespace Lanrovel.Datalogger.Implementations.Adapters
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The adapters' localized messages.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and reused afterwards.
                return resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.Datalogger.Implementations.Adapters.Strings", typeof(Strings).Assembly));
            }
        }

        /// <summary>
        /// While left null, lookups use the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property does a fresh lookup on every read. A key missing from the resources gives
        /// null.
        /// </summary>
        internal static string DefaultUnit { get { return ResourceManager.GetString("DefaultUnit", Culture); } }

        internal static string Error { get { return ResourceManager.GetString("Error", Culture); } }

        internal static string ErrorInReadingParameter { get { return ResourceManager.GetString("ErrorInReadingParameter", Culture); } }

        internal static string Node { get { return ResourceManager.GetString("Node", Culture); } }

        internal static string InvalidParameter { get { return ResourceManager.GetString("InvalidParameter", Culture); } }

        internal static string InvalidUserLimits { get { return ResourceManager.GetString("InvalidUserLimits", Culture); } }

        internal static string ReadError { get { return ResourceManager.GetString("ReadError", Culture); } }
    }
}
