/*
 * Reads the project language model provider's texts by key from the Strings resource embedded in
 * this assembly.
 */
namespace ELREVIA.ProjectLanguageModelProvider
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The plug-in's texts, read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Built on the first read and reused after that.
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager("ELREVIA.ProjectLanguageModelProvider.Strings", typeof(Strings).Assembly);
                }
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case ResourceManager uses the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each text is looked up again on every read, so a change of Culture takes effect at once,
        /// and a missing key yields null.
        /// </summary>
        internal static string LibResolutionByEssentials => ResourceManager.GetString("LibResolutionByEssentials", Culture);

        internal static string UpdatingLanguageModelsTask => ResourceManager.GetString("UpdatingLanguageModelsTask", Culture);

        internal static string UpdatingLanguageModelsUnit => ResourceManager.GetString("UpdatingLanguageModelsUnit", Culture);
    }
}
