/*
 * Gives typed, read-only access to the start-up program's localized strings, one bitmap and eight
 * icons. Each value is looked up by a fixed key through one shared ResourceManager. Every property
 * calls GetString or GetObject on each read, so only the manager itself is kept between reads. The
 * value returned depends on Culture at the moment of the read: setting it switches all later
 * lookups, and leaving it null makes the manager use the thread's current UI culture.
 */
namespace PELTELOR.ElreVia.Main.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The start-up's strings and images (Resources.resx), looked up for the current UI culture.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created by the ResourceManager getter on first use, then reused by every property.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the embedded resource's full name in this assembly;
                // otherwise lookups throw MissingManifestResourceException.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.Main.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, so lookups follow the current UI culture. When it is set, for example
        /// to de-DE, the German satellite resources are read, with fallback to the neutral
        /// resources for keys that are absent there.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetObject returns object, so the cast throws InvalidCastException if the stored resource
        /// is not a Bitmap. A missing key gives null, which passes through the cast.
        /// </summary>
        internal static Bitmap ELREVIA => (Bitmap)ResourceManager.GetObject("ELREVIA", Culture);
        /// <summary>
        /// GetString returns null when the key is found in no culture of the fallback chain, so
        /// callers may receive null.
        /// </summary>
        internal static string ElreViaOptionCulture_Description => ResourceManager.GetString("ElreViaOptionCulture_Description", Culture);
        internal static string ElreViaOptionProfile_Description => ResourceManager.GetString("ElreViaOptionProfile_Description", Culture);
        internal static string ElreViaSwitchNoUI_Description => ResourceManager.GetString("ElreViaSwitchNoUI_Description", Culture);
        internal static string ElreViaSwitchsSkipUnlicensedPlugins_Description => ResourceManager.GetString("ElreViaSwitchsSkipUnlicensedPlugins_Description", Culture);
        internal static string EnterToContinue => ResourceManager.GetString("EnterToContinue", Culture);
        internal static string Error => ResourceManager.GetString("Error", Culture);
        /// <summary>
        /// Option_ has Abort, Cancel, Ignore, No, OK, Retry and Yes, while the Key_ and Help_ sets
        /// have only Cancel, No, OK, Retry and Yes.
        /// </summary>
        internal static string Help_Cancel => ResourceManager.GetString("Help_Cancel", Culture);
        internal static string Help_No => ResourceManager.GetString("Help_No", Culture);
        internal static string Help_OK => ResourceManager.GetString("Help_OK", Culture);
        internal static string Help_Retry => ResourceManager.GetString("Help_Retry", Culture);
        internal static string Help_Yes => ResourceManager.GetString("Help_Yes", Culture);
        internal static string Inforrmation => ResourceManager.GetString("Inforrmation", Culture);
        internal static string Key_Cancel => ResourceManager.GetString("Key_Cancel", Culture);
        internal static string Key_No => ResourceManager.GetString("Key_No", Culture);
        internal static string Key_OK => ResourceManager.GetString("Key_OK", Culture);
        internal static string Key_Retry => ResourceManager.GetString("Key_Retry", Culture);
        internal static string Key_Yes => ResourceManager.GetString("Key_Yes", Culture);
        internal static string MultiSelectHeader => ResourceManager.GetString("MultiSelectHeader", Culture);
        internal static string MultiSelectHeaderCancellable => ResourceManager.GetString("MultiSelectHeaderCancellable", Culture);
        internal static string MultipleChoicePromptHeader => ResourceManager.GetString("MultipleChoicePromptHeader", Culture);
        internal static string OptionHandleUrlCanOnlyBeTheLastCmdLineArgument => ResourceManager.GetString("OptionHandleUrlCanOnlyBeTheLastCmdLineArgument", Culture);
        internal static string Option_Abort => ResourceManager.GetString("Option_Abort", Culture);
        internal static string Option_Cancel => ResourceManager.GetString("Option_Cancel", Culture);
        internal static string Option_Ignore => ResourceManager.GetString("Option_Ignore", Culture);
        internal static string Option_No => ResourceManager.GetString("Option_No", Culture);
        internal static string Option_OK => ResourceManager.GetString("Option_OK", Culture);
        internal static string Option_Retry => ResourceManager.GetString("Option_Retry", Culture);
        internal static string Option_Yes => ResourceManager.GetString("Option_Yes", Culture);
        internal static string PromptCancelHeader => ResourceManager.GetString("PromptCancelHeader", Culture);
        internal static string PromptInvalidInput => ResourceManager.GetString("PromptInvalidInput", Culture);
        internal static string UnknownLicenseSchemeX0 => ResourceManager.GetString("UnknownLicenseSchemeX0", Culture);
        internal static string Warning => ResourceManager.GetString("Warning", Culture);
        /// <summary>
        /// Spin0 to Spin7 are read like ELREVIA but cast to Icon, with the same
        /// InvalidCastException and null behaviour.
        /// </summary>
        internal static Icon Spin0 => (Icon)ResourceManager.GetObject("Spin0", Culture);
        internal static Icon Spin1 => (Icon)ResourceManager.GetObject("Spin1", Culture);
        internal static Icon Spin2 => (Icon)ResourceManager.GetObject("Spin2", Culture);
        internal static Icon Spin3 => (Icon)ResourceManager.GetObject("Spin3", Culture);
        internal static Icon Spin4 => (Icon)ResourceManager.GetObject("Spin4", Culture);
        internal static Icon Spin5 => (Icon)ResourceManager.GetObject("Spin5", Culture);
        internal static Icon Spin6 => (Icon)ResourceManager.GetObject("Spin6", Culture);
        internal static Icon Spin7 => (Icon)ResourceManager.GetObject("Spin7", Culture);
    }
}
