/*
 * Gives typed access to two embedded resources, an icon and a byte array, each looked up by name
 * through one lazily created ResourceManager and the settable Culture.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SymbolConfigObject.Properties
{
    /// <summary>
    /// The icon of the symbol configuration and the schema of its symbol file (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first read and then reused; its base name must match
                // this assembly's embedded resources, or every lookup throws
                // MissingManifestResourceException.
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PELTELOR.ElreVia.SymbolConfigObject.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Icon SymbolConfigSmall => (Icon)ResourceManager.GetObject("SymbolConfigSmall", Culture);

        internal static byte[] SymbolconfigurationSchemaXsd => (byte[])ResourceManager.GetObject("SymbolconfigurationSchemaXsd", Culture);
    }
}
