/*
 * Exposes the presenter's localized strings as static properties. Each property looks up its key
 * through one shared ResourceManager that is created on first access, and uses the current UI
 * culture because no culture is passed.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Presenter
{
    /// <summary>
    /// Strings of the presenter, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the namespace-qualified name of the embedded
                // Resources.resx; otherwise every lookup throws a
                // MissingManifestResourceException.
                return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Oscilloscope2.Implementations.Presenter.Resources", typeof(Resources).Assembly));
            }
        }

        /// <summary>
        /// Each property reads its key again on every access, so a changed UI culture shows in the
        /// next read; a key missing from the resources gives null.
        /// </summary>
        internal static string AllFiles => ResourceManager.GetString("AllFiles");
        internal static string ErrorLoadingOscillogramWithWrongTarget => ResourceManager.GetString("ErrorLoadingOscillogramWithWrongTarget");
        internal static string ErrorOscillogramFileLoad => ResourceManager.GetString("ErrorOscillogramFileLoad");
        internal static string LoadOscillogramFile => ResourceManager.GetString("LoadOscillogramFile");
        internal static string Loading => ResourceManager.GetString("Loading");
        internal static string LoadingFailed => ResourceManager.GetString("LoadingFailed");
        internal static string OscillogramFile => ResourceManager.GetString("OscillogramFile");
        internal static string OszillogramNotAvailable => ResourceManager.GetString("OszillogramNotAvailable");
        internal static string SaveOscillogramFile => ResourceManager.GetString("SaveOscillogramFile");
        internal static string ToolSettings => ResourceManager.GetString("ToolSettings");
    }
}
