/*
 * Holds the shared base for device-specific import strategies that write data from a DCD document
 * into a drive. Service managers are resolved lazily through SystemManager and cached in static
 * fields, so every strategy instance shares them. The entry points check compatibility and
 * connection state before an import. The protected helpers translate DCD values such as thermal
 * sensor, supply voltage, device name, overload response and motor feedback into parameter values.
 * AddDeviceValueToResultList collects those values in a dictionary keyed by ParameterId, which is
 * handed to the motor commissioning service for writing, and failures are recorded in the RTF
 * report.
 */
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.DriveCommissioningData.Contracts.Services;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies
{
    internal class StrategyBase
    {
        #region Fields

        /// <summary>
        /// Static caches filled on first access by the properties below. Once non-null they are not
        /// resolved again, while a null from SystemManager is retried on the next access because of
        /// the ?? in each getter.
        /// </summary>
        private static IDescriptionManager descriptionManager;
        private static ILxdDescriptionManager lxdDescriptionManager;
        private static IMotorDescriptionManager motorDescriptionManager;
        private static IMotorCommissioningWithCalculationService motorCommissioningService;
        private static IFeedbackCommissioningService feedbackCommissioningService;
        private static IIndexParameterManager parameterManager;
        private static IDriveCommissioningDataService driveCommissioningDataService;

        /// <summary>
        /// Maps the DCD supply voltage value to the value written to the device; for example, a DCD
        /// voltage of 400 becomes 1. Any voltage missing from these keys makes ParameterizeSupply
        /// abort.
        /// </summary>
        protected static readonly Dictionary<uint, int> SupportedSupplyVoltageValues =
            new Dictionary<uint, int>()
            {
                {230, 0},
                {400, 1},
                {480, 2}
            };
        /// <summary>
        /// Feedback types for which SearchMotorFeedback accepts the first of several matching
        /// encoder descriptions instead of reporting an ambiguous match.
        /// </summary>
        private static readonly IList<string> EncoderTypesWhereFirstMatchIsOk = new List<string>()
        {
            "AM1024-8V-H",
            "IG2048-5V-S",
            "IG512-24V-H"
        };

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first use and cached; every property in this region follows the same
        /// pattern.
        /// </summary>
        internal static IDescriptionManager DescriptionManager
        {
            get => descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
        }

        internal static ILxdDescriptionManager LxdDescriptionManager
        {
            get => lxdDescriptionManager ?? (lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>());
        }

        internal static IMotorDescriptionManager MotorDescriptionManager
        {
            get => motorDescriptionManager ?? (motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>());
        }

        internal static IMotorCommissioningWithCalculationService MotorCommissioningService
        {
            get => motorCommissioningService ?? (motorCommissioningService = SystemManager.GetService<IMotorCommissioningWithCalculationService>());
        }

        internal static IFeedbackCommissioningService FeedbackCommissioningService
        {
            get => feedbackCommissioningService ?? (feedbackCommissioningService = SystemManager.GetService<IFeedbackCommissioningService>());
        }

        internal static IIndexParameterManager ParameterManager
        {
            get => parameterManager ?? (parameterManager = SystemManager.GetService<IIndexParameterManager>());
        }

        internal static IDriveCommissioningDataService DriveCommissioningDataService
        {
            get => driveCommissioningDataService ?? (driveCommissioningDataService = SystemManager.GetService<IDriveCommissioningDataService>());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The default allows import for any device; the method is virtual so a derived strategy
        /// can refuse.
        /// </summary>
        internal virtual bool ImportSupported(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// Compatible only when the device's encoded type starts with the DCD inverter's encoded
        /// type pattern; for example, a device type "ABC123" matches the pattern "ABC". A null
        /// device, a missing or empty pattern, or a device without an encoded type gives false.
        /// </summary>
        internal virtual bool IsCompatible(IDevice device, DcdDocument.Dcd dcd)
        {
            if (device == null || string.IsNullOrEmpty(dcd?.DriveSolution?.Inverter?.Type?.EncodedTypePattern))
                return false;
            var devicingEncodedType = DescriptionManager?.GetDescription(device)?.Identity?.EncodedType;
            bool isCompatible = !string.IsNullOrEmpty(devicingEncodedType) && devicingEncodedType.StartsWith(dcd.DriveSolution.Inverter.Type.EncodedTypePattern);
            return isCompatible;
        }

        /// <summary>
        /// Decides by connection state. Offline refuses with a localized message, and an undefined
        /// state allows import without further checks. Online defers to the overridable
        /// OnlineDeviceStatusAllowsImport. Any other state, or a missing connection manager,
        /// refuses with "Not implemented".
        /// </summary>
        internal IResult<bool> DeviceStatusAllowsImport(IDevice device)
        {
            if (device == null)
                return new Result<bool>(false, "No device context");
            var cm = SystemManager.GetService<IConnectionManager>();
            if (cm == null)
                return new Result<bool>(false, "Not implemented");
            switch (cm.GetConnectionState(device))
            {
                case ConnectionState.Offline:
                    return new Result<bool>(false, Resources.ImportNotAllowedIfConnectionLost);
                case ConnectionState.NotDefined:
                    return new Result<bool>(true);
                case ConnectionState.Online:
                    return OnlineDeviceStatusAllowsImport(device);
                default:
                    return new Result<bool>(false, "Not implemented");
            }
        }

        /// <summary>
        /// Does nothing here; it is virtual so a derived strategy can supply the import using the
        /// matched motor description entry, the options and the report.
        /// </summary>
        internal virtual void Import(IDevice device
                                     , DcdDocument.Dcd dcd
            , IMotorDescriptionIndexEntry motorDescriptionIndexEntry
            , ImportOptions importOptions
            , IRtfReport report)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Maps the DCD motor thermal sensor to the engineering enum, and a missing sensor element
        /// means None. An unknown value aborts the report but still returns None, so callers learn
        /// of the failure from the report, not from the return value. dcd must not be null, and
        /// report must not be null when the default branch is reached.
        /// </summary>
        protected ThermalSensor GetThermalSensorCommon(DcdDocument.Dcd dcd, IRtfReport report)
        {
            if (dcd.DriveSolution?.Motor?.ThermalSensor == null)
            {
                return ThermalSensor.None;
            }
            switch (dcd.DriveSolution.Motor.ThermalSensor.TypeValue)
            {
                case DcdDocument.ThermalSensor.ThermalSensorValue.K163X:
                    return ThermalSensor.Switch;
                case DcdDocument.ThermalSensor.ThermalSensorValue.Pt1000:
                    return ThermalSensor.PT1000;
                case DcdDocument.ThermalSensor.ThermalSensorValue.Ptc:
                    return ThermalSensor.PTC;
                case DcdDocument.ThermalSensor.ThermalSensorValue.Ntc:
                    return ThermalSensor.NTC;
                case DcdDocument.ThermalSensor.ThermalSensorValue.Ktty84:
                    return ThermalSensor.KTTY;
                case DcdDocument.ThermalSensor.ThermalSensorValue.None:
                    return ThermalSensor.None;
                default:
                    report.Abort(string.Format(Resources.InvalidThermalSensor, dcd.DriveSolution.Motor.ThermalSensor.TypeValue.ToString()));
                    return ThermalSensor.None;
            }
        }

        /// <summary>
        /// True when encodedType starts with any prefix in the list; a null argument or an empty
        /// list gives false.
        /// </summary>
        protected static bool CheckEncodedType(string encodedType, List<string> encodedTypePrefixList)
        {
            if (encodedType == null || encodedTypePrefixList == null)
                return false;

            foreach (var encodedTypePrefix in encodedTypePrefixList)
            {
                if (encodedType.StartsWith(encodedTypePrefix))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Return the pattern for the object with the given values
        /// </summary>
        /// <param name="lxdLanrovelSoftwareIdentification"></param>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <returns>null if not found</returns>
        protected string GetObjectValuePattern(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, int index, int subIndex)
        {
            // The first pattern whose index and sub-index both match is returned, and any later
            // duplicates are ignored.
            if (lxdLanrovelSoftwareIdentification?.ObjectValuePatterns == null
                || lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
                return null;

            foreach (var objectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                if (objectValuePattern.Index == index && objectValuePattern.SubIndex == subIndex)
                    return objectValuePattern.Pattern;
            }

            return null;
        }

        protected virtual IResult<bool> OnlineDeviceStatusAllowsImport(IDevice device)
        {
            // Check whether the online state of the device allows the import operation.
            // Derived classes shall override this method since the allowed state might vary for each device type / family.

            return new Result<bool>(true, "not implemented");
        }

        /// <summary>
        /// Appends the parameter value of each write result to result in the dictionary's
        /// enumeration order; writeResult must carry a non-null ResultObject.
        /// </summary>
        protected static void AddToResultList(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeResult, IList<IParameterValue> result)
        {
            foreach (var pair in writeResult.ResultObject)
            {
                result.Add((pair.Value as IResult<IParameterValue>).ResultObject);
            }
        }

        /// <summary>
        /// Builds one entry of the write dictionary for the parameter at index plus
        /// parameterOffset; for example, offset 0x100 with index 0x2500 gives 0x2600. Every outcome
        /// adds an entry under that id. Failures carry the raw value as text together with an
        /// error, so the writer can report them.
        /// </summary>
        protected static void AddDeviceValueToResultList(IDevice device
                                                         , int parameterOffset
                                                         , int index
                                                         , int subIndex
                                                         , object deviceValue
                                                         , IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            var parameterId = new IndexId(index + parameterOffset, subIndex);
            // Removing any earlier entry for this id first lets the new entry replace it, instead
            // of Add throwing on a duplicate key.
            result.Remove(parameterId);
            var parameter = ParameterManager?.GetParameter(device, parameterId);
            if (parameter == null)
            {
                // A missing parameter still gets an entry, with ParameterNotFound as a structured
                // reason rather than a plain message.
                var reason = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterNotFound, "Parameter not found");
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, reason));
                return;
            }

            object value;
            try
            {
                // Converts to the parameter's data type using the invariant culture, so the text
                // "1.5" parses the same under any locale. A conversion error is recorded as an
                // entry rather than thrown.
                value = Convert.ChangeType(deviceValue, parameter.ItemDataType.GetDataType(), CultureInfo.InvariantCulture);
            }
            catch
            {
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, $"Changing value type failed."));
                return;
            }
            var motorParameterValue = ParameterManager?.CreateParameterValue(parameter, null, value);
            if (motorParameterValue == null)
            {
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), null, $"Creating value failed."));
                return;
            }

            // An invalid value is checked against the parameter's linear limits, if it has them.
            // Above a valid high limit the entry pairs the created value with the high limit
            // instead of an error, and below a valid low limit it pairs it with the low limit. For
            // example, 120 with limits 0..100 is stored alongside 100. Otherwise the validation
            // message, or "Invalid value", becomes the error.
            if (motorParameterValue.IsValid == false)
            {
                var setInLimit = false;
                IParameterValue linearValue = null;
                if (parameter.Option is ILinearValue limit && motorParameterValue.Value != null)
                {
                    var d = Convert.ToDouble(motorParameterValue.Value);
                    var hl = Convert.ToDouble(limit.HighLimit.Value);
                    var ll = Convert.ToDouble(limit.LowLimit.Value);
                    // Both comparisons run in order, so if both could apply the low limit wins.
                    if (d > hl && limit.HighLimit.IsValid)
                    {
                        linearValue = limit.HighLimit;
                        setInLimit = true;
                    }
                    if (d < ll && limit.LowLimit.IsValid)
                    {
                        linearValue = limit.LowLimit;
                        setInLimit = true;
                    }
                }
                if (setInLimit)
                {
                    result.Add(parameterId, new Result<object, IParameterValue>(motorParameterValue, linearValue));
                }
                else
                {
                    string error = "Invalid value";
                    if (!string.IsNullOrEmpty(motorParameterValue.ValidationMessage))
                        error = motorParameterValue.ValidationMessage;
                    result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), motorParameterValue, error));
                }
            }
            else
            {
                result.Add(parameterId, new Result<string, IParameterValue>(deviceValue.ToString(), motorParameterValue));
            }
        }

        /// <summary>
        /// Parameterize some common settings
        /// Related to 3.08.07.01 - PowerssSupplyVoltage.
        /// </summary>
        protected static void ParameterizeSupply(IDevice device, DcdDocument.Dcd dcd, IRtfReport report)
        {
            // A DCD without a supply voltage leaves the device untouched and reports nothing.
            var supplyVoltageValue = dcd?.DriveSolution?.Supply?.VoltageValue;
            if (!supplyVoltageValue.HasValue)
                return;

            report?.SetCurrentMainStep(Resources.InitializingSupplyVoltageSettings);
            report?.ReportProgress(0);

            // An unsupported voltage aborts the report and writes nothing.
            if (!SupportedSupplyVoltageValues.Keys.Contains(supplyVoltageValue.Value))
            {
                var message = string.Format(Resources.SupplyVoltgeNotSupported, supplyVoltageValue);
                report?.Abort(message);
                report?.ReportProgress(0);
                return;
            }

            var parameters = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // Supply Voltage 3.8.7.1
            AddDeviceValueToResultList(device, 0, 0x2500, 1, SupportedSupplyVoltageValues[supplyVoltageValue.Value], parameters);

            report?.SetCurrentSubStep(Resources.WritingParameterValues);
            report?.ReportProgress(0);
            // A write error marks the use case as finished with errors instead of aborting it.
            var result = MotorCommissioningService.WriteParameterValues(device, (ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>>)parameters, report);
            if (result.HasError)
            {
                report?.SetUseCaseResult(UseCaseResult.FinishedWithErrors);
            }
        }

        /// <summary>
        /// Turns the DCD overload response into the monitoring user selection. The response is
        /// looked up in overloadResponseValues to get a text, which the parameter manager parses
        /// against the given parameter. Returns null when any piece is missing, the response has no
        /// mapping, parsing fails or an exception occurs, so callers treat null as no user input.
        /// </summary>
        protected MonitoringUserInput GetMonitoringUserInput(IDevice device
                                                             , DcdDocument.Dcd dcd
                                                             , IndexId overloadResponseParameterId
                                                             , Dictionary<DcdDocument.MotorMonitoring.Response, string> overloadResponseValues)
        {
            try
            {
                if (dcd == null || dcd.DriveSolution?.Inverter?.Settings?.MotorMonitoring?.OverloadResponse == null)
                    return null;
                var overloadResponseValue = dcd.DriveSolution.Inverter.Settings.MotorMonitoring.OverloadResponseValue;
                if (!overloadResponseValue.HasValue)
                    return null;
                if (null == overloadResponseParameterId
                    || overloadResponseValues == null
                    || !overloadResponseValues.ContainsKey(overloadResponseValue.Value))
                    return null;

                var param = ParameterManager.GetParameter(device, overloadResponseParameterId);
                if (param == null)
                    return null;
                var value = ParameterManager.Parse(param, overloadResponseValues[overloadResponseValue.Value]);
                if (value?.Value == null || !value.Successful)
                    return null;

                return new MonitoringUserInput { UserSelectionI2XtMonitoring = value.Value };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Parameterize some common settings
        /// Related to 3.08.07.05 - DeviceName
        /// </summary>
        protected static void ParameterizeCommonSettings(IDevice device, DcdDocument.Dcd dcd, IRtfReport report)
        {
            // Unlike ParameterizeSupply, this always starts the step and calls the writer, even
            // when the DCD has no device name and the dictionary stays empty.
            report?.SetCurrentMainStep(Resources.InitializingFurtherSettings);
            report?.ReportProgress(0);

            var parameters = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // Device name 3.08.07.05
            var deviceName = GetDeviceName(device, dcd);
            if (deviceName != null)
                AddDeviceValueToResultList(device, 0, 0x2001, 0, deviceName, parameters);

            report?.SetCurrentSubStep(Resources.WritingParameterValues);
            report?.ReportProgress(0);
            var result = MotorCommissioningService.WriteParameterValues(device, (ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>>)parameters, report);
            if (result.HasError)
            {
                report?.SetUseCaseResult(UseCaseResult.FinishedWithErrors);
            }
        }

        /// <summary>
        /// Reads only the DCD, and gives null when any level of the path is missing.
        /// </summary>
        protected static string GetDeviceName(IDevice device, DcdDocument.Dcd dcd)
        {
            return dcd?.DriveSolution?.Inverter?.Settings?.DeviceName?.Name;
        }

        /// <summary>
        /// Wraps access to assign the Lanrovel motor.
        /// </summary>
        protected IResult<IMotorDescription, IList<IParameterValue>> AssignLanrovelMotor(IDevice device
                                                                                 , string axisSpecifier
                                                                                 , IMotorDescriptionIndexEntry motorDescriptionIndexEntry
                                                                                 , ThermalSensor thermalSensor
                                                                                 , bool? useLinearApproximationForPt1000And2Ptc
                                                                                 , MonitoringUserInput monitoringUserInput
                                                                                 , IRtfReport report = null)
        {
            return MotorCommissioningService.AssignLanrovelMotor(device, axisSpecifier, motorDescriptionIndexEntry,
                                                   thermalSensor, useLinearApproximationForPt1000And2Ptc, monitoringUserInput, report);
        }

        /// <summary>
        /// Splits on '|' and reports whether any entry begins with candidate; for example, "AB|CD"
        /// with candidate "C" gives true.
        /// </summary>
        protected static bool StringAlternationContainsEntry(string alternationString
                                                             , string candidate)
        {
            if (string.IsNullOrEmpty(alternationString))
                return false;
            if (candidate == null)
                return false;
            var entries = alternationString.Split('|');
            if (entries.Length == 0)
                return false;
            foreach (var entry in entries)
            {
                if (entry.StartsWith(candidate))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up encoder descriptions by the DCD feedback type, using "?" when the DCD has none.
        /// A single match is returned. Several matches are accepted, taking the first, only for the
        /// types in EncoderTypesWhereFirstMatchIsOk. Otherwise the no-match or not-unique message
        /// goes to the report, the use case is marked not possible with the device, and null is
        /// returned.
        /// </summary>
        protected static IEncoderDescription SearchMotorFeedback(DcdDocument.Dcd dcd, IRtfReport report)
        {
            var feedbackType = "?";
            if (dcd != null)
            {
                if (dcd.DriveSolution?.Motor?.Feedback?.Type != null)
                    feedbackType = dcd.DriveSolution.Motor.Feedback.Type;
            }

            var encoderDescriptionList = DriveCommissioningDataService?.SearchEncoder(feedbackType);
            if (encoderDescriptionList != null && 0 < encoderDescriptionList.Count)
            {
                if (1 == encoderDescriptionList.Count || EncoderTypesWhereFirstMatchIsOk.Contains(feedbackType))

                    return encoderDescriptionList[0];
            }

            // Got no feedback, or more matching feedbacks. Record the error.
            var errorString = encoderDescriptionList == null || encoderDescriptionList.Count == 0
                                ? string.Format(Resources.NoMatchingMotorFeedbackDataFound, feedbackType)
                                : string.Format(Resources.NoUniqueMotorFeedbackDataFound, feedbackType);
            // The message may span lines, and each line goes out as its own bold RTF paragraph. An
            // extra paragraph break before the first line separates it from earlier report output.
            var splitted = Regex.Split(errorString, "\r\n|\r|\n");
            bool first = true;
            foreach(string s in splitted)
            {
                if(first)
                {
                    report?.ReportRtfLine("\\par\\par\\b {0}\\b0", s);
                    first = false;
                }
                else
                    report?.ReportRtfLine("\\par\\b {0}\\b0", s);
            }
            // Progress is reset to zero after the failure is recorded.
            report?.SetUseCaseResult(UseCaseResult.NotPossibleWithDevice);
            report?.ReportProgress(0);
            return null;
        }

        #endregion
    }
}
