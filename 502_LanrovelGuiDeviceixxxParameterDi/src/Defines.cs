/*
 * Supplies the parameter dialogs with string dialog ids and with static helpers that turn a device
 * and a parameter id into display text or device-type facts. The text helpers pass each request to
 * the IParameterFormater service, which they fetch from SystemManager on every call. The type
 * checks fetch the device description from IDescriptionManager and test its identity's EncodedType
 * against fixed prefixes or against a single character. GetDisplayName resolves a dialog id
 * through the resource manager. GetDialogId maps an index parameter to the dialog that edits it,
 * using a table that is built lazily and kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
	[SuppressMessage("Microsoft.Design", "CA1053")]
	public partial class Defines
	{

#region dialogs

		#region subsubdialogs
		#region lab

		/// <summary>
		/// Dialog ids here and below are string constants whose values, not member names, are what
		/// callers use, for example as resource keys in GetDisplayName and as values in the link
		/// table. Renaming a member is therefore harmless, but changing a value breaks every lookup
		/// keyed on it. Each id carries the same CA1709 suppression.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdVoltageLimits = "PdIdVoltageLimits";

		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdStartingStoppingBehaviorSetup = "PdIdStartingStoppingBehaviorSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdLineVoltageSetup = "PdIdLineVoltageSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccelerationDecelerationAndFrequencyLimits = "PdIdAccelerationDecelerationAndFrequencyLimits";
		/// <summary>
		/// Table target for index 9777 subindex 3 in CreateParameterLinkList.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdQuickStopSetup = "PdIdQuickStopSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSShapedRamps = "PdIdSShapedRamps";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMonitoringFunctions = "PdIdMonitoringFunctions";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDualRating = "PdIdDualRating";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBoosts = "PdIdBoosts";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSkipFrequencies = "PdIdSkipFrequencies";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSlipCompensation = "PdIdSlipCompensation";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdOscillationDamping = "PdIdOscillationDamping";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdOverridePointOfFieldWeakening = "PdIdOverridePointOfFieldWeakening";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSignalFlowCiAVelocityModeSLSMPSM = "PdIdSignalFlowCiAVelocityModeSLSMPSM";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdOperatingModeAndVfShapeSelectionAndSetup = "PdIdOperatingModeAndVfShapeSelectionAndSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdVfShapeSelectionAndSetup = "PdIdVfShapeSelectionAndSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdRotationalDirectionSetup = "PdIdRotationalDirectionSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSwitchingFrequencySetup = "PdIdSwitchingFrequencySetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorProtection = "PdIdMotorProtection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorControlOptimization = "PdIdMotorControlOptimization";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAdvancedMotorSetup = "PdIdAdvancedMotorSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdTorqueCtrlFreqLim = "PdIdTorqueCtrlFreqLim";
		/// <summary>
		/// Most frequent target in the link table: 9777 subindices 1, 2, 6 through 11 and 13 all
		/// open this dialog, nine entries in all.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup = "PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup";
		/// <summary>
		/// Receives the sixteen table entries for 9777 subindices 14 through 29. No other dialog
		/// gets a longer unbroken run of 9777 subindices.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSetpointSelection = "PdIdSetpointSelection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPresetSetpointSelectionAndSettings = "PdIdPresetSetpointSelectionAndSettings";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorPotentiometerSelectionAndSettings = "PdIdMotorPotentiometerSelectionAndSettings";
		/// <summary>
		/// Table target for 9777 subindex 4.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFaultResetSetup = "PdIdFaultResetSetup";
		/// <summary>
		/// Table target for 9777 subindex 5.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDcBrakeManualActivation = "PdIdDcBrakeManualActivation";
		/// <summary>
		/// Table target for 9777 subindex 39. Subindex 38 just before it has no entry.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccelerationDecelerationNo2Selection = "PdIdAccelerationDecelerationNo2Selection";		
		/// <summary>
		/// Table target for 9777 subindices 43 and 44.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdUserInitiatedTripSelection = "PdIdUserInitiatedTripSelection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMultipleParameterSetSelection = "PdIdMultipleParameterSetSelection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdProcessControllerFunctions = "PdIdProcessControllerFunctions";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFrequencyThresholdSetup = "PdIdFrequencyThresholdSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDigitalInputConfiguration = "PdIdDigitalInputConfiguration";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAnalogInputSetup = "PdIdAnalogInputSetup";
		/// <summary>
		/// Table target for thirty-eight parameters: 9780 subindices 1 to 5, 9796 subindex 3, and
		/// 9809 subindices 2 to 126 in steps of four (2, 6, 10, ..., 126), which is 32 entries. Odd
		/// or other in-between 9809 subindices such as 3 or 4 are not mapped.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDigitalOutputAndRelayOutputConfiguration = "PdIdDigitalOutputAndRelayOutputConfiguration";
		/// <summary>
		/// Table target for subindex 2 of both 9785 and 9786.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAnalogOutputSetup = "PdIdAnalogOutputSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAnalogSignalScaling = "PdIdAnalogSignalScaling";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdEncoderInterface = "PdIdEncoderInterface";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBasicCyclicDataExchangeAndMappingOfData = "PdIdBasicCyclicDataExchangeAndMappingOfData";		
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdCanOpen = "PdIdCanOpen";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdModbus = "PdIdModbus";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdModbusTcp = "PdIdModbusTcp";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdProfibus = "PdIdProfibus";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdProfiNet = "PdIdProfiNet";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdEtherCat = "PdIdEtherCat";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdEtherNetIp = "PdIdEtherNetIp";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPowerLink = "PdIdPowerLink";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBacNet = "PdIdBacNet";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSleepAndRinseSetup = "PdIdSleepAndRinseSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdKeypadSetup = "PdIdKeypadSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDcBrakingSetup = "PdIdDcBrakingSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDynamicBrakeSetup = "PdIdDynamicBrakeSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdLossOfLoadDetection = "PdIdLossOfLoadDetection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdCurrentMonitoringForOverload = "PdIdCurrentMonitoringForOverload";
		#endregion //lab

		#region others
		#region management
		/// <summary>
		/// The management ids follow. This one has no entry in the link table, so GetDialogId never
		/// returns it.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccessProtection = "PdIdAccessProtection";		
		/// <summary>
		/// Table target for 9777 subindices 40 to 42.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMultipleParameterSetSetup = "PdIdMultipleParameterSetSetup";
		/*!<-New generation of extended (multiple) parameterset change-over with PSCO*/
		#endregion //management

		#region process
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorBrakeControl = "PdIdMotorBrakeControl";
		/// <summary>
		/// PdIdMotorBrakeControl just above is the table target for 9777 subindex 49. This id and
		/// PdIdDiagnostic below have no table entry.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFaultReactionConfiguration = "PdIdFaultReactionConfiguration";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDiagnostic = "PdIdDiagnostic";
		#endregion //process

		#region special
		/// <summary>
		/// Table target for 9777 subindices 12 and 37 and for 10336 subindices 1 to 3.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBasicSetup = "PdIdBasicSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorControl = "PdIdMotorControl";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFunctionAndIoSetup = "PdIdFunctionAndIoSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFieldbusSetup = "PdIdFieldbusSetup";
		/// <summary>
		/// Table target for 9777 subindices 61 and 62.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioning = "PdIdPositioning";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningKinematics = "PdIdPositioningKinematics";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningBasic= "PdIdPositioningBasic";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningManualJog = "PdIdPositioningManualJog";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningHoming = "PdIdPositioningHoming";
		/// <summary>
		/// Table target for 9777 subindices 59 and 60.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningLimits = "PdIdPositioningLimits";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningInterface = "PdIdPositioningInterface";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningProfiles = "PdIdPositioningProfiles";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPositioningSignalFlow = "PdIdPositioningSignalFlow";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPLCConfiguration = "PdIdPLCConfiguration";
		/// <summary>
		/// Table target for 9777 subindices 45 to 48 and for 16416 subindex 2. It is the only
		/// dialog mapped from index 16416.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdProcessControllerSetup = "PdIdProcessControllerSetup";
			/// <summary>
			/// The deeper indentation from here on does not change scope: these constants are still
			/// members of the same class and region.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdAdvanced = "PdIdAdvanced";		
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdFlyingStartConfiguration = "PdIdFlyingStartConfiguration";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdEncoderSetup = "PdIdEncoderSetup";
			/// <summary>
			/// The value drops the PdId prefix and differs from the member name. Resource keys and
			/// comparisons must therefore use "OpFixedFreqVarVoltage". The same holds for the next
			/// two ids.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOpFixedFreqVarVoltage = "OpFixedFreqVarVoltage";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdMainsFailureControl = "MainsFailureControl";
			/// <summary>
			/// The value ends in "Control", which the member name does not. This id is the table
			/// target for 9777 subindex 55.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdEmergencyMode = "EmergencyModeControl";
			/// <summary>
			/// Table target for 9777 subindices 63, 64, 66 and 70 to 74, eight entries. Subindex 65
			/// and subindices 67 to 69 are not mapped.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOverview = "PdIdOverview";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencer = "PdIdSequencer";
			/// <summary>
			/// Table target for 9777 subindices 30 to 36 and 50 to 53, eleven entries in all.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerBasicSetup = "PdIdSequencerBasicSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdInputAndOutputConfiguration = "PdIdInputAndOutputConfiguration";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerSequencesSetup = "PdIdSequencerSequencesSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerSegmentsSetup = "PdIdSequencerSegmentsSetup";
			/// <summary>
			/// The value writes "Wlan" with a lower-case l where the member writes "WLan". Ordinal
			/// string comparisons and a default, case-sensitive ResourceManager lookup must use the
			/// value's spelling.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdWLanSetup = "PdIdWlanSetup";
			/// <summary>
			/// Table target for 9777 subindex 54.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdPositionCounter = "PdIdPositionCounter";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOptimizing = "PdIdOptimizing";		
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityMode = "PdIdSignalFlowCiAVelocityMode";
			/// <summary>
			/// The value spells "Sensorless" with a lower-case l, unlike the member name. The next
			/// id does the same.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessControl = "PdIdSignalFlowCiAVelocityModeSensorlessControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessVector = "PdIdSignalFlowCiAVelocityModeSensorlessVector";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeServoControl = "PdIdSignalFlowCiAVelocityModeServoControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlClosedLoop = "PdIdSignalFlowCiAVelocityModeVfControlClosedLoop";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoop = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoop";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl";
			/// <summary>
			/// The value shortens "SensorLess" to "Sless", so the value and the member name differ
			/// in more than case. The next id does the same.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessCtrlSlPsmCtrlFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeSlessCtrlSlPsmCtrlFieldOrientedControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessVecSlvcFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdIoLinkOverviewControl = "PdIdIoLinkOverviewControl";
		#endregion //special
		#endregion //others
		#endregion //subsubdialogs

		#region wizard
		/// <summary>
		/// Wizard ids keep no PdId prefix in their values and, unlike the dialog ids above, carry
		/// no SuppressMessage attribute. Two of them abbreviate "SensorLess" to "Sless" in the
		/// value.
		/// </summary>
		public const string PdIdVfControlClosedLoop = "VfControlClosedLoop";
		public const string PdIdServoControlScAsm = "ServoControlScAsm";
		public const string PdIdSensorLessCtrlSlPsmCtrl = "SlessCtrlSlPsmCtrl";
		public const string PdIdSCtrlSlsmPsmCtrl = "SCtrlSlsmPsmCtrl";
		public const string PdIdSensorLessVecSlvc = "SlessVecSlvc";
		#endregion

		#endregion dialogs

		/// <summary>
		/// Maps a parameter's IdString to the dialog id that edits it. It stays null until
		/// GetDialogId first calls CreateParameterLinkList and is reused for every later call. Many
		/// keys share one value, so the map is many-to-one.
		/// </summary>
		private static Dictionary<string, string> _parameterLinkList;

		#region auxiliary methods

		/// <summary>
		/// Returns the localized text for a dialog id. The id's string value is the resource key,
		/// so PdIdWLanSetup is looked up as "PdIdWlanSetup".
		/// </summary>
		public static string GetDisplayName(string pdId)
		{

			// ResourceManager.GetString looks the key up for the current UI culture and returns
			// null when no resource carries that key.
			var displayName = Resource.ResourceManager.GetString(pdId);

			if (displayName == null)
			{
				// Callers receive the placeholder "???" instead of null for a missing key, so they
				// can concatenate or display the result without a null check.
				return "???";
			}
			                       
			return displayName;
		}
		 
		/// <summary>
		/// This wrapper and the formatter wrappers below resolve IParameterFormater from
		/// SystemManager on every call and return its answer unchanged. None of them caches the
		/// service or validates device or parameterId itself.
		/// </summary>
		public static string GetParameterDisplayName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayName(device, parameterId);
		}

		/// <summary>
		/// Full-name variant. What it adds to the display name is decided entirely by the
		/// formatter.
		/// </summary>
		public static string GetParameterFullName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterFullName(device, parameterId);
		}
		
		public static string GetParameterDisplayNameInFrontOfColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameInFrontOfColon(device, parameterId);
		}

		/// <summary>
		/// GetDisplayNameAfterColonOrComplete below builds on this variant.
		/// </summary>
		public static string GetParameterDisplayNameAfterColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameAfterColon(device, parameterId);
		}

		/// <summary>
		/// Prefers the formatter's after-colon name and falls back to the complete display name
		/// when that answer is "???", the same placeholder GetDisplayName uses for a missing
		/// resource.
		/// </summary>
		public static string GetDisplayNameAfterColonOrComplete(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			var parameterDisplayNameAfterColon = GetParameterDisplayNameAfterColon(device, parameterId);
			// The test is an exact ordinal match on "???", and any other text is returned as it
			// is. A null answer would make the Equals call throw NullReferenceException.
			if (parameterDisplayNameAfterColon.Equals("???"))
			{
				// The fallback costs a second formatter lookup, and its result is returned even if
				// it is "???" as well.
				parameterDisplayNameAfterColon = GetParameterDisplayName(device, parameterId);
			}
			return parameterDisplayNameAfterColon;
		}

		/// <summary>
		/// Names one integer value of the parameter. ExistsParameterValue below answers whether the
		/// formatter knows that value, so a caller can check before asking for the name.
		/// </summary>
		public static string GetParameterValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int value)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterValueName(device, parameterId, value);
		}

		public static bool ExistsParameterValue(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int value)
		{
			return SystemManager.GetService<IParameterFormater>().ExistsParameterValue(device, parameterId, value);
		}

		/// <summary>
		/// Same as GetParameterValueName, but keyed by a bit position instead of a whole value.
		/// </summary>
		public static string GetParameterBitValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int bitIndex)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterBitValueName(device, parameterId, bitIndex);
		}

		public static string GetParameterUnit(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterUnit(device, parameterId);
		}

		/// <summary>
		/// HasSequencer builds on this existence check.
		/// </summary>
		public static bool ExistsParameter(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().ExistsParameter(device, parameterId);
		}

		/// <summary>
		/// Each device-type check fetches the device description and tests whether
		/// Identity.EncodedType starts with a fixed prefix. The comparison is ordinal, so the match
		/// is exact and case-sensitive regardless of culture. Every call queries
		/// IDescriptionManager again, and no result is cached.
		/// </summary>
		public static bool Isi410(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW52", StringComparison.Ordinal);
		}

		/// <summary>
		/// Same pattern as Isi410 with a different prefix, so at most one of Isi410, Isi510 and
		/// Isi550 can be true for one EncodedType.
		/// </summary>
		public static bool Isi510(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW50", StringComparison.Ordinal);
		}

		public static bool Isi550(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW51", StringComparison.Ordinal);
		}

		/// <summary>
		/// True when either of two prefixes matches. The second StartsWith runs only when the first
		/// returns false.
		/// </summary>
		public static bool IsProtec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW54", StringComparison.Ordinal) ||
				   description.Identity.EncodedType.StartsWith("IOFW55", StringComparison.Ordinal);
		}

		/// <summary>
		/// Accepts the prefixes of Isi5xxMotec and Isi6xxMotec, so IsMotec(device) equals
		/// Isi5xxMotec(device) || Isi6xxMotec(device).
		/// </summary>
		public static bool IsMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW67", StringComparison.Ordinal) ||
				   description.Identity.EncodedType.StartsWith("IOFW68", StringComparison.Ordinal);
		}

		/// <summary>
		/// Tests only the first of IsMotec's two prefixes.
		/// </summary>
		public static bool Isi5xxMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW67", StringComparison.Ordinal);
		}

		/// <summary>
		/// Tests only the second of IsMotec's two prefixes.
		/// </summary>
		public static bool Isi6xxMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW68", StringComparison.Ordinal);
		}

        /// <summary>
        /// Returns the Major component of Identity.Version from a freshly fetched device
        /// description.
        /// </summary>
        public static int MajorVersion(Lanrovel.Model.Device.IDevice device)
        {
            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
            return description.Identity.Version.Major;
        }

		/// <summary>
		/// returns the kind of fieldbus.
		/// </summary>
		public static FieldbusTypes GetFieldBusType(Lanrovel.Model.Device.IDevice device)
		{
			// The description is fetched here and again inside Isi410. Its EncodedType supplies
			// the fieldbus letter below.
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);

			// Isi410 devices return None before any character is read, so their EncodedType is
			// never indexed at position 7.
			if (Isi410(device))
			{
				return FieldbusTypes.None;
			}
			
			// Takes the single character at index 7, the eighth character, as a one-character
			// string. EncodedType must therefore be at least eight characters long, or Substring
			// throws ArgumentOutOfRangeException.
			var fieldbusType = description.Identity.EncodedType.Substring(7, 1); 
			
			// Each test is an ordinal, case-sensitive string comparison, so a lower-case letter
			// matches nothing. Example: if index 7 holds "T", the checks for C, W, P and R fail
			// and EtherCat is returned.
			if (fieldbusType.Equals("C"))
			{
				return FieldbusTypes.CanOpen;
			}

			if (fieldbusType.Equals("W"))
			{
				return FieldbusTypes.Modbus;
			}

			if (fieldbusType.Equals("P"))
			{
				return FieldbusTypes.Profibus;
			}

			if (fieldbusType.Equals("R"))
			{
				return FieldbusTypes.ProfiNet;
			}

			if (fieldbusType.Equals("T"))
			{
				return FieldbusTypes.EtherCat;
			}

            if (fieldbusType.Equals("G"))
            {
                return FieldbusTypes.EtherNetIp;
            }

			if (fieldbusType.Equals("V"))
			{
				return FieldbusTypes.ModbusTcp;
			}

			if (fieldbusType.Equals("N"))
			{
				return FieldbusTypes.PowerLink;
			}

			if (fieldbusType.Equals("H"))
			{
				return FieldbusTypes.BacNet;
			}

			if (fieldbusType.Equals("I"))
			{
				return FieldbusTypes.IoLink;
			}

			// Any letter other than the ten tested (C, W, P, R, T, G, V, N, H, I) falls through to
			// None. That is the same result as for an Isi410 device, so the return value alone
			// cannot tell the two cases apart.
			return FieldbusTypes.None;
		}

		/// <summary>
		/// Reports a sequencer when the formatter knows parameter index 16421, subindex 0 on this
		/// device. The IndexId is passed where ExistsParameter expects a ParameterId.
		/// </summary>
		public static bool HasSequencer(Lanrovel.Model.Device.IDevice device)
		{
			return ExistsParameter(device, new IndexId(16421, 0));
		}

		/// <summary>
		/// Builds the table from index/subindex pairs to dialog ids. Each key is the IdString of
		/// the pair cast to ParameterId, the same form GetDialogId reads from ip.Id, so an entry
		/// matches only when both produce identical strings. The collection initializer calls Add,
		/// so a repeated pair would throw ArgumentException here and every GetDialogId call would
		/// fail. Unlisted pairs, such as 9777 subindex 38 or 9809 subindex 3, make GetDialogId
		/// return null.
		/// </summary>
		private static void CreateParameterLinkList()
		{
			// The dictionary is completely filled before it is assigned, so the field holds either
			// null or a full table, never a partly filled one.
			_parameterLinkList = new Dictionary<string, string>
             {
                 {((ParameterId) new IndexId(9777, 1)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 2)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 3)).IdString, PdIdQuickStopSetup},
                 {((ParameterId) new IndexId(9777, 4)).IdString, PdIdFaultResetSetup},
                 {((ParameterId) new IndexId(9777, 5)).IdString, PdIdDcBrakeManualActivation},
                 {((ParameterId) new IndexId(9777, 6)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 7)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 8)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 9)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 10)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 11)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 12)).IdString, PdIdBasicSetup},
                 {((ParameterId) new IndexId(9777, 13)).IdString, PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup},
                 {((ParameterId) new IndexId(9777, 14)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 15)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 16)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 17)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 18)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 19)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 20)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 21)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 22)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 23)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 24)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 25)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 26)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 27)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 28)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 29)).IdString, PdIdSetpointSelection},
                 {((ParameterId) new IndexId(9777, 30)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 31)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 32)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 33)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 34)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 35)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 36)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 37)).IdString, PdIdBasicSetup},
                 {((ParameterId) new IndexId(9777, 39)).IdString, PdIdAccelerationDecelerationNo2Selection},
                 {((ParameterId) new IndexId(9777, 40)).IdString, PdIdMultipleParameterSetSetup},
                 {((ParameterId) new IndexId(9777, 41)).IdString, PdIdMultipleParameterSetSetup},
                 {((ParameterId) new IndexId(9777, 42)).IdString, PdIdMultipleParameterSetSetup},
                 {((ParameterId) new IndexId(9777, 43)).IdString, PdIdUserInitiatedTripSelection},
                 {((ParameterId) new IndexId(9777, 44)).IdString, PdIdUserInitiatedTripSelection},
                 {((ParameterId) new IndexId(9777, 45)).IdString, PdIdProcessControllerSetup},
                 {((ParameterId) new IndexId(9777, 46)).IdString, PdIdProcessControllerSetup},
                 {((ParameterId) new IndexId(9777, 47)).IdString, PdIdProcessControllerSetup},
                 {((ParameterId) new IndexId(9777, 48)).IdString, PdIdProcessControllerSetup},
                 {((ParameterId) new IndexId(9777, 49)).IdString, PdIdMotorBrakeControl},
                 {((ParameterId) new IndexId(9777, 50)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 51)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 52)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 53)).IdString, PdIdSequencerBasicSetup},
                 {((ParameterId) new IndexId(9777, 54)).IdString, PdIdPositionCounter},
                 {((ParameterId) new IndexId(9777, 55)).IdString, PdIdEmergencyMode},
                 {((ParameterId) new IndexId(9777, 59)).IdString, PdIdPositioningLimits},
                 {((ParameterId) new IndexId(9777, 60)).IdString, PdIdPositioningLimits},
                 {((ParameterId) new IndexId(9777, 61)).IdString, PdIdPositioning},
                 {((ParameterId) new IndexId(9777, 62)).IdString, PdIdPositioning},
                 {((ParameterId) new IndexId(9777, 63)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 64)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 66)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 70)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 71)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 72)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 73)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(9777, 74)).IdString, PdIdOverview},
                 {((ParameterId) new IndexId(10336, 1)).IdString, PdIdBasicSetup},
                 {((ParameterId) new IndexId(10336, 2)).IdString, PdIdBasicSetup},
                 {((ParameterId) new IndexId(10336, 3)).IdString, PdIdBasicSetup},
                 {((ParameterId) new IndexId(16416, 2)).IdString, PdIdProcessControllerSetup},
                 {((ParameterId) new IndexId(9780, 1)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9780, 2)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9780, 3)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9780, 4)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9780, 5)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9796, 3)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 2)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 6)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 10)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 14)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 18)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 22)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 26)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 30)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 34)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 38)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 42)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 46)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 50)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 54)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 58)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 62)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 66)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 70)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 74)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 78)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 82)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 86)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 90)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 94)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809, 98)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,102)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,106)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,110)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,114)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,118)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,122)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9809,126)).IdString, PdIdDigitalOutputAndRelayOutputConfiguration},
                 {((ParameterId) new IndexId(9785, 2)).IdString, PdIdAnalogOutputSetup},
                 {((ParameterId) new IndexId(9786, 2)).IdString, PdIdAnalogOutputSetup}
             };
		}

		/// <summary>
		/// Returns the dialog id for an index parameter. It returns null when the parameter is not
		/// an IIndexParameter, including a null argument, or when its id has no entry. Example: a
		/// parameter whose Id has the IdString of IndexId(9809, 10) yields
		/// PdIdDigitalOutputAndRelayOutputConfiguration, while IndexId(9809, 11) yields null.
		/// </summary>
		public static string GetDialogId(IParameter parameter)
		{
			// The table is created on first use, so the cost is paid only when a dialog link is
			// first requested. Later calls reuse the stored table.
			if (_parameterLinkList == null)
			{
				CreateParameterLinkList();
			}

			// The as cast gives null both for other parameter kinds and for a null argument, and
			// both cases end in the null return below.
			var ip = parameter as IIndexParameter;
			if (ip == null)
			{
				return null;
			}

			if (_parameterLinkList == null)
			{
				return null;
			}

			// Checking ContainsKey first keeps a missing key from reaching the indexer, which
			// would throw KeyNotFoundException. Unmapped ids therefore come back as null.
			if (!_parameterLinkList.ContainsKey(ip.Id.IdString))
			{
				return null;
			}

			return _parameterLinkList[ip.Id.IdString];
		}

		#endregion
	}
}
