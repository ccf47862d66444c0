using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecAndFreqLimits;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecNo2Selection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Advanced;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderInterface;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DualRating;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReactConfig;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FrequencyThreshold;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.LineVoltage;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MainsFailureControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorBrakeControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControlOptimization;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorProtection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorRotationalDirection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OpFixedFreqVarVoltage;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OscillationDamping;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OverridePofWeak;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.PositionCounter;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProcessController;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogSignalScaling;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.QuickStop;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SShapedRamps;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SetpointSelection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SkipFrequencies;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SleepAndRinse;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SlipCompensation;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.TorqueCtrlFreqLim;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.UserInitTripSel;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Keypad;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.WlanSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
	/// <summary>
	/// Holds only constants and static members. It has no instance state.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1053")]
	public class Defines
	{

#region dialogs

		#region subsubdialogs
		#region lab

		/// <summary>
		/// The dialog ids are the keys the tree is built from. Several pages use them as resource
		/// keys, so renaming a value also changes which resource is looked up.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdVoltageLimits = "PdIdVoltageLimits";

		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdStartingStoppingBehaviorSetup = "PdIdStartingStoppingBehaviorSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdLineVoltageSetup = "PdIdLineVoltageSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccelerationDecelerationAndFrequencyLimits = "PdIdAccelerationDecelerationAndFrequencyLimits";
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
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup = "PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdSetpointSelection = "PdIdSetpointSelection";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdPresetSetpointSelectionAndSettings = "PdIdPresetSetpointSelectionAndSettings";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorPotentiometerSelectionAndSettings = "PdIdMotorPotentiometerSelectionAndSettings";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFaultResetSetup = "PdIdFaultResetSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDcBrakeManualActivation = "PdIdDcBrakeManualActivation";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccelerationDecelerationNo2Selection = "PdIdAccelerationDecelerationNo2Selection";		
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
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDigitalOutputAndRelayOutputConfiguration = "PdIdDigitalOutputAndRelayOutputConfiguration";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAnalogOutputSetup = "PdIdAnalogOutputSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAnalogSignalScaling = "PdIdAnalogSignalScaling";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdEncoderInterface = "PdIdEncoderInterface";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBasicCyclicDataExchangeAndMappingOfData = "PdIdBasicCyclicDataExchangeAndMappingOfData";		
		/// <summary>
		/// These fieldbus ids are used only to pick title resources. The fieldbus page itself is
		/// always registered under PdIdFieldbusSetup.
		/// </summary>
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
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdAccessProtection = "PdIdAccessProtection";		
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMultipleParameterSetSetup = "PdIdMultipleParameterSetSetup";
		/*!<-New generation of extended (multiple) parameterset change-over with PSCO*/
		#endregion //management

		#region process
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorBrakeControl = "PdIdMotorBrakeControl";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFaultReactionConfiguration = "PdIdFaultReactionConfiguration";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdDiagnostic = "PdIdDiagnostic";
		#endregion //process

		#region special
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdBasicSetup = "PdIdBasicSetup";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdMotorControl = "PdIdMotorControl";
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFunctionAndIoSetup = "PdIdFunctionAndIoSetup";
		/// <summary>
		/// Shared id for whichever fieldbus page the device gets.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdFieldbusSetup = "PdIdFieldbusSetup";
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
		[SuppressMessage("Microsoft.Naming", "CA1709")]
		public const string PdIdProcessControllerSetup = "PdIdProcessControllerSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdAdvanced = "PdIdAdvanced";		
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdFlyingStartConfiguration = "PdIdFlyingStartConfiguration";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdEncoderSetup = "PdIdEncoderSetup";
			/// <summary>
			/// Unlike most ids, this value has no "PdId" prefix. Any lookup by value, such as
			/// GetDisplayName, uses the bare string as the resource key.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOpFixedFreqVarVoltage = "OpFixedFreqVarVoltage";
			/// <summary>
			/// The value has no "PdId" prefix. Resource lookups by value use the bare string.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdMainsFailureControl = "MainsFailureControl";
			/// <summary>
			/// The value differs from the constant name. Lookups by id use this string, not
			/// "PdIdEmergencyMode".
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdEmergencyMode = "EmergencyModeControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOverview = "PdIdOverview";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencer = "PdIdSequencer";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerBasicSetup = "PdIdSequencerBasicSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdInputAndOutputConfiguration = "PdIdInputAndOutputConfiguration";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerSequencesSetup = "PdIdSequencerSequencesSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSequencerSegmentsSetup = "PdIdSequencerSegmentsSetup";
			/// <summary>
			/// The value uses "Wlan" while the name uses "WLan".
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdWLanSetup = "PdIdWlanSetup";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdPositionCounter = "PdIdPositionCounter";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdOptimizing = "PdIdOptimizing";		
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityMode = "PdIdSignalFlowCiAVelocityMode";
			/// <summary>
			/// The constant name spells "SensorLess", but the value spells "Sensorless". Anything
			/// that compares or looks up by value must use the value.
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
			/// The value abbreviates to "Sless" while the name says "SensorLess". Ids are matched
			/// on the value.
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessCtrlSlPsmCtrlFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeSlessCtrlSlPsmCtrlFieldOrientedControl";
			/// <summary>
			/// Same naming difference as above. The value uses "Sless".
			/// </summary>
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdSignalFlowCiAVelocityModeSensorLessVecSlvcFieldOrientedControl = "PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl";
			[SuppressMessage("Microsoft.Naming", "CA1709")]
			public const string PdIdIoLinkOverviewControl = "PdIdIoLinkOverviewControl";
		#endregion //special
		#endregion //others
		#endregion //subsubdialogs

		#region wizard
		/// <summary>
		/// These ids carry no "PdId" prefix in their values.
		/// </summary>
		public const string PdIdVfControlClosedLoop = "VfControlClosedLoop";
		public const string PdIdServoControlScAsm = "ServoControlScAsm";
		public const string PdIdSensorLessCtrlSlPsmCtrl = "SlessCtrlSlPsmCtrl";
		public const string PdIdSCtrlSlsmPsmCtrl = "SCtrlSlsmPsmCtrl";
		public const string PdIdSensorLessVecSlvc = "SlessVecSlvc";
		#endregion

		#endregion dialogs

		/// <summary>
		/// Filled once by CreateParameterLinkList on the first call to GetDialogId, and not rebuilt
		/// afterwards.
		/// </summary>
		private static Dictionary<string, string> _parameterLinkList;

		#region auxiliary methods

		/// <summary>
		/// Looks up the localized title, using the dialog id as the resource key. Returns "???"
		/// when the resource has no entry for the key.
		/// </summary>
		public static string GetDisplayName(string pdId)
		{

			var displayName = Resource.ResourceManager.GetString(pdId);

			if (displayName == null)
			{
				return "???";
			}
			                       
			return displayName;
		}
		 
		/// <summary>
		/// Builds the whole dialog tree for one device and returns its root, the overview page. The
		/// pages depend on which parameters the parameter formatter reports for the device, on the
		/// device family prefix and on the fieldbus letter. Each call builds new description
		/// objects and lists.
		/// </summary>
		public static ParameterDialogDescription ActuatingSpeedOverview(Lanrovel.Model.Device.IDevice device)
		{
			var ioLinkDialogList = new List<ParameterDialogDescription>
			{

					new ParameterDialogDescription(
						PdIdStartingStoppingBehaviorSetup,
						Resource.PdIdStartingStoppingBehaviorSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.StartingStoppingBehavior.StartingStoppingBehaviorControl),
						null,
						true)
			};

			// When present, dual rating sits directly after starting/stopping behavior and before
			// line voltage.
			if (ExistsParameter(device, new IndexId(11587, 1)))
			{
				ioLinkDialogList.Add(
					new ParameterDialogDescription(
						PdIdDualRating,
						Resource.PdIdDualRating,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DualRating.DualRatingControl),
						null, 
						true));
			}

		    ioLinkDialogList.AddRange(new List<ParameterDialogDescription>
		    {
		        new ParameterDialogDescription(
		            PdIdLineVoltageSetup,
		            Resource.PdIdLineVoltageSetup,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.LineVoltage.LineVoltageControl),
		            null,
		            true),
		        new ParameterDialogDescription(
		            PdIdAccelerationDecelerationAndFrequencyLimits,
		            Resource.PdIdAccelerationDecelerationAndFrequencyLimits,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecAndFreqLimits.AccDecAndFreqLimitsControl),
		            null,
		            true),
		        new ParameterDialogDescription(
		            PdIdQuickStopSetup,
		            Resource.PdIdQuickStopSetup,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.QuickStop.QuickStopCtrl),
		            null,
		            true)
		    });

			// When present, S-shaped ramps fall between quick stop and monitoring functions.
			if (ExistsParameter(device, new IndexId(10526, 1)))
			{
				ioLinkDialogList.AddRange(
					new List<ParameterDialogDescription>
					{
						new ParameterDialogDescription(
							PdIdSShapedRamps,
							Resource.PdIdSShapedRamps,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SShapedRamps.SShapedRamps),
							null,
							true)
					});
			}

			ioLinkDialogList.AddRange(
				new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdMonitoringFunctions, 
										Resource.PdIdMonitoringFunctions,
										typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.MonitoringFunctions.MonitoringFunctionsControl),
										null,
										true)					        		
					        	});

			// These are the children of the motor-control optimization page. Their order is
			// Boosts, the optional skip frequencies, slip compensation, oscillation damping and
			// override of the field-weakening point.
			var motorControlOptimizationDialogList =
				new List<ParameterDialogDescription>
				{
					new ParameterDialogDescription(
						PdIdBoosts, 
						Resource.PdIdBoosts,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Boosts.BoostsControl),
						null,
						true),
					new ParameterDialogDescription(
						PdIdSlipCompensation,
						Resource.PdIdSlipCompensation,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SlipCompensation.SlipCompensationControl),
						null,
						true),
					new ParameterDialogDescription(
						PdIdOscillationDamping, 
						Resource.PdIdOscillationDamping,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OscillationDamping.OscillationDampingControl), 
						null,
						true),
					new ParameterDialogDescription(
						PdIdOverridePointOfFieldWeakening, 
						Resource.PdIdOverridePointOfFieldWeakening,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OverridePofWeak.OverridePointOfFieldWeakeningControl),
						null, 
						true)
				};

			if (ExistsParameter(device, new IndexId(10527, 1)))
			{
				// Inserts at index 1, so the skip-frequencies page lands between Boosts (index 0)
				// and slip compensation. This depends on Boosts staying first in the initializer
				// above. Reordering that list moves the inserted page.
				motorControlOptimizationDialogList.Insert(
					1,
					new ParameterDialogDescription(
						PdIdSkipFrequencies,
						Resource.PdIdSkipFrequencies,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SkipFrequencies.SkipFrequenciesControl),
						null,
						true));					
			}

			var motorControlDialogList =
				new List<ParameterDialogDescription>
						        	{
										new ParameterDialogDescription(
											PdIdVfShapeSelectionAndSetup,
											Resource.PdIdVfShapeSelectionAndSetup,
											typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.OperatingModeAndVfShape.VfShapeControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdRotationalDirectionSetup,
											Resource.PdIdRotationalDirectionSetup,
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorRotationalDirection.MotorRotationalDirCtrl),
											null,
											true)
						        	};

			// Exactly one switching-frequency page is added on every path. All three variants
			// share one id and title and differ only in the control type. The Motec and Protec
			// prefixes do not overlap, so the order of the two checks does not change the result.
			if (IsMotec(device))
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyMotecControl),
						null,
						true));
			}
			else if (IsProtec(device))
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyProtecControl),
						null,
						true));				
			}
			else
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyControl),
						null,
						true));
			}

			motorControlDialogList.AddRange(
				new List<ParameterDialogDescription>
						{
							new ParameterDialogDescription(
								PdIdMotorProtection,
								Resource.PdIdMotorProtection,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorProtection.MotorProtectionControl),
								null,
								true),
							new ParameterDialogDescription(
								PdIdMotorControlOptimization,
								Resource.PdIdMotorControlOptimization,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControlOptimization.MotorControlOptimizationControl),
								motorControlOptimizationDialogList,
								true),
							new ParameterDialogDescription(
								PdIdAdvancedMotorSetup,
								Resource.PdIdAdvancedMotorSetup,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup.AdvMotSetupControl),
								null,
								true)
						});

			// The torque-control frequency limit page, when present, is always the last
			// motor-control child, after advanced motor setup.
			if (ExistsParameter(device, new IndexId(10568, 1)))
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdTorqueCtrlFreqLim,
						Resource.PdIdTorqueCtrlFreqLim,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.TorqueCtrlFreqLim.TorqueCtrlFreqLimControl),
						null,
						true));
			}
			
			// Function/IO children start with five fixed pages. Optional pages are appended after
			// them in the order of the checks below.
			var functionAndIoDialogList =
				new List<ParameterDialogDescription>
						        	{
										new ParameterDialogDescription(
											PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup, 
											Resource.PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup,
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.InhibitStartStop.InhibitingStartingStoppingControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdSetpointSelection, 
											Resource.PdIdSetpointSelection, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SetpointSelection.SetpointSelectionControl), 
											null, 
											true),
										new ParameterDialogDescription(
											PdIdFaultResetSetup,
											Resource.PdIdFaultResetSetup, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReset.FaultResetSetupControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdDcBrakeManualActivation,
											Resource.PdIdDcBrakeManualActivation, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DcBrakeManualActivation.DcBrakeManualActivationControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdAccelerationDecelerationNo2Selection,
											Resource.PdIdAccelerationDecelerationNo2Selection, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecNo2Selection.AccDecNo2SelectionControl),
											null,
											true)
						        	};

			// User-initiated trip, when present, comes before frequency threshold, which is always
			// added.
			if (ExistsParameter(device, new IndexId(9777, 43)))
			{
				functionAndIoDialogList.Add(new ParameterDialogDescription(
					PdIdUserInitiatedTripSelection,
					Resource.PdIdUserInitiatedTripSelection,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.UserInitTripSel.UserInitTripSelControl),
					null,
					true));
			}

			functionAndIoDialogList.Add(new ParameterDialogDescription(
					PdIdFrequencyThresholdSetup,
					Resource.PdIdFrequencyThresholdSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FrequencyThreshold.FrequencyThresholdControl),
					null,
					true));

			if (ExistsParameter(device, new IndexId(9776, 10)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdInputAndOutputConfiguration,
					        			Resource.PdIdInputAndOutputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.InputAndOutputControl),
					        			null,
					        			true)
					        	});
			}

            // When (9776,10) exists, the combined input/output page above replaces both the
            // digital-input page here and the digital-output page further down. When it is absent,
            // both separate pages are added. The digital-input page comes before analog input, and
            // the digital-output page comes after it.
            if (!ExistsParameter(device, new IndexId(9776, 10)))
            {
                functionAndIoDialogList.AddRange(
                    new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdDigitalInputConfiguration,
					        			Resource.PdIdDigitalInputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.DigitalInputControl),
					        			null,
					        			true)
					        	});
            }

			// One analog-input page is added if either of the two parameters exists. It is never
			// added twice.
			if (ExistsParameter(device, new IndexId(9782, 1)) || ExistsParameter(device, new IndexId(9783, 1)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdAnalogInputSetup, 
										Resource.PdIdAnalogInputSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogInput.AnalogInputControl),
					        			null,
					        			true)					        		
					        	});
			}

			// Same condition as the digital-input block. It is kept separate so that the
			// digital-output page follows the analog-input page in the list.
			if (!ExistsParameter(device, new IndexId(9776, 10)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(PdIdDigitalOutputAndRelayOutputConfiguration, 
										Resource.PdIdDigitalOutputAndRelayOutputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput.DigitalOutputControl),
					        			null,
					        			true)
					        	});
			}

			if (ExistsParameter(device, new IndexId(9785, 1)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdAnalogOutputSetup,
										Resource.PdIdAnalogOutputSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput.AnalogOutputControl),
					        			null,
					        			true)
					        	});
			}
			

			if (ExistsParameter(device, new IndexId(9776, 11)))
			{
				functionAndIoDialogList.Add(
					new ParameterDialogDescription(
						PdIdEncoderInterface,
						Resource.PdIdEncoderInterface,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderInterface.EncoderInterfaceControl),
						null,
						true));				
			}

			var advancedDialogList = new List<ParameterDialogDescription>();

			// The advanced list may start empty. DC braking is always added below, so the list is
			// never empty when it is attached to the Advanced page.
			if (ExistsParameter(device, new IndexId(10339, 0)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdKeypadSetup,
						Resource.PdIdKeypadSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Keypad.KeypadCtrl),
						null,
						true));
			}

			if (ExistsParameter(device, new IndexId(9280, 0)))
			{
				advancedDialogList.Add(
				new ParameterDialogDescription(
					PdIdWLanSetup,
					Resource.PdIdWLanSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.WlanSetup.WlanSetupControl),
					null,
					true));
			}

			// DC braking is always present. Keypad and WLAN, when present, come before it.
			advancedDialogList.Add(
				new ParameterDialogDescription(
					PdIdDcBrakingSetup,
					Resource.PdIdDcBrakingSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DcBraking.DcBrakingCtrl),
					null,
					true));

			if (ExistsParameter(device, new IndexId(9537, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdDynamicBrakeSetup,
						Resource.PdIdDynamicBrakeSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DynamicBrake.DynamicBrakeCtrl),
						null,
						true));
			}

			if (ExistsParameter(device, new IndexId(16390, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdLossOfLoadDetection,
						Resource.PdIdLossOfLoadDetection,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection.LossOfLoadDetectionCtrl),
						null,
						true));
			}

            if(ExistsParameter(device,new IndexId(16391,1)))
            {
                advancedDialogList.Add(
                    new ParameterDialogDescription(
                        PdIdCurrentMonitoringForOverload,
                        Resource.PdIdCurrentMonitoringForOverload,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.CurrentMonitoringForOverload.CurrentMonitoringForOverload),
                        null,
                        true));
            }

			// The access-protection page needs all of the following: the parameter exists, the
			// write-access-protection manager is registered, the device reports a protection
			// state, and the security service is either missing or does not provide security
			// functions for this device. If the manager service is not registered, the page is
			// silently skipped.
			if (ExistsParameter(device, new IndexId(8253, 0)))
			{
                var writeAccessProtectionManager =
                    SystemManager.GetService<Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager>();

                if (writeAccessProtectionManager != null)
                {
                    var hasWriteAccessProtectionState = writeAccessProtectionManager.HasWriteAccessProtectionState(device);
                    if (hasWriteAccessProtectionState)
                    {
                        var securityService = SystemManager.GetService<Engineering.Security.Contracts.Services.ISecurityService>();
                        // A missing security service counts the same as one that offers no
                        // security functions, so the page is still shown.
                        if (securityService == null || !securityService.ProvidesSecurityFunctions(device))
                        {
                            advancedDialogList.Add(
                                new ParameterDialogDescription(
                                    PdIdAccessProtection,
                                    Resource.PdIdAccessProtection,
                                    typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection.WriteAccessProtectionControl),
                                    null,
                                    true));
                        }
                    }
                }

			}
			
			// Parameter set change-over comes before the three fixed pages that follow.
			if (ExistsParameter(device, new IndexId(16454, 0)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdMultipleParameterSetSetup,
						Resource.PdIdMultipleParameterSetSetup,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco.ParameterSetChangeoverControl),
						null,
						true));
			}

			// Motor brake, flying start and fault reaction are always added, after the optional
			// pages above.
			advancedDialogList.AddRange(
				new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdMotorBrakeControl,
					        			Resource.PdIdMotorBrakeControl,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorBrakeControl.MotorBrakeControl),
					        			null,
					        			true),
					        		new ParameterDialogDescription(
					        			PdIdFlyingStartConfiguration,
					        			Resource.PdIdFlyingStartConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FlyingStartConfiguration.FlyingStartConfigurationControl),
					        			null,
					        			true),
					        		new ParameterDialogDescription(
					        			PdIdFaultReactionConfiguration,
					        			Resource.PdIdFaultReactionConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReactConfig.FaultReactionConfigControl),
					        			null,
					        			true)
					        	});


            // The pages from here to analog signal scaling are optional and appended in this
            // order.
            if (ExistsParameter(device, new IndexId(11027, 1)))
            {
                advancedDialogList.Add(
                    new ParameterDialogDescription(
                        PdIdOpFixedFreqVarVoltage,
                        Resource.PdIdOpFixedFreqVarVoltage,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OpFixedFreqVarVoltage.OpFixedFreqVarVoltageControl),
                        null,
                        true));

          }

            if (ExistsParameter(device, new IndexId(11337, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdPositionCounter,
						Resource.PdIdPositionCounter,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.PositionCounter.PositionCounterControl),
						null,
						true));
			}

			if (ExistsParameter(device, new IndexId(9776, 2)))
			{
				// The encoder page appears only if the formatter reports that (9776,2) accepts
				// value 1, 2 or 3. The parameter merely existing is not enough.
				if (ExistsParameterValue(device, new IndexId(9776, 2), 1) || 
					ExistsParameterValue(device, new IndexId(9776, 2), 2) ||  
					ExistsParameterValue(device, new IndexId(9776, 2), 3))
				{
					advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdEncoderSetup,
						Resource.PdIdEncoderSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderSetup.EncoderSetupControl),
						null,
						true));				
				}
			}
			

			if (ExistsParameter(device, new IndexId(11622, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdMainsFailureControl,
						Resource.PdIdMainsFailureControl,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MainsFailureControl.MainsFailureControlControl),
						null,
						true));
			}

			if (ExistsParameter(device, new IndexId(9777, 55)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdEmergencyMode,
                        Resource.PdIdEmergencyMode,                        
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EmergencyMode.EmergencyModeControl),
						null,
						true));
			}

			if (ExistsParameter(device, new IndexId(9812, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdAnalogSignalScaling,
						Resource.PdIdAnalogSignalScaling,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogSignalScaling.AnalogSignalScalingControl),
						null,
						true));
			}

			#region HasSequencer
			// The sequencer children are built for every device but attached only when
			// HasSequencer is true.
			var sequencerDialogList =
				new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(PdIdSequencerBasicSetup,
				        		     Resource.PdIdSequencerBasicSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.BasicSetupControl),
				        		     null,
				        		     true),
				        		new ParameterDialogDescription(PdIdSequencerSequencesSetup, 
				        		     Resource.PdIdSequencerSequencesSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SequencesSetupControl),
				        		     null,
				        		     true),
				        		new ParameterDialogDescription(PdIdSequencerSegmentsSetup, 
				        			 Resource.PdIdSequencerSegmentsSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SegmentsSetupControl),
				        		     null,
				        		     true)
				        	};
			#endregion			

			// This list is the set of children of the root overview page. Basic setup, motor
			// control and function/IO always come first, in this order. Later pages are appended
			// in the order of the checks that follow, and Advanced is always present.
			var basicDialogList = new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(PdIdBasicSetup, 
					        			Resource.PdIdBasicSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.BasicControl),
					        			ioLinkDialogList,
					        			true),
					        		new ParameterDialogDescription(PdIdMotorControl, 
					        			Resource.PdIdMotorControl,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControl.MotorControlControl),
					        			motorControlDialogList,
					        			true),
					        		new ParameterDialogDescription(PdIdFunctionAndIoSetup,
					        			Resource.PdIdFunctionAndIoSetup,
										typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo.FuncAndIoGridView),
										functionAndIoDialogList,
										true)
					        	};

			// The IO-Link overview page is added before the fieldbus page, so it follows
			// function/IO in the list.
			if (ExistsParameter(device, new IndexId(9377, 16)))
			{
				basicDialogList.Add(
					new ParameterDialogDescription(
						PdIdIoLinkOverviewControl,
						Resource.PdIdIoLinkOverviewControl,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview.IoLinkOverviewControl),
						null,
						true));
			}

			#region HasFieldBus
			// At most one fieldbus page is added. All cases share the id PdIdFieldbusSetup and
			// differ only in title and control type. The title is built as "<Fieldbus> - <bus
			// name>" from two resources, so both must exist in every culture.
			switch (Lanrovel.Gui.Deviceixxx.ParameterDialogs.Defines.GetFieldBusType(device))
			{
				case FieldbusTypes.CanOpen:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdCanOpen,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen.CanOpenControl),
							null,
							true));
					break;
				case FieldbusTypes.Modbus:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdModbus,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Modbus.ModbusControl),
							null,
							true));
					break;
				case FieldbusTypes.Profibus:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdProfibus,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus.ProfibusControl),
							null,
							true));
					break;
				case FieldbusTypes.ProfiNet:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdProfiNet,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProfiNet.ProfiNetControl),
							null,
							true));
					break;
				case FieldbusTypes.EtherCat:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdEtherCat,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherCat.EtherCatControl),
							null,
							true));
					break;
				case FieldbusTypes.EtherNetIp:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdEtherNetIp,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherNetIp.EtherNetIpControl),
							null,
							true));
					break;
				case FieldbusTypes.ModbusTcp:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdModbusTcp,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ModbusTcp.ModbusTcpControl),
							null,
							true));
					break;
				case FieldbusTypes.PowerLink:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdPowerLink,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Powerlink.PowerlinkControl),
							null,
							true));
					break;
				case FieldbusTypes.BacNet:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdBacNet,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.BacNet.BacNetControl),
							null,
							true));
					break;
				// The control type here is resolved relative to this namespace, not written out in
				// full like the other cases.
				case FieldbusTypes.IoLink:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdIoLink,
							typeof(IoLink.IoLinkControl),
							null,
							true));
					break;
			}
			#endregion

			// The positioning children are built for every device but attached only when
			// (20490,30) exists.
			var positioningDialogList = new List<ParameterDialogDescription>
			        	{
			        		new ParameterDialogDescription(
			        			PdIdPositioningKinematics,
			        			Resource.PdIdPositioningKinematics,
			        			typeof(Positioning.Kinematics.KinematicsControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningBasic,
			        			Resource.PdIdPositioningBasic,
			        			typeof(Positioning.Basic.BasicControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningManualJog,
			        			Resource.PdIdPositioningManualJog,
			        			typeof(Positioning.ManualJog.ManualJogControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningHoming,
			        			Resource.PdIdPositioningHoming,
			        			typeof(Positioning.Homing.HomingControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningLimits,
			        			Resource.PdIdPositioningLimits,
			        			typeof(Positioning.Limits.LimitsControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningInterface,
			        			Resource.PdIdPositioningInterface,
			        			typeof(Positioning.Interface.InterfaceControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningProfiles,
			        			Resource.PdIdPositioningProfiles,
			        			typeof(Positioning.Profiles.ProfilesControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningSignalFlow,
			        			Resource.PdIdPositioningSignalFlow,
			        			typeof(Positioning.SignalFlow.SignalFlowControl),
			        			null,
			        			true)
			        	};

			// The positioning page carries the eight positioning children built above.
			if (ExistsParameter(device, new IndexId(20490, 30)))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdPositioning,
					Resource.PdIdPositioning,
					typeof(Positioning.PositioningControl),
					positioningDialogList,
					true));
			}

			// The PLC configuration page has no children.
			if (ExistsParameter(device, new IndexId(22544, 1)))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdPLCConfiguration,
					Resource.PdIdPLCConfiguration,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.PLCConfiguration.PLCConfigurationControl),
					null,
					true));
			}

			if (ExistsParameter(device, new IndexId(16416, 1)))
			{
				// The process-controller page and its single sleep-and-rinse child are created
				// only inside this branch.
				var processControllerDialogList = new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdSleepAndRinseSetup,
					        			Resource.PdIdSleepAndRinseSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SleepAndRinse.SleepAndRinseControl),
					        			null,
					        			true),
					        	};
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdProcessControllerSetup,
					Resource.PdIdProcessControllerSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProcessController.ProcessControllerControl),
					processControllerDialogList,
					true));
			}

			// Advanced is added unconditionally, after the optional pages above and before
			// sequencer and optimizing.
			basicDialogList.Add(
			new ParameterDialogDescription(
				PdIdAdvanced,
				Resource.PdIdAdvanced,
				typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Advanced.AdvancedControl),
				advancedDialogList,
				true));

			// The sequencer page is placed after Advanced.
			if (HasSequencer(device))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdSequencer,
					Resource.PdIdSequencer,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SequencerControl),
					sequencerDialogList,
					true));
			}

			// Holds only the velocity-mode node, which is attached to the optimizing page when
			// that page is shown.
			var optimizingDialogList = new List<ParameterDialogDescription>();
			// Filled by the CiA velocity-mode blocks below and attached under the velocity-mode
			// node.
			var cia402DialogList = new List<ParameterDialogDescription>();

			#region automationInterface

			#region cia402Interface
			// The six CiA velocity-mode blocks below are independent ifs on the same parameter. A
			// device for which the formatter reports several of the values 2, 3, 4, 6, 7 and 8
			// gets one child per value. The children appear in value order, not in the order of
			// the wizard constants.
			if (ExistsParameter(device, new IndexId(11264, 0)) && 
				ExistsParameterValue(device, new IndexId(11264, 0), 2))
			{
				// The ramp-function child reuses RampFunctionCtrl in several modes. It gets a
				// literal id with a mode suffix so that ids stay unique across the tree, while the
				// title resource is shared.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionServoControlScAsm",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.ServoCtrlScAsm.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeServoControl,
					Resource.PdIdSignalFlowCiAVelocityModeServoControl,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.ServoCtrlScAsm.ServoCtrlScAsmCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 3))
			{
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSlessCtrlSlPsmCtrl",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSensorLessCtrlSlPsmCtrlFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessCtrlSlPsm.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSensorLessControl,
					Resource.PdIdSignalFlowCiAVelocityModeSensorLessControl,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessCtrlSlPsm.SlessCtrlSlPsmCtrl),
					dialogList,
					true));
			}
			
			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 4))
			{
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSlessVecSlvc",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSensorLessVecSlvcFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessVecSlvc.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSensorLessVector,
					Resource.PdIdSignalFlowCiAVelocityModeSensorLessVector,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessVecSlvc.SlessVecSlvcCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 6))
			{
				// Only the open-loop variant uses the plain
				// PdIdSignalFlowCiAVelocityModeVfControlOpenLoop* constants as ids. The
				// closed-loop block below reuses the same five control types under suffixed
				// literal ids.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.SpeedLimitCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.ImaxControllerCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfCharacteristicCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.PwmDcBrFlyRestartCtrl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeVfControlOpenLoop,
					Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoop,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfOpenLoopCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 7))
			{
				// Same five controls as the open-loop block. The literal ids end in
				// "VfControlClosedLoop" so they do not collide with the open-loop ids when both
				// values are offered.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitationVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.SpeedLimitCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxControllerVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.ImaxControllerCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristicVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfCharacteristicCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestartVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.PwmDcBrFlyRestartCtrl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeVfControlClosedLoop,
					Resource.PdIdSignalFlowCiAVelocityModeVfControlClosedLoop,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlClosedLoop.VfCtrlClosedLoopCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 8))
			{
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSCtrlSlsmPsmCtrl",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl,
									Resource.PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SLSMPSM.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSLSMPSM,
					Resource.PdIdSignalFlowCiAVelocityModeSLSMPSM,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SLSMPSM.SLSMPSMCtrl),
					dialogList,
					true));
			}

			// The velocity-mode node is always added to the optimizing list, even when none of the
			// values above matched and cia402DialogList is empty.
			optimizingDialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityMode,
					Resource.PdIdSignalFlowCiAVelocityMode,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.CiaVelMode),
					cia402DialogList,
					true));
			#endregion //Cia402Interface
			#endregion //automationInterface

			// The optimizing page is shown for every device whose encoded type does not start with
			// the i410 prefix, and also for i510 devices.
			if (Isi510(device) || !Isi410(device))
			{
				basicDialogList.Add(
					new ParameterDialogDescription(
						PdIdOptimizing, 
						Resource.PdIdOptimizing,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.OptimizingCtrl),
						optimizingDialogList,
						true));
			}

			// The root's id is PdIdOverview. Entries in the link map that point to PdIdOverview
			// resolve to this page.
			return new ParameterDialogDescription(
				PdIdOverview,
				Resource.PdIdOverview,
				typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview.ActuatingSpeedOverviewControl),
				basicDialogList,
				true);		
		}

		public static string GetParameterDisplayName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			// GetService's result is used without a null check, so an unregistered
			// IParameterFormater surfaces as a NullReferenceException. The same applies to every
			// formatter wrapper below.
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayName(device, parameterId);
		}

		public static string GetParameterFullName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterFullName(device, parameterId);
		}
		
		public static string GetParameterDisplayNameInFrontOfColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameInFrontOfColon(device, parameterId);
		}

		public static string GetParameterDisplayNameAfterColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterDisplayNameAfterColon(device, parameterId);
		}

		public static string GetDisplayNameAfterColonOrComplete(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			var parameterDisplayNameAfterColon = GetParameterDisplayNameAfterColon(device, parameterId);
			// Treats "???" as the formatter's marker for "no text after the colon" and falls back
			// to the full display name. A null return from the formatter would throw here, because
			// Equals is called on it.
			if (parameterDisplayNameAfterColon.Equals("???"))
			{
				parameterDisplayNameAfterColon = GetParameterDisplayName(device, parameterId);
			}
			return parameterDisplayNameAfterColon;
		}

		public static string GetParameterValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int value)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterValueName(device, parameterId, value);
		}

		/// <summary>
		/// Every device check in ActuatingSpeedOverview that depends on a parameter value goes
		/// through this call. The formatter decides what counts as an existing value.
		/// </summary>
		public static bool ExistsParameterValue(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int value)
		{
			return SystemManager.GetService<IParameterFormater>().ExistsParameterValue(device, parameterId, value);
		}

		public static string GetParameterBitValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int bitIndex)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterBitValueName(device, parameterId, bitIndex);
		}

		public static string GetParameterUnit(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().GetParameterUnit(device, parameterId);
		}

		/// <summary>
		/// Every check that decides whether a page is shown goes through this call. The formatter
		/// decides what counts as an existing parameter.
		/// </summary>
		public static bool ExistsParameter(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
		{
			return SystemManager.GetService<IParameterFormater>().ExistsParameter(device, parameterId);
		}

		public static bool Isi410(Lanrovel.Model.Device.IDevice device)
		{
			// The family is decided by an ordinal, case-sensitive prefix match on the encoded
			// type. The description and its Identity are dereferenced without null checks.
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW52", StringComparison.Ordinal);
		}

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
		/// Either of two prefixes counts as Protec.
		/// </summary>
		public static bool IsProtec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW54", StringComparison.Ordinal) ||
				   description.Identity.EncodedType.StartsWith("IOFW55", StringComparison.Ordinal);
		}

		/// <summary>
		/// Either of two prefixes counts as Motec. Isi5xxMotec and Isi6xxMotec below each test only
		/// one of them, so IsMotec is true exactly when one of those two is true.
		/// </summary>
		public static bool IsMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW67", StringComparison.Ordinal) ||
				   description.Identity.EncodedType.StartsWith("IOFW68", StringComparison.Ordinal);
		}

		public static bool Isi5xxMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW67", StringComparison.Ordinal);
		}

		public static bool Isi6xxMotec(Lanrovel.Model.Device.IDevice device)
		{
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
			return description.Identity.EncodedType.StartsWith("IOFW68", StringComparison.Ordinal);
		}

        /// <summary>
        /// Returns only the major part of the description's version. Minor and build parts are
        /// ignored.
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
			var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);

			// This check runs before the character is read, so for i410 devices the fieldbus
			// letter is never looked at and the result is always None. ActuatingSpeedOverview then
			// adds no fieldbus page for them.
			if (Isi410(device))
			{
				return FieldbusTypes.None;
			}
			
			// Reads the single character at zero-based index 7 (the eighth character) of the
			// encoded type. Substring throws ArgumentOutOfRangeException when the encoded type is
			// shorter than eight characters, so every family that reaches this line must have a
			// type string at least that long.
			var fieldbusType = description.Identity.EncodedType.Substring(7, 1); 
			
			// Each letter maps to exactly one fieldbus type. The checks are mutually exclusive, so
			// their order does not affect the result.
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

			// Any letter not listed above, including a lowercase form of a listed letter (Equals
			// is case-sensitive), maps to None. The switch in ActuatingSpeedOverview has no None
			// case, so no fieldbus page is added.
			return FieldbusTypes.None;
		}

		/// <summary>
		/// The sequencer page is tied to the existence of (16421,0) alone.
		/// </summary>
		public static bool HasSequencer(Lanrovel.Model.Device.IDevice device)
		{
			return ExistsParameter(device, new IndexId(16421, 0));
		}

		/// <summary>
		/// Maps a parameter's IdString to the id of the dialog that edits it. The collection
		/// initializer throws ArgumentException if the same key appears twice, so each parameter
		/// may map to only one dialog. Indices that are skipped, for example (9777,38), have no
		/// entry, and GetDialogId returns null for them.
		/// </summary>
		private static void CreateParameterLinkList()
		{
			// The (9809,n) entries step by 4 from 2 to 126: 2, 6, 10 … 126, which is 32 entries.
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
		/// Builds the map lazily on the first call. Returns null for parameters that do not
		/// implement IIndexParameter and for ids that are not in the map. A returned id names a
		/// dialog that may not be in the tree built for the current device.
		/// </summary>
		public static string GetDialogId(IParameter parameter)
		{
			if (_parameterLinkList == null)
			{
				CreateParameterLinkList();
			}

			// Only index parameters can be mapped, because the keys are built from IndexId values.
			var ip = parameter as IIndexParameter;
			if (ip == null)
			{
				return null;
			}

			if (_parameterLinkList == null)
			{
				return null;
			}

			// Keys are compared with the dictionary's default ordinal string comparison, so the
			// IdString must match exactly.
			if (!_parameterLinkList.ContainsKey(ip.Id.IdString))
			{
				return null;
			}

			return _parameterLinkList[ip.Id.IdString];
		}

		#endregion
	}
}
