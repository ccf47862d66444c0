/*
 * Helpers that turn commissioning input into parameter values and record each outcome in a
 * caller-owned dictionary keyed by IndexId, with the index shifted by a parameter offset.
 * AddValueStringToResultList takes text: it normalizes hex, applies a scaling factor, trims
 * decimals or length, and then parses. AddDeviceValueToResultList takes a raw object and converts
 * it to the parameter's item type. Both add one entry per call. The entry is a success with a
 * parameter value, an out-of-range success carrying the exceeded limit, or an error with the input
 * text and a message. The remaining helpers offset index lists, look up parameters, and skip
 * indices already produced as outputs of earlier steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Math = System.Math;

namespace Lanrovel.Engineering.StrategyLibrary
{
    // ReSharper disable once ClassTooLarge
    public class MotorCommissioning
    {
        /// <summary>
        /// Tolerance for treating the scaling factor as exactly 1: a factor of 1.0000005 differs by
        /// 5e-7, so no scaling is done, while 1.00001 scales.
        /// </summary>
        protected const double Epsilon = 1e-06;

        #region CommonMethods

        /// <summary>
        /// Add and change the value of the parameter Index/Subindex
        /// </summary>
        protected static void AddValueStringToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, string value, double factor, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // The subindex is kept and only the index is shifted, e.g. index 100 with offset 1000
            // becomes 1100.
            IndexId indexId = new IndexId(parameterOffset + index, subIndex);
            string newValue = value;

            // Remove the parameter if found in list
            if ( result.ContainsKey(indexId) )
            {
                // Dropping an existing entry first lets a repeated call for the same key replace
                // the earlier result; without it Add would throw on the duplicate key.
                result.Remove(indexId);
            }

            // Get parameter value
            IParameter parameter = parameterManager.GetParameter(device, indexId);
            // When the parameter is unknown, the entry stores the caller's original text, not the
            // normalized one, together with a ParameterNotFound creation error.
            if ( parameter == null )
            {
                // Make the ParameterValueCreationError
                ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterNotFound, "Parameter not found");

                // And store the error ( text )
                result.Add(indexId, new Result<string, IParameterValue>(value, null, creationError));
            }
            else
            {
                // Normalize the value string:
                if ( parameter.ValueDataType != typeof(string) )
                {
                    // Check for hexadecimal value string like "0x1234h"
                    Regex HexaPattern = new Regex(@"^0(x|X)([0-9A-Fa-f])+h$");
                    // Only for non-string parameters: "0x1234h" becomes "0x1234" by dropping the
                    // trailing h, while string parameters keep their text untouched.
                    if ( HexaPattern.IsMatch(value) )
                    {
                        newValue = value.Substring(0, value.Length - 1);
                    }

                    // Check for hexadecimal value string like "1234h"
                    Regex HexaPatternNoHeader = new Regex(@"^([0-9A-Fa-f])+h$");
                    // "1234h" becomes "0x1234". The first check is on the unchanged input, so a
                    // value already matched as "0x…h" is not prefixed a second time.
                    if ( !HexaPattern.IsMatch(value) && HexaPatternNoHeader.IsMatch(value) )
                    {
                        newValue = "0x" + value.Substring(0, value.Length - 1);
                    }
                }

                // CALCULATION OF FACTOR:
                if ( Math.Abs(1 - factor) > Epsilon )
                {
                    string excMessage = null;
                    // Scaling goes through a double in invariant culture, e.g. "2.5" with factor 4
                    // gives "10". Double parsing does not accept a "0x" prefix, so a hex value
                    // combined with a factor other than 1 ends in the error entry below.
                    try
                    {
                        newValue = ((factor) * Convert.ToDouble(newValue, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                    }
                    catch ( Exception exc )
                    {
                        excMessage = exc.Message;
                    }

                    if ( excMessage != null )
                    {
                        // On a conversion failure the entry keeps the unscaled text and the
                        // exception message, and nothing further is attempted.
                        result.Add(indexId, new Result<string, IParameterValue>(newValue, null, excMessage));
                        return;
                    }
                }

                // The decimal separator is searched as a dot first and only then as a comma, so
                // both "12.7" and "12,7" are recognized.
                int posSubStrDot = newValue.IndexOf(".", StringComparison.Ordinal);
                if ( posSubStrDot < 0 )
                {
                    posSubStrDot = newValue.IndexOf(",", StringComparison.Ordinal);
                }
                // A separator at position 0, as in ".5", is not treated as a fraction, so such
                // text is passed unchanged to the parser.
                if ( posSubStrDot > 0 )
                {
                    if ( parameter.ValueDataType == typeof(byte) || parameter.ValueDataType == typeof(ushort) || parameter.ValueDataType == typeof(uint) || parameter.ValueDataType == typeof(ulong) || parameter.ValueDataType == typeof(sbyte)
                         || parameter.ValueDataType == typeof(short) || parameter.ValueDataType == typeof(int) || parameter.ValueDataType == typeof(long) )
                    {
                        // Integer types lose the fraction by truncation, not rounding: "12.7"
                        // becomes "12", and "3" scaled by 0.5 gives "1.5" and then "1".
                        newValue = newValue.Substring(0, posSubStrDot);
                    }
                }

                // Parse the value string of parameters with STRING option
                IStringOption stringValue = parameter.Option as IStringOption;
                // A length of 0 means no limit. Otherwise longer text is cut, e.g. a maximum of 4
                // turns "ABCDEF" into "ABCD".
                if ( stringValue != null && stringValue.Length > 0 && newValue.Length > stringValue.Length )
                {
                    // Truncate the string to the maximum string length of the parameter
                    newValue = newValue.Substring(0, stringValue.Length);
                }

                // Parse the value for internal format
                IParseResult parseResult = parameterManager.Parse(parameter, newValue, LXD.NUMERICFORMATPROVIDER);
                // Parsing uses the engineering numeric format provider rather than invariant
                // culture. A null value counts as a failure even if the parse reports success.
                if ( parseResult.Value == null || !(parseResult.Successful) )
                {
                    // Error Handling in case parsing the value string

                    // Fill the item with a message if possible
                    string errorText = "Parsing value failed";
                    if ( !string.IsNullOrEmpty(parseResult.Message) )
                    {
                        errorText = parseResult.Message;
                    }

                    // And store the error
                    result.Add(indexId, new Result<string, IParameterValue>(
                                            newValue,
                                            null,
                                            errorText));
                }
                else
                {
                    // In case parsing to internal format was successful then check the parsed value for validity of the range

                    if ( !parseResult.Value.IsValid || parseResult.Value.ValidationMessage != null )
                    {
                        // A value that fails validation only because it lies beyond a valid limit
                        // of a linear option is accepted, and the limit is reported alongside it.
                        bool isIntentionallyInvalid = false;
                        IParameterValue limitParameterValue = null;
                        ILinearValue lv = parameter.Option as ILinearValue;
                        if ( lv != null && parseResult.Value.Value != null )
                        {
                            // The parsed value and both limits are compared as doubles. With
                            // limits 0..100, an input of 120 selects HighLimit and −5 selects
                            // LowLimit.
                            Double value2ParameterSet = Convert.ToDouble(parseResult.Value.Value);
                            Double upperLimit = Convert.ToDouble(lv.HighLimit.Value);
                            Double lowerLimit = Convert.ToDouble(lv.LowLimit.Value);

                            if ( value2ParameterSet > upperLimit && lv.HighLimit.IsValid )
                            {
                                // Upper limit
                                limitParameterValue = lv.HighLimit;
                                isIntentionallyInvalid = true;
                            }
                            // This check runs after the upper one, so if both conditions held the
                            // lower limit would be the one reported.
                            if ( value2ParameterSet < lowerLimit && lv.LowLimit.IsValid )
                            {
                                // Lower limit
                                limitParameterValue = lv.LowLimit;
                                isIntentionallyInvalid = true;
                            }
                        }

                        // This entry's first slot holds the parsed IParameterValue instead of
                        // text, and its error is null, which distinguishes it from the plain
                        // success and error entries.
                        if ( isIntentionallyInvalid )
                        {
                            // All in order --> do!
                            result.Add(indexId, new Result<object, IParameterValue>(
                                                    parseResult.Value,
                                                    limitParameterValue,
                                                    null));
                        }
                        else
                        {
                            // Error Handling in case the parsed value is invalid

                            // Fill the item with a message if possible
                            string errorMsg = "Invalid value";
                            // Any other invalid value is recorded as an error that keeps both the
                            // text and the parsed value, so the caller can still inspect what was
                            // parsed.
                            if ( !string.IsNullOrEmpty(parseResult.Value.ValidationMessage) )
                            {
                                errorMsg = parseResult.Value.ValidationMessage;
                            }

                            // And store the error
                            result.Add(indexId, new Result<string, IParameterValue>(
                                                    newValue,
                                                    parseResult.Value,
                                                    errorMsg));
                        }
                    }
                    else
                    {
                        // All in order --> do!

                        // Create the internal representation from parsed result
                        object internalValue = parseResult.Value.DeviceValue;
                        // The stored value is rebuilt from the parsed device representation, using
                        // the parameter attached to the parse result.
                        IParameterValue parameterValue = parameterManager.CreateParameterValue(parseResult.Value.Parameter, null, internalValue);

                        result.Add(indexId, new Result<string, IParameterValue>(newValue, parameterValue, null));
                    }
                }
            }
        }

        /// <summary>
        /// Add and change the value of the parameter Index/Subindex
        /// </summary>
        protected static void AddDeviceValueToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, object deviceValue, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // Same keying as the string path: the offset is added to the index and the subindex is
            // kept.
            IndexId indexId = new IndexId((index + parameterOffset), subIndex);

            // Remove the parameter if found in list
            if ( result.ContainsKey(indexId) )
            {
                result.Remove(indexId);
            }

            // Get parameter value
            IParameter parameter = parameterManager.GetParameter(device, indexId);
            if ( parameter == null )
            {
                // Make the ParameterValueCreationError
                ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterNotFound, "Parameter not found");

                // And store the error ( text )
                result.Add(indexId, new Result<string, IParameterValue>(deviceValue.ToString(), null, creationError));
            }
            else
            {
                // Change type of deviceValue to the type the parameter expect:
                object internalDeviceValue;
                try
                {
                    // The conversion is to the parameter's item type in invariant culture. Unlike
                    // the string path, a double 12.7 becomes 13 for an integer item type, because
                    // Convert rounds. An overflowing or non-convertible value throws, and the
                    // catch below turns that into an error entry.
                    internalDeviceValue = Convert.ChangeType(deviceValue, parameter.ItemDataType.GetDataType(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    result.Add(indexId, new Result<string, IParameterValue>(deviceValue.ToString(), null, "Changing value type failed."));
                    return;
                }

                var parameterValue = parameterManager.CreateParameterValue(parameter, null, internalDeviceValue);
                // A null from value creation is recorded as an error instead of being stored as a
                // success.
                if ( parameterValue == null )
                {
                    result.Add(indexId, new Result<string, IParameterValue>(deviceValue.ToString(), null, "Creating value failed."));
                    return;
                }

                // Only IsValid is checked here. The string path also treats a non-null
                // ValidationMessage as invalid.
                if ( !parameterValue.IsValid )
                {
                    bool isIntentionallyInvalid = false;
                    IParameterValue limitParameterValue = null;
                    ILinearValue lv = parameter.Option as ILinearValue;
                    if ( lv != null && parameterValue.Value != null )
                    {
                        // The same limit rule as the string path: e.g. 150 against a valid high
                        // limit of 100 yields an accepted entry carrying HighLimit.
                        Double value2ParameterSet = Convert.ToDouble(parameterValue.Value);
                        Double upperLimit = Convert.ToDouble(lv.HighLimit.Value);
                        Double lowerLimit = Convert.ToDouble(lv.LowLimit.Value);

                        if ( value2ParameterSet > upperLimit && lv.HighLimit.IsValid )
                        {
                            // Upper limit
                            limitParameterValue = lv.HighLimit;
                            isIntentionallyInvalid = true;
                        }
                        if ( value2ParameterSet < lowerLimit && lv.LowLimit.IsValid )
                        {
                            // Lower limit
                            limitParameterValue = lv.LowLimit;
                            isIntentionallyInvalid = true;
                        }
                    }

                    if ( isIntentionallyInvalid )
                    {
                        // As in the string path, the first slot holds the IParameterValue and the
                        // exceeded limit is in the second.
                        result.Add(indexId, new Result<object, IParameterValue>(parameterValue, limitParameterValue, null));
                    }
                    else
                    {
                        // Fill the item with a message if possible
                        string errorMsg = "Invalid value";
                        if ( !string.IsNullOrEmpty(parameterValue.ValidationMessage) )
                        {
                            errorMsg = parameterValue.ValidationMessage;
                        }

                        // And store the error
                        result.Add(indexId, new Result<string, IParameterValue>(
                                                deviceValue.ToString(),
                                                parameterValue,
                                                errorMsg));
                    }
                }
                else
                {
                    // All in order --> do!
                    result.Add(indexId, new Result<string, IParameterValue>(deviceValue.ToString(), parameterValue, null));
                }
            }
        }

        /// <summary>
        /// Shifts every index by the offset and drops duplicates produced along the way, keeping
        /// first-seen order.
        /// </summary>
        protected static IList<IndexId> GetIndexIdListWithOffset(IList<IndexId> inputParameterIdList, int parameterOffset)
        {
            // Movements have to be done behind the last one (can be found in the related device context)
            if ( parameterOffset == 0 )
            {
                // With a zero offset the caller's own list instance comes back unchanged,
                // duplicates included, so changes to the returned list affect the input.
                return inputParameterIdList;
            }

            List<IndexId> resultIndexIdList = new List<IndexId>();
            foreach ( IndexId indexId in inputParameterIdList )
            {
                // E.g. offset 1000 maps (100,1) to (1100,1). Two inputs that map to the same pair
                // appear once in the result.
                IndexId tmpIndexId = new IndexId(indexId.Index + parameterOffset, indexId.SubIndex);
                if ( !resultIndexIdList.Contains(tmpIndexId) )
                {
                    resultIndexIdList.Add(tmpIndexId);   
                }
            }
            return resultIndexIdList;
        }

        /// <summary>
        /// Fills the dictionary with a lookup for each new index and returns how many of those
        /// lookups found nothing.
        /// </summary>
        protected static int GetParameterFromIndexIdList(IDevice device, IParameterManager parameterManager, IEnumerable<IndexId> indexIdList, IDictionary<ParameterId, IParameter> result)
        {
            int countNotFoundParameter = 0;
            foreach ( IndexId indexId in indexIdList )
            {
                // Get parameter value only in case the ParameterId is not yet found or stored
                if ( !(result.ContainsKey(indexId)) )
                {
                    IParameter parameter = parameterManager.GetParameter(device, indexId);
                    // Null is stored for an unknown parameter, so it is remembered as looked up
                    // and is not fetched again.
                    result.Add(indexId, parameter);
                    if ( parameter == null )
                    {
                        countNotFoundParameter += 1;
                    }
                }
            }
            return countNotFoundParameter;
        }

        /// <summary>
        /// Returns the indices that no earlier step produces, in input order. Duplicates in the
        /// input remain.
        /// </summary>
        protected static IList<IndexId> ReduceIndexIdListByUsingOutputsOfPreviousSteps(IEnumerable<IndexId> indexIdList, ICollection<IndexId> outputsOfPreviousSteps)
        {
            List<IndexId> resultIndexIdList = new List<IndexId>();
            foreach ( IndexId indexId in indexIdList )
            {
                if ( outputsOfPreviousSteps.Contains(indexId) )
                {
                    // Do Nothing because the parameter is an output of a previous step!
                }
                else
                {
                    resultIndexIdList.Add(indexId);
                }
            }
            return resultIndexIdList;
        }

        /// <summary>
        /// A linear scan that returns the first value whose parameter id equals the index, or null
        /// when none does.
        /// </summary>
        protected static IParameterValue GetParameterValueWithIndexId(IEnumerable<IParameterValue> parameterValueList, IndexId indexId)
        {
            foreach ( IParameterValue parameterValue in parameterValueList )
            {
                if ( parameterValue.Parameter.Id.Equals(indexId) )
                {
                    return parameterValue;
                }
            }

            return null;
        }

        protected static bool ParameterIsOutputOfPreviousStep(IList<IndexId> outputIndexIdListOfPreviousSteps, IndexId indexId)
        {
            // A plain membership test against the collected outputs of earlier steps.
            return outputIndexIdListOfPreviousSteps.Contains(indexId);
        }
        #endregion
    }
}
