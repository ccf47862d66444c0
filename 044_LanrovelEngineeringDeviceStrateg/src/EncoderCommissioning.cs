using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DorsaVo;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Pairs a code and subcode with a value kept as a string, parsed later against the device
    /// parameter.
    /// </summary>
    public class CodeValue
    {
        internal int Code;
        internal int SubCode;
        internal string Value;

        public CodeValue(int code, int subCode, string value)
        {
            Code = code;
            SubCode = subCode;
            Value = value;
        }
    }

    public class EncoderCommissioning
    {
        public static ICodeParameter GetCodeParameter(IDevice device, int code, int subCode)
        {
            return SystemManager.GetService<ICodeParameterManager>().GetCodeParameter(device, code, subCode);
        }

        /// <summary>
        /// Fills the given codeValueList with the code and subcode provided as parameter
        /// with the default value fetched by the code parameter manager from the device.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="code"></param>
        /// <param name="subCode"></param>
        /// <param name="codeValueList"></param>
        public static void SetDefaultValue(IDevice device, int code, int subCode, ICollection<CodeValue> codeValueList)
        {
            // A null device adds nothing, and the list is left unchanged.
            if (device == null)
            {
                return;
            }

            ICodeParameter codeParameter = GetCodeParameter(device, code, subCode);
            if (codeParameter != null)
            {
                // The default is stored in invariant culture so that ConvertCodeValueListToResult,
                // which parses with InvariantCulture, reads it back consistently.
                codeValueList.Add(new CodeValue(codeParameter.Code, codeParameter.SubCode,
                    Convert.ToString(codeParameter.DefaultValue.Value, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Converts a code value list containing a parameter id and a string to a result for the 
        /// strategies GetParameterObserver or GetParameterWatcher
        /// </summary>
        /// <param name="device"></param>
        /// <param name="codeValueList"></param>
        /// <returns></returns>
        public static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> ConvertCodeValueListToResult(IDevice device, IEnumerable<CodeValue> codeValueList)
        {
            // Entries whose parameter is unknown, fails to parse or is invalid are left out
            // silently; the overall result never carries an error.
            Dictionary<ParameterId, IResult<object, IParameterValue>> result =
                new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            foreach (var codeValue in codeValueList)
            {
                ICodeParameter codeParameter =
                    codeParameterManager.GetCodeParameter(device, codeValue.Code, codeValue.SubCode);

                if (codeParameter != null)
                {
                    try
                    {
                        IParseResult parseResult = codeParameterManager.Parse(codeParameter, codeValue.Value,
                            CultureInfo.InvariantCulture);
                        if (parseResult.Successful && parseResult.Value.IsValid)
                        {
                            // Dictionary.Add throws on a duplicate parameter id, and the catch
                            // below swallows it, so the first entry for an id wins.
                            result.Add(codeParameter.Id, new Result<object, IParameterValue>(codeValue.Value,
                                parseResult.Value, null));
                        }
                    }
                    catch
                    {
                        // Ignored, currently it seems that the underlying framework has a 
                        // not to be adjustable bug, which throws in some cases an exception,
                        // which cannot be caught without exporting extra classes which are 
                        // not supposed to be exported right now
                    }
                }
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, null);
        }

        public static bool HasCodeParameterWithAllowedValue(IDevice device, int code, int subCode, int allowedValue)
        {
            IAllowedValueList allowedValueList =
                GetCodeParameter(device, code, subCode)?.Option as IAllowedValueList;

            if (allowedValueList == null)
            {
                return false;
            }

            foreach (KeyValuePair<IParameterValue, string> allowedValueKeyValuePair in allowedValueList.AllowedValues)
            {
                // Allowed values are compared through their string form, so only keys whose text
                // parses as int can match.
                if (int.TryParse(allowedValueKeyValuePair.Key.Value.ToString(), out int encoderType) &&
                    encoderType.Equals(allowedValue))
                {
                    return true;
                }
            }

            return false;
        }

        public static void AddObjectValueStringToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, string valueString, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            IndexId parameterId = new IndexId(parameterOffset + index, subIndex);
            // Any earlier entry for this id is dropped so the Add calls below cannot throw on a
            // duplicate.
            if (result.ContainsKey(parameterId))
            {
                result.Remove(parameterId);
            }

            IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return;
            }

            if (parameter.ValueDataType != typeof(string))
            {
                // Hex suffix form: "0x1Fh" becomes "0x1F" and "1Fh" becomes "0x1F"; string
                // parameters are left as they are.
                Regex hexRegEx1 = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                Regex hexRegEx2 = new Regex("^([0-9A-Fa-f])+h$");
                if (hexRegEx1.IsMatch(valueString))
                {
                    valueString = valueString.Substring(0, valueString.Length - 1);
                }
                else if (hexRegEx2.IsMatch(valueString))
                {
                    valueString = "0x" + valueString.Substring(0, valueString.Length - 1);
                }
            }

            // A decimal point, or a comma when no point exists, marks a fraction. For integer
            // types the fraction is truncated, e.g. "12.7" becomes "12". An index of 0 (leading
            // separator) is not truncated.
            int idx = valueString.IndexOf(".", StringComparison.Ordinal);
            if (0 > idx)
            {
                idx = valueString.IndexOf(",", StringComparison.Ordinal);
            }

            if (0 < idx)
            {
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
            if (parseResult.Value == null || !parseResult.Successful)
            {
                string message = "Parsing value failed";
                if (!string.IsNullOrEmpty(parseResult.Message))
                {
                    message = parseResult.Message;
                }

                // Failures are still recorded under the id, with the possibly rewritten string and
                // a message, so callers can report them.
                result.Add(parameterId, new Result<string, IParameterValue>(valueString, null, message));
                return;
            }

            // A non-null validation message marks the value as invalid even when IsValid is true.
            if (!parseResult.Value.IsValid || parseResult.Value.ValidationMessage != null)
            {
                string message = "Invalid value";
                if (!string.IsNullOrEmpty(parseResult.Value.ValidationMessage))
                {
                    message = parseResult.Value.ValidationMessage;
                }

                result.Add(parameterId,
                    new Result<string, IParameterValue>(valueString, parseResult.Value, message));
                return;
            }

            result.Add(parameterId,
                new Result<string, IParameterValue>(valueString, parseResult.Value, null));
        }

        public static string CheckAndGetValueToBeSet<T>(string itemValue, string itemName, string encoderId,
            ITracing tracing)
        {
            // String values are not analysed for correctness (invalid inputs should throw an exception when trying to sending code)
            if (typeof(T) == typeof(string) && !string.IsNullOrEmpty(itemValue) &&
                !itemValue.Trim().Equals("-"))
            {
                return itemValue;
            }
            // If the parameter is numeric, it must 
            // - fit in a double value (only checks if the value is created from a string which is in scientific notation)
            // - also check if it is a uint

            // Double numeric values
            double valueDouble;
            if (typeof(T) == typeof(double) && double.TryParse(itemValue, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out valueDouble))
            {
                // Double values should be sent in invariant format to avoid invalid input of scientific notation in the control).
                return valueDouble.ToString(LXD.NUMERICFORMATPROVIDER);
            }
            uint valueUint;
            // NumberStyles.Float lets exponent input such as "1e3" parse into 1000, but fractional
            // or negative values fail and return null.
            if (typeof(T) == typeof(uint) && uint.TryParse(itemValue, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out valueUint))
            {
                // Send value in lxd format (number format)
                return valueUint.ToString(LXD.NUMERICFORMATPROVIDER);
            }

            // Log if specified. No errors should occur. If they do, an adjustment of the device code might be neccessary.
            tracing?.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"",
                itemName, encoderId);

            return null;
        }
    }
}
