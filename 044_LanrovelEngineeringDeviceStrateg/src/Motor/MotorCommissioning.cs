namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Motor
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Engineering.Communication.Contracts.Model;
    using DorsaVo;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Engineering.Motor.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.WriteAccessProtection.Contracts;

    using Lanrovel.Engineering.Device.Contracts;
    using Lanrovel.Model.Device;
    using Model.Device;
    using Engineering.Motor.Contracts;

    /// <summary>
    /// The <see cref="MotorCommissioning" /> provides shared helper methods for the motor commissioning steps.
    /// </summary>
    public class MotorCommissioning
    {
        /// <summary>
        /// Number tolerance, use for comparing number with coefficient.
        /// </summary>
        protected const double Epsilon = 0.000001;

        #region Protected methods
        /// <summary>
        /// Tries to add a result value to the resultList.
        /// </summary>
        /// <param name="device">The device the parameter belongs to.</param>
        /// <param name="parameterOffset">The offset added to the index.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="index">The index of the parameter.</param>
        /// <param name="subIndex">The subIndex of the parameter.</param>
        /// <param name="value">The value the parameter gets.</param>
        /// <param name="factor">The factor to convert unit</param>
        /// <param name="result">The result list the result of the operation get saved.</param>
        /// <returns>The parameter value, maybe null.</returns>
        protected static IParameterValue AddValueStringToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, string value, double factor, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // The offset shifts only the index; the sub-index is used as given.
            IndexId parameterId = new IndexId(parameterOffset + index, subIndex);

            if (value == null)
            {
                // A null value is skipped silently; nothing is recorded.
                return null;
            }

            // Any earlier entry for this id is dropped so the Add calls below do not throw on a
            // repeated id. A null value returns before this point, so a previous entry then
            // survives.
            result.Remove(parameterId);
            IParameter parameter = parameterManager.GetParameter(device, parameterId);

            if (parameter == null)
            {
                // A missing parameter is reported with the not-in-value-range reason and the
                // message "Parameter not found".
                ParameterValueCreationError parameterValueCreationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterValueNotInValueRange, "Parameter not found");
                result.Add(parameterId, new Result<string, IParameterValue>(value, null, parameterValueCreationError));
                return null;
            }

            // if data type of parameter is string no formatting should be done
            if (parameter.ValueDataType != typeof(string))
            {
                // if string ends with 'h' and starts with '0x', remove the 'h' from the end of the string
                Regex isHwithPrefix = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                Regex isHwithoutPrefix = new Regex("^([0-9A-Fa-f])+h$");

                if (isHwithPrefix.IsMatch(value))
                {
                    // A value with both the prefix and the trailing 'h' keeps its prefix and loses
                    // only the suffix, so "0x1Fh" becomes "0x1F".
                    value = value.Substring(0, value.Length - 1);
                }
                else if (isHwithoutPrefix.IsMatch(value))
                {
                    // A bare hex value with a trailing 'h' gets the "0x" prefix instead of the
                    // suffix, so "1Fh" becomes "0x1F" and parses as hex.
                    value = "0x" + value.Substring(0, value.Length - 1);
                }
            }

            // The factor is applied only when it differs from 1 by more than Epsilon, so
            // unit-neutral calls keep the entered text, including hex forms, untouched.
            if (Math.Abs(1 - factor) > Epsilon)
            {
                string calcError = null;
                try
                {
                    // A hex string such as "0x1F" fails this conversion and is reported as an
                    // error. For example, a factor of 1000 turns "1.5" into "1500". The invariant
                    // culture makes the decimal separator a dot.
                    value = (factor * Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    calcError = ex.Message;
                }

                if (calcError != null)
                {
                    // On failure the unconverted input text is what gets recorded.
                    result.Add(parameterId, new Result<string, IParameterValue>(value, null, calcError));
                    return null;
                }
            }

            // The dot is searched first; a comma is only considered when no dot exists.
            var pos = value.IndexOf(".", StringComparison.Ordinal);
            if (0 > pos)
            {
                pos = value.IndexOf(",", StringComparison.Ordinal);
            }

            // A separator at position 0 (".5") is left alone. Otherwise integer types lose the
            // fractional part by truncation, not rounding, so "12.7" becomes "12".
            if (0 < pos)
            {
                if (parameter.ValueDataType == typeof(byte) ||
                    parameter.ValueDataType == typeof(ushort) ||
                    parameter.ValueDataType == typeof(uint) ||
                    parameter.ValueDataType == typeof(ulong) ||
                    parameter.ValueDataType == typeof(sbyte) ||
                    parameter.ValueDataType == typeof(short) ||
                    parameter.ValueDataType == typeof(int) ||
                    parameter.ValueDataType == typeof(long))
                {
                    value = value.Substring(0, pos);
                }
            }

            var stringOption = parameter.Option as IStringOption;
            // A string option length of 0 means no limit. Longer text is cut to that length
            // instead of being rejected.
            if (stringOption != null && stringOption.Length > 0 && value.Length > stringOption.Length)
            {
                value = value.Substring(0, stringOption.Length);
            }

            // Parsing uses the shared numeric format provider, not the invariant culture used for
            // the factor step above.
            IParseResult parsingResult = parameterManager.Parse(parameter, value, LXD.NUMERICFORMATPROVIDER);

            if (parsingResult.Value == null || !parsingResult.Successful)
            {
                // Default message when the parser gives none.
                string parsingErrorMessage = "Parsing value failed";
                if (!string.IsNullOrEmpty(parsingResult.Message))
                {
                    parsingErrorMessage = parsingResult.Message;
                }

                result.Add(parameterId, new Result<string, IParameterValue>(value, null, parsingErrorMessage));
                return null;
            }

            // A value counts as invalid when it is flagged invalid or carries any validation
            // message, even an empty one.
            if (!parsingResult.Value.IsValid || parsingResult.Value.ValidationMessage != null)
            {
                bool valueIsCorrectWhenCorrectedToMinMax = false;
                IParameterValue correctedParameterValue = null;
                var parsedParameter = parsingResult.Value;

                // Check, if corrected value is valid, if yes, then use this
                var linearValueOption = parameter.Option as ILinearValue;
                if (linearValueOption != null && parsedParameter.Value != null)
                {
                    double val = Convert.ToDouble(parsedParameter.Value);
                    double max = Convert.ToDouble(linearValueOption.HighLimit.Value);
                    double min = Convert.ToDouble(linearValueOption.LowLimit.Value);

                    // Both limit checks run. If a value were somehow above max and below min, the
                    // low limit assigned last wins. A limit is only used when it is itself valid.
                    if (val > max && linearValueOption.HighLimit.IsValid)
                    {
                        correctedParameterValue = linearValueOption.HighLimit;
                        valueIsCorrectWhenCorrectedToMinMax = true;
                    }

                    if (val < min && linearValueOption.LowLimit.IsValid)
                    {
                        correctedParameterValue = linearValueOption.LowLimit;
                        valueIsCorrectWhenCorrectedToMinMax = true;
                    }
                }

                if (valueIsCorrectWhenCorrectedToMinMax)
                {
                    // A clamped value is recorded without an error message. The originally parsed
                    // value is kept as the input so the correction stays visible, and the limit is
                    // returned.
                    result.Add(parameterId, new Result<object, IParameterValue>(parsedParameter, correctedParameterValue, null));
                    return correctedParameterValue;
                }
                else
                {
                    string validationErrorMessage = "Invalid value";
                    if (!string.IsNullOrEmpty(parsingResult.Value.ValidationMessage))
                    {
                        validationErrorMessage = parsingResult.Value.ValidationMessage;
                    }

                    result.Add(parameterId, new Result<string, IParameterValue>(value, parsingResult.Value, validationErrorMessage));
                    // The invalid value is still returned to the caller even though the error is
                    // recorded, so callers must check the result entry rather than null.
                    return parsingResult.Value;
                }
            }

            var devValue = parsingResult.Value.DeviceValue;

            // The final value is rebuilt from the device value of the parsed result.
            var parameterValue = parameterManager.CreateParameterValue(parsingResult.Value.Parameter, null, devValue);

            result.Add(parameterId, new Result<string, IParameterValue>(value, parameterValue, null));
            return parameterValue;
        }

        /// <summary>
        /// Tries to add a result value to the resultList.
        /// </summary>
        /// <param name="device">The device the parameter belongs to.</param>
        /// <param name="parameterOffset">The offset added to the index.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="index">The index of the parameter.</param>
        /// <param name="subIndex">The subIndex of the parameter.</param>
        /// <param name="deviceValue">The device value of the parameter.</param>
        /// <param name="result">The result list the result of the operation get saved.</param>
        protected static void AddDeviceValueToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, object deviceValue, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            IndexId parameterId = new IndexId(index + parameterOffset, subIndex);

            if (deviceValue == null)
            {
                return;
            }

            // Same rule as for strings: a null device value leaves any earlier entry for this id
            // in place.
            result.Remove(parameterId);
            IParameter parameter = parameterManager.GetParameter(device, parameterId);

            if (parameter == null)
            {
                ParameterValueCreationError parameterValueCreationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterValueNotInValueRange, "Parameter not found");
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, parameterValueCreationError));
                return;
            }

            object devValue;
            try
            {
                // The raw device value is converted to the item data type of the parameter. Any
                // conversion exception is recorded rather than thrown.
                devValue = Convert.ChangeType(deviceValue, parameter.ItemDataType.GetDataType(), CultureInfo.InvariantCulture);
            }
            catch
            {
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, "Changing value type failed."));
                return;
            }

            var parameterValue = parameterManager.CreateParameterValue(parameter, null, devValue);

            if (parameterValue == null)
            {
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, "Creating value failed."));
                return;
            }

            if (!parameterValue.IsValid)
            {
                bool valueIsCorrectWhenCorrectedToMinMax = false;
                IParameterValue correctedParameterValue = null;
                var linearValueOption = parameter.Option as ILinearValue;
                // Same clamp-to-limit rule as for entered strings, applied to the created value.
                if (linearValueOption != null && parameterValue.Value != null)
                {
                    double val = Convert.ToDouble(parameterValue.Value);
                    double max = Convert.ToDouble(linearValueOption.HighLimit.Value);
                    double min = Convert.ToDouble(linearValueOption.LowLimit.Value);

                    if (val > max && linearValueOption.HighLimit.IsValid)
                    {
                        correctedParameterValue = linearValueOption.HighLimit;
                        valueIsCorrectWhenCorrectedToMinMax = true;
                    }

                    if (val < min && linearValueOption.LowLimit.IsValid)
                    {
                        correctedParameterValue = linearValueOption.LowLimit;
                        valueIsCorrectWhenCorrectedToMinMax = true;
                    }
                }

                if (valueIsCorrectWhenCorrectedToMinMax)
                {
                    result.Add(parameterId, new Result<object, IParameterValue>(parameterValue, correctedParameterValue, null));
                }
                else
                {
                    string validationErrorMessage = "Invalid value";
                    if (!string.IsNullOrEmpty(parameterValue.ValidationMessage))
                    {
                        validationErrorMessage = parameterValue.ValidationMessage;
                    }

                    result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), parameterValue, validationErrorMessage));
                }

                // Invalid values are fully handled above; only valid ones reach the final Add.
                return;
            }

            result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), parameterValue, null));
        }

        /// <summary>
        /// Applies the parameter offset to every index id of the list.
        /// </summary>
        /// <param name="inputParameterIdList">The input parameters Id list.</param>
        /// <param name="parameterOffset">The parameter offset.</param>
        /// <returns>List with parameter Ids affected by offset.</returns>
        protected static IList<IndexId> GetIndexIdListWithOffset(IList<IndexId> inputParameterIdList, int parameterOffset)
        {
            // With offset 0 the same list instance is returned, duplicates included. With any
            // other offset a new list is built and duplicates are dropped.
            if (parameterOffset == 0)
            {
                return inputParameterIdList;
            }

            List<IndexId> outputParameterIdList = new List<IndexId>();
            foreach (IndexId parameterId in inputParameterIdList)
            {
                IndexId newParameterId = new IndexId(parameterId.Index + parameterOffset, parameterId.SubIndex);
                // Membership is checked by a linear search, so building the list is quadratic in
                // its length.
                if (!outputParameterIdList.Contains(newParameterId))
                {
                    outputParameterIdList.Add(newParameterId);
                }
            }

            return outputParameterIdList;
        }

        /// <summary>
        /// Looks up the parameters of the index id list and adds them to the result.
        /// </summary>
        /// <param name="device">The device the parameters belong to.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="indexIdList">The index Id list.</param>
        /// <param name="result">The result list the result of the operation get saved.</param>
        /// <returns>The number of parameters that are not in parameter manager.</returns>
        protected static int GetParameterFromIndexIdList(IDevice device, IParameterManager parameterManager, IEnumerable<IndexId> indexIdList, IDictionary<ParameterId, IParameter> result)
        {
            var notFound = 0;

            foreach (IndexId indexId in indexIdList)
            {
                // Ids already in the result are neither looked up again nor counted. Missing
                // parameters are stored as null entries, so each one is counted only once across
                // calls.
                if (!result.ContainsKey(indexId))
                {
                    IParameter parameter = parameterManager.GetParameter(device, indexId);
                    result.Add(indexId, parameter);
                    if (parameter == null)
                    {
                        ++notFound;
                    }
                }
            }

            return notFound;
        }

        /// <summary>
        /// Removes the index ids that are outputs of previous steps.
        /// </summary>
        /// <param name="indexIdList">The index Id list.</param>
        /// <param name="outputsOfPreviousSteps">Previous steps outputs index Id list.</param>
        /// <returns>The reduced index Id list.</returns>
        protected static IList<IndexId> ReduceIndexIdListByUsingOutputsOfPreviousSteps(IEnumerable<IndexId> indexIdList, ICollection<IndexId> outputsOfPreviousSteps)
        {
            List<IndexId> outputIndexIdList = new List<IndexId>();

            foreach (IndexId indexId in indexIdList)
            {
                // Input order is kept. Duplicates in the input are not removed.
                if (!outputsOfPreviousSteps.Contains(indexId))
                {
                    outputIndexIdList.Add(indexId);
                }
            }

            return outputIndexIdList;
        }

        /// <summary>
        /// Loops through Enumerable of parameter values and returns parameter value, that has requested index id.
        /// </summary>
        /// <param name="parameterValueList">List of parameters.</param>
        /// <param name="indexId">Index and Subindex.</param>
        /// <returns>parameter value, that has requested index id.</returns>
        protected static IParameterValue GetParameterValueWithIndexId(IEnumerable<IParameterValue> parameterValueList, IndexId indexId)
        {
            foreach (IParameterValue parameterValue in parameterValueList)
            {
                // The first match wins. Every element must have a non-null Parameter.
                if (parameterValue.Parameter.Id.Equals(indexId))
                {
                    return parameterValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if the input parameter is used as output of previous step.
        /// </summary>
        /// <param name="outputIndexIdListOfPreviousSteps">List with index id of all the outputs of previous steps.</param>
        /// <param name="indexId">Index id, which is checked.</param>
        /// <returns>true if requested parameter is output of previous step.</returns>
        protected static bool ParameterIsOutputOfPreviousStep(IList<IndexId> outputIndexIdListOfPreviousSteps, IndexId indexId)
        {
            return outputIndexIdListOfPreviousSteps.Contains(indexId);
        }

        /// <summary>
        /// Checks if requested parameter supports requested motor type according to selection parameters.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <param name="selectionValue">Selection value.</param>
        /// <returns>true if requested parameter supports requested motor type according to selection parameters.</returns>
        protected static bool ParameterSupportsSelectionValue(IIndexParameter parameter, int selectionValue)
        {
            // A null parameter or an option without an allowed value list yields null here and
            // therefore false.
            var allowedValues = (parameter?.Option as IAllowedValueList)?.AllowedValues;

            if (allowedValues == null || allowedValues.Count == 0)
            {
                return false;
            }

            foreach (var allowedValue in allowedValues)
            {
                try
                {
                    // Allowed values whose device value cannot be converted to int are skipped
                    // instead of aborting the search.
                    if (Convert.ToInt32(allowedValue.Key.DeviceValue) == selectionValue)
                    {
                        return true;
                    }
                }
                catch
                {
                    // Ignore incompatible types.
                }
            }

            return false;
        }

        protected static bool ItemValueIsZero(string itemValueString)
        {
            if (itemValueString == null)
            {
                return false;
            }

            // Exact "0" with surrounding spaces is accepted without parsing.
            if (itemValueString.Trim().Equals("0"))
            {
                return true;
            }

            // Text that does not parse with the shared numeric format provider is treated as not
            // zero.
            if (!double.TryParse(itemValueString, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out var itemValueDouble))
            {
                return false;
            }

            // For example, "0.00005" counts as zero here, while "0.0002" does not.
            return Math.Abs(itemValueDouble) < 0.0001;
        }
        #endregion
    }
}
