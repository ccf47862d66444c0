/*
 * Static helpers that turn encoder and code-parameter data into a dictionary keyed by ParameterId,
 * where each entry pairs the input text with a parsed parameter value and an error message or
 * null. Code-based values are found through the code parameter manager and parsed with invariant
 * culture. Index-based values are first normalised (hex suffix, trailing fraction) and then parsed
 * with the numeric format provider into a dictionary the caller owns. CheckAndGetValueToBeSet
 * checks raw text for a target type before it reaches AddObjectValueStringToResultList, and
 * CodeValue carries one code, subcode and value from SetDefaultValue to
 * ConvertCodeValueListToResult.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Strings;

#endregion

namespace Lanrovel.Engineering.StrategyLibrary
{
    internal class EncoderCommissioning
    {
        /// <summary>
        /// Gets the code parameter from the system-wide service; callers here treat a null result
        /// as "no such code/subcode on this device".
        /// </summary>
        internal static ICodeParameter GetCodeParameter(IDevice device, int code, int subCode)
        {
            return SystemManager.GetService<ICodeParameterManager>().GetCodeParameter(device, code, subCode);
        }

        /// <summary>
        /// Adds nothing for a null device or an unknown code/subcode; codeValueList is used without
        /// a null check, so callers pass an existing collection.
        /// </summary>
        internal static void SetDefaultValue(IDevice device, int code, int subCode, ICollection<CodeValue> codeValueList)
        {
            if (null == device) return;

            ICodeParameter codeParameter = GetCodeParameter(device, code, subCode);
            if (null != codeParameter)
            {
                // Code and subcode come from the found parameter, and the default is written as
                // invariant-culture text so ConvertCodeValueListToResult can parse it back the
                // same way.
                codeValueList.Add(new CodeValue(codeParameter.Code, codeParameter.SubCode, 
                    Convert.ToString(codeParameter.DefaultValue.Value, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Only entries that resolve to a code parameter and parse to a valid value reach the
        /// dictionary; the others are dropped without a message, so the outer result never carries
        /// an error.
        /// </summary>
        internal static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> ConvertCodeValueListToResult(
            IDevice device, IEnumerable<CodeValue> codeValueList)
        {
            // Preprocess and parse as preparation for download...
            Dictionary<ParameterId, IResult<object, IParameterValue>> internalResult = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
            ICodeParameterManager parameterManager = SystemManager.GetService<ICodeParameterManager>();

            foreach (CodeValue codeValue in codeValueList)
            {
                ICodeParameter codeParameter = parameterManager.GetCodeParameter(device, codeValue.Code, codeValue.SubCode);

                if (null != codeParameter)
                {
                    try
                    {
                        // Invariant culture matches the text written by SetDefaultValue.
                        IParseResult parseResult = parameterManager.Parse(codeParameter, codeValue.Value, CultureInfo.InvariantCulture);

                        if (parseResult.Successful && parseResult.Value.IsValid)
                        {
                            // Add sits inside the try, so a second entry for the same parameter id
                            // throws, is swallowed, and the first valid value for that id is kept.
                            internalResult.Add(codeParameter.Id,
                                new Result<object, IParameterValue>(codeValue.Value, parseResult.Value, null));
                        }
                    }
                    catch
                    {
                        // Nothing to do...
                    }
                }
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(internalResult, null);
        }

        /// <summary>
        /// True only if the parameter's option is an allowed-value list with a key that parses to
        /// an int equal to allowedValue. Example: keys 0, 1, 2 and allowedValue 2 give true; a
        /// missing parameter or any other option type gives false.
        /// </summary>
        internal static bool HasCodeParameterWithAllowedValue(IDevice device, int code, int subCode, int allowedValue)
        {
            IAllowedValueList avl = GetCodeParameter(device, code, subCode)?.Option as IAllowedValueList;
            if (null == avl)
            {
                return false;
            }

            foreach (var item in avl.AllowedValues)
            {
                if (int.TryParse(item.Key.Value.ToString(), out int parsedValue) && parsedValue.Equals(allowedValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The id is parameterOffset + index; for example offset 0, index 0x2C02 and subIndex 1
        /// give IndexId(0x2C02, 1).
        /// </summary>
        internal static void AddObjectValueStringToResultList(
            IDevice device, 
            int parameterOffset, 
            IParameterManager parameterManager,
            int index,
            int subIndex,
            string valueString, 
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            IndexId id = new IndexId(parameterOffset + index, subIndex);
            // Removing first lets a later call replace an earlier one; because this runs before
            // the lookup, an unknown parameter still drops the old entry and adds nothing.
            if (result.ContainsKey(id))
            {
                result.Remove(id);
            }

            IParameter parameter = parameterManager.GetParameter(device, id);
            if (null == parameter)
            {
                return;
            }

            // Hex text is only rewritten for non-string parameters: "0x1Fh" becomes "0x1F" and
            // "1Fh" becomes "0x1F".
            if (parameter.ValueDataType != typeof(string))
            {
                Regex hexadecimalRegexT218 = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                Regex hexadecimalRegexT214 = new Regex("^([0-9A-Fa-f])+h$");
                if (hexadecimalRegexT218.IsMatch(valueString))
                {
                    // Cut off "h"; Firmware only supports "0x" as prefix
                    valueString = valueString.Substring(0, valueString.Length - 1);
                }
                else if (hexadecimalRegexT214.IsMatch(valueString))
                {
                    // Cut off "h" and add 0x as prefix
                    valueString = "0x" + valueString.Substring(0, valueString.Length - 1);
                }
            }

            // Cut off fraction, if any (Radiobutton values have a trailing ".0")
            int idx = valueString.IndexOf(".", StringComparison.Ordinal);
            // A comma is only searched for when there is no dot.
            if (0 > idx)
            {
                idx = valueString.IndexOf(",", StringComparison.Ordinal);
            }
            // Index 0 is left alone, so a leading separator is not cut; "3.0" for a uint parameter
            // becomes "3", while a double parameter keeps "3.0".
            if (0 < idx)
            {
                // Cut off fraction
                if (parameter.ValueDataType == typeof(byte)
                    || parameter.ValueDataType == typeof(ushort)
                    || parameter.ValueDataType == typeof(uint)
                    || parameter.ValueDataType == typeof(ulong)
                    || parameter.ValueDataType == typeof(sbyte)
                    || parameter.ValueDataType == typeof(short)
                    || parameter.ValueDataType == typeof(int)
                    || parameter.ValueDataType == typeof(long))
                {
                    valueString = valueString.Substring(0, idx);
                }
            }

            IParseResult parseResult = parameterManager.Parse(parameter, valueString, LXD.NUMERICFORMATPROVIDER);
            // A failed parse is still stored, with a null value and a message, so the caller sees
            // one result per id and gets no exception.
            if (null == parseResult.Value || !parseResult.Successful)
            {
                string message = "Parsing value failed";
                if (!string.IsNullOrEmpty(parseResult.Message))
                {
                    message = parseResult.Message;
                }
                result.Add(id, new Result<string, IParameterValue>(valueString, null, message));
                return;
            }

            // The value counts as invalid if IsValid is false or if any validation message is set,
            // even when IsValid is true.
            if (!parseResult.Value.IsValid || null != parseResult.Value.ValidationMessage)
            {
                string message = "Invalid value";
                if (!string.IsNullOrEmpty(parseResult.Value.ValidationMessage))
                {
                    message = parseResult.Value.ValidationMessage;
                }
                result.Add(id, new Result<string, IParameterValue>(valueString, parseResult.Value, message));
                return;
            }

            result.Add(id, new Result<string, IParameterValue>(valueString, parseResult.Value, null));
        }

        /// <summary>
        /// Only string, double and uint are handled. Strings pass unchanged unless they are empty
        /// or just "-" after trimming. Numbers are parsed and formatted again with the numeric
        /// format provider. Any other T, or text that fails to parse, falls through to the trace
        /// and returns null.
        /// </summary>
        internal static string CheckAndGetValueToBeSet<T>(string itemValue, string itemName, string encoderId, ITracing tracing)
        {
            if (typeof(T) == typeof(string)
                && !string.IsNullOrEmpty(itemValue)
                && !itemValue.Trim().Equals("-"))
            {
                return itemValue;
            }
            if (typeof(T) == typeof(double)
                && double.TryParse(itemValue, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out double itemValueAsDouble))
            {
                return itemValueAsDouble.ToString(LXD.NUMERICFORMATPROVIDER);
            }
            if (typeof(T) == typeof(uint)
                && uint.TryParse(itemValue, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out uint itemValueAsUint))
            {
                return itemValueAsUint.ToString(LXD.NUMERICFORMATPROVIDER);
            }

            // Tracing may be null; the null return tells the caller to skip this entry.
            tracing?.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"",
                new object[] { itemName, encoderId });
            return null;
        }
    }

    /// <summary>
    /// Holds one code, subcode and value text; SetDefaultValue fills Value with invariant-culture
    /// text.
    /// </summary>
    internal class CodeValue
    {
        internal int Code;
        internal int SubCode;
        internal string Value;

        internal CodeValue(int code, int subCode, string value)
        {
            Code = code;
            SubCode = subCode;
            Value = value;
        }
    }
}
