// The strings of the property view, read from Strings.resx beside this file (the designer file of that
// resource was not part of the first commit; written from the names its callers read).
namespace PELTELOR.ElreVia.PropertyView
{
    using System.Globalization;
    using System.Resources;

    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on the first read and then reused; the base name must match the embedded
                // name of Strings.resx in this assembly, or the lookups below throw
                // MissingManifestResourceException.
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.PropertyView.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null unless set, which makes every lookup use the current UI culture; setting it forces
        /// one culture for all the properties below.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string Property
        {
            // Each property looks up its key again on every read, so a change of Culture takes
            // effect on the next read; a key absent from the resources gives null.
            get { return ResourceManager.GetString("Property", Culture); }
        }

        internal static string Value
        {
            get { return ResourceManager.GetString("Value", Culture); }
        }

        internal static string PropertyView_Name
        {
            get { return ResourceManager.GetString("PropertyView_Name", Culture); }
        }

        internal static string PropertyViewFactory_Name
        {
            get { return ResourceManager.GetString("PropertyViewFactory_Name", Culture); }
        }

        internal static string PropertyViewFactory_Description
        {
            get { return ResourceManager.GetString("PropertyViewFactory_Description", Culture); }
        }

        internal static string Command_ElementProperties_Caption
        {
            get { return ResourceManager.GetString("Command_ElementProperties_Caption", Culture); }
        }

        internal static string Command_ElementProperties_Description
        {
            get { return ResourceManager.GetString("Command_ElementProperties_Description", Culture); }
        }

        internal static System.Drawing.Icon PropertyViewSmall
        {
            // The cast throws when the resource stored under this key is not an Icon; an absent
            // key gives null.
            get { return (System.Drawing.Icon)ResourceManager.GetObject("PropertyViewSmall", Culture); }
        }
    }
}
