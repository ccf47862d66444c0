using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// utility functions for the client paintversion
    /// </summary>
    public static class ClientPaintVersionUtilities
    {
        /// <summary>
        /// the paintversion number that the client uses to generate paintcommands
        /// </summary>
        public static int VersionNumber
        {
            get
            {
                // Returned by VersionNumber as the client paint version.
                const int currentVersion = 7;

                return currentVersion;
            }
        }
    }
}
