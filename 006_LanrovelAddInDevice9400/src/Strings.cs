using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// The texts of the 9400 add-in's diagnosis dialogs, read from Strings.resx (declared by no part; its names are those
    /// the control makers read, the texts derived from them).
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
    }
}
