using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// The texts of the 9400 add-in's diagnosis dialogs and logbook window, read from Strings.resx (declared by no part; its names are those
    /// the control makers and the logbook window read, the texts derived from them).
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
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Device9400.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string FieldbusDiagnosisTitle => ResourceManager.GetString("FieldbusDiagnosisTitle", Culture);

        internal static string IODiagnosisTitle => ResourceManager.GetString("IODiagnosisTitle", Culture);

        internal static string DeleteLogbookError => ResourceManager.GetString("DeleteLogbookError", Culture);

        internal static string ErrorForOperation => ResourceManager.GetString("ErrorForOperation", Culture);

        internal static string ResetError => ResourceManager.GetString("ResetError", Culture);

        internal static string ErrorOccursWhenResettingFaultAtTheDevice => ResourceManager.GetString("ErrorOccursWhenResettingFaultAtTheDevice", Culture);

        internal static string Module => ResourceManager.GetString("Module", Culture);
    }
}
