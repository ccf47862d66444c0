/*
 * Base for the processors that replace placeholder tags while a protocol Word document is built.
 * It keeps the protocol arguments and the input map given by the subclass, and resolves an
 * IParameterManager from SystemManager when constructed. Subclasses combine its helpers in
 * ProcessTag: formatting a value read from XML in the regional culture, reading a parameter from
 * stored safety values or else from the device, and looking up safety functions and tests by their
 * variable names.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
    abstract class TagProcessor
    {
        protected ProtocolGenerationArguments protocolGenerationArguments;
        protected Dictionary<string, string> additionalInputs;

        /// <summary>
        /// Returns the desired value for special placeholder.
        /// </summary>
        public virtual string GetReplacementValue(string text) 
        { 
            //no neccessary for each implementation
            return text; 
        }

        /// <summary>
        /// Each subclass changes the host document in place for one placeholder Text element.
        /// </summary>
        abstract internal void ProcessTag(Text placeholder, DocumentFormat.OpenXml.Packaging.WordprocessingDocument wordProcessingDocument);

        protected IParameterManager ParameterManager
        {
            get;
        }

        internal TagProcessor(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs)
        {
            this.protocolGenerationArguments = protocolGenerationArguments;
            this.additionalInputs = additionalInputs;
            this.ParameterManager = Lanrovel.Engineering.SystemManager.GetService<IParameterManager>();
        }

        /// <summary>
        /// Takes the first descendant with that name, and a missing element gives an empty string.
        /// A value that parses as an invariant decimal is rendered again in the regional culture.
        /// Any other text, including whitespace only, is returned unchanged.
        /// </summary>
        protected string GetElementValueFromDoc(XDocument xDoc, string elementName)
        {
            // There should only be one element with the name included in the document
            string value = xDoc.Descendants(elementName).FirstOrDefault()?.Value ?? "";

            decimal result;
            // Number values from PST file is in invariant format. For egg. "SF004_MotionLossMargin" contains 29.6504936373742. This should display as in Regonal settings defined culture.
            if (!string.IsNullOrEmpty(value.Trim()) && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return result.ToString(Engineering.CultureSettings.RegionalSettings);
            }
            else
            {
                return value.ToString(Engineering.CultureSettings.RegionalSettings);
            }
        }

        /// <summary>
        /// Stored safety values come first: a non-null stored value is wrapped into a parameter
        /// value without reading the device. Otherwise the parameter is read from the device. A
        /// null or failed result, or any exception during lookup or read, returns null, so callers
        /// must handle null.
        /// </summary>
        protected IParameterValue ReadParameterValue(int index, int subIndex)
        {
            try
            {
                IIndexAddress indexAddress = protocolGenerationArguments.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);
                IParameter param = ParameterManager.GetParameter(protocolGenerationArguments.Device, new IndexId(index, subIndex));
                object paramValue = protocolGenerationArguments.SafetyParameterValueStorage.GetParameterValueAsObject(indexAddress);
                //Check in parameter storage first before reading from device
                if (paramValue != null)
                {
                    return ParameterManager.CreateParameterValue(param, paramValue, null);
                }

                IParameterResult readResult = ParameterManager.Read(param);

                return (readResult == null || readResult.HasError) ? null : readResult.ParameterValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected ISafetyFunction GetSafetyFunctionByName(string functionName)
        {
            // SingleOrDefault returns null when no function has that variable name and throws when
            // more than one does; the same holds for tests below.
            return protocolGenerationArguments.AllSafetyFunctions.SingleOrDefault(safetyFunc => safetyFunc.FunctionNameForVariable == functionName);
        }

        protected ISafetyTest GetSafetyTestByName(string testName)
        {
            var allSafetyTests = protocolGenerationArguments.AllSafetyTests;
            // A missing test list is treated as no match.
            if (allSafetyTests == null)
            {
                return null;
            }

            return allSafetyTests.SingleOrDefault(safetyTest => safetyTest.TestNameForVariable == testName);
        }
    }
}
