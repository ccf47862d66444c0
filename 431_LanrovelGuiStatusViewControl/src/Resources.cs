/*
 * Gives the status view its localized texts: each property looks up, in the resources embedded
 * under Lanrovel.Gui.StatusViewControl.Resources, the key spelled like the property's name,
 * through one shared ResourceManager.
 */
namespace Lanrovel.Gui.StatusViewControl
{
    /// <summary>
    /// The status view's texts, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name in the assembly that declares
        /// this class; if no such resource is embedded, it is the first GetString call that throws
        /// MissingManifestResourceException, not this initializer.
        /// </summary>
        private static readonly global::System.Resources.ResourceManager ResourceManager =
            new global::System.Resources.ResourceManager("Lanrovel.Gui.StatusViewControl.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Every read looks the text up again with no culture argument, so the text follows the
        /// current UI culture at the moment of the read, and a key missing from the resources gives
        /// null. The key is a separate string literal, so renaming a property leaves the key it
        /// reads unchanged.
        /// </summary>
        internal static string ActiveProtection => ResourceManager.GetString("ActiveProtection");

        internal static string ApplicationChanged => ResourceManager.GetString("ApplicationChanged");

        internal static string ApplicationRunning => ResourceManager.GetString("ApplicationRunning");

        internal static string ApplicationStopped => ResourceManager.GetString("ApplicationStopped");

        internal static string AuthenticationMissing => ResourceManager.GetString("AuthenticationMissing");

        internal static string ControllerDisabled => ResourceManager.GetString("ControllerDisabled");

        internal static string ControllerEnabled => ResourceManager.GetString("ControllerEnabled");

        internal static string DriveFault => ResourceManager.GetString("DriveFault");

        /// <summary>
        /// The A, B and AB variants are three separate keys; each is looked up on its own and no
        /// property joins two texts.
        /// </summary>
        internal static string DriveFaultA => ResourceManager.GetString("DriveFaultA");

        internal static string DriveFaultAB => ResourceManager.GetString("DriveFaultAB");

        internal static string DriveFaultB => ResourceManager.GetString("DriveFaultB");

        internal static string Error => ResourceManager.GetString("Error");

        internal static string FavoritesOnlyWAPProtection => ResourceManager.GetString("FavoritesOnlyWAPProtection");

        internal static string FolderDescriptionChanged => ResourceManager.GetString("FolderDescriptionChanged");

        internal static string FullWAPProtection => ResourceManager.GetString("FullWAPProtection");

        internal static string NoConnection => ResourceManager.GetString("NoConnection");

        internal static string NoDeviceDescription => ResourceManager.GetString("NoDeviceDescription");

        internal static string NoWAPProtection => ResourceManager.GetString("NoWAPProtection");

        internal static string NotYetIdentified => ResourceManager.GetString("NotYetIdentified");

        internal static string ParametersetChanged => ResourceManager.GetString("ParametersetChanged");

        internal static string ParametersetSaved => ResourceManager.GetString("ParametersetSaved");

        internal static string STOActive => ResourceManager.GetString("STOActive");

        internal static string STOActiveA => ResourceManager.GetString("STOActiveA");

        internal static string STOActiveAB => ResourceManager.GetString("STOActiveAB");

        internal static string STOActiveb => ResourceManager.GetString("STOActiveb");

        internal static string SecurityError => ResourceManager.GetString("SecurityError");

        internal static string UnexactDeviceDescription => ResourceManager.GetString("UnexactDeviceDescription");
    }
}
