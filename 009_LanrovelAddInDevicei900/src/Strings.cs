/*
 * Looks up the add-in's display texts from an embedded resource table. Each property passes its
 * own name as the key to one shared ResourceManager and returns the text for the current UI
 * culture. The lookup runs again on every read, so nothing is cached here beyond what
 * ResourceManager keeps itself. There is no order of calls to follow and no state beyond that
 * manager. A key that is absent from the table gives null rather than a default text.
 */
using System.Resources;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// The i900 add-in's texts that its files read, declared by no part; from Strings.resx (texts
    /// as the i500 strategies' resources of the same names give them, the others from their names).
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// The base name has to match the manifest name of the embedded Strings resource in this
        /// assembly, or every property's lookup fails. One static instance serves all properties
        /// and holds the resource sets it has loaded.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.DeviceI900.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// The quoted key, not the property name, decides which text comes back, so renaming a
        /// property leaves the lookup unchanged, while renaming only the key breaks it.
        /// </summary>
        public static string ApplicationLoadFactorySetting => ResourceManager.GetString("ApplicationLoadFactorySetting");

        public static string DeleteLogbook => ResourceManager.GetString("DeleteLogbook");

        public static string Enable => ResourceManager.GetString("Enable");

        public static string LoadDefaultSettings => ResourceManager.GetString("LoadDefaultSettings");

        public static string NoConnection => ResourceManager.GetString("NoConnection");

        public static string RemoveProtection => ResourceManager.GetString("RemoveProtection");

        public static string SaveParameterSet => ResourceManager.GetString("SaveParameterSet");

        public static string SetInhibit => ResourceManager.GetString("SetInhibit");

        public static string MotorSide => ResourceManager.GetString("MotorSide");

        public static string LoadSide => ResourceManager.GetString("LoadSide");

        public static string ToolTipDataExchange => ResourceManager.GetString("ToolTipDataExchange");

        public static string ToolTipNoDataExchange => ResourceManager.GetString("ToolTipNoDataExchange");

        public static string ToolTipStatusUnknown => ResourceManager.GetString("ToolTipStatusUnknown");

        /// <summary>
        /// Keys such as this one are used exactly as they stand in the resource table, lower-case
        /// prefix included.
        /// </summary>
        public static string tsCommunicationText => ResourceManager.GetString("tsCommunicationText");

        public static string tsFieldBusText => ResourceManager.GetString("tsFieldBusText");

        public static string tsFieldBusToolTipText => ResourceManager.GetString("tsFieldBusToolTipText");

        public static string CauseText => ResourceManager.GetString("CauseText");

        public static string RemediesText => ResourceManager.GetString("RemediesText");

        public static string ResponseText => ResourceManager.GetString("ResponseText");

        public static string NotReadyToSwitchOn => ResourceManager.GetString("NotReadyToSwitchOn");

        public static string SwitchOnDisabled => ResourceManager.GetString("SwitchOnDisabled");

        public static string ReadyToSwitchOn => ResourceManager.GetString("ReadyToSwitchOn");

        public static string SwitchedOn => ResourceManager.GetString("SwitchedOn");

        public static string OperationEnabled => ResourceManager.GetString("OperationEnabled");

        public static string QuickStopActive => ResourceManager.GetString("QuickStopActive");

        public static string FaultReactionActive => ResourceManager.GetString("FaultReactionActive");

        public static string FaultActive => ResourceManager.GetString("FaultActive");

        public static string Unknown => ResourceManager.GetString("Unknown");

        public static string UnknownEvent => ResourceManager.GetString("UnknownEvent");
    }
}
