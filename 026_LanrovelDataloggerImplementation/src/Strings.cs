/*
 * Serves the strategies' localized texts from the resource set named after this class in the
 * strategies' own assembly. It uses one ResourceManager created on first use. Each property looks
 * its key up on every read in Culture, and null there means the thread's current UI culture. Keys
 * such as Channel, TrigLevel, TrigDelayLimits and InvalidTriggerSource also exist in the core's
 * Strings class, but here they resolve only against this assembly's resources.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// The localized texts of the datalogger strategies (Strings.resx).
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must match the manifest name of the embedded resources, or
                    // lookups throw MissingManifestResourceException instead of returning null.
                    resourceManager = new ResourceManager("Lanrovel.Datalogger.Implementation.Strategies.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Abtastrate => ResourceManager.GetString("Abtastrate", Culture);
        /// <summary>
        /// Both DataloggerSpecificationStrategy and DeviceOperationStrategy return this text as
        /// their Name, so the two report the same display name.
        /// </summary>
        internal static string DataloggerSpecificationsStrategy => ResourceManager.GetString("DataloggerSpecificationsStrategy", Culture);
        internal static string TimeProperties => ResourceManager.GetString("TimeProperties", Culture);
        internal static string TrigDelay => ResourceManager.GetString("TrigDelay", Culture);
        /// <summary>
        /// The message TriggerSpecifications throws when a delay outside -100..400 is set.
        /// </summary>
        internal static string TrigDelayLimits => ResourceManager.GetString("TrigDelayLimits", Culture);
        internal static string TriggerProperties => ResourceManager.GetString("TriggerProperties", Culture);
        internal static string Channel => ResourceManager.GetString("Channel", Culture);
        internal static string ConfigurationStrategy => ResourceManager.GetString("ConfigurationStrategy", Culture);
        internal static string CouldNotLoadXml => ResourceManager.GetString("CouldNotLoadXml", Culture);
        internal static string FileNotFound => ResourceManager.GetString("FileNotFound", Culture);
        internal static string FileWrong => ResourceManager.GetString("FileWrong", Culture);
        internal static string ForceTrigger => ResourceManager.GetString("ForceTrigger", Culture);
        internal static string InvalidFile => ResourceManager.GetString("InvalidFile", Culture);
        /// <summary>
        /// The message TriggerSpecifications throws when a null trigger source is added or updated.
        /// </summary>
        internal static string InvalidTriggerSource => ResourceManager.GetString("InvalidTriggerSource", Culture);
        internal static string TrigDevice => ResourceManager.GetString("TrigDevice", Culture);
        internal static string TrigLevel => ResourceManager.GetString("TrigLevel", Culture);
        /// <summary>
        /// TrigSource, Channel, TrigDevice, TrigLevel and TrigValueIntern label the lines of
        /// TriggerChannel's text; changing them changes the clipboard text of every channel
        /// trigger.
        /// </summary>
        internal static string TrigSource => ResourceManager.GetString("TrigSource", Culture);
        internal static string TrigValLimits => ResourceManager.GetString("TrigValLimits", Culture);
        internal static string TrigValueIntern => ResourceManager.GetString("TrigValueIntern", Culture);
        internal static string TrigVariable => ResourceManager.GetString("TrigVariable", Culture);
        internal static string WarningFileFormatVersion => ResourceManager.GetString("WarningFileFormatVersion", Culture);
        internal static string WarningFileOpenFailed => ResourceManager.GetString("WarningFileOpenFailed", Culture);
        internal static string WarningModuleConfig => ResourceManager.GetString("WarningModuleConfig", Culture);
    }
}
