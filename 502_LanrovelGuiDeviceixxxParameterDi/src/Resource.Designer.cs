// Written for the build: the strongly-typed class for Resource.resx, which the first commit names
// but does not hold. Only the members the compiled files call; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Acc_Dec_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Acc_Dec_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        internal static string CanOnlyChangeOnline {
            get {
                return ResourceManager.GetString("CanOnlyChangeOnline", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Default_Control_Source_Selection_2824_0__375x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Default_Control_Source_Selection_2824_0__375x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Default_Control_Source_Selection_2824_1__375x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Default_Control_Source_Selection_2824_1__375x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Default_Control_Source_Selection_2824_not_exist_375x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Default_Control_Source_Selection_2824_not_exist_375x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Dual_Rating_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Dual_Rating_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static string Fieldbus {
            get {
                return ResourceManager.GetString("Fieldbus", resourceCulture);
            }
        }

        internal static string IoLinkNotActivated {
            get {
                return ResourceManager.GetString("IoLinkNotActivated", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Line_Voltage_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Line_Voltage_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Login_logout_32x32 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Login_logout_32x32", resourceCulture);
            }
        }

        internal static string MaximumSignal {
            get {
                return ResourceManager.GetString("MaximumSignal", resourceCulture);
            }
        }

        internal static string MinimumSignal {
            get {
                return ResourceManager.GetString("MinimumSignal", resourceCulture);
            }
        }

        internal static string NotAvailableIfConnectionLost {
            get {
                return ResourceManager.GetString("NotAvailableIfConnectionLost", resourceCulture);
            }
        }

        internal static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }

        internal static string OnlyAvailableIfAnIoLinkDeviceIsConnected {
            get {
                return ResourceManager.GetString("OnlyAvailableIfAnIoLinkDeviceIsConnected", resourceCulture);
            }
        }

        internal static string OnlyAvailableIfConfiguredAndConnectedIoLinkDeviceMatch {
            get {
                return ResourceManager.GetString("OnlyAvailableIfConfiguredAndConnectedIoLinkDeviceMatch", resourceCulture);
            }
        }

        internal static string OnlyAvailableIfIoLinkDeviceDescriptionIsKnown {
            get {
                return ResourceManager.GetString("OnlyAvailableIfIoLinkDeviceDescriptionIsKnown", resourceCulture);
            }
        }

        internal static string OnlyAvailableIfIoLinkIsActivatedAtThisTerminal {
            get {
                return ResourceManager.GetString("OnlyAvailableIfIoLinkIsActivatedAtThisTerminal", resourceCulture);
            }
        }

        internal static string ParameterError {
            get {
                return ResourceManager.GetString("ParameterError", resourceCulture);
            }
        }

        internal static string PdIdAccelerationDecelerationAndFrequencyLimits {
            get {
                return ResourceManager.GetString("PdIdAccelerationDecelerationAndFrequencyLimits", resourceCulture);
            }
        }

        internal static string PdIdAccelerationDecelerationNo2Selection {
            get {
                return ResourceManager.GetString("PdIdAccelerationDecelerationNo2Selection", resourceCulture);
            }
        }

        internal static string PdIdAccessProtection {
            get {
                return ResourceManager.GetString("PdIdAccessProtection", resourceCulture);
            }
        }

        internal static string PdIdAdvanced {
            get {
                return ResourceManager.GetString("PdIdAdvanced", resourceCulture);
            }
        }

        internal static string PdIdAdvancedMotorSetup {
            get {
                return ResourceManager.GetString("PdIdAdvancedMotorSetup", resourceCulture);
            }
        }

        internal static string PdIdAnalogInputSetup {
            get {
                return ResourceManager.GetString("PdIdAnalogInputSetup", resourceCulture);
            }
        }

        internal static string PdIdAnalogOutputSetup {
            get {
                return ResourceManager.GetString("PdIdAnalogOutputSetup", resourceCulture);
            }
        }

        internal static string PdIdAnalogSignalScaling {
            get {
                return ResourceManager.GetString("PdIdAnalogSignalScaling", resourceCulture);
            }
        }

        internal static string PdIdBacNet {
            get {
                return ResourceManager.GetString("PdIdBacNet", resourceCulture);
            }
        }

        internal static string PdIdBasicSetup {
            get {
                return ResourceManager.GetString("PdIdBasicSetup", resourceCulture);
            }
        }

        internal static string PdIdBoosts {
            get {
                return ResourceManager.GetString("PdIdBoosts", resourceCulture);
            }
        }

        internal static string PdIdCanOpen {
            get {
                return ResourceManager.GetString("PdIdCanOpen", resourceCulture);
            }
        }

        internal static string PdIdCurrentMonitoringForOverload {
            get {
                return ResourceManager.GetString("PdIdCurrentMonitoringForOverload", resourceCulture);
            }
        }

        internal static string PdIdDcBrakeManualActivation {
            get {
                return ResourceManager.GetString("PdIdDcBrakeManualActivation", resourceCulture);
            }
        }

        internal static string PdIdDcBrakingSetup {
            get {
                return ResourceManager.GetString("PdIdDcBrakingSetup", resourceCulture);
            }
        }

        internal static string PdIdDigitalInputConfiguration {
            get {
                return ResourceManager.GetString("PdIdDigitalInputConfiguration", resourceCulture);
            }
        }

        internal static string PdIdDigitalOutputAndRelayOutputConfiguration {
            get {
                return ResourceManager.GetString("PdIdDigitalOutputAndRelayOutputConfiguration", resourceCulture);
            }
        }

        internal static string PdIdDualRating {
            get {
                return ResourceManager.GetString("PdIdDualRating", resourceCulture);
            }
        }

        internal static string PdIdDynamicBrakeSetup {
            get {
                return ResourceManager.GetString("PdIdDynamicBrakeSetup", resourceCulture);
            }
        }

        internal static string PdIdEmergencyMode {
            get {
                return ResourceManager.GetString("PdIdEmergencyMode", resourceCulture);
            }
        }

        internal static string PdIdEncoderInterface {
            get {
                return ResourceManager.GetString("PdIdEncoderInterface", resourceCulture);
            }
        }

        internal static string PdIdEncoderSetup {
            get {
                return ResourceManager.GetString("PdIdEncoderSetup", resourceCulture);
            }
        }

        internal static string PdIdEtherCat {
            get {
                return ResourceManager.GetString("PdIdEtherCat", resourceCulture);
            }
        }

        internal static string PdIdEtherNetIp {
            get {
                return ResourceManager.GetString("PdIdEtherNetIp", resourceCulture);
            }
        }

        internal static string PdIdFaultReactionConfiguration {
            get {
                return ResourceManager.GetString("PdIdFaultReactionConfiguration", resourceCulture);
            }
        }

        internal static string PdIdFaultResetSetup {
            get {
                return ResourceManager.GetString("PdIdFaultResetSetup", resourceCulture);
            }
        }

        internal static string PdIdFlyingStartConfiguration {
            get {
                return ResourceManager.GetString("PdIdFlyingStartConfiguration", resourceCulture);
            }
        }

        internal static string PdIdFrequencyThresholdSetup {
            get {
                return ResourceManager.GetString("PdIdFrequencyThresholdSetup", resourceCulture);
            }
        }

        internal static string PdIdFunctionAndIoSetup {
            get {
                return ResourceManager.GetString("PdIdFunctionAndIoSetup", resourceCulture);
            }
        }

        internal static string PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup {
            get {
                return ResourceManager.GetString("PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup", resourceCulture);
            }
        }

        internal static string PdIdInputAndOutputConfiguration {
            get {
                return ResourceManager.GetString("PdIdInputAndOutputConfiguration", resourceCulture);
            }
        }

        internal static string PdIdIoLink {
            get {
                return ResourceManager.GetString("PdIdIoLink", resourceCulture);
            }
        }

        internal static string PdIdIoLinkOverviewControl {
            get {
                return ResourceManager.GetString("PdIdIoLinkOverviewControl", resourceCulture);
            }
        }

        internal static string PdIdKeypadSetup {
            get {
                return ResourceManager.GetString("PdIdKeypadSetup", resourceCulture);
            }
        }

        internal static string PdIdLineVoltageSetup {
            get {
                return ResourceManager.GetString("PdIdLineVoltageSetup", resourceCulture);
            }
        }

        internal static string PdIdLossOfLoadDetection {
            get {
                return ResourceManager.GetString("PdIdLossOfLoadDetection", resourceCulture);
            }
        }

        internal static string PdIdMainsFailureControl {
            get {
                return ResourceManager.GetString("PdIdMainsFailureControl", resourceCulture);
            }
        }

        internal static string PdIdModbus {
            get {
                return ResourceManager.GetString("PdIdModbus", resourceCulture);
            }
        }

        internal static string PdIdModbusTcp {
            get {
                return ResourceManager.GetString("PdIdModbusTcp", resourceCulture);
            }
        }

        internal static string PdIdMonitoringFunctions {
            get {
                return ResourceManager.GetString("PdIdMonitoringFunctions", resourceCulture);
            }
        }

        internal static string PdIdMotorBrakeControl {
            get {
                return ResourceManager.GetString("PdIdMotorBrakeControl", resourceCulture);
            }
        }

        internal static string PdIdMotorControl {
            get {
                return ResourceManager.GetString("PdIdMotorControl", resourceCulture);
            }
        }

        internal static string PdIdMotorControlOptimization {
            get {
                return ResourceManager.GetString("PdIdMotorControlOptimization", resourceCulture);
            }
        }

        internal static string PdIdMotorProtection {
            get {
                return ResourceManager.GetString("PdIdMotorProtection", resourceCulture);
            }
        }

        internal static string PdIdMultipleParameterSetSetup {
            get {
                return ResourceManager.GetString("PdIdMultipleParameterSetSetup", resourceCulture);
            }
        }

        internal static string PdIdOpFixedFreqVarVoltage {
            get {
                return ResourceManager.GetString("PdIdOpFixedFreqVarVoltage", resourceCulture);
            }
        }

        internal static string PdIdOptimizing {
            get {
                return ResourceManager.GetString("PdIdOptimizing", resourceCulture);
            }
        }

        internal static string PdIdOscillationDamping {
            get {
                return ResourceManager.GetString("PdIdOscillationDamping", resourceCulture);
            }
        }

        internal static string PdIdOverridePointOfFieldWeakening {
            get {
                return ResourceManager.GetString("PdIdOverridePointOfFieldWeakening", resourceCulture);
            }
        }

        internal static string PdIdOverview {
            get {
                return ResourceManager.GetString("PdIdOverview", resourceCulture);
            }
        }

        internal static string PdIdPLCConfiguration {
            get {
                return ResourceManager.GetString("PdIdPLCConfiguration", resourceCulture);
            }
        }

        internal static string PdIdPositionCounter {
            get {
                return ResourceManager.GetString("PdIdPositionCounter", resourceCulture);
            }
        }

        internal static string PdIdPositioning {
            get {
                return ResourceManager.GetString("PdIdPositioning", resourceCulture);
            }
        }

        internal static string PdIdPositioningBasic {
            get {
                return ResourceManager.GetString("PdIdPositioningBasic", resourceCulture);
            }
        }

        internal static string PdIdPositioningHoming {
            get {
                return ResourceManager.GetString("PdIdPositioningHoming", resourceCulture);
            }
        }

        internal static string PdIdPositioningInterface {
            get {
                return ResourceManager.GetString("PdIdPositioningInterface", resourceCulture);
            }
        }

        internal static string PdIdPositioningKinematics {
            get {
                return ResourceManager.GetString("PdIdPositioningKinematics", resourceCulture);
            }
        }

        internal static string PdIdPositioningLimits {
            get {
                return ResourceManager.GetString("PdIdPositioningLimits", resourceCulture);
            }
        }

        internal static string PdIdPositioningManualJog {
            get {
                return ResourceManager.GetString("PdIdPositioningManualJog", resourceCulture);
            }
        }

        internal static string PdIdPositioningProfiles {
            get {
                return ResourceManager.GetString("PdIdPositioningProfiles", resourceCulture);
            }
        }

        internal static string PdIdPositioningSignalFlow {
            get {
                return ResourceManager.GetString("PdIdPositioningSignalFlow", resourceCulture);
            }
        }

        internal static string PdIdPowerLink {
            get {
                return ResourceManager.GetString("PdIdPowerLink", resourceCulture);
            }
        }

        internal static string PdIdProcessControllerSetup {
            get {
                return ResourceManager.GetString("PdIdProcessControllerSetup", resourceCulture);
            }
        }

        internal static string PdIdProfiNet {
            get {
                return ResourceManager.GetString("PdIdProfiNet", resourceCulture);
            }
        }

        internal static string PdIdProfibus {
            get {
                return ResourceManager.GetString("PdIdProfibus", resourceCulture);
            }
        }

        internal static string PdIdQuickStopSetup {
            get {
                return ResourceManager.GetString("PdIdQuickStopSetup", resourceCulture);
            }
        }

        internal static string PdIdRotationalDirectionSetup {
            get {
                return ResourceManager.GetString("PdIdRotationalDirectionSetup", resourceCulture);
            }
        }

        internal static string PdIdSShapedRamps {
            get {
                return ResourceManager.GetString("PdIdSShapedRamps", resourceCulture);
            }
        }

        internal static string PdIdSequencer {
            get {
                return ResourceManager.GetString("PdIdSequencer", resourceCulture);
            }
        }

        internal static string PdIdSequencerBasicSetup {
            get {
                return ResourceManager.GetString("PdIdSequencerBasicSetup", resourceCulture);
            }
        }

        internal static string PdIdSequencerSegmentsSetup {
            get {
                return ResourceManager.GetString("PdIdSequencerSegmentsSetup", resourceCulture);
            }
        }

        internal static string PdIdSequencerSequencesSetup {
            get {
                return ResourceManager.GetString("PdIdSequencerSequencesSetup", resourceCulture);
            }
        }

        internal static string PdIdSetpointSelection {
            get {
                return ResourceManager.GetString("PdIdSetpointSelection", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityMode {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityMode", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeSLSMPSM {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeSLSMPSM", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeSensorLessControl {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeSensorLessControl", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeSensorLessVector {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeSensorLessVector", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeServoControl {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeServoControl", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlClosedLoop {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlClosedLoop", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoop {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoop", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation", resourceCulture);
            }
        }

        internal static string PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic {
            get {
                return ResourceManager.GetString("PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic", resourceCulture);
            }
        }

        internal static string PdIdSkipFrequencies {
            get {
                return ResourceManager.GetString("PdIdSkipFrequencies", resourceCulture);
            }
        }

        internal static string PdIdSleepAndRinseSetup {
            get {
                return ResourceManager.GetString("PdIdSleepAndRinseSetup", resourceCulture);
            }
        }

        internal static string PdIdSlipCompensation {
            get {
                return ResourceManager.GetString("PdIdSlipCompensation", resourceCulture);
            }
        }

        internal static string PdIdStartingStoppingBehaviorSetup {
            get {
                return ResourceManager.GetString("PdIdStartingStoppingBehaviorSetup", resourceCulture);
            }
        }

        internal static string PdIdSwitchingFrequencySetup {
            get {
                return ResourceManager.GetString("PdIdSwitchingFrequencySetup", resourceCulture);
            }
        }

        internal static string PdIdTorqueCtrlFreqLim {
            get {
                return ResourceManager.GetString("PdIdTorqueCtrlFreqLim", resourceCulture);
            }
        }

        internal static string PdIdUserInitiatedTripSelection {
            get {
                return ResourceManager.GetString("PdIdUserInitiatedTripSelection", resourceCulture);
            }
        }

        internal static string PdIdVfShapeSelectionAndSetup {
            get {
                return ResourceManager.GetString("PdIdVfShapeSelectionAndSetup", resourceCulture);
            }
        }

        internal static string PdIdWLanSetup {
            get {
                return ResourceManager.GetString("PdIdWLanSetup", resourceCulture);
            }
        }

        internal static string PresentDeviceDoesNotProvideIoLinkParameterAccess {
            get {
                return ResourceManager.GetString("PresentDeviceDoesNotProvideIoLinkParameterAccess", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Qick_Stop_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Qick_Stop_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static string ReadOperationErrorMessage {
            get {
                return ResourceManager.GetString("ReadOperationErrorMessage", resourceCulture);
            }
        }

        internal static string ReloadParameters {
            get {
                return ResourceManager.GetString("ReloadParameters", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap S_Ramp_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("S_Ramp_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static string SelectionOfIoLinkProcessDataHasBeenChangedText {
            get {
                return ResourceManager.GetString("SelectionOfIoLinkProcessDataHasBeenChangedText", resourceCulture);
            }
        }

        internal static string SelectionOfIoLinkProcessDataHasBeenChangedTitle {
            get {
                return ResourceManager.GetString("SelectionOfIoLinkProcessDataHasBeenChangedTitle", resourceCulture);
            }
        }

        internal static string SetVelocity {
            get {
                return ResourceManager.GetString("SetVelocity", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Start_Stop_Setup_Button_70x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Start_Stop_Setup_Button_70x40", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_off_50x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_off_50x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_on_50x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_on_50x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Switch_2_unknown_50x75_160301 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Switch_2_unknown_50x75_160301", resourceCulture);
            }
        }

        internal static string UnknownFault {
            get {
                return ResourceManager.GetString("UnknownFault", resourceCulture);
            }
        }

        internal static string ViewOnlyBecauseRestore {
            get {
                return ResourceManager.GetString("ViewOnlyBecauseRestore", resourceCulture);
            }
        }

        internal static string WriteOperationErrorMessage {
            get {
                return ResourceManager.GetString("WriteOperationErrorMessage", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ic_io_link_logo_150x75 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_io_link_logo_150x75", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ic_reference_1_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_reference_1_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ic_reference_2_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_reference_2_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ic_refresh_32x32 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ic_refresh_32x32", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_info_40x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_info_40x40", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_20x20 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_20x20", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap message_warning_40x40 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("message_warning_40x40", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap right_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("right_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap stop_ramp1_300x225 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("stop_ramp1_300x225", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap stop_ramp2_300x225 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("stop_ramp2_300x225", resourceCulture);
            }
        }
    
        internal static string TransferModeSynchonousACyclic {
            get {
                return ResourceManager.GetString("TransferModeSynchonousACyclic", resourceCulture);
            }
        }
    
        internal static string TransferModeSynchronousCyclic {
            get {
                return ResourceManager.GetString("TransferModeSynchronousCyclic", resourceCulture);
            }
        }
    
        internal static string TransferModeEventDrivenManufacturer {
            get {
                return ResourceManager.GetString("TransferModeEventDrivenManufacturer", resourceCulture);
            }
        }
    
        internal static string TransferModeEventDrivenProfile {
            get {
                return ResourceManager.GetString("TransferModeEventDrivenProfile", resourceCulture);
            }
        }
    
        internal static string TransferModeRtrOnlySynchronous {
            get {
                return ResourceManager.GetString("TransferModeRtrOnlySynchronous", resourceCulture);
            }
        }
    
        internal static string TransferModeRtrOnlyEventDriven {
            get {
                return ResourceManager.GetString("TransferModeRtrOnlyEventDriven", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_1_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_1_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_1_touch_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_1_touch_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_2_DI_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_2_DI_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_2_Pulse_in_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_2_Pulse_in_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_3_DI_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_3_DI_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_3_Pulse_in_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_3_Pulse_in_terminal_750x150", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap X3_4_terminal_750x150 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("X3_4_terminal_750x150", resourceCulture);
            }
        }

        internal static string unknown {
            get {
                return ResourceManager.GetString("unknown", resourceCulture);
            }
        }

        internal static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }

        internal static string ChangeTerminalModeInDeviceInstantlyTitle {
            get {
                return ResourceManager.GetString("ChangeTerminalModeInDeviceInstantlyTitle", resourceCulture);
            }
        }

        internal static string SelectParameterFormAsSignalSourceTitle {
            get {
                return ResourceManager.GetString("SelectParameterFormAsSignalSourceTitle", resourceCulture);
            }
        }

        internal static string SelectParameterFormAsSignalDestinationTitle {
            get {
                return ResourceManager.GetString("SelectParameterFormAsSignalDestinationTitle", resourceCulture);
            }
        }

        internal static string NoScalingBecauseMappingNotFeasible {
            get {
                return ResourceManager.GetString("NoScalingBecauseMappingNotFeasible", resourceCulture);
            }
        }

        internal static string ChangeTerminalModeAndDeactivateIoLink {
            get {
                return ResourceManager.GetString("ChangeTerminalModeAndDeactivateIoLink", resourceCulture);
            }
        }

        internal static string ChangeTerminalModeAndActivateIoLink {
            get {
                return ResourceManager.GetString("ChangeTerminalModeAndActivateIoLink", resourceCulture);
            }
        }
    }
}
