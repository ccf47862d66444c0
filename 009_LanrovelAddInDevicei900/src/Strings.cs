using System.Resources;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// The i900 add-in's texts that its files read, declared by no part; from Strings.resx (texts
    /// as the i500 strategies' resources of the same names give them, the others from their names).
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.DeviceI900.Strings", typeof(Strings).Assembly);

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
    }
}
