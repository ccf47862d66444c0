/*
 * Reads safety parameter list options from an optional XML element, using defaults when the
 * element or a value is missing.
 */
using System;
using Lanrovel.Engineering.Customization.Contracts.Model;
using System.Xml.Linq;

namespace Lanrovel.Engineering.Customization
{
    public class SafetyParameterList : ISafetyParameterList
    {
        #region fields

        private readonly XElement safetyParameterListElement;
        #endregion

        #region construction

        public SafetyParameterList(XElement safetyParameterListElement)
        {
            this.safetyParameterListElement = safetyParameterListElement;
        }
        #endregion

        #region ISafetyParameterList members

        /// <summary>
        /// Falls back to a fixed built-in string when no DefaultDownloadPassword is configured. An
        /// empty element yields an empty string, not the fallback.
        /// </summary>
        public string DefaultDownloadPassword =>
                safetyParameterListElement?.Element("DefaultDownloadPassword")?.Value
                ?? "<default-download-password>";

        public bool UsePrintHeader
        {
            get
            {
                // A missing element and unparsable text both give true, so the print header is
                // used unless it is set to false.
                var tempString = safetyParameterListElement?.Element("UsePrintHeader")?.Value;

                if (tempString == null)
                {
                    return true;
                }
                bool result;
                if (Boolean.TryParse(tempString, out result))
                {
                    return result;
                }

                return true;
            }
        }
        #endregion
    }
}
