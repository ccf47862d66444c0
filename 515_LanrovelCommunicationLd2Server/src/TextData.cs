// The Ld2 server's string resources (TextData.resx), in the form of a generated designer: the
// names its services read.
using System.Globalization;
using System.Resources;

namespace Lanrovel.Communication.Ld2.Server
{
    internal static class TextData
    {
        /// <summary>
        /// Created on first access through ResourceManager. Without a lock, two threads may each
        /// create a manager, and the last assignment is the one kept.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must match the name of the embedded .resources file. Otherwise every
        /// lookup throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Lanrovel.Communication.Ld2.Server.TextData", typeof(TextData).Assembly);

        /// <summary>
        /// While this is null, each lookup uses the thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks up its name on every access. A name missing from the resources gives
        /// null rather than an exception.
        /// </summary>
        internal static string ErrorMissingClientForPeer => ResourceManager.GetString("ErrorMissingClientForPeer", Culture);
        internal static string ErrorMissingConnection => ResourceManager.GetString("ErrorMissingConnection", Culture);
        internal static string LogJobHandlerClientCloseFromOutside => ResourceManager.GetString("LogJobHandlerClientCloseFromOutside", Culture);
        internal static string MessageServiceDisposePipeOverflow => ResourceManager.GetString("MessageServiceDisposePipeOverflow", Culture);
        internal static string MessageServiceInstanceCreated => ResourceManager.GetString("MessageServiceInstanceCreated", Culture);
        internal static string PipesInstanceCreated => ResourceManager.GetString("PipesInstanceCreated", Culture);
        internal static string PipesOverflow => ResourceManager.GetString("PipesOverflow", Culture);
        internal static string PipesShutdown => ResourceManager.GetString("PipesShutdown", Culture);
        internal static string ToStringMessageService => ResourceManager.GetString("ToStringMessageService", Culture);
        internal static string ToStringPipes => ResourceManager.GetString("ToStringPipes", Culture);
    }
}
