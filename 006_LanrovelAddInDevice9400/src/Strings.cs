/*
 * Hands out the 9400 add-in's localized texts as static properties, each looking up its own name
 * in one resource set through a shared ResourceManager. The manager is created on first use and
 * kept, so every later property read goes through the same instance. No text is cached: each get
 * calls GetString again with the current Culture, so changing Culture affects every later read. A
 * name missing from the resources gives null rather than an exception.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// The texts of the 9400 add-in's diagnosis dialogs, logbook window and settings pages, read from Strings.resx (declared by no part; its names are those
    /// the control makers and the logbook window read, the texts derived from them).
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Holds the manager once it is built; null until the ResourceManager property is first
        /// read.
        /// </summary>
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Built lazily on the first property read, from the resources embedded in this
                // class's own assembly under the base name given.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Device9400.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Passed to each lookup; while it stays null, GetString uses the current thread's UI
        /// culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string FieldbusDiagnosisTitle => ResourceManager.GetString("FieldbusDiagnosisTitle", Culture);

        internal static string IODiagnosisTitle => ResourceManager.GetString("IODiagnosisTitle", Culture);

        internal static string DeleteLogbookError => ResourceManager.GetString("DeleteLogbookError", Culture);

        internal static string ErrorForOperation => ResourceManager.GetString("ErrorForOperation", Culture);

        internal static string ResetError => ResourceManager.GetString("ResetError", Culture);

        internal static string ErrorOccursWhenResettingFaultAtTheDevice => ResourceManager.GetString("ErrorOccursWhenResettingFaultAtTheDevice", Culture);

        internal static string Module => ResourceManager.GetString("Module", Culture);

        /// <summary>
        /// Each PdId property's resource key equals its property name, so renaming one without
        /// renaming the resource entry makes it return null.
        /// </summary>
        internal static string PdIdOverview => ResourceManager.GetString("PdIdOverview", Culture);

        internal static string PdIdBasicSetup => ResourceManager.GetString("PdIdBasicSetup", Culture);

        internal static string PdIdBrakeControl => ResourceManager.GetString("PdIdBrakeControl", Culture);

        internal static string PdIdFieldbusSetup => ResourceManager.GetString("PdIdFieldbusSetup", Culture);

        internal static string PdIdHoming => ResourceManager.GetString("PdIdHoming", Culture);

        internal static string PdIdLimiter => ResourceManager.GetString("PdIdLimiter", Culture);

        /// <summary>
        /// Its key is spelled exactly as the property is, so the resources must hold an entry under
        /// this name.
        /// </summary>
        internal static string PdIdManualLog => ResourceManager.GetString("PdIdManualLog", Culture);

        internal static string PdIdMechanics => ResourceManager.GetString("PdIdMechanics", Culture);

        internal static string PdIdMotorControl => ResourceManager.GetString("PdIdMotorControl", Culture);

        internal static string PdIdMotorParameters => ResourceManager.GetString("PdIdMotorParameters", Culture);

        internal static string PdIdPositionFollower => ResourceManager.GetString("PdIdPositionFollower", Culture);

        internal static string PdIdPositioning => ResourceManager.GetString("PdIdPositioning", Culture);

        internal static string PdIdProcessData1To16 => ResourceManager.GetString("PdIdProcessData1To16", Culture);

        internal static string PdIdProcessData17To32 => ResourceManager.GetString("PdIdProcessData17To32", Culture);

        internal static string PdIdSpeedFollower => ResourceManager.GetString("PdIdSpeedFollower", Culture);

        internal static string PdIdTorqueFollower => ResourceManager.GetString("PdIdTorqueFollower", Culture);
    }
}
