using System;
using System.Globalization;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.OSLoader
{
    internal static class FirmwareLoaderTextHandler
    {
        /// <summary>
        /// Gets the firmware loader error text.
        /// </summary>
        /// <param name="errorNumber">The error number.</param>
        public static string GetErrorText(int errorNumber)
        {
            // The error number is offset by 1000 to form the key, so error 450 looks up
            // "Error_1450". Invariant culture keeps the digits unlocalized. A missing key returns
            // null, not an exception.
            string resourceKeyString = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "Error_{0}", (object)(1000 + errorNumber));
            return FirmwareLoaderErrors.ResourceManager.GetString(resourceKeyString);
        }

        /// <summary>
        ///   Gets the firmware loader error text.
        /// </summary>
        /// <param name="messageHandler">The firmware or secure HMAC message handler, containing error number and message</param>
        public static string GetErrorText(IMessageHandler messageHandler)
        {
            if (messageHandler != null)
            {
                // The same 1000 offset as the numeric overloads, applied to the handler's message
                // id.
                string resourceKeyString = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "Error_{0}", (object)(1000 + messageHandler.MessageId));
                var knownMessage = FirmwareLoaderErrors.ResourceManager.GetString(resourceKeyString);
                // An empty resource string counts as missing, so the handler's own message text is
                // shown instead.
                if (!string.IsNullOrEmpty(knownMessage))
                {
                    return knownMessage;
                }
                else
                {
                    return messageHandler.Message;
                }
            }
            // A null handler yields an empty string, so callers never receive null from this path.
            return string.Empty;
        }

        /// <summary>
        /// Gets the firmware loader error text.
        /// </summary>
        /// <param name="errorNumber">The error number.</param>
        /// <param name="defaultText">The default text.</param>
        public static string GetErrorText(int errorNumber, string defaultText)
        {
            string resourceKeyString = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "Error_{0}", (object)(1000 + errorNumber));
            string knownMessage = FirmwareLoaderErrors.ResourceManager.GetString(resourceKeyString);

            // Falls back to the caller's text when the key is missing or maps to an empty string.
            return string.IsNullOrEmpty(knownMessage) ? defaultText : knownMessage;
        }

        /// <summary>
        /// Gets the firmware loader error remedy text.
        /// </summary>
        /// <param name="errorNumber">The error number.</param>
        public static string GetRemedyText(int errorNumber)
        {
            string resourceKeyString = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "Remedy_{0}", (object)(1000 + errorNumber));
            string knownMessage = FirmwareLoaderErrorRemedies.ResourceManager.GetString(resourceKeyString);
            // Name replacement runs only on a found, non-empty remedy; otherwise null or empty is
            // returned unchanged.
            if (!string.IsNullOrEmpty(knownMessage))
            {
                var customization = Engineering.SystemManager.GetService<ICustomization>();
                knownMessage = customization.ReplaceCompanyName(knownMessage);
                knownMessage = customization.ReplaceProductNames(knownMessage);
            }
            return knownMessage;
        }

        /// <summary>
        /// Gets the information text for the specified information id.
        /// </summary>
        /// <param name="infoId">The information id.</param>
        /// <param name="data">The data.</param>
        public static string GetInfoText(int infoId, string data)
        {
            // Info keys use no offset and are zero-padded to four digits: id 5 becomes
            // "Info_0005".
            string resourceKeyString = string.Format(CultureInfo.InvariantCulture, "Info_{0:D4}", infoId);
            string knownMessage = FirmwareLoaderInfo.ResourceManager.GetString(resourceKeyString);
            string infoText = knownMessage;
            // Without data the raw resource text is returned unformatted, so a template keeps its
            // placeholder literally.
            if (!string.IsNullOrEmpty(knownMessage) && !string.IsNullOrEmpty(data))
            {
                // The resource text is used as a format string with one argument; any placeholder
                // other than {0} throws FormatException.
                infoText = string.Format(CultureInfo.InvariantCulture, knownMessage, data);
            }
            return infoText;
        }
    }
}
