namespace Lanrovel.Setup.Plugin.Plcd {
    /// <summary>A strongly-typed resource class for looking up localized strings.</summary>
    internal class TextData {
        private static global::System.Resources.ResourceManager resourceMan;
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Setup.Plugin.Plcd.TextData", typeof(TextData).Assembly);
                }
                return resourceMan;
            }
        }
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>Looks up a localized string similar to PLC Designer setup plugin.</summary>
        internal static string Title => ResourceManager.GetString("Title", Culture);
        /// <summary>Looks up a localized string similar to Removing command arguments file '{0}'..</summary>
        internal static string LogRemovingCommandArgumentsFile => ResourceManager.GetString("LogRemovingCommandArgumentsFile", Culture);
        /// <summary>Looks up a localized string similar to Writing {0} command arguments to '{1}'..</summary>
        internal static string LogWritingCommandArgumentsFile => ResourceManager.GetString("LogWritingCommandArgumentsFile", Culture);
        /// <summary>Looks up a localized string similar to Command argument: {0}.</summary>
        internal static string LogWritingCommandArg => ResourceManager.GetString("LogWritingCommandArg", Culture);
        /// <summary>Looks up a localized string similar to Suppressing the survey..</summary>
        internal static string LogSuppressSurveyStart => ResourceManager.GetString("LogSuppressSurveyStart", Culture);
        /// <summary>Looks up a localized string similar to Searching the option file in '{0}'..</summary>
        internal static string LogSuppressSurveySearchPath => ResourceManager.GetString("LogSuppressSurveySearchPath", Culture);
        /// <summary>Looks up a localized string similar to No option file found in '{0}'..</summary>
        internal static string LogSuppressSurveyNoFile => ResourceManager.GetString("LogSuppressSurveyNoFile", Culture);
        /// <summary>Looks up a localized string similar to Loading option file '{0}'..</summary>
        internal static string LogSuppressSurveyLoadFile => ResourceManager.GetString("LogSuppressSurveyLoadFile", Culture);
        /// <summary>Looks up a localized string similar to The survey date was not found in '{0}'..</summary>
        internal static string LogSuppressSurveyNodeNotFound => ResourceManager.GetString("LogSuppressSurveyNodeNotFound", Culture);
        /// <summary>Looks up a localized string similar to Suppressing the survey failed: {0}.</summary>
        internal static string LogSuppressSurveyError => ResourceManager.GetString("LogSuppressSurveyError", Culture);
    }
}
