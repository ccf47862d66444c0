namespace Lanrovel.ParameterDialogs.Devicei900 {
    using System;
    
    
    public partial class Resource {
        
        public static string PdIdServoControlCyclicSyncVelocityMode {
            get {
                return ResourceManager.GetString("PdIdServoControlCyclicSyncVelocityMode", resourceCulture);
            }
        }
        
        public static string PdIdServoControlLoadPositionControl {
            get {
                return ResourceManager.GetString("PdIdServoControlLoadPositionControl", resourceCulture);
            }
        }
        
        public static string PdIdServoControlMotorPositionControl {
            get {
                return ResourceManager.GetString("PdIdServoControlMotorPositionControl", resourceCulture);
            }
        }
        
        public static string PdIdServoControlTorqueControl {
            get {
                return ResourceManager.GetString("PdIdServoControlTorqueControl", resourceCulture);
            }
        }
        
        public static string PdIdServoControlVelocityControl {
            get {
                return ResourceManager.GetString("PdIdServoControlVelocityControl", resourceCulture);
            }
        }
        
        public static string PdIdSignalFlow {
            get {
                return ResourceManager.GetString("PdIdSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdSpeedControl {
            get {
                return ResourceManager.GetString("PdIdSpeedControl", resourceCulture);
            }
        }
        
        public static string PdIdSpeedController {
            get {
                return ResourceManager.GetString("PdIdSpeedController", resourceCulture);
            }
        }
        
        public static string PdIdSpeedFlexibleControl {
            get {
                return ResourceManager.GetString("PdIdSpeedFlexibleControl", resourceCulture);
            }
        }
        
        public static string PdIdSpeedInterface {
            get {
                return ResourceManager.GetString("PdIdSpeedInterface", resourceCulture);
            }
        }
        
        public static string PdIdSpeedLimitation {
            get {
                return ResourceManager.GetString("PdIdSpeedLimitation", resourceCulture);
            }
        }
        
        public static string PdIdSpeedProfiles {
            get {
                return ResourceManager.GetString("PdIdSpeedProfiles", resourceCulture);
            }
        }
        
        public static string PdIdSpeedRangeLimitation {
            get {
                return ResourceManager.GetString("PdIdSpeedRangeLimitation", resourceCulture);
            }
        }
        
        public static string PdIdSpeedSignalFlow {
            get {
                return ResourceManager.GetString("PdIdSpeedSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionClutching {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionClutching", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionInterface {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionInterface", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionMasterValue {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionMasterValue", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionSignalFlow {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionTool {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionTool", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionTrimmingOffset {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionTrimmingOffset", resourceCulture);
            }
        }
        
        public static string PdIdSynchronizeAndCorrectionVirtualMaster {
            get {
                return ResourceManager.GetString("PdIdSynchronizeAndCorrectionVirtualMaster", resourceCulture);
            }
        }
        
        public static string PdIdSystembus {
            get {
                return ResourceManager.GetString("PdIdSystembus", resourceCulture);
            }
        }
        
        public static string PdIdSystembusMasterValues {
            get {
                return ResourceManager.GetString("PdIdSystembusMasterValues", resourceCulture);
            }
        }
        
        public static string PdIdSystembusMatrix {
            get {
                return ResourceManager.GetString("PdIdSystembusMatrix", resourceCulture);
            }
        }
        
        public static string PdIdSystemLoggingProtocol {
            get {
                return ResourceManager.GetString("PdIdSystemLoggingProtocol", resourceCulture);
            }
        }
        
        public static string PdIdSystemTime {
            get {
                return ResourceManager.GetString("PdIdSystemTime", resourceCulture);
            }
        }
        
        public static string PdIdTablePosFlexibleControl {
            get {
                return ResourceManager.GetString("PdIdTablePosFlexibleControl", resourceCulture);
            }
        }
        
        public static string PdIdTablePositioningControl {
            get {
                return ResourceManager.GetString("PdIdTablePositioningControl", resourceCulture);
            }
        }
        
        public static string PdIdTablePositioningInterface {
            get {
                return ResourceManager.GetString("PdIdTablePositioningInterface", resourceCulture);
            }
        }
        
        public static string PdIdTablePositioningProfiles {
            get {
                return ResourceManager.GetString("PdIdTablePositioningProfiles", resourceCulture);
            }
        }
        
        public static string PdIdTablePositioningSignalFlow {
            get {
                return ResourceManager.GetString("PdIdTablePositioningSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdTACiA402Advanced {
            get {
                return ResourceManager.GetString("PdIdTACiA402Advanced", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplication {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplication", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationACDriveProfile {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationACDriveProfile", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationCiAAdvanced {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationCiAAdvanced", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationElectronicGearbox {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationElectronicGearbox", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationSpeedControl {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationSpeedControl", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationSyncAndCorrection {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationSyncAndCorrection", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationTablePositioning {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationTablePositioning", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationWinderDancer {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationWinderDancer", resourceCulture);
            }
        }
        
        public static string PdIdTechnologyApplicationWinderTension {
            get {
                return ResourceManager.GetString("PdIdTechnologyApplicationWinderTension", resourceCulture);
            }
        }
        
        public static string PdIdTorqueLimitation {
            get {
                return ResourceManager.GetString("PdIdTorqueLimitation", resourceCulture);
            }
        }
        
        public static string PdIdVfCharacteristic {
            get {
                return ResourceManager.GetString("PdIdVfCharacteristic", resourceCulture);
            }
        }
        
        public static string PdIdVfControlCiAVelocityMode {
            get {
                return ResourceManager.GetString("PdIdVfControlCiAVelocityMode", resourceCulture);
            }
        }
        
        public static string PdIdVfControlCyclicSyncVelocityMode {
            get {
                return ResourceManager.GetString("PdIdVfControlCyclicSyncVelocityMode", resourceCulture);
            }
        }
        
        public static string PdIdVfControlLoadPositionControl {
            get {
                return ResourceManager.GetString("PdIdVfControlLoadPositionControl", resourceCulture);
            }
        }
        
        public static string PdIdVfControlVelocityControl {
            get {
                return ResourceManager.GetString("PdIdVfControlVelocityControl", resourceCulture);
            }
        }
        
        public static string PdIdWinderAcceleration {
            get {
                return ResourceManager.GetString("PdIdWinderAcceleration", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerClosedLoopControl {
            get {
                return ResourceManager.GetString("PdIdWinderDancerClosedLoopControl", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerDiameterCalculation {
            get {
                return ResourceManager.GetString("PdIdWinderDancerDiameterCalculation", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerDiameterIdentification {
            get {
                return ResourceManager.GetString("PdIdWinderDancerDiameterIdentification", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerFlexibleControl {
            get {
                return ResourceManager.GetString("PdIdWinderDancerFlexibleControl", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerInertia {
            get {
                return ResourceManager.GetString("PdIdWinderDancerInertia", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerLenghtCounterAndLandingCalculator {
            get {
                return ResourceManager.GetString("PdIdWinderDancerLenghtCounterAndLandingCalculator", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerMonitoring {
            get {
                return ResourceManager.GetString("PdIdWinderDancerMonitoring", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerPosition {
            get {
                return ResourceManager.GetString("PdIdWinderDancerPosition", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerProfileVelocityMaster {
            get {
                return ResourceManager.GetString("PdIdWinderDancerProfileVelocityMaster", resourceCulture);
            }
        }
        
        public static string PdIdWinderDancerSignalFlow {
            get {
                return ResourceManager.GetString("PdIdWinderDancerSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdWinderDiameterAdaptation {
            get {
                return ResourceManager.GetString("PdIdWinderDiameterAdaptation", resourceCulture);
            }
        }
        
        public static string PdIdWinderInertia {
            get {
                return ResourceManager.GetString("PdIdWinderInertia", resourceCulture);
            }
        }
        
        public static string PdIdWinderInterface {
            get {
                return ResourceManager.GetString("PdIdWinderInterface", resourceCulture);
            }
        }
        
        public static string PdIdWinderJog {
            get {
                return ResourceManager.GetString("PdIdWinderJog", resourceCulture);
            }
        }
        
        public static string PdIdWinderMasterSpeed {
            get {
                return ResourceManager.GetString("PdIdWinderMasterSpeed", resourceCulture);
            }
        }
        
        public static string PdIdWinderSpeedControl {
            get {
                return ResourceManager.GetString("PdIdWinderSpeedControl", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionControlLoop {
            get {
                return ResourceManager.GetString("PdIdWinderTensionControlLoop", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionDiameterCalculation {
            get {
                return ResourceManager.GetString("PdIdWinderTensionDiameterCalculation", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionFlexibleControl {
            get {
                return ResourceManager.GetString("PdIdWinderTensionFlexibleControl", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionFrictionCompensation {
            get {
                return ResourceManager.GetString("PdIdWinderTensionFrictionCompensation", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionFrictionCurve {
            get {
                return ResourceManager.GetString("PdIdWinderTensionFrictionCurve", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionFrictionIdentification {
            get {
                return ResourceManager.GetString("PdIdWinderTensionFrictionIdentification", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionLenghtCounterAndLandingCalculator {
            get {
                return ResourceManager.GetString("PdIdWinderTensionLenghtCounterAndLandingCalculator", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionMonitoring {
            get {
                return ResourceManager.GetString("PdIdWinderTensionMonitoring", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionProfileVelocityMaster {
            get {
                return ResourceManager.GetString("PdIdWinderTensionProfileVelocityMaster", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionSignalFlow {
            get {
                return ResourceManager.GetString("PdIdWinderTensionSignalFlow", resourceCulture);
            }
        }
        
        public static string PdIdWinderTensionTensionChars {
            get {
                return ResourceManager.GetString("PdIdWinderTensionTensionChars", resourceCulture);
            }
        }
        
        public static string PleaseSelect {
            get {
                return ResourceManager.GetString("PleaseSelect", resourceCulture);
            }
        }
        
        public static string PleaseWaitWhileLoadingEncoderData {
            get {
                return ResourceManager.GetString("PleaseWaitWhileLoadingEncoderData", resourceCulture);
            }
        }
        
        public static string PolePositionIdentificationFailedBecauseOfDeviceInternalErrors {
            get {
                return ResourceManager.GetString("PolePositionIdentificationFailedBecauseOfDeviceInternalErrors", resourceCulture);
            }
        }
        
        public static string PolePositionIdentificationFinishedWithUndefinedResult {
            get {
                return ResourceManager.GetString("PolePositionIdentificationFinishedWithUndefinedResult", resourceCulture);
            }
        }
        
        public static string PolePositionIdentificationIsRunningPleaseWait {
            get {
                return ResourceManager.GetString("PolePositionIdentificationIsRunningPleaseWait", resourceCulture);
            }
        }
        
        public static string PolePositionIdentificationWasAbortedByUser {
            get {
                return ResourceManager.GetString("PolePositionIdentificationWasAbortedByUser", resourceCulture);
            }
        }
        
        public static string PolePositionIdentifiedSuccessfully {
            get {
                return ResourceManager.GetString("PolePositionIdentifiedSuccessfully", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Position_controller_700x375 {
            get {
                object obj = ResourceManager.GetObject("Position_controller_700x375", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Position_controller_800x350_ {
            get {
                object obj = ResourceManager.GetObject("Position controller 800x350 ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Position_controller_825x350_ {
            get {
                object obj = ResourceManager.GetObject("Position controller 825x350 ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Position_limits_450x225 {
            get {
                object obj = ResourceManager.GetObject("Position limits 450x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Position_limits_500x225 {
            get {
                object obj = ResourceManager.GetObject("Position_limits_500x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Position_limits_VM_500x225 {
            get {
                object obj = ResourceManager.GetObject("Position_limits_VM_500x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string PositionControllerAndSpeedControllerDescription {
            get {
                return ResourceManager.GetString("PositionControllerAndSpeedControllerDescription", resourceCulture);
            }
        }
        
        public static string PositionLimits {
            get {
                return ResourceManager.GetString("PositionLimits", resourceCulture);
            }
        }
        
        public static string PowerSupplyT26 {
            get {
                return ResourceManager.GetString("PowerSupplyT26", resourceCulture);
            }
        }
        
        public static string PowerSupplyT27 {
            get {
                return ResourceManager.GetString("PowerSupplyT27", resourceCulture);
            }
        }
        
        public static string PresentToolVersionIsNotPrepared {
            get {
                return ResourceManager.GetString("PresentToolVersionIsNotPrepared", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Principle_signalflow_dancer_1100_380 {
            get {
                object obj = ResourceManager.GetObject("Principle_signalflow_dancer_1100_380", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Principle_signalflow_Tension_1100_380 {
            get {
                object obj = ResourceManager.GetObject("Principle_signalflow_Tension_1100_380", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ProcessingOfEncoderSignal_1_1100x425 {
            get {
                object obj = ResourceManager.GetObject("ProcessingOfEncoderSignal_1_1100x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ProcessingOfEncoderSignal_2_1100x425 {
            get {
                object obj = ResourceManager.GetObject("ProcessingOfEncoderSignal_2_1100x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ProcessingOfEncoderSignal_3_1100x425 {
            get {
                object obj = ResourceManager.GetObject("ProcessingOfEncoderSignal_3_1100x425", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PROFIBUS_SubD_200x125 {
            get {
                object obj = ResourceManager.GetObject("PROFIBUS_SubD_200x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PROFIenergyLogo_150x150 {
            get {
                object obj = ResourceManager.GetObject("PROFIenergyLogo_150x150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PROFIenergyLogo_75x75 {
            get {
                object obj = ResourceManager.GetObject("PROFIenergyLogo_75x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_arrows_1_150x50 {
            get {
                object obj = ResourceManager.GetObject("profile_arrows_1_150x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_arrows_2_170x55 {
            get {
                object obj = ResourceManager.GetObject("profile_arrows_2_170x55", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_arrows_3_150x50 {
            get {
                object obj = ResourceManager.GetObject("profile_arrows_3_150x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_arrows_4_495x90 {
            get {
                object obj = ResourceManager.GetObject("profile_arrows_4_495x90", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_simple_450x250 {
            get {
                object obj = ResourceManager.GetObject("profile_simple_450x250", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap profile_tp_450x250 {
            get {
                object obj = ResourceManager.GetObject("profile_tp_450x250", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ProfileLimitsTitle {
            get {
                return ResourceManager.GetString("ProfileLimitsTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap PROFINETLogo_100x50 {
            get {
                object obj = ResourceManager.GetObject("PROFINETLogo_100x50", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PROFINETLogo_150x75 {
            get {
                object obj = ResourceManager.GetObject("PROFINETLogo_150x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PROFIsafeLogo_75x75 {
            get {
                object obj = ResourceManager.GetObject("PROFIsafeLogo 75x75", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Progressbar_1_250x20 {
            get {
                object obj = ResourceManager.GetObject("Progressbar_1 250x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Progressbar_20_250x20 {
            get {
                object obj = ResourceManager.GetObject("Progressbar_20 250x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Progressbar_40_250x20 {
            get {
                object obj = ResourceManager.GetObject("Progressbar_40 250x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Progressbar_60_250x20 {
            get {
                object obj = ResourceManager.GetObject("Progressbar_60 250x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Progressbar_80_250x20 {
            get {
                object obj = ResourceManager.GetObject("Progressbar_80 250x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ProgressBarWindowTitle {
            get {
                return ResourceManager.GetString("ProgressBarWindowTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap PWM_DC_braking_Flying_restart_1150x650 {
            get {
                object obj = ResourceManager.GetObject("PWM_DC_braking_Flying_restart_1150x650", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Quick_stop_400x275 {
            get {
                object obj = ResourceManager.GetObject("Quick_stop_400x275", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap quick_stop_ramp0_300x225 {
            get {
                object obj = ResourceManager.GetObject("quick_stop_ramp0 300x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap quick_stop_ramp1_300x225 {
            get {
                object obj = ResourceManager.GetObject("quick_stop_ramp1_300x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap quick_stop_ramp2_300x225 {
            get {
                object obj = ResourceManager.GetObject("quick_stop_ramp2_300x225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string QuickStopDescriptionCiaTA {
            get {
                return ResourceManager.GetString("QuickStopDescriptionCiaTA", resourceCulture);
            }
        }
        
        public static string QuickStopDescriptionOtherTA {
            get {
                return ResourceManager.GetString("QuickStopDescriptionOtherTA", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Ramp_function_velocity_1_875x475 {
            get {
                object obj = ResourceManager.GetObject("Ramp_function_velocity_1_875x475", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Ramp_function_velocity_2_875x625 {
            get {
                object obj = ResourceManager.GetObject("Ramp_function_velocity_2_875x625", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }
        
        public static string RatedCosinePhi {
            get {
                return ResourceManager.GetString("RatedCosinePhi", resourceCulture);
            }
        }
        
        public static string RatedCurrent {
            get {
                return ResourceManager.GetString("RatedCurrent", resourceCulture);
            }
        }
        
        public static string RatedFrequency {
            get {
                return ResourceManager.GetString("RatedFrequency", resourceCulture);
            }
        }
        
        public static string RatedPower {
            get {
                return ResourceManager.GetString("RatedPower", resourceCulture);
            }
        }
        
        public static string RatedSpeed {
            get {
                return ResourceManager.GetString("RatedSpeed", resourceCulture);
            }
        }
        
        public static string RatedVoltage {
            get {
                return ResourceManager.GetString("RatedVoltage", resourceCulture);
            }
        }
        
        public static string Read {
            get {
                return ResourceManager.GetString("Read", resourceCulture);
            }
        }
        
        public static string ReadingParameterValues {
            get {
                return ResourceManager.GetString("ReadingParameterValues", resourceCulture);
            }
        }
        
        public static string ReadRow {
            get {
                return ResourceManager.GetString("ReadRow", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap reference_1_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_1_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_2_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_2_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_3_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_3_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_4_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_4_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_5_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_5_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_6_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_6_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_7_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_7_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_A_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_A_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_B_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_B_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_C_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_C_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_D_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_D_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_E_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_E_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_F_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_F_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_G_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_G_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap reference_H_16x16 {
            get {
                object obj = ResourceManager.GetObject("reference_H_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ReleasingTheBrakeDuringIdentificationWillBeSkipped {
            get {
                return ResourceManager.GetString("ReleasingTheBrakeDuringIdentificationWillBeSkipped", resourceCulture);
            }
        }
        
        public static string ReloadData {
            get {
                return ResourceManager.GetString("ReloadData", resourceCulture);
            }
        }
        
        public static string ReloadMatrixData {
            get {
                return ResourceManager.GetString("ReloadMatrixData", resourceCulture);
            }
        }
        
        public static string ReloadParameters {
            get {
                return ResourceManager.GetString("ReloadParameters", resourceCulture);
            }
        }
        
        public static string ResetButtonTooltipOnlineConnectionRequired {
            get {
                return ResourceManager.GetString("ResetButtonTooltipOnlineConnectionRequired", resourceCulture);
            }
        }
        
        public static string Resolver {
            get {
                return ResourceManager.GetString("Resolver", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ResolverSubD9_175x100 {
            get {
                object obj = ResourceManager.GetObject("ResolverSubD9_175x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string RichTextBoxContentErrorsDuringPostprocessing {
            get {
                return ResourceManager.GetString("RichTextBoxContentErrorsDuringPostprocessing", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentNoFurtherInputIsNecessary {
            get {
                return ResourceManager.GetString("RichTextBoxContentNoFurtherInputIsNecessary", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentReactivateDeviceControlViaPDO {
            get {
                return ResourceManager.GetString("RichTextBoxContentReactivateDeviceControlViaPDO", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentReactivateDeviceControlViaPDO1 {
            get {
                return ResourceManager.GetString("RichTextBoxContentReactivateDeviceControlViaPDO1", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentReleaseBrake {
            get {
                return ResourceManager.GetString("RichTextBoxContentReleaseBrake", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentStartCableCheck {
            get {
                return ResourceManager.GetString("RichTextBoxContentStartCableCheck", resourceCulture);
            }
        }
        
        public static string RichTextBoxContentStartIdentification {
            get {
                return ResourceManager.GetString("RichTextBoxContentStartIdentification", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap right_16x16 {
            get {
                object obj = ResourceManager.GetObject("right_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap right_32x32 {
            get {
                object obj = ResourceManager.GetObject("right_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RJ45_125x125 {
            get {
                object obj = ResourceManager.GetObject("RJ45_125x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RJ45_L_125x125 {
            get {
                object obj = ResourceManager.GetObject("RJ45_L_125x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RJ45_R_125x125 {
            get {
                object obj = ResourceManager.GetObject("RJ45_R_125x125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RotaryLimited_150x100 {
            get {
                object obj = ResourceManager.GetObject("RotaryLimited_150x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string RotativeMovement {
            get {
                return ResourceManager.GetString("RotativeMovement", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap RotatoryModulo_150x100 {
            get {
                object obj = ResourceManager.GetObject("RotatoryModulo_150x100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SafetyLimits {
            get {
                return ResourceManager.GetString("SafetyLimits", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap SBC_220x175 {
            get {
                object obj = ResourceManager.GetObject("SBC_220x175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SeeMessagesListedAbove {
            get {
                return ResourceManager.GetString("SeeMessagesListedAbove", resourceCulture);
            }
        }
    }
}
