using System.Globalization;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Looks up the log texts of the message ids in Resources.Texts.
    /// </summary>
    internal static class ApplicationLoaderTextHandler
    {
        /// <summary>The text "Error_nnnn" of the error id; null when there is none.</summary>
        public static string GetErrorText(int errorNumber)
        {
            return Resources.Texts.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, "Error_{0:D4}", errorNumber));
        }

        /// <summary>The text "Info_nnnn" of the info id, with data as its placeholder {0}.</summary>
        public static string GetInfoText(int infoId, string data)
        {
            string knownMessage = Resources.Texts.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, "Info_{0:D4}", infoId));
            if (!string.IsNullOrEmpty(knownMessage) && !string.IsNullOrEmpty(data))
            {
                return string.Format(CultureInfo.InvariantCulture, knownMessage, data);
            }

            return knownMessage;
        }
    }
}
