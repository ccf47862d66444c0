/*
 * Commissions a motor on one device axis. Each public entry point resolves the device's
 * motor-commissioning device strategy and calculation function strategy into a ServiceData
 * context. It then runs steps that each get input parameters from the device strategy, take them
 * from the context's cache or read them from the device, let the strategy calculate values, write
 * them, and cache what was written for later steps of the same call. An optional RTF report takes
 * progress and errors, and its use-case result decides whether later steps still run. Lanrovel
 * motors are first looked up in the motor catalog and their thermal sensor is checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Motor
{
    /// <summary>
    /// Implementation of the IMotorCommissioningService
    /// </summary>
    [Component]
    internal class MotorCommissioningService : IMotorCommissioningWithCalculationService, IMotorCommissioningWithPresetValuesService
    {
        /// <summary>
        /// Tracing
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Index parameter manager of the system
        /// </summary>
        private IIndexParameterManager indexParameterManager;

        /// <summary>
        /// Device strategy manager
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Reserve inverter characteristic entries
        /// </summary>
        private static readonly IList<string> inverterCharacteristic = new List<string>
                                                                       {
                                                                           "0.00", "0.63", "0.75", "0.84", "0.86",
                                                                           "0.92", "1.07", "1.12", "1.43", "1.59",
                                                                           "1.77", "1.82", "1.92", "2.05", "2.14",
                                                                           "2.14", "2.14"
                                                                       };

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorCommissioningService"/> class.
        /// </summary>
        public MotorCommissioningService()
        {
            // The tracing object is taken once per instance; every other member calls it with ?.
            // except the AssignLanrovelMotor overloads and the preset-value methods, which call it
            // directly.
            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region IMotorCommissioningService Members

        /// <summary>
        /// Performs the command of set with the given set of motor data e.g. according to the LXD.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="motorDescription">Motor description</param>
        /// <param name="thermalSensorSettings">Thermal sensor settings</param>
        /// <param name="monitoringUserInput">Data provided by the user needed for monitoring settings</param>
        /// <param name="ignoreLoadMomentOfInertiaForSpeedController">If false, the inertia force ratio value of the
        /// application's currently active load moment of inertia will be considered when initializing the
        /// controller settings.
        /// In contrast, if true or null, the inertia force ratio will be considered with a value of 1.0
        /// which is desirable in most cases if the motor shaft itself is monitored.</param>
        /// <param name="additionalParameterizationSteps">Possibility to pass additional parameterization steps
        /// to be performed at the end of the parameterization</param>
        /// <param name="report">Optional report where result of execution will be written to</param>
        /// <returns>Result containing the list of written parameter values</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if one of the arguments <paramref name="device"/> or <paramref name="motorDescription"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> AssignMotor(IDevice device, string axisSpecifier,
                                                           IMotorDescription motorDescription,
                                                           ThermalSensorSettings thermalSensorSettings,
                                                           MonitoringUserInput monitoringUserInput,
                                                           bool? ignoreLoadMomentOfInertiaForSpeedController,
                                                           List<IParameterizationStep> additionalParameterizationSteps,
                                                           IRtfReport report = null)
        {
            // Tracing starts before the argument checks, so a call that throws still leaves an
            // entry trace. Only device and motorDescription are required. Null thermal sensor
            // settings skip the sensor revision, null additional steps run nothing extra, and a
            // null inertia flag counts as true.
            tracing?.EnterService(device, axisSpecifier, motorDescription, thermalSensorSettings, monitoringUserInput,
                                  ignoreLoadMomentOfInertiaForSpeedController, additionalParameterizationSteps, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (null == motorDescription)
            {
                throw new ArgumentNullException(nameof(motorDescription));
            }

            ServiceData serviceData;
            // GetServiceData always assigns serviceData, but only on success does it carry both
            // strategies and the axis parameter offset. On failure its empty list and error object
            // are handed back and no step runs.
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            // The sequence records most failures on the report itself. Its returned result carries
            // an error only when the common motor parameters could not be identified, read,
            // calculated or written.
            IResult<IList<IParameterValue>> result =
                this.ExecuteSequence_AssignMotor(serviceData, motorDescription, thermalSensorSettings,
                                                 monitoringUserInput, ignoreLoadMomentOfInertiaForSpeedController,
                                                 additionalParameterizationSteps, report);

            // The closing line depends on the report's use-case result after the sequence.
            // Unspecified is promoted to Successful, and both get the success line. Any other
            // state except Aborted, such as Failed, gets the neutral finished line. Aborted gets
            // no closing line at all.
            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            // The returned result is built anew from the sequence's value list and error object,
            // so the caller sees exactly what the sequence produced.
            IResult<IList<IParameterValue>> toReturn =
                new Result<IList<IParameterValue>>(result.ResultObject, result.ErrorObject);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Performs the command 'estimate motor parameters' like known from engineering studio.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="report">Optional report where result of execution will be written to</param>
        /// <returns>Result containing the list of calculated parameter values after writing them to the device</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if argument <paramref name="device"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> EstimateMotorParameters(IDevice device, string axisSpecifier,
                                                                       IRtfReport report = null)
        {
            // Only the device is required here. The estimation takes no motor description; its
            // inputs are named by the device strategy and come from the cache or the device.
            tracing?.EnterService(device, axisSpecifier, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            // The step runs with abortEnclosingUseCaseAfterError true, so any failure calls Abort
            // on the report instead of setting the Failed result. The closing block below
            // therefore writes no line after such a failure.
            IResult<IList<IParameterValue>> result = this.ExecuteStep_EstimateMotorParameters(serviceData, report, true);

            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            IResult<IList<IParameterValue>> toReturn =
                new Result<IList<IParameterValue>>(result.ResultObject, result.ErrorObject);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Performs the command of non delta calibration of a motor.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if argument <paramref name="device"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> CalibrateMotorNonEnergized(IDevice device, string axisSpecifier,
                                                                          IMotorDescription motorDescription,
                                                                          IRtfReport report = null)
        {
            // motorDescription is not checked here. It is passed unchanged to the report and to
            // the controller-settings calculation of the sequence.
            tracing?.EnterService(device, axisSpecifier, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            // Estimation runs first and controller settings follow only when it succeeded. Both
            // steps abort the report on failure.
            IResult<IList<IParameterValue>> result =
                this.ExecuteSequence_CalibrateMotorNonEnergized(serviceData, motorDescription, report);

            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            IResult<IList<IParameterValue>> toReturn =
                new Result<IList<IParameterValue>>(result.ResultObject, result.ErrorObject);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Performs the command of initializing controller settings.
        /// Those parameter values that are not known yet will be read from the device.
        /// Should the need arise to explicitly specify those parameter values, the
        /// method InitializeControllerSettings with an additional parameter 'inputValues'
        /// can be used instead.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if argument <paramref name="device"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> InitializeControllerSettings(IDevice device, string axisSpecifier,
                                                                            IMotorDescription motorDescription,
                                                                            IRtfReport report = null)
        {
            tracing?.EnterService(device, axisSpecifier, motorDescription, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            // Only an error-free step result contributes values. On failure the error is not
            // forwarded, so the caller gets an empty list without an error object and finds the
            // cause in the report.
            List<IParameterValue> returnedValues = new List<IParameterValue>();

            // The ProprietaryMotor use case lets the function strategy choose the flags for this
            // stand-alone call. The assignment and calibration sequences ask for RegularMotor
            // flags instead.
            InitializationFlags initializationFlags = serviceData.FunctionStrategy.GetInitializationFlags(
                device, serviceData.ParameterOffset, ControllerInitializationUseCase.ProprietaryMotor);

            // Adds the SLVC initialization flag when the motor description gives the motor type as
            // "ASM" or "Servo-ASM". The flags the strategy returned are kept either way.
            initializationFlags = CheckIfSlvcControllerMustBeInitialized(initializationFlags, motorDescription);
            // The null passed for the inertia flag counts as true, so the function strategy's load
            // inertia value goes into the cache instead of the device's value being read. The
            // final true makes any failure abort the report.
            IResult<IList<IParameterValue>> result = this.ExecuteStep_InitializeControllerSettings(serviceData, report,
                                                                                                   initializationFlags,
                                                                                                   motorDescription,
                                                                                                   null, true);
            if ((null != result) && !result.HasError)
            {
                returnedValues.AddRange(result.ResultObject);
            }

            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            // The list is returned without an error object even when the step failed.
            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Performs the command of initializing speed controller settings.
        /// Those parameter values that are not known yet will be read from the device.
        /// Should the need arise to explicitly specify those parameter values, the
        /// method InitializeSpeedControllerSettings with an additional parameter 'inputValues'
        /// can be used instead.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if argument <paramref name="device"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> InitializeSpeedControllerSettings(IDevice device, string axisSpecifier,
                                                                                  IMotorDescription motorDescription,
                                                                                  IRtfReport report = null)
        {
            tracing?.EnterService(device, axisSpecifier, motorDescription, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            // Only the speed controller flag is passed. The function strategy's flags and the SLVC
            // check are not used, so the device strategy is asked for inputs and calculations for
            // that flag alone.
            IResult<IList<IParameterValue>> result =
                this.ExecuteStep_InitializeControllerSettings(serviceData, report,
                                                              InitializationFlags.SpeedControllerSettings,
                                                              motorDescription, null, true);
            if ((null != result) && !result.HasError)
            {
                returnedValues.AddRange(result.ResultObject);
            }

            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Performs the command of initializing monitoring settings.
        /// Those parameter values that are not known yet will be read from the device.
        /// Should the need arise to explicitly specify those parameter values, the
        /// method InitializeMonitoringSettings with an additional parameter 'inputValues'
        /// can be used instead.
        /// </summary>
        /// <param name="device">Device to set the motor</param>
        /// <param name="axisSpecifier">Axis specifier in case of an multi axis device.
        /// Null for single axis devices.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="monitoringUserInput">Data provided by the user needed for monitoring settings.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if argument <paramref name="device"/> is null.
        /// </exception>
        public IResult<IList<IParameterValue>> InitializeMonitoringSettings(IDevice device, string axisSpecifier,
                                                                             IMotorDescription motorDescription,
                                                                             MonitoringUserInput monitoringUserInput,
                                                                             IRtfReport report = null)
        {
            tracing?.EnterService(device, axisSpecifier, motorDescription, monitoringUserInput, report);
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IList<IParameterValue>>(getServiceDataResult.ResultObject,
                                                          getServiceDataResult.ErrorObject);
            }

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            // Runs with abortEnclosingUseCaseAfterError false, so a failure sets the report to
            // Failed rather than aborting. The closing block then writes the neutral finished
            // line. The final false keeps the function strategy's catalog method-of-setting value
            // out of the cache, so the device's current value is read.
            IResult<IList<IParameterValue>> result =
                this.ExecuteStep_InitializeMonitoringSettings(serviceData, report, false, motorDescription,
                                                              monitoringUserInput, false);
            if ((null != result) && !result.HasError)
            {
                returnedValues.AddRange(result.ResultObject);
            }

            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else if (report.UseCaseResult != UseCaseResult.Aborted)
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            // As in the other stand-alone initializations, a failed step leaves this list empty
            // and the error is seen only in the report.
            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Gets the name of the DLL providing functionality to calculate the motor settings
        /// </summary>
        /// <param name="device">Device to to get the name of the calculations DLL</param>
        /// <returns>Name of calculations DLL</returns>
        public string GetCalculationsDllFileName(IDevice device)
        {
            tracing?.EnterService(device);

            // A device without a motor-commissioning device strategy yields null rather than an
            // error. The file name itself comes from the strategy.
            IMotorCommissioning deviceStrategy = this.GetMotorCommissioningDeviceStrategy(device);
            if (null == deviceStrategy)
            {
                // Device not of appropriate type
                tracing?.LeaveService();
                return null;
            }

            string toReturn = deviceStrategy.CalculationsDllFileName;
            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Writes the parameter values specified by the parameterValueList to the given device.
        /// Arguments parameterValueList and report will be written to trace output in a readable format if an error occurs.
        /// </summary>
        /// <param name="device">The device on which the parameter values are to be written</param>
        /// <param name="parameterValueList">Variable that takes the list of parameter values to be written.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>
        /// IResult is composed of a dictionary of IParameterValues containing the ParameterId as key and an IResult<object, IParameterValue> as value:
        ///     IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>>
        /// </returns>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(
            IDevice device, ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList, IRtfReport report)
        {
            tracing?.EnterService(parameterValueList, report);

            // Delegates to the static writer with the system's index parameter manager, which is
            // fetched on first use. Entries are written in the collection's order. The returned
            // dictionary holds every recorded entry, and its error marks at least one failure.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> result = WriteParameterValues(device,
                                                                                                  parameterValueList,
                                                                                                  IndexParameterManager,
                                                                                                  report);

            tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Checks whether the device supports the designated control mode as given by the motor description.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="motorDescription">The motor description despecting the designated control mode</param>
        /// <returns>true if the device supports the control mode contained in the motor description, false otherwise</returns>
        public IResult<bool> DeviceSupportsDesignatedControlMode(IDevice device, IMotorDescription motorDescription)
        {
            tracing?.EnterService(device, motorDescription);

            // Starts as false without an error, so a device lacking a motor-commissioning strategy
            // reports the mode as unsupported instead of failing.
            IResult<bool> result = new Result<bool>(false);
            IMotorCommissioning deviceStrategy = this.GetMotorCommissioningDeviceStrategy(device);
            if (null != deviceStrategy)
            {
                result = deviceStrategy.DeviceSupportsDesignatedControlMode(device, motorDescription);
            }

            tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Assigns the Lanrovel motor to the device. This includes all necessary parameterization steps.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="axisSpecifier">The axis specifier</param>
        /// <param name="c86Code">The C86 code.</param>
        /// <param name="supplyVoltage">The supply voltage</param>
        /// <param name="thermalSensor">The thermal sensor to be used</param>
        /// <param name="useLinearApproximationForPt1000And2Ptc">If true, the temperature-resistance curve of a PT1000 or a 2 PTC
        /// is approximated using linear segments. It is much faster than spline approximation with respect to time and FI load.
        /// If false, no approximation is used. In this case, query time will increase with 10 ms in average.
        /// In case no or an invalid thermal sensor is selected, this flag is irrelevant.</param>
        /// <param name="monitoringUserInput">Data provided by the user needed for monitoring settings.</param>
        /// <param name="report">The report</param>
        /// <returns>
        /// Created motor description, actually written parameter value list.
        /// </returns>
        public IResult<IList<IParameterValue>> AssignLanrovelMotor(IDevice device, string axisSpecifier, int c86Code,
                                                                SupplyVoltage supplyVoltage, ThermalSensor thermalSensor,
                                                                bool? useLinearApproximationForPt1000And2Ptc,
                                                                MonitoringUserInput monitoringUserInput,
                                                                IRtfReport report = null)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Tracing begins only after the null check here, so a null device throws without an
            // entry trace.
            tracing.EnterService(device, axisSpecifier, c86Code, supplyVoltage, thermalSensor,
                                 useLinearApproximationForPt1000And2Ptc, monitoringUserInput);

            IResult<IList<IParameterValue>> toReturn;

            // The catalog search takes the code and the supply voltage and must yield exactly one
            // index entry. No hits and several hits both abort the report and return an error with
            // no values, before anything is read from or written to the device.
            IMotorDescriptionManager motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
            IList<IMotorDescriptionIndexEntry> indexEntrys =
                motorDescriptionManager.SearchLanrovelMotor(c86Code, supplyVoltage);
            if ((null == indexEntrys) || (0 == indexEntrys.Count))
            {
                if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Aborted);
                }
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                         Resources.NoMatchingMotorDescriptionFound);
                }
                toReturn = new Result<IList<IParameterValue>>(null, Resources.NoMatchingMotorDescriptionFound);
                tracing.LeaveService(toReturn);
                return toReturn;
            }

            // Two or more matching entries are refused; no entry is chosen among them.
            if (1 < indexEntrys.Count)
            {
                if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Aborted);
                }
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                         Resources.MultipleMatchingMotorDescriptionsFound);
                }
                toReturn = new Result<IList<IParameterValue>>(null, Resources.MultipleMatchingMotorDescriptionsFound);
                tracing.LeaveService(toReturn);
                return toReturn;
            }

            IMotorDescriptionIndexEntry indexEntry = indexEntrys[0];

            // The index-entry overload does the sensor checks, loads the description and runs the
            // assignment sequence. Its motor description is not passed on by this overload, only
            // the written values and the error object.
            toReturn = this.AssignLanrovelMotor(device, axisSpecifier, indexEntry, thermalSensor,
                                             useLinearApproximationForPt1000And2Ptc, monitoringUserInput, report);

            // Unlike the other entry points, every state other than Unspecified or Successful gets
            // the neutral finished line, Aborted included. The failed searches above return before
            // this point, but an abort inside the assignment is still followed by that line.
            if (null != report)
            {
                if ((report.UseCaseResult == UseCaseResult.Unspecified) ||
                    (report.UseCaseResult == UseCaseResult.Successful))
                {
                    if (report.UseCaseResult == UseCaseResult.Unspecified)
                    {
                        report.SetUseCaseResult(UseCaseResult.Successful);
                    }

                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
                }
                else
                {
                    report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
                }
            }

            tracing.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Calculates the speed filter time according to the given parameters
        /// </summary>
        /// <param name="device">Device for that the speed filter time has to be calculated. The strategy of this device is the calculation provider.</param>
        /// <param name="motorInertia">The motor inertia parameter.</param>
        /// <param name="ratedSpeed">The rated speed parameter.</param>
        /// <param name="ratedTorque">The rated torque parameter.</param>
        /// <param name="controlMode">The control mode.</param>
        /// <returns>An IResult containing the calculated parameter.</returns>
        public IResult<IParameterValue> CalculateSpeedFilterTime(IDevice device, IParameterValue motorInertia,
            IParameterValue ratedSpeed, IParameterValue ratedTorque, IParameterValue controlMode)
        {
            tracing?.EnterService(device, motorInertia, ratedSpeed, ratedTorque);
            IResult<IParameterValue> toReturn = new Result<IParameterValue>(null, "Not initialized");

            IMotorCommissioning deviceStrategy = this.GetMotorCommissioningDeviceStrategy(device);
            if (null != deviceStrategy)
            {
                toReturn = deviceStrategy.CalculateSpeedFilterTime(device,
                    motorInertia, ratedSpeed, ratedTorque, controlMode);
            }

            tracing?.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Assigns the Lanrovel motor to the device. This includes all necessary parameterization steps.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="axisSpecifier">The axis specifier</param>
        /// <param name="motorDescriptionIndexEntry">The motor description's index entry</param>
        /// <param name="thermalSensor">The thermal sensor to be used</param>
        /// <param name="useLinearApproximationForPt1000And2Ptc">If true, the temperature-resistance curve of a PT1000 or a 2 PTC
        /// is approximated using linear segments. It is much faster than spline approximation with respect to time and FI load.
        /// If false, no approximation is used. In this case, query time will increase with 10 ms in average.
        /// In case no or an invalid thermal sensor is selected, this flag is irrelevant.</param>
        /// <param name="monitoringUserInput">Data provided by the user needed for monitoring settings.</param>
        /// <param name="report">The report</param>
        /// <returns>
        /// Created motor description, actually written parameter value list.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="device" /> is <see langword="null" />.</exception>
        public IResult<IMotorDescription, IList<IParameterValue>> AssignLanrovelMotor(IDevice device, string axisSpecifier,
                                                           IMotorDescriptionIndexEntry motorDescriptionIndexEntry,
                                                           ThermalSensor thermalSensor,
                                                           bool? useLinearApproximationForPt1000And2Ptc,
                                                           MonitoringUserInput monitoringUserInput,
                                                           IRtfReport report = null)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            ServiceData serviceData;
            // On failure the description slot stays null, and the empty parameter list and error
            // object of GetServiceData are passed on.
            IResult<IList<IParameterValue>> getServiceDataResult = this.GetServiceData(device, axisSpecifier,
                                                                                       out serviceData);
            if (getServiceDataResult.HasError)
            {
                return new Result<IMotorDescription, IList<IParameterValue>>(
                    null, getServiceDataResult.ResultObject, getServiceDataResult.ErrorObject);
            }

            IResult<IMotorDescription, IList<IParameterValue>> toReturn;

            // The description manager is used only later, to load the full description once the
            // sensor checks have passed. The thermal sensor service builds the selectable motor
            // and the scenario data.
            IMotorDescriptionManager motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
            IMotorThermalSensorCommissioningService motorThermalSensor = SystemManager.GetService<IMotorThermalSensorCommissioningService>();
            // The selectable motor wraps the index entry and carries the sensor options and
            // whether the user must choose one. Its SensorToBeUsed is set below before the
            // scenario data is derived from it.
            ISelectableMotor selectableMotor = motorThermalSensor.CreateSelectableMotor(motorDescriptionIndexEntry);

            // The caller's enum value is turned into the text used in the option list. For
            // NoThermalSensorExists an empty text is replaced by a fixed phrase, so that value can
            // still match an option or be reported as invalid.
            string thermalSensorString = ThermalSensorScenarioData.GetThermalSensorText(thermalSensor);
            if (string.IsNullOrEmpty(thermalSensorString) && (ThermalSensor.NoThermalSensorExists == thermalSensor))
            {
                thermalSensorString = "No thermal sensor exists";
            }

            // Three cases set the sensor. A device that cannot parameterize thermal sensors gets a
            // fixed no-parameterization text regardless of the caller's choice. A motor whose
            // sensor is fixed uses the sensor named in its description data, or the same fixed
            // text when there is none. Only a motor with options uses the caller's choice.
            if (!motorThermalSensor.DeviceSupportsThermalSensorParameterization(device))
            {
                selectableMotor.SensorToBeUsed = "No thermal sensor parameterization";
            }
            else if (!selectableMotor.UserHasToSelectThermalSensor)
            {
                selectableMotor.SensorToBeUsed =
                    selectableMotor.ThermalSensorDescriptionData != null
                        ? selectableMotor.ThermalSensorDescriptionData.ThermalSensor
                        : "No thermal sensor parameterization";
            }
            else
            {
                // The caller's text must equal one option exactly, compared ordinally and
                // case-sensitively. The first match ends the search.
                bool IsThermalSensorInList = false;
                foreach (string thermalSensorOption in selectableMotor.ThermalSensorOptions)
                {
                    if (thermalSensorOption.Equals(thermalSensorString))
                    {
                        IsThermalSensorInList = true;
                        break;
                    }
                }

                // A text not in the list leads to one of two errors. An empty text means no sensor
                // was given although the motor requires one. Any other text is reported as
                // invalid, with the text inserted into the message. Both abort before any device
                // access.
                if (!IsThermalSensorInList)
                {
                    if (string.IsNullOrEmpty(thermalSensorString))
                    {
                        if (null != report)
                        {
                            report.SetUseCaseResult(UseCaseResult.Aborted);
                        }
                        if (null != report)
                        {
                            report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                 Resources.IfUsingTheSelectedMotorThermalSensorMustBeSpecified);
                        }
                        toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                            null, null, Resources.IfUsingTheSelectedMotorThermalSensorMustBeSpecified);
                        tracing.LeaveService(toReturn);
                        return toReturn;
                    }

                    // The message is formatted with the invariant culture so the inserted sensor
                    // text does not depend on the current culture.
                    string errorMessage = string.Format(CultureInfo.InvariantCulture,
                        Resources.GivenValueForThermalSensorIsInvalid, thermalSensorString);
                    if (null != report)
                    {
                        report.SetUseCaseResult(UseCaseResult.Aborted);
                    }
                    if (null != report)
                    {
                        report.ReportRtfLine(@"\par\b {0}\b0\par\par", errorMessage);
                    }
                    toReturn = new Result<IMotorDescription, IList<IParameterValue>>(null, null, errorMessage);
                    tracing.LeaveService(toReturn);
                    return toReturn;
                }
                selectableMotor.SensorToBeUsed = thermalSensorString;
            }

            // The scenario data combines the device, the axis offset and the selected sensor. The
            // settings created from it may be null, in which case the checks below are skipped and
            // the sequence revises no sensor settings.
            ThermalSensorScenarioData tssd =
                motorThermalSensor.GetThermalSensorScenarioData(device, serviceData.ParameterOffset, selectableMotor);
            ThermalSensorSettings tharmalSensorSettings =
                ThermalSensorSettings.CreateThermalSensorSettings(tssd);

            if (null != tharmalSensorSettings)
            {
                // The outer test excludes the one fully supported case: a proprietary motor with a
                // PT1000, on firmware that supports the sensor and provides a specific
                // characteristic. That case keeps its settings as created.
                if ((tssd.MotorClassification != MotorClassification.ProprietaryMotor) ||
                    (tssd.ThermalSensor != ThermalSensor.PT1000) ||
                    (tssd.InverterSupportsThermalSensor != InverterFirmwareSupportsThermalSensor.True) ||
                    (!tssd.InverterProvidesSpecificCharacteristic))
                {
                    // A PT1000 on a proprietary motor whose firmware supports the sensor but
                    // provides no specific characteristic cannot be parameterized, so the whole
                    // assignment aborts before any value is written.
                    if ((tssd.MotorClassification == MotorClassification.ProprietaryMotor) &&
                        (tssd.ThermalSensor == ThermalSensor.PT1000) &&
                        (tssd.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.True) &&
                        (!tssd.InverterProvidesSpecificCharacteristic))
                    {
                        if (null != report)
                        {
                            report.SetUseCaseResult(UseCaseResult.Aborted);
                        }
                        if (null != report)
                        {
                            report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                 Resources.CurrentDeviceThermalSensorCanNotBeParameterized);
                        }
                        toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                            null, null, Resources.CurrentDeviceThermalSensorCanNotBeParameterized);
                        tracing.LeaveService(toReturn);
                        return toReturn;
                    }

                    // For a 2 PTC whose firmware supports it and provides a specific
                    // characteristic, the caller's flag decides. True sets linear approximation
                    // for all characteristics and takes the scenario's approximated linear
                    // characteristic. False or null sets spline approximation.
                    if ((tssd.MotorClassification == MotorClassification.ProprietaryMotor) &&
                        (tssd.ThermalSensor == ThermalSensor.TwoPtc) &&
                        (tssd.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.True) &&
                        (tssd.InverterProvidesSpecificCharacteristic))
                    {
                        if ((useLinearApproximationForPt1000And2Ptc != null) &&
                            (bool)useLinearApproximationForPt1000And2Ptc)
                        {
                            tharmalSensorSettings.SetAllSensorCharacteristics(
                                ThermalSensorSettings.ThermalSensorCharacteristic.LinearApproximation);
                            tharmalSensorSettings.SpecificCharacteristic =
                                tssd.ApproximatedLinearCharacteristic;
                        }
                        else
                        {
                            tharmalSensorSettings.SetAllSensorCharacteristics(
                                ThermalSensorSettings.ThermalSensorCharacteristic.SplineApproximation);
                        }
                    }
                    else if ((tssd.MotorClassification == MotorClassification.ProprietaryMotor) &&
                             (tssd.ThermalSensor == ThermalSensor.TwoPtc) &&
                             (tssd.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.True) &&
                             (!tssd.InverterProvidesSpecificCharacteristic))
                    {
                        // Without a specific characteristic from the firmware, a 2 PTC always uses
                        // spline approximation and the linear flag has no effect.
                        tharmalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.SplineApproximation);
                    }
                    else if ((tssd.MotorClassification != MotorClassification.ProprietaryMotor) ||
                             (tssd.InverterSupportsThermalSensor != InverterFirmwareSupportsThermalSensor.False))
                    {
                        // Reached for non-proprietary motors, or for proprietary ones whose
                        // firmware support is not False. A proprietary motor with support True
                        // arriving here has a sensor other than PT1000 or 2 PTC and aborts, and a
                        // motor classified Otherwise aborts as well. Every other combination
                        // continues with the settings as created, as do proprietary motors with
                        // support False, which skip this block.
                        if ((tssd.MotorClassification == MotorClassification.ProprietaryMotor) &&
                            (tssd.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.True))
                        {
                            if (null != report)
                            {
                                report.SetUseCaseResult(UseCaseResult.Aborted);
                            }
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                     Resources.UnhandledConstellationThermalSensor);
                            }
                            toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                                null, null, Resources.UnhandledConstellationThermalSensor);
                            tracing.LeaveService(toReturn);
                            return toReturn;
                        }
                        if (tssd.MotorClassification == MotorClassification.Otherwise)
                        {
                            if (null != report)
                            {
                                report.SetUseCaseResult(UseCaseResult.Aborted);
                            }
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\b {0}\b0\par\par",
                                     Resources.UnhandledConstellationThermalSensor);
                            }
                            toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                                null, null, Resources.UnhandledConstellationThermalSensor);
                            tracing.LeaveService(toReturn);
                            return toReturn;
                        }
                    }
                }
            }

            // Loading the full description can still fail after the sensor checks have passed;
            // that also aborts with nothing written.
            IMotorDescription md = motorDescriptionManager.GetMotorDescription(motorDescriptionIndexEntry);
            if (null == md)
            {
                if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Aborted);
                }
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\b {0}\b0\par\par", Resources.GettingMotorDescriptionFailed);
                }
                toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                    null, null, Resources.GettingMotorDescriptionFailed);
                tracing.LeaveService(toReturn);
                return toReturn;
            }

            if (null != report)
            {
                // The report receives the description here; the assignment sequence hands the same
                // description to the report again.
                report.SetMotorDescription(md);
            }

            // Runs the same sequence as AssignMotor with the loaded description and the derived
            // sensor settings. The inertia flag is null, which counts as ignoring the load
            // inertia, and no additional steps are passed.
            IResult<IList<IParameterValue>> result =
                this.ExecuteSequence_AssignMotor(serviceData, md, tharmalSensorSettings, monitoringUserInput, null, null,
                                                 report);

            // The description is returned even when the sequence reports an error, next to
            // whatever values were written.
            toReturn = new Result<IMotorDescription, IList<IParameterValue>>(
                md, result.ResultObject, result.ErrorObject);
            tracing.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Returns the Lanrovel motor data partition name given in the device's LXD inverter
        /// section. The result is null when the LXD, its inverter section or the name is missing or
        /// empty.
        /// </summary>
        public string GetMotorDataPartitionName(Lanrovel.Model.Device.IDevice device)
        {
            tracing.EnterMethod(device);
            string toReturn = GetMotorDataPartitionNameIntern(device);
            tracing.LeaveService(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Builds preset values from a motor description's motor data partition without touching
        /// the device. Motor data and plant data settings are parsed against the device's code
        /// parameters and returned per parameter id with the original text, the parsed or revised
        /// value and any error. Returns false with both dictionaries empty when the partition name,
        /// a needed service, the description, its parameter value set or a partition with
        /// categories is missing.
        /// </summary>
        public bool GetPresetValuesUsingMotorDataPartition(Lanrovel.Model.Device.IDevice device, IMotorDescriptionIndexEntry motorDescriptionIndexEntry, out IDictionary<ParameterId, IResult<string, IParameterValue>> motorParameterValues, out IDictionary<ParameterId, IResult<string, IParameterValue>> plantParameterValues, MonitoringUserInput monitoringUserInput)
        {
            tracing.EnterService(device, motorDescriptionIndexEntry);

            // Both out dictionaries are created first, so the caller gets empty ones on every
            // false return.
            motorParameterValues = new Dictionary<ParameterId, IResult<string, IParameterValue>>();
            plantParameterValues = new Dictionary<ParameterId, IResult<string, IParameterValue>>();

            string motorDatPartitionName = GetMotorDataPartitionNameIntern(device);
            if (string.IsNullOrEmpty(motorDatPartitionName))
            {
                tracing.LeaveService(false);
                return false;
            }

            IMotorDescriptionManager motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
            if (null == motorDescriptionManager)
            {
                tracing.LeaveService(false);
                return false;
            }

            IMotorDescription motorDescription = motorDescriptionManager.GetMotorDescription(motorDescriptionIndexEntry);
            if (null == motorDescription)
            {
                tracing.LeaveService(false);
                return false;
            }

            if ((null == motorDescription.LxdMotor) || (null == motorDescription.LxdMotor.ParameterValueSet))
            {
                tracing.LeaveService(false);
                return false;
            }

            LXDPVSPartition pvsPartition = motorDescription.LxdMotor.ParameterValueSet.GetPartition(motorDatPartitionName);
            // A partition without categories counts as missing. A partition that has categories
            // but neither MotorData nor PlantData still returns true, holding at most the
            // extension's additional monitoring settings.
            if ((null == pvsPartition) || (0 == pvsPartition.Categories.Count))
            {
                tracing.LeaveService(false);
                return false;
            }

            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (null == codeParameterManager)
            {
                tracing.LeaveService(false);
                return false;
            }

            // The preset-values extension is optional. Without it no setting is ignored, parsed
            // values are used as they are and no additional monitoring settings are added.
            IMotorCommissioningWithPresetValuesExtension mcservice =
                SystemManager.FunctionStrategyManager.GetFunctionStrategy<
                                      IMotorCommissioningWithPresetValuesExtension>(device);

            LXDPVSCategory category = pvsPartition.GetCategory("MotorData");
            if (null != category)
            {
                foreach (LXDCodeSetting codeSetting in category.CodeSettings)
                {
                    // The extension may drop a motor data code and subcode pair based on the
                    // monitoring input. Plant data below is never filtered this way.
                    if ((null == mcservice) ||
                        (!mcservice.IgnoreParameterValue(new CodeId(codeSetting.Number, codeSetting.SubCode),
                                                         monitoringUserInput)))
                    {
                        ICodeParameter oldParameter = codeParameterManager.GetCodeParameter(device,
                                                                                             codeSetting.Number,
                                                                                             codeSetting.SubCode);
                        // A setting whose code is unknown on the device is kept under its CodeId,
                        // with the raw text and a ParameterNotFound creation error, so the caller
                        // still sees it.
                        if (null == oldParameter)
                        {
                            ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterNotFound,
                                                                                                        "Parameter not found");
                            motorParameterValues.Add(new CodeId(codeSetting.Number, codeSetting.SubCode),
                                                     new Result<string, IParameterValue>(codeSetting.Value,
                                                                                         null, creationError));
                        }
                        else
                        {
                            // The text is parsed against the device's existing code parameter with
                            // the LXD's numeric format provider, so it does not depend on the
                            // current culture.
                            IParseResult parseResult = codeParameterManager.Parse(oldParameter, codeSetting.Value, LXD.NUMERICFORMATPROVIDER);

                            if (parseResult.Successful)
                            {
                                string validationMessage = null;
                                if (null != mcservice)
                                {
                                    // The extension may revise the parsed value for this device
                                    // and motor. The revised value is stored even when invalid;
                                    // only its validation message marks it.
                                    IParameterValue revisedValue = mcservice.ReviseParameterPresetValue(parseResult.Value, device, motorDescription);
                                    if (false == revisedValue.IsValid)
                                    {
                                        validationMessage = revisedValue.ValidationMessage;
                                    }
                                    // The entry is keyed by the parsed parameter's id.
                                    // Dictionary.Add throws on a repeated key, so each id may come
                                    // up only once in the motor data.
                                    motorParameterValues.Add(
                                              parseResult.Value.Parameter.Id,
                                              new Result<string, IParameterValue>(codeSetting.Value,
                                                                                  revisedValue, validationMessage));
                                }
                                else
                                {
                                    // Without the extension the parsed value is stored as it is,
                                    // with its own validation message when it is invalid.
                                    if (false == parseResult.Value.IsValid)
                                    {
                                        validationMessage = parseResult.Value.ValidationMessage;
                                    }
                                    motorParameterValues.Add(
                                              parseResult.Value.Parameter.Id,
                                              new Result<string, IParameterValue>(codeSetting.Value,
                                                                                  parseResult.Value, validationMessage));
                                }
                            }
                            else
                            {
                                // A parse failure is kept with a ParsingFailed creation error and
                                // the raw text, so the caller can show which setting failed.
                                ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParsingFailed,
                                                                                                            "Parsing failed");
                                motorParameterValues.Add(
                                            parseResult.Value.Parameter.Id,
                                            new Result<string, IParameterValue>(codeSetting.Value,
                                                                                parseResult.Value, creationError));

                            }
                        }
                    }
                }
            }

            // Additional monitoring settings from the extension are appended to the motor data
            // with their decimal device value text and no error. Their ids must not repeat a motor
            // data id, since Dictionary.Add throws on a repeated key.
            IEnumerable<IParameterValue> mcadpvs = mcservice?.GetAdditionalMotorMonitoringSettings(monitoringUserInput);
            if (null != mcadpvs)
            {
                foreach (IParameterValue mcadValue in mcadpvs)
                {
                    motorParameterValues.Add(
                              mcadValue.Parameter.Id,
                              new Result<string, IParameterValue>(mcadValue.GetFormattedDeviceValueText(NumberFormat.Decimal),
                                                                  mcadValue));
                }
            }
            
            // Plant data goes through the same lookup, parse and revise path into its own
            // dictionary, but without the extension's ignore filter.
            category = pvsPartition.GetCategory("PlantData");
            if (null != category)
            {
                foreach (LXDCodeSetting codeSetting in category.CodeSettings)
                {
                    ICodeParameter oldParameter = codeParameterManager.GetCodeParameter(device,
                                                                                         codeSetting.Number,
                                                                                         codeSetting.SubCode);
                    if (null == oldParameter)
                    {
                        ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParameterNotFound,
                                                                                                    "Parameter not found");
                        plantParameterValues.Add(new CodeId(codeSetting.Number, codeSetting.SubCode),
                                                 new Result<string, IParameterValue>(codeSetting.Value,
                                                                                     null, creationError));
                    }
                    else
                    {
                        IParseResult parseResult = codeParameterManager.Parse(oldParameter, codeSetting.Value, LXD.NUMERICFORMATPROVIDER);

                        if (parseResult.Successful)
                        {
                            string validationMessage = null;
                            if (null != mcservice)
                            {
                                IParameterValue revisedValue = mcservice.ReviseParameterPresetValue(parseResult.Value, device, motorDescription);
                                if (false == revisedValue.IsValid)
                                {
                                    validationMessage = revisedValue.ValidationMessage;
                                }
                                plantParameterValues.Add(
                                          parseResult.Value.Parameter.Id,
                                          new Result<string, IParameterValue>(codeSetting.Value,
                                                                              revisedValue, validationMessage));
                            }
                            else
                            {
                                if (false == parseResult.Value.IsValid)
                                {
                                    validationMessage = parseResult.Value.ValidationMessage;
                                }
                                plantParameterValues.Add(
                                          parseResult.Value.Parameter.Id,
                                          new Result<string, IParameterValue>(codeSetting.Value,
                                                                              parseResult.Value, validationMessage));
                            }
                        }
                        else
                        {
                            ParameterValueCreationError creationError = new ParameterValueCreationError(ParameterValueCreationFailedReason.ParsingFailed,
                                                                                                        "Parsing failed");
                            plantParameterValues.Add(
                                        parseResult.Value.Parameter.Id,
                                        new Result<string, IParameterValue>(codeSetting.Value,
                                                                            parseResult.Value, creationError));
                        }
                    }
                }
            }

            // True only means the partition existed; single entries may still carry errors.
            tracing.LeaveService(true);
            return true;
        }

        #endregion IMotorCommissioningService Members

        #region Private methods - Common

        /// <summary>
        /// Executes the command of set with the given set of motor data e.g. according to the LXD.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <param name="abortEnclosingUseCaseAfterError">Signals if the enclosing use case is to be aborted after an error has occured.
        /// Obviously, if this operation is not executed within the scope of an enclosing use case, this argument is irrelevant,</param>
        /// <returns>Result
        /// The result contains on success the list of parameter values read from the inverter, on error
        /// there was some error encountered and is given as error object.</returns>
        private IResult<IList<IParameterValue>> ExecuteStep_InitializeInverterCharacteristics(ServiceData serviceData, IRtfReport report, bool abortEnclosingUseCaseAfterError)
        {
            tracing?.EnterMethod(serviceData, report, abortEnclosingUseCaseAfterError);
            // The context must carry a device. A null context and a null device both throw
            // ArgumentNullException naming serviceData.
            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            // Only Offline and Online allow this step. Without a connection manager the state
            // counts as Unknown, and the step returns an error without touching the report's
            // result.
            ConnectionState state = connectionManager?.GetConnectionState(serviceData.Device) ?? ConnectionState.Unknown;
            if ((state != ConnectionState.Offline) && (ConnectionState.Online != state))
            {
                // Status of device connection does not allow to read parameters
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, "Status of device connection does not allow to parameterize inverter characteristics");
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            if (null != report)
            {
                report.SetCurrentMainStep(Resources.InitializeInverterCharacteristic);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }

            // Get not receptional values from device strategy
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculatedParameterValueLists;
            // Offline, the full static characteristic table is prepared. Online, only one fixed
            // value is prepared. Both are then written through the same path.
            if (ConnectionState.Offline == state)
            {
                if (null != report)
                {
                    report.SetCurrentSubStep(Resources.Calculating);
                }
                if (null != report)
                {
                    report.ReportProgress(0);
                }

                calculatedParameterValueLists = this.GetDefaultInverterCharacteristicOffline(
                    serviceData);
            }
            else
            {
                calculatedParameterValueLists = this.GetDefaultInverterCharacteristicOnline(serviceData);
            }

            // A null result is handled like a calculation error: it is reported, then the report
            // is aborted or set to Failed according to the flag.
            if (null == calculatedParameterValueLists)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                // With abortEnclosingUseCaseAfterError true the report is aborted; false only sets
                // its result to Failed. An enclosing sequence keeps running its remaining steps
                // unless the report is aborted. Every failure branch in the steps follows this
                // rule.
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, "Internal error while getting inverter characteristics calculation");
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }
            if (calculatedParameterValueLists.HasError)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                // The strategy's error text is added line by line, with backslashes escaped for
                // RTF.
                ReportErrorTextFromStrategyMessage(report, calculatedParameterValueLists.ErrorObject);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, calculatedParameterValueLists.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            // Write calculated values to the device
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.WritingParameterValues);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // An empty value dictionary also counts as an error in WriteParameterValues. A helper
            // that caught an exception and returned nothing therefore fails here.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon =
                          WriteParameterValues(serviceData.Device, calculatedParameterValueLists.ResultObject, this.IndexParameterManager, report);
            if (writeParameterValuesCommon.HasError)
            {
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, writeParameterValuesCommon.ErrorObject);
                tracing?.LeaveService(erroneousResult);
                return erroneousResult;
            }

            // Written values enter the cache, so later steps of the same call take them from there
            // instead of reading them back from the device.
            UpdateAlreadyKnownParameterValues(serviceData, writeParameterValuesCommon);

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            // Only the entries recorded by the write, successful ones since an error returned
            // above, go into the step's result.
            AddToResultList(writeParameterValuesCommon, returnedValues);

            IResult<IList<IParameterValue>> result = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Executes the command 'estimate motor parameters'.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <param name="abortEnclosingUseCaseAfterError">Signals if the enclosing use case is to be aborted after an error has occured.
        /// Obviously, if this operation is not executed within the scope of an enclosing use case, this argument is irrelevant,</param>
        /// <returns>Result containing the list of calculated parameter values after writing them to the device</returns>
        private IResult<IList<IParameterValue>> ExecuteStep_EstimateMotorParameters(ServiceData serviceData, IRtfReport report, bool abortEnclosingUseCaseAfterError)
        {
            tracing?.EnterMethod(serviceData, report, abortEnclosingUseCaseAfterError);
            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            if (null != report)
            {
                report.SetCurrentMainStep(Resources.EstimateAndDeriveMotorParametersHeadline);
            }

            // Get parameters that are needed as input data from the device strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.IdentifyingInputParameters);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }

            // The device strategy names the inputs it needs for the axis offset. An error means
            // some could not be resolved; the report lists those whose parameter is null before
            // the step ends.
            IResult<IDictionary<ParameterId, IParameter>> parametersToReadAsInput =
                    serviceData.DeviceStrategy.GetInputParametersMotorParameterEstimation(
                        serviceData.Device, serviceData.ParameterOffset);
            if (parametersToReadAsInput.HasError)
            {
                ReportErrorsAfterGettingInputParameters(parametersToReadAsInput, report);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, parametersToReadAsInput.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            IList<IParameterValue> inputValues;
            // Splits the requested inputs into cached values, which start inputValues, and
            // parameters still to be read. For example, requested A, B and C with B cached gives
            // inputValues [B] and reads A and C.
            IDictionary<ParameterId, IParameter> parametersToRead = GetParametersToReadAndAlreadyKnownValues(
                serviceData.AlreadyKnownParameterValues, parametersToReadAsInput, out inputValues);

            if ((null != parametersToRead) && (0 < parametersToRead.Count))
            {
                if (null != report)
                {
                    report.SetCurrentSubStep(Resources.ReadingParameterValues);
                }
                if (null != report)
                {
                    report.ReportProgress(0);
                }
                // Any unreadable or invalid input ends the step, even though the valid values come
                // back together with the error.
                IResult<IList<IParameterValue>> parametersRead =
                    ReadParameterValues(serviceData, this.IndexParameterManager, parametersToRead, report);
                if (parametersRead.HasError)
                {
                    if (abortEnclosingUseCaseAfterError)
                    {
                        if (null != report)
                        {
                            report.Abort(Resources.ParameterizationAborted);
                        }
                    }
                    else if (null != report)
                    {
                        report.SetUseCaseResult(UseCaseResult.Failed);
                    }
                    IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                        null, parametersRead.ErrorObject);
                    tracing?.LeaveMethod(erroneousResult);
                    return erroneousResult;
                }

                // Values read here enter the cache before they are appended to the inputs, so
                // later steps of the same call do not read them again.
                UpdateAlreadyKnownParameterValues(serviceData, parametersRead);
                MergeValues(inputValues, parametersRead);
            }

            // Call the strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.Calculating);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The strategy returns, per parameter id, a calculated value with a context object.
            // Only the error flag of the whole result is checked here; problems with single
            // entries come up during the write.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculatedParameterValueLists =
                serviceData.DeviceStrategy.EstimateMotorParameters(serviceData.Device,
                                                                   serviceData.ParameterOffset, inputValues, null);
            if (calculatedParameterValueLists.HasError)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                ReportErrorTextFromStrategyMessage(report, calculatedParameterValueLists.ErrorObject);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, calculatedParameterValueLists.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            // Write calculated values to the device
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.WritingParameterValues);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // Every calculated entry goes through the shared writer; any failed entry makes the
            // whole step fail.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon =
                          WriteParameterValues(serviceData.Device, calculatedParameterValueLists.ResultObject,
                                           this.IndexParameterManager, report);
            if (writeParameterValuesCommon.HasError)
            {
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, writeParameterValuesCommon.ErrorObject);
                tracing?.LeaveService(erroneousResult);
                return erroneousResult;
            }

            // Only entries written without error enter the cache; failed ones keep whatever was
            // known before.
            UpdateAlreadyKnownParameterValues(serviceData, writeParameterValuesCommon);

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            AddToResultList(writeParameterValuesCommon, returnedValues);

            IResult<IList<IParameterValue>> result = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Executes the initialization of the controller settings.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <param name="initializationFlags">Flags selecting the controller settings to be initialized.</param>
        /// <param name="motorDescription">Motor description</param>
        /// <param name="ignoreLoadMomentOfInertiaForSpeedController">If true, the load moment of inertia value
        /// provided by the function strategy is taken as already known input value.</param>
        /// <param name="abortEnclosingUseCaseAfterError">Signals if the enclosing use case is to be aborted after an error has occured.</param>
        /// <returns>Result containing the list of calculated parameter values after writing them to the device</returns>
        private IResult<IList<IParameterValue>> ExecuteStep_InitializeControllerSettings(ServiceData serviceData,
                                                                                         IRtfReport report,
                                                                                         InitializationFlags initializationFlags,
                                                                                         IMotorDescription motorDescription,
                                                                                         bool? ignoreLoadMomentOfInertiaForSpeedController,
                                                                                         bool abortEnclosingUseCaseAfterError)
        {
            tracing?.EnterMethod(serviceData, report, initializationFlags, motorDescription,
                                 ignoreLoadMomentOfInertiaForSpeedController, abortEnclosingUseCaseAfterError);
            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            if (null != report)
            {
                // The motor description is handed to the report each time this step runs, whether
                // alone or inside a sequence.
                report.SetMotorDescription(motorDescription);
            }

            if (null != report)
            {
                report.SetCurrentMainStep(Resources.InitializeControllerSettingsHeadline);
            }

            // Get parameters that are needed as input data from the device strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.IdentifyingInputParameters);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The flags select which controller parts the strategy needs inputs for and later
            // calculates. The same flags go to both calls.
            IResult<IDictionary<ParameterId, IParameter>> parametersToReadAsInput =
                    serviceData.DeviceStrategy.GetInputParametersControllerSettingsInitialization(
                        serviceData.Device, serviceData.ParameterOffset, initializationFlags);
            if (parametersToReadAsInput.HasError)
            {
                ReportErrorsAfterGettingInputParameters(parametersToReadAsInput, report);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, parametersToReadAsInput.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            // Null counts as true here: unless it is an explicit false, the strategy's load inertia
            // value is put in the cache, so the device's current value is not read for it.
            if ((null == ignoreLoadMomentOfInertiaForSpeedController) || (bool)ignoreLoadMomentOfInertiaForSpeedController)
            {
                // A value without a parameter id is not cached, and the device's value is read as
                // usual.
                IParameterValue loadMomentOfInertia =
                    serviceData.FunctionStrategy.GetLoadMomentOfInertiaValue(serviceData.Device, serviceData.ParameterOffset);
                if (null != loadMomentOfInertia?.Parameter?.Id)
                {
                    serviceData.AlreadyKnownParameterValues.Add(loadMomentOfInertia.Parameter.Id, loadMomentOfInertia);
                }
            }

            IList<IParameterValue> inputValues;
            // A load inertia value cached just above appears among the known inputs rather than
            // among the parameters to read.
            IDictionary<ParameterId, IParameter> parametersToRead = GetParametersToReadAndAlreadyKnownValues(
                serviceData.AlreadyKnownParameterValues, parametersToReadAsInput, out inputValues);

            if ((null != parametersToRead) && (0 < parametersToRead.Count))
            {
                if (null != report)
                {
                    report.SetCurrentSubStep(Resources.ReadingParameterValues);
                }
                if (null != report)
                {
                    report.ReportProgress(0);
                }
                IResult<IList<IParameterValue>> parametersRead =
                    ReadParameterValues(serviceData, this.IndexParameterManager, parametersToRead, report);
                if (parametersRead.HasError)
                {
                    if (abortEnclosingUseCaseAfterError)
                    {
                        if (null != report)
                        {
                            report.Abort(Resources.ParameterizationAborted);
                        }
                    }
                    else if (null != report)
                    {
                        report.SetUseCaseResult(UseCaseResult.Failed);
                    }
                    IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                        null, parametersRead.ErrorObject);
                    tracing?.LeaveMethod(erroneousResult);
                    return erroneousResult;
                }

                UpdateAlreadyKnownParameterValues(serviceData, parametersRead);
                MergeValues(inputValues, parametersRead);
            }

            // Call the strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.Calculating);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The motor description is part of this calculation, unlike the estimation, and the
            // flags limit which settings are produced.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculatedParameterValueLists =
                serviceData.DeviceStrategy.InitializeControllerSettings(serviceData.Device,
                                                                        serviceData.ParameterOffset, initializationFlags,
                                                                        inputValues, motorDescription);
            if (calculatedParameterValueLists.HasError)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                ReportErrorTextFromStrategyMessage(report, calculatedParameterValueLists.ErrorObject);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, calculatedParameterValueLists.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            // Write calculated values to the device
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.WritingParameterValues);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon =
                          WriteParameterValues(serviceData.Device, calculatedParameterValueLists.ResultObject,
                                           this.IndexParameterManager, report);
            if (writeParameterValuesCommon.HasError)
            {
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, writeParameterValuesCommon.ErrorObject);
                tracing?.LeaveService(erroneousResult);
                return erroneousResult;
            }

            UpdateAlreadyKnownParameterValues(serviceData, writeParameterValuesCommon);

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            AddToResultList(writeParameterValuesCommon, returnedValues);

            IResult<IList<IParameterValue>> result = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Initializes monitoring settings with the same identify, read, calculate and write
        /// pattern as the other steps. methodOfSettingIsSelectFromCatalog puts the function
        /// strategy's catalog value into the cache, so the device's current method-of-setting value
        /// is not read. Unlike the other steps, only the context itself is checked for null here,
        /// not its device.
        /// </summary>
        private IResult<IList<IParameterValue>> ExecuteStep_InitializeMonitoringSettings(ServiceData serviceData,
                                                                                         IRtfReport report,
                                                                                         bool abortEnclosingUseCaseAfterError,
                                                                                         IMotorDescription motorDescription,
                                                                                         MonitoringUserInput monitoringUserInput,
                                                                                         bool methodOfSettingIsSelectFromCatalog)
        {
            tracing?.EnterMethod(serviceData, report, abortEnclosingUseCaseAfterError);
            if (null == serviceData)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            if (null != report)
            {
                report.SetMotorDescription(motorDescription);
            }

            if (null != report)
            {
                report.SetCurrentMainStep(Resources.InitializeMonitoringSettingsHeadline);
            }

            // Get parameters that are needed as input data from the device strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.IdentifyingInputParameters);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The monitoring inputs depend only on the device and the axis offset, not on flags.
            IResult<IDictionary<ParameterId, IParameter>> parametersToReadAsInput =
                   serviceData.DeviceStrategy.GetInputParametersMonitoringSettingsInitialization(
                       serviceData.Device, serviceData.ParameterOffset);
            if (parametersToReadAsInput.HasError)
            {
                ReportErrorsAfterGettingInputParameters(parametersToReadAsInput, report);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, parametersToReadAsInput.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }

            if (methodOfSettingIsSelectFromCatalog)
            {
                IParameterValue methodOfSettingValue =
                    serviceData.FunctionStrategy.GetMethodOfSettingIsSelectFromCatalogValue(serviceData.Device, serviceData.ParameterOffset);
                if (null != methodOfSettingValue?.Parameter?.Id)
                {
                    // Only a value with a parameter id is cached; otherwise the device's value is
                    // read as usual.
                    serviceData.AlreadyKnownParameterValues.Add(methodOfSettingValue.Parameter.Id, methodOfSettingValue);
                }
            }

            IList<IParameterValue> inputValues;
            IDictionary<ParameterId, IParameter> parametersToRead = GetParametersToReadAndAlreadyKnownValues(
                serviceData.AlreadyKnownParameterValues, parametersToReadAsInput, out inputValues);

            if ((null != parametersToRead) && (0 < parametersToRead.Count))
            {
                if (null != report)
                {
                    report.SetCurrentSubStep(Resources.ReadingParameterValues);
                }
                if (null != report)
                {
                    report.ReportProgress(0);
                }
                IResult<IList<IParameterValue>> parametersRead =
                    ReadParameterValues(serviceData, this.IndexParameterManager, parametersToRead, report);
                if (parametersRead.HasError)
                {
                    if (abortEnclosingUseCaseAfterError)
                    {
                        if (null != report)
                        {
                            report.Abort(Resources.ParameterizationAborted);
                        }
                    }
                    else if (null != report)
                    {
                        report.SetUseCaseResult(UseCaseResult.Failed);
                    }
                    IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                        null, parametersRead.ErrorObject);
                    tracing?.LeaveMethod(erroneousResult);
                    return erroneousResult;
                }

                UpdateAlreadyKnownParameterValues(serviceData, parametersRead);
                MergeValues(inputValues, parametersRead);
            }

            // Call the strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.Calculating);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The monitoring user input goes to the strategy together with the motor description
            // and the merged inputs.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculatedParameterValueLists =
                serviceData.DeviceStrategy.InitializeMonitoringSettings(serviceData.Device,
                                                                        serviceData.ParameterOffset, inputValues,
                                                                        motorDescription, monitoringUserInput);
            if (calculatedParameterValueLists.HasError)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                ReportErrorTextFromStrategyMessage(report, calculatedParameterValueLists.ErrorObject);
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, calculatedParameterValueLists.ErrorObject);
                tracing?.LeaveMethod(erroneousResult);
                return erroneousResult;
            }
            
            // Write calculated values to the device
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.WritingParameterValues);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon =
                          WriteParameterValues(serviceData.Device, calculatedParameterValueLists.ResultObject,
                                           this.IndexParameterManager, report);
            if (writeParameterValuesCommon.HasError)
            {
                if (abortEnclosingUseCaseAfterError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                }
                else if (null != report)
                {
                    report.SetUseCaseResult(UseCaseResult.Failed);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, writeParameterValuesCommon.ErrorObject);
                tracing?.LeaveService(erroneousResult);
                return erroneousResult;
            }

            UpdateAlreadyKnownParameterValues(serviceData, writeParameterValuesCommon);

            List<IParameterValue> returnedValues = new List<IParameterValue>();
            AddToResultList(writeParameterValuesCommon, returnedValues);
   
            IResult<IList<IParameterValue>> result = new Result<IList<IParameterValue>>(returnedValues);
            tracing?.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Performs the command of set with the given set of motor data e.g. according to the LXD.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="thermalSensorSettings">Thermal sensor settings</param>
        /// <param name="monitoringUserInput">Data provided by the user needed for monitoring settings.</param>
        /// <param name="ignoreLoadMomentOfInertiaForSpeedController">If false, the inertia force ratio value of the
        /// application's currently active load moment of inertia will be considered when initializing the
        /// controller settings.
        /// In contrast, if true or null, the inertia force ratio will be considered with a value of 1.0
        /// which is desirable in most cases if the motor shaft itself is monitored.</param>
        /// <param name="additionalParameterizationSteps">Possibility to pass additional parameterization steps
        /// to be performed at the end of the parameterization</param>
        /// <param name="report">Optional report where result of execution will be written to</param>
        /// <returns>Result.
        /// The result contains on success the list of parameter values assigned to the device(s).
        /// </returns>
        private IResult<IList<IParameterValue>> ExecuteSequence_AssignMotor(ServiceData serviceData,
                                                                            IMotorDescription motorDescription,
                                                                            ThermalSensorSettings thermalSensorSettings,
                                                                            MonitoringUserInput monitoringUserInput,
                                                                            bool? ignoreLoadMomentOfInertiaForSpeedController,
                                                                            List<IParameterizationStep> additionalParameterizationSteps,
                                                                            IRtfReport report)
        {
            tracing?.EnterMethod(serviceData, motorDescription, thermalSensorSettings, monitoringUserInput,
                                 ignoreLoadMomentOfInertiaForSpeedController, additionalParameterizationSteps, report);
            // Unlike the steps, this sequence leaves no trace on its returns; only the entry is
            // traced.
            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            if (null != report)
            {
                report.SetMotorDescription(motorDescription);
            }
            List<IParameterValue> returnedValues = new List<IParameterValue>();

            // The function strategy decides per device whether the inverter characteristic is
            // written first. That step only sets Failed on error, and its values are added to the
            // result only when it succeeded. The sequence carries on either way.
            if (serviceData.FunctionStrategy.InitializeInverterCharacteristic(serviceData.Device))
            {
                IResult<IList<IParameterValue>> result = this.ExecuteStep_InitializeInverterCharacteristics(
                    serviceData, report, false);
                if ((null != result) && !result.HasError)
                {
                    returnedValues.AddRange(result.ResultObject);
                }
            }

            if (null != report)
            {
                report.SetCurrentMainStep(Resources.SetCommonMotorParametersHeadline);
            }

            // Get parameters that are needed as input data from the device strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.IdentifyingInputParameters);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The common motor parameter inputs are always read from the device, without
            // consulting the cache, and the values read are not cached. Any failure from here
            // through the calculation aborts the report and returns an error.
            IResult<IDictionary<ParameterId, IParameter>> parametersToReadAsInput =
                serviceData.DeviceStrategy.GetInputParametersCommonMotorParameterization(
                    serviceData.Device, serviceData.ParameterOffset);
            if (parametersToReadAsInput.HasError)
            {
                ReportErrorsAfterGettingInputParameters(parametersToReadAsInput, report);
                if (null != report)
                {
                    report.Abort(Resources.ParameterizationAborted);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, parametersToReadAsInput.ErrorObject);
                return erroneousResult;
            }
            // Starts as an empty list, so the calculation gets an empty input list when the
            // strategy requests no inputs.
            IResult<IList<IParameterValue>> parametersRead = new Result<IList<IParameterValue>>(new List<IParameterValue>());
            if ((null != parametersToReadAsInput.ResultObject) && (0 < parametersToReadAsInput.ResultObject.Count))
            {
                if (null != report)
                {
                    report.SetCurrentSubStep(Resources.ReadingParameterValues);
                }
                if (null != report)
                {
                    report.ReportProgress(0);
                }
                parametersRead = ReadParameterValues(serviceData, this.IndexParameterManager, parametersToReadAsInput.ResultObject, report);
                if (parametersRead.HasError)
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                    IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                        null, parametersRead.ErrorObject);
                    return erroneousResult;
                }
            }

            // Call the strategy
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.Calculating);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            // The calculation receives only the freshly read values, not cached ones, together
            // with the motor description.
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculatedParameterValueLists =
                serviceData.DeviceStrategy.GetCommonMotorParameterization(serviceData.Device, serviceData.ParameterOffset,
                                                                          motorDescription, parametersRead.ResultObject);
            if (calculatedParameterValueLists.HasError)
            {
                if (null != report)
                {
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                }
                if (null != report)
                {
                    // Here the strategy's error object is written as a single bold line, not split
                    // into lines and escaped.
                    report.ReportRtfLine(@"\par\tab\b {0}\b0", calculatedParameterValueLists.ErrorObject);
                }
                if (null != report)
                {
                    report.Abort(Resources.ParameterizationAborted);
                }
                IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                    null, calculatedParameterValueLists.ErrorObject);
                return erroneousResult;
            }
            // From here the calculated dictionary may be replaced by the thermal sensor service's
            // revised one, and the write below uses whichever is current.
            var finalParameterValueList = calculatedParameterValueLists.ResultObject;

            // Revise thermal sensor parameterization
            if (null != thermalSensorSettings)
            {
                // Revise actual motor's thermal sensor settings
                IMotorThermalSensorCommissioningService motorThermalSensorService =
                    SystemManager.GetService<IMotorThermalSensorCommissioningService>();

                if (null != motorThermalSensorService)
                {
                    // Revision happens only when settings were given and the service is available;
                    // otherwise the calculated values are written as they are.
                    finalParameterValueList = motorThermalSensorService.ReviseThermalSensorParameterization(serviceData.Device,
                                                serviceData.ParameterOffset,
                                                thermalSensorSettings,
                                                finalParameterValueList);
                }
            }

            // Write calculated values to the device
            if (null != report)
            {
                report.SetCurrentSubStep(Resources.WritingParameterValues);
            }
            if (null != report)
            {
                report.ReportProgress(0);
            }
            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon =
                          WriteParameterValues(serviceData.Device, finalParameterValueList,
                                           this.IndexParameterManager, report);
            // A write error aborts only if AbortAssignMotor finds a failed IndexId entry other
            // than the one exempt index. Otherwise the sequence continues. An entry skipped for a
            // missing context object sets the error but is not recorded, so on its own it never
            // aborts.
            if (writeParameterValuesCommon.HasError)
            {
                if (AbortAssignMotor(writeParameterValuesCommon, serviceData.ParameterOffset))
                {
                    if (null != report)
                    {
                        report.Abort(Resources.ParameterizationAborted);
                    }
                    IResult<IList<IParameterValue>> erroneousResult = new Result<IList<IParameterValue>>(
                        null, writeParameterValuesCommon.ErrorObject);
                    return erroneousResult;
                }
            }

            // The result list takes the value of every recorded entry, failed writes included,
            // while the cache takes only the successful ones.
            AddToResultList(writeParameterValuesCommon, returnedValues);
            UpdateAlreadyKnownParameterValues(serviceData, writeParameterValuesCommon);

            // RegularMotor flags are used here, plus the SLVC flag for motors of type "ASM" or
            // "Servo-ASM". The controller and monitoring steps only mark the report Failed on
            // error, and their error results are dropped.
            InitializationFlags initializationFlags = serviceData.FunctionStrategy.GetInitializationFlags(
                serviceData.Device, serviceData.ParameterOffset, ControllerInitializationUseCase.RegularMotor);
            initializationFlags = CheckIfSlvcControllerMustBeInitialized(initializationFlags, motorDescription);
            IResult<IList<IParameterValue>> controllerResult = this.ExecuteStep_InitializeControllerSettings(serviceData, report,
                                                                                                   initializationFlags,
                                                                                                   motorDescription,
                                                                                                   ignoreLoadMomentOfInertiaForSpeedController,
                                                                                                   false);
            if ((null != controllerResult) && !controllerResult.HasError)
            {
                returnedValues.AddRange(controllerResult.ResultObject);
            }

            // Monitoring is optional per function strategy. When it runs, the catalog
            // method-of-setting value from the function strategy is cached first.
            if (serviceData.FunctionStrategy.InitializeMonitoringSettings)
            {
                IResult<IList<IParameterValue>> monitoringResult = this.ExecuteStep_InitializeMonitoringSettings(
                    serviceData, report, false, motorDescription, monitoringUserInput, true);
                if ((null != monitoringResult) && !monitoringResult.HasError)
                {
                    returnedValues.AddRange(monitoringResult.ResultObject);
                }
            }

            if ((null != additionalParameterizationSteps) &&
                (0 < additionalParameterizationSteps.Count))
            {
                // Perform additional parameterization steps
                foreach (IParameterizationStep step in additionalParameterizationSteps)
                {
                    // Each extra step gets the report, a write callback bound to this device, the
                    // shared cache and false as its last argument. Through the callback the step
                    // writes with a parameter manager of its choice and its own report, using the
                    // same writer as the steps above.
                    IResult<IList<IParameterValue>> parameterizationStepResult =
                        step.Execute(report,
                                     (parameterManager, parameterValueList, stepReport) =>
                                     {
                                        return WriteParameterValues(
                                             serviceData.Device, parameterValueList, parameterManager, stepReport);
                                     },
                                     serviceData.AlreadyKnownParameterValues, false);

                    // If the use case has been aborted then skip the following steps
                    if ((null != report) && (UseCaseResult.Aborted == report.UseCaseResult))
                    {
                        // Steps are skipped only after an abort; a Failed result lets the
                        // remaining steps run.
                        break;
                    }

                    // A step's values are kept even when its result has an error, as long as it
                    // returned a list.
                    if ((null != parameterizationStepResult) && (null != parameterizationStepResult.ResultObject))
                    {
                        returnedValues.AddRange(parameterizationStepResult.ResultObject);
                    }
                }
            }

            // Past the common parameter write the sequence result never carries an error; failures
            // after that point show only in the report.
            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(returnedValues);
            return toReturn;
        }

        /// <summary>
        /// Performs the command of non delta calibration of a motor.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="motorDescription">Motor description'</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result
        /// The result contains on success the list of parameter values assigned to the device(s).
        /// </returns>
        private IResult<IList<IParameterValue>> ExecuteSequence_CalibrateMotorNonEnergized(ServiceData serviceData, IMotorDescription motorDescription, IRtfReport report)
        {
            tracing?.EnterMethod(serviceData, motorDescription, report);
            if (null != report)
            {
                report.SetMotorDescription(motorDescription);
            }

            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            if (null != report)
            {
                report.SetMotorDescription(motorDescription);
            }

            List<IParameterValue> returnedValues = new List<IParameterValue>();

            // Estimation writes motor parameters and caches them, so the controller initialization
            // that follows can use the estimated values instead of reading them from the device.
            IResult<IList<IParameterValue>> resultOfEstimation =
                this.ExecuteStep_EstimateMotorParameters(serviceData, report, true);

            if ((null != resultOfEstimation) && !resultOfEstimation.HasError)
            {
                returnedValues.AddRange(resultOfEstimation.ResultObject);
                // Uses RegularMotor flags without the SLVC check that the assignment sequence
                // applies.
                InitializationFlags initializationFlags = serviceData.FunctionStrategy.GetInitializationFlags(
                    serviceData.Device, serviceData.ParameterOffset, ControllerInitializationUseCase.RegularMotor);

                IResult<IList<IParameterValue>> initializeResult =
                    this.ExecuteStep_InitializeControllerSettings(
                        serviceData, report, initializationFlags, motorDescription, null, true);

                if ((null != initializeResult) && !initializeResult.HasError)
                {
                    returnedValues.AddRange(initializeResult.ResultObject);
                }
            }

            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(returnedValues);
            return toReturn;
        }

        /// <summary>
        /// Resolves the context for one call: the device strategy and the calculation function
        /// strategy for the device, and the axis parameter offset from the function strategy.
        /// Returns an empty list without error on success, and otherwise an error naming the
        /// missing strategy. serviceData is always assigned, with offset 0 and null strategies when
        /// resolution fails.
        /// </summary>
        private IResult<IList<IParameterValue>> GetServiceData(IDevice device, string axisSpecifier,
                                                               out ServiceData serviceData)
        {
            serviceData = new ServiceData(device, 0, null, null);

            // Obtaining the parameter offset.
            IMotorCommissioning deviceStrategy = this.GetMotorCommissioningDeviceStrategy(device);
            if (null == deviceStrategy)
            {
                IResult<IList<IParameterValue>> erroneousResult =
                    new Result<IList<IParameterValue>>(null, Resources.ImplementationIncompleteMissingDeviceStrategy);
                return erroneousResult;
            }

            // The device strategy is checked first, so a device lacking both strategies reports
            // the missing device strategy.
            IMotorCommissioningWithCalculationExtension functionStrategy = GetMotorCommissioningFunctionStrategy(device);
            if (null == functionStrategy)
            {
                IResult<IList<IParameterValue>> erroneousResult =
                    new Result<IList<IParameterValue>>(null, Resources.ImplementationIncompleteMissingFunctionStrategy);
                return erroneousResult;
            }
            // The offset is added to every index built in this class. For example, index 10567
            // with offset 100 becomes 10667, and the exempt index in AbortAssignMotor shifts the
            // same way.
            int parameterOffset = functionStrategy.GetParameterOffset(axisSpecifier);

            // A new context is created for every public call.
            serviceData = new ServiceData(device, parameterOffset, deviceStrategy, functionStrategy);
            IResult<IList<IParameterValue>> toReturn = new Result<IList<IParameterValue>>(new List<IParameterValue>());
            return toReturn;
        }

        /// <summary>
        /// Reads the partition name from the device's LXD. A missing service, LXD, inverter section
        /// or empty name gives null.
        /// </summary>
        private static string GetMotorDataPartitionNameIntern(IDevice device)
        {
            var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            LXDDevice lxd = lxdDescriptionManager?.GetLxd(device);
            if (null != lxd?.Inverter)
            {
                if (!string.IsNullOrEmpty(lxd.Inverter.LanrovelMotorDataPartition))
                {
                    return lxd.Inverter.LanrovelMotorDataPartition;
                }
            }

            return null;
        }

        #endregion Private methods - Common

        #region Private methods - Parameter handling

        /// <summary>
        /// Appends the value of every recorded write entry to the list in the dictionary's
        /// enumeration order, whether its write succeeded or not. Nothing happens for a null
        /// result, a null dictionary or a null list.
        /// </summary>
        private static void AddToResultList(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult,
                                            IList<IParameterValue> resultList)
        {
            if ((null == recentWriteResult?.ResultObject) || (null == resultList))
            {
                return;
            }

            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> resultEntry in recentWriteResult.ResultObject)
            {
                resultList.Add(resultEntry.Value.ResultObject);
            }
        }

        /// <summary>
        /// Reads the inverter parameter values into a list of parameter values.
        /// </summary>
        /// <param name="serviceData">Context data needed to process the service.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="inputParameterList">The input parameter list.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>Result containing the valid parameter values; it carries an error if at least one value could not be read or is invalid</returns>
        private static IResult<IList<IParameterValue>> ReadParameterValues(ServiceData serviceData,
                                                                           IParameterManager parameterManager,
                                                                           IDictionary<ParameterId, IParameter> inputParameterList,
                                                                           IRtfReport report)
        {
            // The context must carry a device; its function strategy is used without a check,
            // which holds for every context GetServiceData built successfully.
            if (null == serviceData?.Device)
            {
                throw new ArgumentNullException(nameof(serviceData));
            }

            // The function strategy supplies two id lists: values accepted even when not verified,
            // and values that fall back to a predefined value when unverified. Either list may be
            // null.
            IList<ParameterId> parametersWithAcceptRegardlessOfVerifiedFlag = serviceData.FunctionStrategy.AcceptRegardlessOfVerifiedFlag;
            IList<ParameterId> parametersWithPredefinedHandling = serviceData.FunctionStrategy.ParametersWithPredefinedValueHandling;

            List<IParameterValue> parametersValid = new List<IParameterValue>();
            List<IParameter> parametersError = new List<IParameter>();
            List<IParameterValue> parametersInvalid = new List<IParameterValue>();

            // An empty request reads nothing and returns an empty list without error.
            if (0 < inputParameterList.Count)
            {
                // Progress advances by the truncated share per parameter. Three parameters give 33
                // each and end at 99; 150 parameters give 0, so the progress stays at 0.
                int increment = Convert.ToInt32(Math.Truncate(100.0 / inputParameterList.Count));
                int progressCounterValue = 0;

                if (null != report)
                {
                    report.ReportProgress(progressCounterValue);
                }

                ICommunication comm = SystemManager.GetService<ICommunication>();
                // Data change notifications are suspended for the whole read loop and resumed in
                // finally, even if a read throws.
                comm.SuspendDataChange();
                try
                {
                    foreach (KeyValuePair<ParameterId, IParameter> entry in inputParameterList)
                    {
                        // Each result falls into one of four cases, checked in order: read error,
                        // verified or accepted without verification, predefined handling, or
                        // invalid.
                        IParameterResult ReadResult = parameterManager.Read(entry.Value);
                        if (ReadResult.HasError)
                        {
                            // A read error is listed in the report with the key, display name and
                            // error text and counts toward the error total.
                            parametersError.Add(entry.Value);
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab\b0",
                                                     entry.Key, entry.Value.DisplayName);
                            }
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0",
                                                     Resources.ErrorWhileReadingParameter, ReadResult.Error);
                            }
                        }
                        else if (ReadResult.ParameterValue.IsVerified ||
                                 ((null != parametersWithAcceptRegardlessOfVerifiedFlag) &&
                                  parametersWithAcceptRegardlessOfVerifiedFlag.Contains(entry.Key)))
                        {
                            parametersValid.Add(ReadResult.ParameterValue);
                            if (null != report)
                            {
                                report.ReportParameterWithValue(entry.Value, ReadResult.ParameterValue);
                            }
                        }
                        else if ((null != parametersWithPredefinedHandling) &&
                                  parametersWithPredefinedHandling.Contains(entry.Key))
                        {
                            // A predefined value replaces the unverified one and counts as valid.
                            // The report shows it with the parameter's unit, escaped for RTF, when
                            // there is one.
                            IParameterValue predefinedValue = null;
                            if (null != serviceData.FunctionStrategy)
                            {
                                predefinedValue = serviceData.FunctionStrategy
                                                  .GetParameterValueWithPredefinedHandling(entry.Value);
                            }
                            if (null != predefinedValue)
                            {
                                parametersValid.Add(predefinedValue);
                                if (string.IsNullOrEmpty(entry.Value.Unit))
                                {
                                    if (null != report)
                                    {
                                        report.ReportRtfLine(@"\par\tab {0}\tab {1}",
                                                             entry.Key, entry.Value.DisplayName);
                                    }
                                    if (null != report)
                                    {
                                        report.ReportRtfLine(@"\par\tab \tab \b {0} {1}  \tab {2}\tab \b0",
                                                             Resources.ValueIsNotInitialized, Resources.Using,
                                                             predefinedValue.ValueText);
                                    }
                                }
                                else
                                {
                                    if (null != report)
                                    {
                                        report.ReportRtfLine(@"\par\tab {0}\tab {1}",
                                                             entry.Key, entry.Value.DisplayName);
                                    }
                                    if (null != report)
                                    {
                                        report.ReportRtfLine(@"\par\tab \tab \b {0} {1}  \tab {2}\tab {3} \b0",
                                                             Resources.ValueIsNotInitialized, Resources.Using,
                                                             predefinedValue.ValueText, GetEscapedUnicode(entry.Value.Unit));
                                    }
                                }
                            }
                            else
                            {
                                // Without a predefined value the parameter is reported as not
                                // initialized but counted in neither list. It is missing from the
                                // result without making the result erroneous.
                                if (null != report)
                                {
                                    report.ReportParameterWithValue(entry.Value, ReadResult.ParameterValue);
                                }
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0",
                                                         Resources.ErrorWhileReadingParameter, Resources.ValueIsNotInitialized);
                                }
                            }
                        }
                        else
                        {
                            // An unverified value without special handling counts as invalid and
                            // is left out of the valid values.
                            parametersInvalid.Add(ReadResult.ParameterValue);
                            if (null != report)
                            {
                                report.ReportParameterWithValue(entry.Value, ReadResult.ParameterValue);
                            }
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0",
                                                     Resources.ErrorWhileReadingParameter, Resources.ValueIsNotInitialized);
                            }
                        }

                        // The counter advances for every parameter, whatever its case, so the
                        // report shows steady progress.
                        progressCounterValue = progressCounterValue + increment;
                        if (null != report)
                        {
                            report.ReportProgress(progressCounterValue);
                        }
                    }
                }
                finally
                {
                    comm.ResumeDataChange(false);
                }
            }

            // Any error or invalid value makes the result erroneous while it still carries the
            // valid values. For example, 2 failed reads and 1 invalid value give the text "3
            // errors".
            if ((0 < parametersError.Count) || (0 < parametersInvalid.Count))
            {
                IResult<IList<IParameterValue>> erroneousResult =
                    new Result<IList<IParameterValue>>(parametersValid,
                                                       (Convert.ToString(parametersError.Count +
                                                                         parametersInvalid.Count) + " errors"));
                return erroneousResult;
            }

            IResult<IList<IParameterValue>> result = new Result<IList<IParameterValue>>(parametersValid);
            return result;
        }

        /// <summary>
        /// Writes the parameter values specified by the parameterValueList to the given device.
        /// Arguments parameterValueList and report will be written to trace output in a readable format if an error occurs.
        /// </summary>
        /// <param name="device">The device on which the parameter values are to be written</param>
        /// <param name="parameterValueList">Variable that takes the list of parameter values to be written.</param>
        /// <param name="parameterManager">The parameter manager used by device strategies.</param>
        /// <param name="report">Optional report where result of execution will be written to.</param>
        /// <returns>
        /// IResult is composed of a dictionary of IParameterValues containing the ParameterId as key and an IResult<object, IParameterValue> as value:
        ///     IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>>
        /// </returns>
        private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(
            IDevice device, ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList,
            IParameterManager parameterManager, IRtfReport report)
        {
            // Holds every processed entry, whether written or failed. It is what callers receive
            // and what AddToResultList, the cache update and AbortAssignMotor walk through.
            Dictionary<ParameterId, IResult<object, IParameterValue>> remainingParameterValueList =
                new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // A null or an empty list is an error, each returned with an empty dictionary, so a
            // calculation that yields nothing makes its step fail.
            if (null == parameterValueList)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    remainingParameterValueList,
                    "Parameter value list is null.");
            }
            if (0 == parameterValueList.Count)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    remainingParameterValueList,
                    "Parameter value list is empty.");
            }

            bool failure = false;
            // The progress step is computed as in ReadParameterValues: 4 entries give 25 each, and
            // more than 100 entries give 0.
            int increment = Convert.ToInt32(Math.Truncate(100.0 / parameterValueList.Count));
            int progressCounterValue = 0;

            if (null != report)
            {
                report.ReportProgress(progressCounterValue);
            }

            ICommunication comm = SystemManager.GetService<ICommunication>();
            comm.SuspendDataChange();
            try
            {
                // The manager is told a write sequence starts, and in finally that it ended,
                // alongside suspending and resuming data change notifications, so both pairs stay
                // matched even if a write throws.
                parameterManager.NotifyStartingWriteSequence(device);

                foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> parameterValueEntry in parameterValueList)
                {
                    progressCounterValue = progressCounterValue + increment;

                    // An entry without a context object counts as a failure but is neither written
                    // nor recorded, and its progress is not reported.
                    if (null == parameterValueEntry.Value?.ContextObject)
                    {
                        failure = true;
                        continue;
                    }
            
                    // Removing the key first lets a later entry with the same key replace an
                    // earlier record instead of throwing in Add below.
                    remainingParameterValueList.Remove(parameterValueEntry.Key);

                    IParameter oldParameter = null;
                    if (null != parameterValueEntry.Value.ResultObject)
                    {
                        oldParameter = parameterValueEntry.Value.ResultObject.Parameter;
                    }

                    string displayName = string.Empty;
                    if (null != oldParameter)
                    {
                        displayName = oldParameter.DisplayName;
                    }

                    string valueAsString = string.Empty;
                    // The text shown is the raw string context, replaced by the value's own text
                    // whenever the parameter value holds a value.
                    if (parameterValueEntry.Value.ContextObject is string s)
                    {
                        valueAsString = s;
                    }
                    if (null != parameterValueEntry.Value.ResultObject?.Value)
                    {
                        valueAsString = parameterValueEntry.Value.ResultObject.ValueText;
                    }

                    string physicalUnit = string.Empty;
                    if ((null != oldParameter) && (false == string.IsNullOrEmpty(oldParameter.Unit)))
                    {
                        // The unit is escaped for RTF by the report; without a report it is not
                        // used.
                        physicalUnit = report?.GetEscapedUnicode(oldParameter.Unit);
                    }

                    // Entries with an error, a missing value or an invalid value are not written.
                    if (parameterValueEntry.Value.HasError ||
                        (null == parameterValueEntry.Value.ResultObject) ||
                        (false == parameterValueEntry.Value.ResultObject.IsValid))
                    {
                        ParameterValueCreationError cce =
                            parameterValueEntry.Value.ErrorObject as ParameterValueCreationError;
                        // Only a ParameterValueCreationError with reason ParameterNotFound is
                        // skipped silently and left unrecorded. A plain text error, such as the
                        // "Parameter not found" text from AddObjectValueStringToResultList, counts
                        // as a failure.
                        if ((null != cce) && (ParameterValueCreationFailedReason.ParameterNotFound == cce.Reason))
                        {
                            // This case may occur during inverter lifetime where e.g. control level is relevant.
                            // Thus, the status of not available is not considered to be a failure.
                            continue;
                        }
                        // The entry is recorded unchanged, error included, so the cache update
                        // skips it and AbortAssignMotor can inspect it.
                        failure = true;
                        remainingParameterValueList.Add(parameterValueEntry.Key, parameterValueEntry.Value);
                        if (null != report)
                        {
                            report.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0",
                                                 parameterValueEntry.Key.IdString, displayName, valueAsString, physicalUnit);
                        }
                        if (null != report)
                        {
                            report.ReportRtfLine(@"\par\tab\tab\b {0}\tab {1}\b0",
                                                 Resources.InvalidParameterValue,
                                                 parameterValueEntry.Value.ErrorObject);
                        }
                    }
                    else
                    {
                        // Check for rounding case with linear parameter change:
                        ILinearValue orgDeviceValue =
                            parameterValueEntry.Value.ResultObject.Parameter.Option as ILinearValue;
                        // A linear option on the parameter together with an original framework
                        // value as context marks the rounding case; both are needed for the
                        // correction note below.
                        IParameterValue orgFrameworkValue = parameterValueEntry.Value.ContextObject as IParameterValue;

                        // Write value to device
                        IParameterResult writeResult =
                            parameterManager.Write(parameterValueEntry.Value.ResultObject);

                        // A failed write is recorded with the original context and value and a
                        // fixed error text, so the cache update skips it.
                        if (writeResult.HasError)
                        {
                            failure = true;
                            remainingParameterValueList.Add(
                                parameterValueEntry.Key, new Result<object, IParameterValue>(
                                    parameterValueEntry.Value.ContextObject,
                                    parameterValueEntry.Value.ResultObject,
                                    "Writing value to device failed"));
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0",
                                                     parameterValueEntry.Key.IdString, displayName, valueAsString, physicalUnit);
                            }
                            if (null != report)
                            {
                                report.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0",
                                                     Resources.ErrorWhileWritingParameter, writeResult.Error);
                            }
                        }
                        else
                        {
                            // A successful write records the entry as given, without error, so it
                            // enters the cache and the result list.
                            remainingParameterValueList.Add(parameterValueEntry.Key, parameterValueEntry.Value);
                            if ((null != orgFrameworkValue) && (null != orgDeviceValue))
                            {
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0",
                                                         parameterValueEntry.Key.IdString, displayName,
                                                         valueAsString, physicalUnit);
                                }
                            }
                            else
                            {
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab {0}\tab {1}\tab {2}\tab {3}",
                                                         parameterValueEntry.Key.IdString, displayName, 
                                                         valueAsString, physicalUnit);
                                }
                            }
                        }

                        // The correction note is written for the rounding case whether or not the
                        // write succeeded, and it sets the report's corrected flag. With a unit,
                        // the escaped unit is inserted after the original value and after both
                        // limits.
                        if ((null != orgFrameworkValue) && (null != orgDeviceValue))
                        {
                            // Rounding case with linear parameter:
                            if (null != report)
                            {
                                report.SetParameterValuesCorrectedFlag();
                            }

                            if (string.IsNullOrEmpty(orgFrameworkValue.Parameter.Unit))
                            {
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                                                         string.Format(Resources.ParameterCorrectionNote1, orgFrameworkValue.ValueText,
                                                                       orgDeviceValue.LowLimit.ValueText,
                                                                       orgDeviceValue.HighLimit.ValueText));
                                }
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                                                         string.Format(Resources.ParameterCorrectionNote2,
                                                                       parameterValueEntry.Value.ResultObject.ValueText));
                                }
                            }
                            else
                            {
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                                                         string.Format(Resources.ParameterCorrectionWithUnitNote1,
                                                                       orgFrameworkValue.ValueText,
                                                                       report?.GetEscapedUnicode(orgFrameworkValue.Parameter.Unit),
                                                                       orgDeviceValue.LowLimit.ValueText,
                                                                       orgDeviceValue.HighLimit.ValueText,
                                                                       report?.GetEscapedUnicode(orgFrameworkValue.Parameter.Unit)));
                                }
                                if (null != report)
                                {
                                    report.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                                                         string.Format(Resources.ParameterCorrectionWithUnitNote2,
                                                                       parameterValueEntry.Value.ResultObject.ValueText,
                                                                       report?.GetEscapedUnicode(orgFrameworkValue.Parameter.Unit)));
                                }
                            }
                        }
                    }

                    // Progress is reported after each handled entry, including skipped not-found
                    // entries, but not after entries dropped for a missing context object.
                    if (null != report)
                    {
                        report.ReportProgress(progressCounterValue);
                    }
                }
            }
            finally
            {
                // Both notifications run even when a write throws, after the loop ends.
                parameterManager.NotifyWriteSequenceFinished(device);
                comm.ResumeDataChange(false);
            }

            // A failure makes the result erroneous but keeps the dictionary, so callers can still
            // see which entries were written.
            if (failure)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    remainingParameterValueList, "At least one parameter value could not be set successfully.");
            }
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(remainingParameterValueList);
        }

        /// <summary>
        /// Copies every error-free written value into the context's cache, replacing any existing
        /// value for the same id. Entries with a null key, a null result or an error are left out,
        /// and null arguments do nothing.
        /// </summary>
        private static void UpdateAlreadyKnownParameterValues(ServiceData serviceData, IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult)
        {
            if ((null == serviceData?.AlreadyKnownParameterValues) ||
                (null == recentWriteResult?.ResultObject))
            {
                return;
            }

            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> parameterValueEntry in recentWriteResult.ResultObject)
            {
                if (null != parameterValueEntry.Key)
                {
                    if ((null != parameterValueEntry.Value) && !parameterValueEntry.Value.HasError)
                    {
                        // Remove followed by Add replaces a cached value for the id; Add alone
                        // could reject an existing key.
                        serviceData.AlreadyKnownParameterValues.Remove(parameterValueEntry.Key);
                        serviceData.AlreadyKnownParameterValues.Add(parameterValueEntry.Key,
                            parameterValueEntry.Value.ResultObject);
                    }
                }
            }
        }

        /// <summary>
        /// Caches read values that have a parameter id, a non-null value and are valid, replacing
        /// older entries. Invalid or empty reads never enter the cache.
        /// </summary>
        private static void UpdateAlreadyKnownParameterValues(ServiceData serviceData, IResult<IList<IParameterValue>> recentReadResult)
        {
            if ((null == serviceData?.AlreadyKnownParameterValues) ||
                (null == recentReadResult?.ResultObject))
            {
                return;
            }

            foreach (IParameterValue parameterValue in recentReadResult.ResultObject)
            {
                if ((null != parameterValue?.Parameter?.Id) && (null != parameterValue.Value) && parameterValue.IsValid)
                {
                    serviceData.AlreadyKnownParameterValues.Remove(parameterValue.Parameter.Id);
                    serviceData.AlreadyKnownParameterValues.Add(parameterValue.Parameter.Id, parameterValue);
                }
            }
        }

        /// <summary>
        /// Splits the requested input ids into those with a cached value, returned through the out
        /// list, and those still to be read, whose parameter objects are taken from the requested
        /// dictionary. A null cache makes every id a read.
        /// </summary>
        private static IDictionary<ParameterId, IParameter> GetParametersToReadAndAlreadyKnownValues(IDictionary<ParameterId, IParameterValue> allAlreadyKnownParameterValues,
                                                                                                     IResult<IDictionary<ParameterId, IParameter>> requestedInputParameters,
                                                                                                     out IList<IParameterValue> alreadyKnownValuesOfInputParameters)
        {
            Dictionary<ParameterId, IParameter> parametersToRead = new Dictionary<ParameterId, IParameter>();
            alreadyKnownValuesOfInputParameters = new List<IParameterValue>();
            foreach (ParameterId id in requestedInputParameters.ResultObject.Keys)
            {
                IParameterValue alreadyKnownValue;
                if ((null != allAlreadyKnownParameterValues) && allAlreadyKnownParameterValues.TryGetValue(id, out alreadyKnownValue))
                {
                    alreadyKnownValuesOfInputParameters.Add(alreadyKnownValue);
                }
                else
                {
                    parametersToRead.Add(id, requestedInputParameters.ResultObject[id]);
                }
            }

            return parametersToRead;
        }

        /// <summary>
        /// Appends the read values after the cached ones, so the strategy gets the cached values
        /// first in the input list.
        /// </summary>
        private static void MergeValues(ICollection<IParameterValue> inputValues, IResult<IList<IParameterValue>> parametersRead)
        {
            foreach (IParameterValue parameterValue in parametersRead.ResultObject)
            {
                inputValues.Add(parameterValue);
            }
        }
        #endregion Private methods - Parameter handling

        #region Private methods - Reporting related

        /// <summary>
        /// Reports errors paroduced while getting the list of input parameters.
        /// </summary>
        /// <param name="inputParameters">Dictionary of the input parameters as complete as the strategies could provide them.</param>
        /// <param name="report">RTF report (may be null)</param>
        private static void ReportErrorsAfterGettingInputParameters(IResult<IDictionary<ParameterId, IParameter>> inputParameters, IRtfReport report)
        {
            // Without a report nothing is listed.
            if (null == report)
            {
                return;
            }

            report.ReportRtfLine(@"\par \b {0}\b0\par", Resources.TheFollowingParametersAreNotAvailable);
            // Only entries whose parameter is null are printed, by id; resolved parameters are not
            // repeated.
            foreach (KeyValuePair<ParameterId, IParameter> inputParameter in inputParameters.ResultObject)
            {
                if (null == inputParameter.Value)
                {
                    report.ReportRtfLine(@"\par\tab\b {0}\b0",
                                         inputParameter.Key.IdString);
                }
            }
        }

        /// <summary>
        /// Evaluates in which cases to abort the AssignMotor method.
        /// </summary>
        /// <param name="writeParameterValuesCommon">write result</param>
        /// <param name="parameterOffset">Parameter offset to device axis (only for devices with more than 1 axis)</param>
        /// <returns>true if the method has to abort, otherwise false</returns>
        private static bool AbortAssignMotor(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon, int parameterOffset)
        {
            // Aborts when any failed entry is an IndexId other than index 24691 plus the offset.
            // With offset 0 a lone failure at 24691 lets the sequence continue; with offset 100
            // the exempt index is 24791. Failed entries with other key types, such as CodeId,
            // never abort.
            bool abortMethod = false;

            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> parameterValueEntry in writeParameterValuesCommon.ResultObject)
            {
                if (parameterValueEntry.Value.HasError)
                {
                    IndexId iid = parameterValueEntry.Key as IndexId;
                    if (null != iid)
                    {
                        if ((24691 + parameterOffset) != iid.Index)
                        {
                            abortMethod = true;
                        }
                    }
                }
            }

            return abortMethod;
        }

        /// <summary>
        /// Writes a strategy error text into the report line by line, splitting on newline
        /// characters. An empty line becomes a bare tabbed paragraph. Other lines have their
        /// backslashes doubled so RTF does not read them as control words, then are written in
        /// bold. For example, "a\nb" gives two bold lines.
        /// </summary>
        private static void ReportErrorTextFromStrategyMessage(IRtfReport report, object errorObject)
        {
            if (null == report)
            {
                return;
            }

            string[] lines = (errorObject.ToString()).Split('\n');
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    report.ReportRtfLine(@"\par\tab", "");
                }
                else
                {
                    string escapedText = line.Replace(@"\", @"\\");
                    report.ReportRtfLine(@"\par\tab\b {0}\b0", escapedText);
                }
            }
        }

        /// <summary>
        /// Encodes every character of the text using the RTF representation of unicode characters.
        /// </summary>
        /// <param name="input">Text to be derived</param>
        /// <returns>Derived text</returns>
        private static string GetEscapedUnicode(string input)
        {
            // Null stays null and an empty text is returned unchanged.
            if (null == input)
            {
                return null;
            }
            if (input.Length < 1)
            {
                return input;
            }

            string toReturn = string.Empty;
            byte[] bytearr = new byte[2];

            for (int cntr = 0; cntr < input.Length; cntr++)
            {
                try
                {
                    // Converts one character at a time into the two-byte buffer, which is reused
                    // on every pass.
                    System.Text.Encoding.Unicode.GetBytes(input, cntr, 1, bytearr, 0);
                    Int16 unicode = BitConverter.ToInt16(bytearr, 0);
                    toReturn = toReturn + @"\u" + unicode.ToString(CultureInfo.InvariantCulture) + @"?";
                }
                catch
                {
                    // If encoding a character throws, the character is appended unescaped.
                    toReturn += input[cntr].ToString();
                }
            }

            return toReturn;
        }

        #endregion Private methods - Reporting related

        #region Private methods - Inverter characteristic

        /// <summary>
        /// Builds the offline defaults. Subindex ii of index 10567 plus the axis offset gets table
        /// entry ii-1, for ii from 1 to 17, as long as the table has that entry. An exception ends
        /// the loop but keeps the entries already added. The dictionary result never carries an
        /// error at this level; problems sit in the single entries.
        /// </summary>
        private IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetDefaultInverterCharacteristicOffline(
            ServiceData serviceData)
        {
            Dictionary<ParameterId, IResult<object, IParameterValue>> calculatedParameterValueLists =
                    new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            try
            {
                for (int ii = 1; ii <= 17; ii++)
                {
                    if (ii <= inverterCharacteristic.Count)
                    {
                        AddObjectValueStringToResultList(serviceData.Device,
                            serviceData.ParameterOffset, this.IndexParameterManager, 10567, ii,
                            inverterCharacteristic[ii - 1], calculatedParameterValueLists);
                    }
                }
            }
            catch { }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(calculatedParameterValueLists);
        }

        /// <summary>
        /// Builds the online value: the text "1" for subindex 22 of index 10274 plus the offset. If
        /// an exception is thrown the dictionary stays empty, which the writer then reports as an
        /// error.
        /// </summary>
        private IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetDefaultInverterCharacteristicOnline(
            ServiceData serviceData)
        {
            Dictionary<ParameterId, IResult<object, IParameterValue>> calculatedParameterValueLists =
                    new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            try
            {
                AddObjectValueStringToResultList(serviceData.Device,
                    serviceData.ParameterOffset, this.IndexParameterManager, 10274, 22,
                    "1", calculatedParameterValueLists);
            }
            catch { }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(calculatedParameterValueLists);
        }

        /// <summary>
        /// Turns one text value into a dictionary entry keyed by IndexId(offset plus index,
        /// subindex), replacing any earlier entry for that id. The entry holds the text as context
        /// and either the parsed value or an error: "Parameter not found", the parse message or the
        /// validation message.
        /// </summary>
        private static void AddObjectValueStringToResultList(Lanrovel.Model.Device.IDevice device, int parameterOffset,
                                                            IParameterManager parameterManager, int index, int subIndex,
                                                            string valueString,
                                                            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            IndexId id = new IndexId(parameterOffset + index, subIndex);

            // Removing first keeps the Add calls below from clashing with an older entry for the
            // same id.
            result.Remove(id);
            IParameter parameterInfo = parameterManager.GetParameter(device, id);
            if (parameterInfo == null)
            {
                // The error here is plain text, not a ParameterValueCreationError, so the writer
                // treats a missing parameter from this path as a failure.
                result.Add(id, new Result<String, IParameterValue>(valueString, null, "Parameter not found"));
            }
            else
            {
                // Special rule:
                // Values of datatype other then string given in hex-code
                // need the 0x-prefix or the h-postfix to indicate hex-code ...
                // we convert if necessary
                // which really boils down to some sort of thorough guesswork ;-) :
                if (parameterInfo.ValueDataType != typeof(String))
                {
                    // Hex text is normalized for non-string types: "0x1Fh" loses its trailing h
                    // and becomes "0x1F", and "1Fh" becomes "0x1F". Text without the h suffix is
                    // left unchanged.
                    Regex reHexProper = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                    Regex reHexImproper = new Regex("^([0-9A-Fa-f])+h$");
                    if (reHexProper.IsMatch(valueString))
                    {
                        valueString = valueString.Substring(0, valueString.Length - 1);
                    }
                    else if (reHexImproper.IsMatch(valueString))
                    {
                        valueString = "0x" + valueString.Substring(0, valueString.Length - 1);
                    }
                }

                // The decimal separator is the first point, or the first comma when there is no
                // point. For integral types the fraction is cut, so "12.7" becomes "12" and "3,9"
                // becomes "3". A separator at position 0, as in ".5", is left alone.
                int comamIdx = valueString.IndexOf(".", StringComparison.Ordinal);
                if (0 > comamIdx)
                {
                    comamIdx = valueString.IndexOf(",", StringComparison.Ordinal);
                }
                if (0 < comamIdx)
                {
                    if (parameterInfo.ValueDataType == typeof(byte) || parameterInfo.ValueDataType == typeof(ushort) ||
                        parameterInfo.ValueDataType == typeof(uint) || parameterInfo.ValueDataType == typeof(ulong) ||
                        parameterInfo.ValueDataType == typeof(sbyte) || parameterInfo.ValueDataType == typeof(short) ||
                        parameterInfo.ValueDataType == typeof(int) || parameterInfo.ValueDataType == typeof(long))
                    {
                        valueString = valueString.Substring(0, comamIdx);
                    }
                }

                // Parsing uses the LXD's numeric format provider, so a point in a table value
                // works whatever the current culture.
                IParseResult parseResult = parameterManager.Parse(parameterInfo, valueString, LXD.NUMERICFORMATPROVIDER);
                // A missing parsed value or a failed parse gives an entry without a value; the
                // parse message is used when there is one.
                if ((null == parseResult.Value) || !parseResult.Successful)
                {
                    string errMsg = "Parsing value failed";

                    if (!string.IsNullOrEmpty(parseResult.Message))
                    {
                        errMsg = parseResult.Message;
                    }
                    result.Add(id, new Result<String, IParameterValue>(valueString, null, errMsg));
                    return;
                }

                // A value is rejected when it is invalid or carries any validation message, even
                // if it is marked valid. The parsed value is still kept in the entry.
                if (!parseResult.Value.IsValid || (null != parseResult.Value.ValidationMessage))
                {
                    string errMsg = "Invalid value";

                    if (!string.IsNullOrEmpty(parseResult.Value.ValidationMessage))
                    {
                        errMsg = parseResult.Value.ValidationMessage;
                    }
                    result.Add(id, new Result<String, IParameterValue>(valueString, parseResult.Value, errMsg));
                    return;
                }

                result.Add(id, new Result<String, IParameterValue>(valueString, parseResult.Value));
            }
        }

        /// <summary>
        /// Check if the SLVC controller must be initialized
        /// </summary>
        /// <param name="flags">Initialization flags of the device strategy</param>
        /// <param name="motorDescription">Motor description</param>
        /// <returns>Initialization flags considering machine type</returns>
        private static InitializationFlags CheckIfSlvcControllerMustBeInitialized(InitializationFlags flags,
                                                                                  IMotorDescription motorDescription)
        {
            //Get additional motor data from motor LXD
            LXDMDSPartition additionalMotorData = motorDescription?.Lxd?.Motor?.MotorDataSet?.GetPartition("Zusätzliche Motordaten");
            // A missing description, LXD, motor data set or "Zusätzliche Motordaten" partition
            // leaves the flags as they are.
            if (null == additionalMotorData)
            {
                return flags;
            }
            string motorTypeValue = additionalMotorData.GetItem("Motor Type")?.Value;
            if (null == motorTypeValue)
            {
                return flags;
            }
            // The motor type must be exactly "Servo-ASM" or "ASM", compared case-sensitively. The
            // InitializeSlvcController flag is OR-ed in, so the existing flags stay set.
            if (motorTypeValue.Equals("Servo-ASM") || motorTypeValue.Equals("ASM"))
            {
                flags |= InitializationFlags.InitializeSlvcController;
            }
            return flags;
        }

        #endregion Private methods - Inverter characteristic

        #region Private properties

        /// <summary>
        /// Index parameter manager of the system
        /// </summary>
        internal IIndexParameterManager IndexParameterManager =>
            this.indexParameterManager ?? (this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>());

        /// <summary>
        /// Fetched lazily like IndexParameterManager. The field is set only when the service lookup
        /// returns non-null, so a failed lookup is retried on the next access.
        /// </summary>
        internal IDeviceStrategyManager DeviceStrategyManager =>
            this.deviceStrategyManager ?? (this.deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>());

        /// <summary>
        /// Get the motor commissioning device strategy for the device.
        /// </summary>
        /// <param name="device">The device to get the strategy for</param>
        /// <returns>the motor commissioning device strategy or null</returns>
        private IMotorCommissioning GetMotorCommissioningDeviceStrategy(IDevice device)
        {
            // Null when the strategy manager is unavailable or has no motor-commissioning strategy
            // for the device. Callers treat null as an unsupported device.
            return this.DeviceStrategyManager?.GetStrategy<IMotorCommissioning>(device);
        }

        /// <summary>
        /// Get the motor commissioning function strategy for the device.
        /// </summary>
        /// <param name="device">The device to get the strategy for</param>
        /// <returns>the motor commissioning function strategy or null</returns>
        private static IMotorCommissioningWithCalculationExtension GetMotorCommissioningFunctionStrategy(IDevice device)
        {
            // Null when there is no function strategy manager or no calculation extension for the
            // device; GetServiceData turns that into an error.
            return SystemManager.FunctionStrategyManager?.
                    GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(device);
        }

        #endregion Private properties
    }
}
