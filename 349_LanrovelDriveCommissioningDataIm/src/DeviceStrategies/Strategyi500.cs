/*
 * Imports drive commissioning data into i500-family controllers and decides whether a given DCD
 * fits the connected device. Supports matches the encoded type against six prefixes. IsCompatible
 * first runs the base check, then compares the DCD's additional selectors for safety, PLC and
 * positioning against values read from the device's LXD software identification. Import runs
 * supply parameterization, motor assignment and common settings in that order, and stops as soon
 * as the shared report holds an Error. OnlineDeviceStatusAllowsImport reads the drive status word
 * and allows the import only for three bit patterns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using DcdDocument;
using ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor;

namespace Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies
{
    /// <summary>
    /// Class for the import of DCD files into controllers i500.
    /// </summary>
    internal class Strategyi500 : StrategyBase
    {
        /// <summary>
        /// Prefix list handed to CheckEncodedType by Supports. It can refer to the constants
        /// declared below because constants are compile-time values, so their order in the class
        /// does not affect this initializer.
        /// </summary>
        private static readonly List<string> EncodedTypePrefixList = new List<string>
                                                                     {
                                                                      EncodedTypePrefixI51xCabinet,
                                                                      EncodedTypePrefixI55xCabinet,
                                                                      EncodedTypePrefixI51xProtec,
                                                                      EncodedTypePrefixI55xProtec,
                                                                      EncodedTypePrefixI5xxMotec,
                                                                      EncodedTypePrefixI6xxMotec
                                                                     };

        private const string EncodedTypePrefixI51xCabinet = "IOFW50A";
        private const string EncodedTypePrefixI55xCabinet = "IOFW51A";
        private const string EncodedTypePrefixI51xProtec = "IOFW54A";
        private const string EncodedTypePrefixI55xProtec = "IOFW55A";
        private const string EncodedTypePrefixI5xxMotec = "IOFW67A";
        private const string EncodedTypePrefixI6xxMotec = "IOFW68A";


        /// <summary>
        /// Selector names and values come from the DCD's additional selectors. Each safety selector
        /// value is paired with a pattern that must appear in the LXD safety entry.
        /// </summary>
        private const string SafetySelectorName = "Safety";
        private const string SafetySelectorValueNoSafety = "NoExtendedSafety";
        private const string SafetyLxdPatternBaseSto = "ISFW5MA0";
        private const string SafetySelectorValueSod = "SOD";
        private const string SafetyLxdPatternSod = "ISFW5MD";
        private const string SafetySelectorValueSoe = "SOE";
        private const string SafetyLxdPatternSoe = "ISFW5ME";
        private const string PlcSelectorName = "PLC";
        private const string PosSelectorName = "Positioning";

        /// <summary>
        /// A "-" in an LXD entry means it has no value. It satisfies NoExtendedSafety and sets the
        /// parsed status word to 0.
        /// </summary>
        private const string LxdPatternNoEntry = "-";
        private const string SelectorValueFalse = "false";
        private const string SelectorValueTrue = "true";

        /// <summary>
        /// Checks if encodedType is supported by the strategy. 
        /// </summary>
        /// <param name="encodedType">Type identifier to test for.</param>
        internal static bool Supports(string encodedType)
        {
            // Supports is static, so callers can pick a strategy from the encoded type before
            // creating an instance.
            return CheckEncodedType(encodedType, EncodedTypePrefixList);
        }

        /// <inheritdoc/>
        internal override bool IsCompatible(IDevice device, Dcd dcd)
        {
            // test for encoded type
            if (!base.IsCompatible(device, dcd))
            {
                return false;
            }

            // do nothing more, if no additional selectors exist
            if (dcd?.DriveSolution?.Inverter?.Type?.AdditionalSelectors == null)
            {
                // With no additional selectors, the encoded-type match from the base check is
                // enough, and the LXD description is never loaded.
                return true;
            }

            // The device needs an LXD with a software identification attribute before any selector
            // can be compared. If it has none, the DCD is treated as incompatible.
            LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);

            // check Lanrovel software identification attribute
            if (lxdDevice?.Identity?.LanrovelSoftwareIdentification == null)
            {
                return false;
            }

            // additionally retrieve some values from the LXD Lanrovel software identification attribute
            ushort? functionalSafetyStatusWord = null;
            // This word is read once before the loop and used for both the PLC and Positioning
            // selectors. It stays null if the entry is empty or is neither hex nor "-".
            string lxdValueString = GetObjectValuePattern(lxdDevice.Identity.LanrovelSoftwareIdentification, 8210, 15);
            if (!string.IsNullOrEmpty(lxdValueString))
            {
                ushort tempUshort;
                // Any "0x" is removed before the hex parse, so "0x0003" becomes 3. That value
                // passes both the PLC bit test (0x0002) and the Positioning bit test (0x0001).
                if (ushort.TryParse(lxdValueString.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tempUshort))
                {
                    functionalSafetyStatusWord = tempUshort;
                }
                else if (lxdValueString.Equals(LxdPatternNoEntry))
                {
                    // = controller is not safe
                    functionalSafetyStatusWord = 0;
                }
            }

            // compare additional selectors only for the known ones
            foreach (AdditionalSelector additionalSelector in dcd.DriveSolution.Inverter.Type.AdditionalSelectors)
            {
                // Selectors with no name or no value are skipped and never decide compatibility.
                // Selectors with unknown names also fall through the loop without effect.
                if (string.IsNullOrEmpty(additionalSelector?.Name) || string.IsNullOrEmpty(additionalSelector.Value))
                {
                    continue;
                }

                // compare safety level
                if (additionalSelector.Name.Equals(SafetySelectorName))
                {
                    // lxdValueString is reused here for the safety entry. If the device has no
                    // such entry, any Safety selector makes the DCD incompatible.
                    lxdValueString = GetObjectValuePattern(lxdDevice.Identity.LanrovelSoftwareIdentification, 8192, 18);
                    if (lxdValueString == null)
                    {
                        return false;
                    }

                    // A matching case breaks out of the switch and reaches the continue below. A
                    // failed match, or any unknown safety value, returns false at once.
                    switch (additionalSelector.Value)
                    {
                        case SafetySelectorValueNoSafety:
                            // NoExtendedSafety accepts a device whose safety entry has no value or
                            // contains the base STO pattern.
                            if (StringAlternationContainsEntry(lxdValueString, LxdPatternNoEntry) ||
                                StringAlternationContainsEntry(lxdValueString, SafetyLxdPatternBaseSto))
                            {
                                break;
                            }

                            return false;

                        case SafetySelectorValueSod:
                            if (StringAlternationContainsEntry(lxdValueString, SafetyLxdPatternSod))
                            {
                                break;
                            }

                            return false;

                        case SafetySelectorValueSoe:
                            if (StringAlternationContainsEntry(lxdValueString, SafetyLxdPatternSoe))
                            {
                                break;
                            }

                            return false;

                        default:
                            return false;
                    }

                    continue;
                }

                // compare PLC variance
                if (additionalSelector.Name.Equals(PlcSelectorName))
                {
                    // PLC "true" needs the parsed word to have bit 0x0002 set. A null word fails.
                    // Any other PLC value needs that bit clear, and a null word passes.
                    if (additionalSelector.Value.Equals(SelectorValueTrue))
                    {
                        if (functionalSafetyStatusWord != null && (functionalSafetyStatusWord & 0x0002) == 0x0002)
                        {
                            continue;
                        }

                        return false;
                    }
                    else
                    {
                        if (functionalSafetyStatusWord != null && (functionalSafetyStatusWord & 0x0002) == 0x0002)
                        {
                            return false;
                        }
                    }

                    continue;
                }

                // compare positioning variance
                if (additionalSelector.Name.Equals(PosSelectorName))
                {
                    // Positioning "true" needs bit 0x0001 set. Only the value "false" checks that
                    // the bit is clear. Other values fall through to the next selector.
                    if (additionalSelector.Value.Equals(SelectorValueTrue))
                    {
                        if (functionalSafetyStatusWord != null && (functionalSafetyStatusWord & 0x0001) == 0x0001)
                        {
                            continue;
                        }

                        return false;
                    }
                    else
                    {
                        if (additionalSelector.Value.Equals(SelectorValueFalse))
                        {
                            if (functionalSafetyStatusWord != null && ((functionalSafetyStatusWord & 0x0001) == 0x0001))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Reached only when no known selector rejected the device.
            return true;
        }

        /// <summary>
        /// Import DCD-file into device of class Lx_Help_i500.
        /// </summary>
        /// <param name="device">The device the import is for.</param>
        /// <param name="dcd">The object model of the DCD-file to import.</param>
        /// <param name="motorDescriptionIndexEntry">The motor description</param>
        /// <param name="importOptions">The import options</param>
        /// <param name="report">The report to create</param>
        internal override void Import(IDevice device, Dcd dcd, IMotorDescriptionIndexEntry motorDescriptionIndexEntry, ImportOptions importOptions, IRtfReport report)
        {
            // An exception marks the report as failed, so a partly finished import never looks
            // complete.
            try
            {
                // parameterize the power stage
                if (!importOptions.ParameterizeMotorOnly)
                {
                    // Supply parameterization reports failure through the report rather than a
                    // return value. So UseCaseResult is checked after the call, and a failure
                    // keeps the motor from being assigned.
                    ParameterizeSupply(device, dcd, report);
                    if (report.UseCaseResult == UseCaseResult.Error)
                    {
                        return;
                    }
                }

                // first step of motor assignment, thermal Protection is node mounted
                AssignLanrovelMotor(device, null, motorDescriptionIndexEntry, ThermalSensor.ThermalInSystemInrush, null, null, report);
                if (report.UseCaseResult == UseCaseResult.Error)
                {
                    return;
                }

                // parameterize the common settings
                if (!importOptions.ParameterizeMotorOnly)
                {
                    // Common settings run last and only when the supply was also written. With
                    // ParameterizeMotorOnly set, motor assignment is the only step.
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
            // Index 24641 is 0x6041, the same index that the i950 check reads in hex. A missing
            // service or parameter gives a failed result with a message instead of an exception.
            IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            IIndexParameter parameter = indexParameterManager?.GetIndexParameter(device, 24641, 0);
            if (parameter == null)
            {
                return new Result<bool>(false, objError: "Error while getting drive status word parameter");
            }

            IParameterResult result = indexParameterManager.Read(parameter);
            if (result == null || result.HasError)
            {
                return new Result<bool>(false, objError: "Error while reading drive status word");
            }

            uint driveStatusWord;

            try
            {
                // Convert.ToUInt16 throws for values that are not numeric or do not fit 16 bits.
                // The catch turns that into a failed result, so the import is refused rather than
                // crashing.
                driveStatusWord = Convert.ToUInt16(result.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return new Result<bool>(false, objError: "Exception while interpreting drive status word");
            }

            // if drive is not in state mains-off, disabled or ready to boot, abort
            if (((driveStatusWord & 0x004F) != 0x0000) && ((driveStatusWord & 0x004F) != 0x0040) && ((driveStatusWord & 0x006F) != 0x0021))
            {
                return new Result<bool>(false, objError: Resources.AbortReasonDriveStatus);
            }

            return new Result<bool>(true);
        }
    }
}
