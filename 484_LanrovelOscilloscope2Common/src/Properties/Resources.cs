/*
 * Supplies the common library's localized strings. The ResourceManager is created on first use for
 * this assembly's "Lanrovel.Oscilloscope2.Common.Resources" resources and kept in a static field.
 * Each property looks up its key by name on every read. No culture is passed, so each lookup uses
 * the calling thread's current UI culture.
 */
namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// Strings of the common oscilloscope library, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Oscilloscope2.Common.Resources", typeof(Resources).Assembly));
            }
        }

        /// <summary>
        /// ResourceManager.GetString returns null when a key is missing from the resources.
        /// </summary>
        internal static string Rising => ResourceManager.GetString("Rising");
        internal static string Falling => ResourceManager.GetString("Falling");
        internal static string Changing => ResourceManager.GetString("Changing");
        internal static string EqualToValue => ResourceManager.GetString("EqualToValue");
        internal static string NotEqualToValue => ResourceManager.GetString("NotEqualToValue");
        internal static string GreaterThanValue => ResourceManager.GetString("GreaterThanValue");
        internal static string LessThanValue => ResourceManager.GetString("LessThanValue");
        internal static string InvalidOscilogram => ResourceManager.GetString("InvalidOscilogram");
        internal static string MoreChannelsThanDeviceCapacity => ResourceManager.GetString("MoreChannelsThanDeviceCapacity");
        internal static string TriggerChannelNumberGreaterThanDeviceCapacity => ResourceManager.GetString("TriggerChannelNumberGreaterThanDeviceCapacity");
        internal static string OneChannelNumberGreaterThanDeviceCapacity => ResourceManager.GetString("OneChannelNumberGreaterThanDeviceCapacity");
    }
}
