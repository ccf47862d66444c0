using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.IO;
using System.Xml.XPath;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    /// <summary>
    /// Contains helper functions for SDD 
    /// </summary>
    public static class SddHelpers
    {
        /// <summary>
        /// retrieve an SDD attribute, throw exception if does not exist
        /// </summary>
        /// <param name="nav">navigator to XPATH</param>
        /// <param name="stAttr">attribute to retrieve</param>
        /// <returns>attribute value</returns>
        public static string GetMandatoryAttribute(XPathNavigator nav, string stAttr)
        {
            // GetAttribute returns an empty string both for a missing attribute and for an empty
            // value, so both are rejected.
            string stAttrValue = nav.GetAttribute(stAttr, String.Empty);

            if (String.Empty == stAttrValue)
            {
                throw new SafetyException(String.Format(StringsSafety.ErrorParsingSddAttribNotFound0, stAttr));
            }

            return stAttrValue;
        }

        /// <summary>
        /// Check sdd file agains crc file
        /// </summary>
        /// <param name="abSddFile">sdd file</param>
        /// <param name="abCrc">crc file</param>
        /// <returns>sdd file crc</returns>
        public static uint CheckSddFileAgainstCrcFile(byte[] abSddFile, byte[] abCrc)
        {
            // The returned value is the checksum taken from the checksum file, and it is returned
            // only after the description file has matched it.
            uint uSddFileCrc = ObjectsCommon.ConvertByteArrayToUIntCrc(abCrc);
            if (!ObjectsCommon.CheckByteArrayAgainstCRC(abSddFile, uSddFileCrc))
            {
                throw new SafetyException(StringsSafety.LIOCrcFileValidationFailed);
            }

            return uSddFileCrc;
        }

        /// <summary>
        /// read file ID from sdd file
        /// </summary>
        /// <param name="abFile">sdd file which should be read</param>
        /// <returns>file id</returns>
        public static string GetFileIdFromSddFile(byte[] abFile)
        {
            // Stays empty if any of the facet, info or file id nodes is missing.
            string stFileId = String.Empty;
            MemoryStream memStream = new MemoryStream(abFile);

            // read compact sdd file
            XPathDocument doc = new XPathDocument(memStream);
            XPathNavigator nav = doc.CreateNavigator();

            if (nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty))
            {
                // file id
                if (nav.MoveToChild(SddStrings.NODE_INFO, string.Empty))
                {
                    if (nav.MoveToChild(SddStrings.NODE_FILE_ID, string.Empty))
                    {
                        stFileId = nav.Value;
                    }
                }
            }

            return stFileId;
        }

        /// <summary>
        /// reads all languages from sdd
        /// </summary>
        /// <param name="sddNavDeviceFacet"></param>
        /// <returns>list of languages</returns>
        public static Dictionary<string, Dictionary<string, string>> ReadLanguages(XPathNavigator sddNavDeviceFacet)
        {
            Dictionary<string, Dictionary<string, string>> dictLanguages = new Dictionary<string, Dictionary<string, string>>();

            // This navigator is moved into the language nodes and is not moved back, so callers
            // should pass a clone if they need it afterwards.
            if (sddNavDeviceFacet.MoveToChild(SddStrings.NODE_LANGUAGES, String.Empty))
            {
                if (sddNavDeviceFacet.MoveToChild(SddStrings.NODE_LANGUAGE, String.Empty))
                {
                    string stLangKey = sddNavDeviceFacet.GetAttribute(SddStrings.ATTR_KEY, string.Empty);
                    if (stLangKey != String.Empty)
                    {
                        // Languages without a key are skipped; a repeated key overwrites the
                        // earlier language.
                        dictLanguages[stLangKey] = ReadOneLanguage(sddNavDeviceFacet);
                    }

                    while (sddNavDeviceFacet.MoveToNext(SddStrings.NODE_LANGUAGE, String.Empty))
                    {
                        stLangKey = sddNavDeviceFacet.GetAttribute(SddStrings.ATTR_KEY, string.Empty);
                        if (stLangKey != String.Empty)
                        {
                            dictLanguages[stLangKey] = ReadOneLanguage(sddNavDeviceFacet);
                        }
                    }
                }
            }

            return dictLanguages;
        }

        /// <summary>
        /// Reads one language from sdd file
        /// </summary>
        /// <param name="sddNavLanguage">Language navigator</param>
        /// <returns>list of key/value pair for one language</returns>
        private static Dictionary<string, string> ReadOneLanguage(XPathNavigator sddNavLanguage)
        {
            Dictionary<string, string> dictOneLanguage = new Dictionary<string, string>();
            // Texts without a key are skipped; a repeated key keeps the last value.
            if (sddNavLanguage.MoveToChild(SddStrings.NODE_TEXT, String.Empty))
            {
                string stKey = sddNavLanguage.GetAttribute(SddStrings.ATTR_KEY, string.Empty);
                if (stKey != String.Empty)
                {
                    dictOneLanguage[stKey] = sddNavLanguage.Value;
                }

                while (sddNavLanguage.MoveToNext(SddStrings.NODE_TEXT, String.Empty))
                {
                    stKey = sddNavLanguage.GetAttribute(SddStrings.ATTR_KEY, string.Empty);
                    if (stKey != String.Empty)
                    {
                        dictOneLanguage[stKey] = sddNavLanguage.Value;
                    }
                }

                // Returns to the language node so the caller's MoveToNext finds the next language;
                // when there are no texts the navigator has not moved.
                sddNavLanguage.MoveToParent();
            }

            return dictOneLanguage;
        }
    }
}
