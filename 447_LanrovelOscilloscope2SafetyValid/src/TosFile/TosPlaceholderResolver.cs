/*
 * Turns a TOS XML file, given as bytes, into a LOS XmlDocument by replacing placeholders in its
 * raw markup. The single "{P8}" token becomes the target platform name. Each distinct "{P9,name}"
 * placeholder is then resolved by a value provider, chosen by the name's prefix or suffix. The
 * tool base and parameter storage are kept in properties so that the P9 step can pass them to the
 * providers it creates.
 */
extern alias OscilloscopeContract;
using OscilloscopeContract::Lanrovel.Engineering.Oscilloscope.Contracts;
using OscilloscopeContract::Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class TosPlaceholderResolver
    {
        /// <summary>
        /// Matches "{P9,name}" where the name holds only letters, digits, underscores and spaces.
        /// For example, "{P9,tb_1}" matches, while "{P9,a-b}" does not.
        /// </summary>
        private const string P9RegexString = @"\{P9,([a-zA-Z0-9_ ]*)\}";
        private const string P8Placeholder = "{P8}";

        private IToolBase Toolbase { get; set; }
        private ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        /// <summary>
        /// The two properties must be assigned before ReplaceP9Placeholders runs, because the
        /// providers are built from them.
        /// </summary>
        internal XmlDocument ConvertTosFileToLosFile(byte[] tosFile, IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;

            var losXmlDocument = new XmlDocument();

            using (var tosMemoryStream = new System.IO.MemoryStream(tosFile))
            {
                losXmlDocument.Load(tosMemoryStream);
                tosMemoryStream.Close();
            }

            // P8 is replaced first, so the P9 scan runs on markup that already contains the
            // platform name.
            var p8Value = toolBase.TargetPlatformName;
            ReplaceP8Placeholder(losXmlDocument, p8Value);
            ReplaceP9Placeholders(losXmlDocument);
            return losXmlDocument;
        }

        private string[] GetP9Placeholders(XmlDocument tosDocument)
        {
            List<string> matches = new List<string>();
            const RegexOptions options = RegexOptions.Multiline;
            foreach (Match m in Regex.Matches(tosDocument.InnerXml, P9RegexString, options))
            {
                matches.Add(m.Value);
            }

            // Duplicates are dropped because a single string Replace already changes every
            // occurrence of a placeholder.
            return matches.Distinct().ToArray();
        }

        private string GetPlaceHolderText(string placeholder)
        {
            // Example: "{P9,tb_1}" becomes "P9,tb_1", which splits into "P9" and "tb_1", so "tb_1"
            // is returned. Without a comma the result is empty.
            var splitInput = placeholder.Replace("{", "").Replace("}", "").Split(',');
            if (splitInput.Length > 1)
            {
                return splitInput[1];
            }
            return string.Empty;
        }

        private void ReplaceP8Placeholder(XmlDocument tosDocument, string value)
        {
            // The replacement is done on the raw markup, and the whole document is reparsed when
            // InnerXml is assigned. The value is therefore read as XML rather than as plain text.
            tosDocument.InnerXml = tosDocument.InnerXml.Replace(P8Placeholder, value);
        }

        private void ReplaceP9Placeholders(XmlDocument tosDocument)
        {
            var p9Placeholders = GetP9Placeholders(tosDocument);

            var timebaseProvider = new TimebasePlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var offsetProvider = new OffsetPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var resProvider = new ResPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var frProvider = new FaultReactionPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var dmProvider = new DiagnosticMarksPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var vedeProvider = new ChannelDeactivationPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);
            var slsSHomPlaceholderValueProvider = new SlsSHomPlaceholderValueProvider(Toolbase, SafetyParameterValueStorage);

            foreach (var placeHolder in p9Placeholders)
            {
                var placeHolderText = GetPlaceHolderText(placeHolder);
                var valueToUseForReplacement = string.Empty;

                // The prefixes are tried in this order, then the "vis" suffix, then the exact name
                // "sls_shom". A name matching none of them keeps the empty string, so its
                // placeholder is erased from the document.
                if (placeHolderText.StartsWith("tb"))
                {
                    valueToUseForReplacement = timebaseProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.StartsWith("off"))
                {
                    valueToUseForReplacement = offsetProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.StartsWith("res"))
                {
                    valueToUseForReplacement = resProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.StartsWith("fr"))
                {
                    valueToUseForReplacement = frProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.StartsWith("dm"))
                {
                    valueToUseForReplacement = dmProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.EndsWith("vis"))
                {
                    valueToUseForReplacement = vedeProvider.GetResolvedValue(placeHolderText);
                }
                else if (placeHolderText.Equals("sls_shom"))
                {
                    valueToUseForReplacement = slsSHomPlaceholderValueProvider.GetResolvedValue(placeHolderText);
                }

                // Each assignment reparses the full document, once per distinct placeholder.
                tosDocument.InnerXml = tosDocument.InnerXml.Replace(placeHolder, valueToUseForReplacement);
            }
        }
    }
}
