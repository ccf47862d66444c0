/*
 * Imports DCD data into i700 and i750 controllers with the same sequence as Strategyi950: supply,
 * thermal sensor and monitoring input, motor assignment, motor feedback, then common settings.
 * Each stage is skipped once the shared report holds an Error. The class owns only its three
 * encoded-type prefixes. It borrows the overload response parameter and value map, the feedback
 * parameterization and the online status check from Strategyi950, so a change there affects both
 * strategies.
 */
using System;
using System.Collections.Generic;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using DcdDocument;
using ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor;

namespace Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies
{
    /// <summary>
    /// Class for the import of DCD files into controllers i700 and i750.
    /// </summary>
    internal class Strategyi750 : StrategyBase
    {
        /// <summary>
        /// Three prefixes are handed to CheckEncodedType by Supports. The constants are
        /// compile-time values, so this initializer can refer to them before their declarations.
        /// </summary>
        private static readonly List<string> EncodedTypePrefixList = new List<string>
                                                                     {
                                                                         EncodedTypePrefixI750BS,
                                                                         EncodedTypePrefixI750ES,
                                                                         EncodedTypePrefixI750AS
                                                                     };

        private const string EncodedTypePrefixI750BS = "69075001";
        private const string EncodedTypePrefixI750ES = "69075003";
        private const string EncodedTypePrefixI750AS = "69075005";

        /// <summary>
        /// Checks if encodedType is supported by the strategy. 
        /// </summary>
        /// <param name="encodedType">Type identifier to test for.</param>
        internal static bool Supports(string encodedType)
        {
            return CheckEncodedType(encodedType, EncodedTypePrefixList);
        }

        /// <inheritdoc/>
        internal override void Import(IDevice device, Dcd dcd, IMotorDescriptionIndexEntry motorDescriptionIndexEntry,
            ImportOptions importOptions, IRtfReport report)
        {
            // Any exception in the steps below marks the report as Error, so a partly written
            // device is never reported as imported.
            try
            {
                // parameterize the power stage
                if (!importOptions.ParameterizeMotorOnly)
                {
                    // With ParameterizeMotorOnly set, this stage, the feedback stage and the
                    // common settings are all skipped. Only the thermal sensor, monitoring input
                    // and motor assignment remain.
                    ParameterizeSupply(device, dcd, report);
                    if (report.UseCaseResult == UseCaseResult.Error)
                    {
                        return;
                    }
                }

                // evaluate the thermal sensor already at this point because it is a UI required information for motor assignment
                ThermalSensor thermalSensor = GetThermalSensorCommon(dcd, report);

                // A thermal sensor that cannot be read from the DCD sets Error on the report,
                // which stops the import before any motor values are written.
                if (report.UseCaseResult == UseCaseResult.Error)
                {
                    return;
                }

                // The overload response is written with the i950 parameter index and value
                // mapping.
                MonitoringUserInput motorMonitoringSettings = GetMonitoringUserInput(device, dcd,
                                                                                     Strategyi950.
                                                                                         OverloadResponseParameterId,
                                                                                     Strategyi950.
                                                                                         OverloadResponseValues);

                // perform the motor assignment
                IResult<IMotorDescription, IList<IParameterValue>> result =
                    AssignLanrovelMotor(device, null, motorDescriptionIndexEntry, thermalSensor, null, motorMonitoringSettings, report);
                // The motor description returned here, as the result's ContextObject, is what the
                // feedback calculation below works from.
                if (report.UseCaseResult == UseCaseResult.Error)
                {
                    return;
                }

                // parameterize the feedback (on basis of servo parameter set)
                if (!importOptions.ParameterizeMotorOnly)
                {
                    // Feedback problems set only Warning, so this Error check passes and the
                    // common settings are still written.
                    Strategyi950.
                        ParameterizeMotorFeedback(device, result?.ContextObject, dcd, report);
                    if (report.UseCaseResult == UseCaseResult.Error)
                    {
                        return;
                    }
                }

                // parameterize the common settings
                if (!importOptions.ParameterizeMotorOnly)
                {
                    ParameterizeCommonSettings(device, dcd, report);
                }
            }
            catch
            {
                report?.SetUseCaseResult(UseCaseResult.Error);
            }
        }

        /// <inheritdoc/>
        protected override IResult<bool> OnlineDeviceStatusAllowsImport(IDevice device)
        {
            // The online check is the i950 one: the drive state, identification status and drive
            // mode selection must all allow the import.
            return Strategyi950.OnlineDeviceStatusAllowsImporti950(device);
        }
    }
}
