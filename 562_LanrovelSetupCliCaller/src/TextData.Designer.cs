namespace Lanrovel.Setup.CliCaller {
    /// <summary>A strongly-typed resource class for looking up localized strings.</summary>
    internal class TextData {
        private static global::System.Resources.ResourceManager resourceMan;
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Setup.CliCaller.TextData", typeof(TextData).Assembly);
                }
                return resourceMan;
            }
        }
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>Looks up a localized string similar to Error during process: {0}.</summary>
        internal static string ErrorDuringProcess => ResourceManager.GetString("ErrorDuringProcess", Culture);
        /// <summary>Looks up a localized string similar to Invalid working folder '{0}'..</summary>
        internal static string ErrorInvalidWorkingFolder => ResourceManager.GetString("ErrorInvalidWorkingFolder", Culture);
        /// <summary>Looks up a localized string similar to Process ended..</summary>
        internal static string LogProcessEnded => ResourceManager.GetString("LogProcessEnded", Culture);
        /// <summary>Looks up a localized string similar to Starting process '{0}' with arguments '{1}'..</summary>
        internal static string LogStartProcess => ResourceManager.GetString("LogStartProcess", Culture);
    }
}
