/*
 * Collects the string ids of this device's parameter dialogs and decides which dialogs appear for
 * a given device, based on which index/subindex entries ExistsParameter reports. ShowDialog maps a
 * dialog id to a test for whether an entry is present, or in some cases absent, and shows every id
 * it does not list. GetMainDialogs runs its fixed list of top-level ids through ShowDialog.
 * GetFirstTechnologyApplication repeats the technology tests in priority order to choose a single
 * id. Dialog captions come from the Resource table keyed by the id string, while parameter names,
 * units and bit labels are passed to services fetched from SystemManager on every call.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lanrovel.ParameterDialogs.Devicei900
{
    /// <summary>
    /// Dialog id constants and helpers for the parameter dialogs of the device.
    /// </summary>
    public partial class Defines : Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines
    {
        // Part 1 - Basic settings ///////////////////////////////////////////////////////////////////////

        public const string PdIdApplicationFeedback = "PdIdApplicationFeedback";
        /// <summary>
        /// The string values of these constants, not the field names, are what callers pass around
        /// and what ShowDialog and the Resource lookups compare. Changing a value breaks any case
        /// label or resource key spelled the same way.
        /// </summary>
        public const string PdIdEquipment = "PdIdEquipment";
        public const string PdIdIoTerminals = "PdIdIoTerminals";
        public const string PdIdMotor = "PdIdMotor";
        public const string PdIdMotorBrake = "PdIdMotorBrake";
        public const string PdIdControlSettingsControl = "PdIdControlSettingsControl";
        public const string PdIdMonitoringFunctions = "PdIdMonitoringFunctions";
        public const string PdIdMotorFeedback = "PdIdMotorFeedback";
        public const string PdIdManualOpenLoop = "PdIdManualOpenLoop";
        public const string PdIdPowerSupply = "PdIdPowerSupply";
        public const string PdIdQuickStop = "PdIdQuickStop";

        // Communication /////////////////////////////////////////////////////////////////////////////////
        public const string PdIdEngineeringPort = "PdIdEngineeringPort";
        /// <summary>
        /// Communication dialog ids; none of them appears as a case in ShowDialog, so this class's
        /// ShowDialog returns true for each of them.
        /// </summary>
        public const string PdIdFieldbus = "PdIdFieldbus";
        public const string PdIdFirewall = "PdIdFirewall";
        public const string PdIdProfinet = "PdIdProfinet";
        public const string PdIdEtherCat = "PdIdEtherCat";
        public const string PdIdEtherNetIP = "PdIdEtherNetIP";
        public const string PdIdCanOpen = "PdIdCanOpen";
        public const string PdIdProfibus = "PdIdProfibus";
        /// <summary>
        /// The value is spelled "PdIdSystembus" with a lowercase b, unlike the field name; lookups
        /// use the value exactly as written.
        /// </summary>
        public const string PdIdSystemBus = "PdIdSystembus";
        public const string PdIdOnboardEtherCAT = "PdIdOnboardEtherCAT";
        public const string PdIdSystembusMatrix = "PdIdSystembusMatrix";

        /// <summary>
        /// Motion, control-mode, limitation and technology-application sub-dialog ids; ShowDialog
        /// gates some of the control-mode ids on the 0x500A/91 entry, and the rest use its default
        /// of true.
        /// </summary>
        public const string PdIdBasic = "PdIdBasic";
        public const string PdIdBasicVM = "PdIdBasicVM";
        public const string PdIdBasicMotion = "PdIdBasicMotion";
        public const string PdIdManualJog = "PdIdManualJog";
        public const string PdIdManualJogVM = "PdIdManualJogVM";
        public const string PdIdHoming = "PdIdHoming";
        public const string PdIdLimits = "PdIdLimits";
        public const string PdIdLimitsVM = "PdIdLimitsVM";
        public const string PdIdSystemTime = "PdIdSystemTime";
        public const string PdIdAccessProtection = "PdIdAccessProtection";
        /// <summary>
        /// These two ids are not referenced anywhere else in this class.
        /// </summary>
        public const string PdIdTaTestDialog1 = "PdIdTaTestDialog1";
        public const string PdIdTaTestDialog2 = "PdIdTaTestDialog2";
        /// <summary>
        /// ShowDialog hides this id and the other cyclic-sync, CiA velocity, ramp function and
        /// torque offset ids listed there whenever 0x500A/91 exists.
        /// </summary>
        public const string PdIdServoControlCiAVelocityMode = "PdIdServoControlCiAVelocityMode";
        public const string PdIdServoControlCyclicSyncPositionMode = "PdIdServoControlCyclicSyncPositionMode";
        public const string PdIdServoControlCyclicSyncVelocityMode = "PdIdServoControlCyclicSyncVelocityMode";
        public const string PdIdServoControlCyclicSyncTorqueMode = "PdIdServoControlCyclicSyncTorqueMode";
        public const string PdIdVfControlCiAVelocityMode = "PdIdVfControlCiAVelocityMode";
        public const string PdIdVfControlCyclicSyncVelocityMode = "PdIdVfControlCyclicSyncVelocityMode";
        public const string PdIdRampFunctionVelocity1 = "PdIdRampFunctionVelocity1";
        public const string PdIdRampFunctionVelocity2 = "PdIdRampFunctionVelocity2";
        public const string PdIdInterpolationCyclicSyncVelocityMode = "PdIdInterpolationCyclicSyncVelocityMode";
        public const string PdIdInterpolationCyclicSyncPositionMode = "PdIdInterpolationCyclicSyncPositionMode";
        public const string PdIdInterpolationCyclicSyncTorqueMode = "PdIdInterpolationCyclicSyncTorqueMode";
        public const string PdIdInterpolationVelocity = "PdIdInterpolationVelocity";
        public const string PdIdInterpolationTorqueOffset = "PdIdInterpolationTorqueOffset";
        public const string PdIdSpeedRangeLimitation = "PdIdSpeedRangeLimitation";
        public const string PdIdSpeedLimitation = "PdIdSpeedLimitation";
        public const string PdIdTorqueLimitation = "PdIdTorqueLimitation";
        public const string PdIdCurrentLimitation = "PdIdCurrentLimitation";
        public const string PdIdOscillationDamping = "PdIdOscillationDamping";
        public const string PdIdMotorPositionController = "PdIdMotorPositionController";
        public const string PdIdSpeedController = "PdIdSpeedController";
        public const string PdIdVfCharacteristic = "PdIdVfCharacteristic";
        public const string PdIdFieldOrientedControlAsm = "PdIdFieldOrientedControlAsm";
        public const string PdIdFieldOrientedControlSm = "PdIdFieldOrientedControlSm";
        public const string PdIdMotorModelAsm = "PdIdMotorModelAsm";
        public const string PdIdMotorModelSm = "PdIdMotorModelSm";
        public const string PdIdPwmDcBrakingFlyingRestart = "PdIdPwmDcBrakingFlyingRestart";
        public const string PdIdDetailDialogs = "PdIdDetailDialogs";
        public const string PdIdFlexibleControl = "PdIdFlexibleControl";
        public const string PdIdOpcUaServer = "PdIdOpcUaServer";
        public const string PdIdSpeedControl = "PdIdSpeedControl";
        public const string PdIdSpeedSignalFlow = "PdIdSpeedSignalFlow";
        public const string PdIdSpeedInterface = "PdIdSpeedInterface";
        public const string PdIdSpeedProfiles = "PdIdSpeedProfiles";
        public const string PdIdSpeedFlexibleControl = "PdIdSpeedFlexibleControl";
        public const string PdIdTablePositioningControl = "PdIdTablePositioningControl";
        public const string PdIdTablePositioningInterface = "PdIdTablePositioningInterface";
        public const string PdIdTablePositioningProfiles = "PdIdTablePositioningProfiles";
        public const string PdIdTablePositioningSignalFlow = "PdIdTablePositioningSignalFlow";
        public const string PdIdTablePosFlexibleControl = "PdIdTablePosFlexibleControl";
        public const string PdIdElectronicGearboxSignalFlow = "PdIdElectronicGearboxSignalFlow";
        public const string PdIdElectronicGearboxInterface = "PdIdElectronicGearboxInterface";
        /// <summary>
        /// The value contains an underscore ("Trimming_VelOffset") that the field name drops;
        /// resource keys must match the value.
        /// </summary>
        public const string PdIdElectronicGearboxTrimmingVelOffset = "PdIdElectronicGearboxTrimming_VelOffset";
        public const string PdIdElectronicGearboxVirtualMaster = "PdIdElectronicGearboxVirtualMaster";
        public const string PdIdElectronicGearboxClutching = "PdIdElectronicGearboxClutching";
        public const string PdIdElectronicGearboxFlexibleControl = "PdIdElectronicGearboxFlexibleControl";
        public const string PdIdWinderJog = "PdIdWinderJog";
        public const string PdIdWinderDancerDiameterCalculation = "PdIdWinderDancerDiameterCalculation";
        public const string PdIdWinderDiameterAdaptation = "PdIdWinderDiameterAdaptation";
        public const string PdIdWinderDancerDiameterIdentification = "PdIdWinderDancerDiameterIdentification";
        public const string PdIdWinderDancerPosition = "PdIdWinderDancerPosition";
        public const string PdIdWinderDancerClosedLoopControl = "PdIdWinderDancerClosedLoopControl";
        public const string PdIdWinderAcceleration = "PdIdWinderAcceleration";
        public const string PdIdWinderInertia = "PdIdWinderInertia";
        public const string PdIdWinderSpeedControl = "PdIdWinderSpeedControl";
        /// <summary>
        /// The value is "PdIdWinderDancerMasterSpeed", which is longer than the field name; code
        /// that looks up by string must use the value.
        /// </summary>
        public const string PdIdWinderMasterSpeed = "PdIdWinderDancerMasterSpeed";
        public const string PdIdWinderInterface = "PdIdWinderInterface";
        public const string PdIdWinderDancerSignalFlow = "PdIdWinderDancerSignalFlow";
        public const string PdIdWinderDancerProfileVelocityMaster = "PdIdWinderDancerProfileVelocityMaster";
        public const string PdIdWinderDancerMonitoring = "PdIdWinderDancerMonitoring";
        public const string PdIdWinderDancerLenghtCounterAndLandingCalculator = "PdIdWinderDancerLenghtCounterAndLandingCalculator";
        public const string PdIdWinderDancerFlexibleControl = "PdIdWinderDancerFlexibleControl";
        public const string PdIdWinderTensionSignalFlow = "PdIdWinderTensionSignalFlow";
        public const string PdIdWinderTensionFrictionCompensation = "PdIdWinderTensionFrictionCompensation";
        public const string PdIdWinderTensionFrictionCurve = "PdIdWinderTensionFrictionCurve";
        public const string PdIdWinderTensionFrictionIdentification = "PdIdWinderTensionFrictionIdentification";
        public const string PdIdWinderTensionTensionChars = "PdIdWinderTensionTensionChars";
        public const string PdIdWinderTensionControlLoop = "PdIdWinderTensionControlLoop";
        public const string PdIdWinderTensionControl = "PdIdWinderTensionControl";
        public const string PdIdWinderTensionMonitoring = "PdIdWinderTensionMonitoring";
        public const string PdIdWinderTensionFlexibleControl = "PdIdWinderTensionFlexibleControl";
        public const string PdIdWinderTensionProfileVelocityMaster = "PdIdWinderTensionProfileVelocityMaster";
        public const string PdIdWinderTensionLenghtCounterAndLandingCalculator = "PdIdWinderTensionLenghtCounterAndLandingCalculator";
        public const string PdIdSynchronizeAndCorrectionInterface = "PdIdSynchronizeAndCorrectionInterface";
        public const string PdIdSynchronizeAndCorrectionSignalFlow = "PdIdSynchronizeAndCorrectionSignalFlow";
        public const string PdIdSynchronizeAndCorrectionClutching = "PdIdSynchronizeAndCorrectionClutching";
        public const string PdIdSynchronizeAndCorrectionTrimmingOffset = "PdIdSynchronizeAndCorrectionTrimmingOffset";
        public const string PdIdSynchronizeAndCorrectionMasterValue = "PdIdSynchronizeAndCorrectionMasterValue";
        public const string PdIdSynchronizeAndCorrectionTool = "PdIdSynchronizeAndCorrectionTool";
        public const string PdIdSynchronizeAndCorrectionVirtualMaster = "PdIdSynchronizeAndCorrectionVirtualMaster";
        public const string PdIdACDriveProfileInterface = "PdIdACDriveProfileInterface";
        public const string PdIdACDriveProfileSignalFlow = "PdIdACDriveProfileSignalFlow";
        /// <summary>
        /// This id and the other ...MotorPositionControl, ...VelocityControl,
        /// ...LoadPositionControl and ...TorqueControl ids listed in ShowDialog are shown only when
        /// 0x500A/91 exists. This makes them the counterpart of the cyclic-sync group above.
        /// </summary>
        public const string PdIdServoControlMotorPositionControl = "PdIdServoControlMotorPositionControl";
        public const string PdIdServoControlLoadPositionControl = "PdIdServoControlLoadPositionControl";
        public const string PdIdServoControlVelocityControl = "PdIdServoControlVelocityControl";
        public const string PdIdServoControlTorqueControl = "PdIdServoControlTorqueControl";
        public const string PdIdVfControlVelocityControl = "PdIdVfControlVelocityControl";
        public const string PdIdVfControlLoadPositionControl = "PdIdVfControlLoadPositionControl";
        public const string PdIdInterpolationLoadPositionVelocityControl = "PdIdInterpolationLoadPositionVelocityControl";
        public const string PdIdInterpolationMotorPositionControl = "PdIdInterpolationMotorPositionControl";
        public const string PdIdInterpolationTorqueControl = "PdIdInterpolationTorqueControl";
        public const string PdIdInterpolationVFControl = "PdIdInterpolationVFControl";
        public const string PdIdSystemLoggingProtocol = "PdIdSystemLoggingProtocol";

        /// <summary>
        /// Gets the name of the appropriate dialog for the technology application.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string PdIdTechnologyApplication(IDevice device)
        {
            // Delegates fully, so the result is one of the eight technology ids or the fallback
            // "PdIdTechnologyApplication", chosen in GetFirstTechnologyApplication's priority
            // order.
            return GetFirstTechnologyApplication(device);

        }

        /// <summary>
        /// Gets the display name of the dialog.
        /// </summary>
        /// <param name="pdId"></param>
        /// <returns></returns>
        public static string GetDisplayName(string pdId)
        {
            // ResourceManager.GetString returns null when no resource with that key exists for the
            // current UI culture or its fallbacks. The ?? turns that into "???", so a misspelled
            // id shows visibly instead of causing a null reference. A null pdId makes GetString
            // throw ArgumentNullException.
            return Resource.ResourceManager.GetString(pdId) ?? "???";
        }

        /// <summary>
        /// Gets the part of the display name of a dialog after the colon.
        /// </summary>
        /// <param name="pdId">The pd id.</param>
        /// <returns></returns>
        public static string GetDisplayNameAfterColon(string pdId)
        {
            // Same lookup as GetDisplayName, but the null check comes before any string work
            // because IndexOf would throw on null.
            string displayName = Resource.ResourceManager.GetString(pdId);
            if (displayName == null)
            {
                return "???";
            }
            // IndexOf returns -1 when there is no colon, so Substring(0) keeps the whole text. For
            // example, "Motor: Brake" has its colon at index 5, so Substring(6) gives " Brake" and
            // Trim gives "Brake". "Brake" with no colon stays "Brake", and a text ending in a
            // colon gives an empty string.
            int index = displayName.IndexOf(':');
            // Only the first colon counts; any later colons stay in the returned text.
            return displayName.Substring(index + 1).Trim();
        }

        /// <summary>
        /// Gets the main dialogs.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public string[] GetMainDialogs(IDevice device)
        {
            // Ids are added in a fixed order, so the returned array keeps that order whatever the
            // device supports.
            List<string> controls = new List<string>();
            // ShowDialog is virtual and called on this instance, so a further override changes
            // what is listed. With this class's override, "PdIdBasicSetup", "PdIdCommunication"
            // and "PdIdOptimizing" have no case and are always included.
            if (ShowDialog(device, "PdIdBasicSetup"))
            {
                controls.Add("PdIdBasicSetup");
            }
            // No case in this class's ShowDialog, so the communication entry is always added here.
            if (ShowDialog(device, "PdIdCommunication"))
            {
                controls.Add("PdIdCommunication");
            }
            // Added when any of 0x500A subindices 30, 40, 50 or 60, or 0x500D/5, exists.
            if (ShowDialog(device, "PdIdMotion"))
            {
                controls.Add("PdIdMotion");
            }
            // Each technology entry uses the same single-entry test as
            // GetFirstTechnologyApplication. More than one technology id can be listed if a device
            // reports several of those entries.
            if (ShowDialog(device, "PdIdTechnologyApplicationSpeedControl"))
            {
                controls.Add("PdIdTechnologyApplicationSpeedControl");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationTablePositioning"))
            {
                controls.Add("PdIdTechnologyApplicationTablePositioning");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationElectronicGearbox"))
            {
                controls.Add("PdIdTechnologyApplicationElectronicGearbox");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationWinderDancer"))
            {
                controls.Add("PdIdTechnologyApplicationWinderDancer");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationWinderTension"))
            {
                controls.Add("PdIdTechnologyApplicationWinderTension");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationSyncAndCorrection"))
            {
                controls.Add("PdIdTechnologyApplicationSyncAndCorrection");
            }
            // 0x500D/5 also makes "PdIdMotion" visible, so a device with this entry lists both the
            // Motion and CiA Advanced dialogs.
            if (ShowDialog(device, "PdIdTechnologyApplicationCiAAdvanced"))
            {
                controls.Add("PdIdTechnologyApplicationCiAAdvanced");
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationACDriveProfile"))
            {
                controls.Add("PdIdTechnologyApplicationACDriveProfile");
            }
            // No case in this class's ShowDialog, so the optimizing entry is always the last
            // element.
            if (ShowDialog(device, "PdIdOptimizing"))
            {
                controls.Add("PdIdOptimizing");
            }

            // Returns an empty array only if a derived ShowDialog rejects every id; with this
            // class's override the array has at least three entries.
            return controls.ToArray();
        }
        /// <summary>
        /// Gets the first technology application.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static string GetFirstTechnologyApplication(IDevice device)
        {
            // Convert.ToUInt16 with base 16 accepts the optional "0x" prefix, so "0x5030" parses
            // to 0x5030, which is 20528. The tests run top to bottom and the first one that passes
            // decides the result.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 200)))
            {
                return "PdIdTechnologyApplicationSpeedControl";
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 204)))
            {
                return "PdIdTechnologyApplicationTablePositioning";
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 200)))
            {
                return "PdIdTechnologyApplicationElectronicGearbox";
            }
            // Dancer (0x5050/220) is tested before Tension (0x5050/200), so a device that reports
            // both entries gets the Dancer id.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 220)))
            {
                return "PdIdTechnologyApplicationWinderDancer";
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 200)))
            {
                return "PdIdTechnologyApplicationWinderTension";
            }
            // Sync and Correction (0x5040/206) comes after Electronic Gearbox (0x5040/200), so it
            // is chosen only when 0x5040/200 is absent.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 206)))
            {
                return "PdIdTechnologyApplicationSyncAndCorrection";
            }
            // The same entry also satisfies the "PdIdMotion" case in ShowDialog.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 5)))
            {
                return "PdIdTechnologyApplicationCiAAdvanced";
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 208)))
            {
                return "PdIdTechnologyApplicationACDriveProfile";
            }
            // Fallback when none of the eight entries exists; it is not one of the ids that
            // GetMainDialogs can list.
            return "PdIdTechnologyApplication";
        }

        /// <summary>
        /// Decides visibility for a single dialog id. The device's entries are queried on every
        /// call, and nothing is cached.
        /// </summary>
        public override bool ShowDialog(IDevice device, string pdId)
        {
            // The switch compares exact, case-sensitive strings, so the case labels must match the
            // constant values character for character.
            switch (pdId)
            {
                case "PdIdMotion":
                    // The || operator short-circuits, so querying stops at the first entry that
                    // exists. The same 0x500D/5 entry also selects the CiA Advanced technology
                    // dialog.
                    return ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 30)) ||
                           ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 40)) ||
                           ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 50)) ||
                           ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 60)) ||
                           ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 5));
                // Shown when 0x500A/30 or 0x500D/37 exists. 0x500A/30 is also one of the entries
                // that enables "PdIdMotion".
                case "PdIdKinematics":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 30)) ||
                           (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 37))));
                case "PdIdKinematicsCiA402":
                    // Unlike the other cases, the index is written as an integer literal instead
                    // of being parsed from a hex string; both forms give a ushort index.
                    return (ExistsParameter(device, new IndexId(0x2924, 1)));
                // The eight technology cases repeat the tests in GetFirstTechnologyApplication. A
                // change to an index or subindex must be made in both places, or the listed
                // dialogs and the chosen default will disagree.
                case "PdIdTechnologyApplicationSpeedControl":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 200)));
                case "PdIdTechnologyApplicationTablePositioning":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 204)));
                case "PdIdTechnologyApplicationElectronicGearbox":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 200)));
                case "PdIdTechnologyApplicationWinderDancer":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 220)));
                case "PdIdTechnologyApplicationWinderTension":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 200)));
                case "PdIdTechnologyApplicationSyncAndCorrection":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 206)));
                case "PdIdTechnologyApplicationCiAAdvanced":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 5)));
                case "PdIdTechnologyApplicationACDriveProfile":
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 208)));
                // These nine ids fall through to a single test and are shown only when 0x500A/91
                // is absent.
                case "PdIdServoControlCyclicSyncPositionMode":
                case "PdIdServoControlCyclicSyncVelocityMode":
                case "PdIdServoControlCyclicSyncTorqueMode":
                case "PdIdServoControlCiAVelocityMode":
                case "PdIdVfControlCiAVelocityMode":
                case "PdIdVfControlCyclicSyncVelocityMode":
                case "PdIdRampFunctionVelocity1":
                case "PdIdRampFunctionVelocity2":
                case "PdIdInterpolationTorqueOffset":
                    // The negation makes this group the exact complement of the group below for
                    // the same device: for any device, exactly one of the two groups is visible.
                    return !ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 91));
                case "PdIdServoControlMotorPositionControl":
                case "PdIdServoControlVelocityControl":
                case "PdIdVfControlVelocityControl":
                case "PdIdServoControlLoadPositionControl":
                case "PdIdServoControlTorqueControl":
                case "PdIdVfControlLoadPositionControl":
                    // Shown only when 0x500A/91 exists, the opposite of the cyclic-sync and ramp
                    // group above.
                    return (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 91)));

            }
            // Any id without a case, including all communication ids and the main
            // "PdIdBasicSetup", "PdIdCommunication" and "PdIdOptimizing" entries, is shown.
            return true;
        }

        /// <summary>
        /// Gets the part of the display name of a parameter after the colon defined by the device to be used instead of the factory default.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns></returns>
        public static string GetParameterDisplayNameAfterColon(IDevice device, ParameterId parameterId)
        {
            // The IParameterFormater service is fetched from SystemManager on each call and does
            // the whole job. This method only passes the device and parameter id through.
            return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameAfterColon(device, parameterId);
        }

        /// <summary>
        /// Gets the identifying name if of the bit value which is to be used instead of the factory default. Example: True instead of Bit 1
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="bitIndex">Index of the bit.</param>
        /// <returns></returns>
        public static string GetParameterBitValueName(IDevice device, ParameterId parameterId, int bitIndex)
        {
            // Hands the bit index to the formatter unchanged; this method does no range check of
            // its own.
            return SystemManager.GetService<IParameterFormater>().GetParameterBitValueName(device, parameterId, bitIndex);
        }

        /// <summary>
        /// Gets the unit used in the context of the target of this parameter
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns></returns>
        public static string GetParameterUnit(IDevice device, ParameterId parameterId)
        {
            // Same pattern as the other formatter helpers: the service is resolved once per call
            // and given the device and parameter id.
            return SystemManager.GetService<IParameterFormater>().GetParameterUnit(device, parameterId);
        }

        /// <summary>
        /// Gets the Display Name of this parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns></returns>
        public static string GetParameterDisplayName(IDevice device, ParameterId parameterId)
        {
            // Unlike the formatter helpers, this reads the DisplayName of the parameter object
            // that IParameterManager returns. It goes through GetParameter rather than the
            // formatter, so the result is the full name, not the part after the colon.
            return SystemManager.GetService<IParameterManager>().GetParameter(device, parameterId).DisplayName;
        }

        /// <summary>
        /// Gets the major version of the device service, so that the device version used in wizards and dialogs can be mapped to an internal number.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static int MajorVersion(IDevice device)
        {
            // Follows the device's description from IDescriptionManager to its identity version
            // and returns only the major number; the minor and build parts do not affect the
            // result.
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.Version.Major;
        }

        /// <summary>
        /// Determines whether the device technology application is supported.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool ExistsTechnologyApplication(IDevice device)
        {
            // Tests subindex 110 of 0x5030, 0x5040 and 0x5050. These differ from the subindices
            // that ShowDialog and GetFirstTechnologyApplication use, so this result does not by
            // itself mean that any technology dialog is shown.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 110)) ||
                ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 110)) ||
                ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 110)))
            {
                return true;
            }
            // Reached only when none of the three entries exists; the if/else is equivalent to
            // returning the || expression directly.
            return false;
        }
    }
}
