/*
 * Looks up the message texts of the image pool and text list script drivers by key, from the
 * assembly's embedded Strings resources, in the culture set on the class.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated
{
    /// <summary>
    /// The image pool and text list script drivers' texts, read from Strings.resx (no part holds them;
    /// the names are those its callers read).
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first read and kept in the field, so each later
                // lookup reuses it; its base name must match the embedded resource's name.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("PELTELOR.ElreVia.ScriptDriverVisuRelated.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// While this is null, GetString uses the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string CommandNotInstalled => ResourceManager.GetString("CommandNotInstalled", Culture);

        internal static string IdAlreadyExisting => ResourceManager.GetString("IdAlreadyExisting", Culture);

        internal static string NoFileRefFount => ResourceManager.GetString("NoFileRefFount", Culture);

        internal static string NoGlobalImagePoolOnApplicationAllowed => ResourceManager.GetString("NoGlobalImagePoolOnApplicationAllowed", Culture);

        internal static string NoImagePoolObjectFactories => ResourceManager.GetString("NoImagePoolObjectFactories", Culture);

        /// <summary>
        /// ScriptTextListContainer.GetFactory throws this text when no text list factory of the
        /// requested kind exists.
        /// </summary>
        internal static string NoTextListObjectFactories => ResourceManager.GetString("NoTextListObjectFactories", Culture);
    }
}
