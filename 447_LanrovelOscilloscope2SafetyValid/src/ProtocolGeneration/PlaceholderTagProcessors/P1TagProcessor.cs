/*
 * Resolves "{P1;...}" placeholders in the Word protocol. ProcessTag rewrites a merged placeholder
 * Text node in place, or deletes the node when nothing resolves. GetReplacementValue serves the
 * inline substitution that WordContentManager runs inside other placeholders. ProcessTag looks a
 * name up first in the additional inputs, then checks for the tool version, then treats it as a
 * "DeviceData.x" or "MachineData.x" path into the loaded XML.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
    internal class P1TagProcessor : TagProcessor
    {
        internal P1TagProcessor(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs) : base(protocolGenerationArguments, additionalInputs)
        {
        }

        internal override void ProcessTag(Text placeholder, WordprocessingDocument wordProcessingDocument)
        {
            var textAfterReplacement = GetResolvedText(placeholder.Text);

            // A null result deletes the Text element, so an unresolved placeholder disappears from
            // the output rather than leaving its raw braces.
            if (textAfterReplacement == null)
            {
                placeholder.Remove();
                return;
            }

            placeholder.Text = textAfterReplacement;
        }

        /// <summary>
        /// Only additional inputs are consulted here. Returning the input unchanged tells
        /// WordContentManager that the match cannot be replaced, and it moves on to the next match.
        /// </summary>
        public override string GetReplacementValue(string text)
        {
            var variableName = GetVariableName(text);
            if (additionalInputs.ContainsKey(variableName))
            {
                return additionalInputs[variableName];
            }
            return text;
        }

        private string GetVariableName(string placeholderText)
        {
            // Removes every brace and every "P1;" occurrence, e.g. "{P1;DeviceData.Name}" becomes
            // "DeviceData.Name".
            return placeholderText.Replace("{", string.Empty).Replace("}", string.Empty).Replace("P1;", string.Empty).Trim();
        }

        private string GetResolvedText(string placeholder)
        {
            string variableName = GetVariableName(placeholder);
            if (additionalInputs.ContainsKey(variableName))
            {
                var text = additionalInputs[variableName];
                // A key found in the inputs that is neither Function nor TestName yields null, and
                // the version and XML lookups below are never tried for it.
                switch (variableName)
                {
                    case "Function":
                        var safetyFunction = GetSafetyFunctionByName(text);
                        if (safetyFunction == null) return null;
                        return safetyFunction.FunctionNameForDialog;
                    case "TestName":
                        var safetyTest = GetSafetyTestByName(text);
                        if (safetyTest == null) return null;
                        return safetyTest.TestNameForDialog;
                    default:
                        return null;
                }
            }

            if ("SoftwareToolAndVersion" == variableName)
            {
                return protocolGenerationArguments.SoftwareToolAndVersion;
            }

            // Only the first two dot-separated segments are used, so "DeviceData.A.B" reads
            // element "A", and a name without a dot resolves to null.
            var data = variableName.Split('.');
            if (data.Length < 2)
            {
                return null;
            }
            switch (data[0])
            {
                case "DeviceData":
                    return GetElementValueFromDoc(protocolGenerationArguments.DeviceData, data[1]);
                case "MachineData":
                    return GetElementValueFromDoc(protocolGenerationArguments.MachineData, data[1]);

                default:
                    return null;
            }
        }
    }
}
