// Written for the build: the strongly-typed class for AdvMotSetupResources.resx, which the first commit names
// but does not hold. Only the members the compiled files call; no part holds the texts, so each
// string is its own name, and each image is one blank placeholder.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AdvMotSetupResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AdvMotSetupResources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup.AdvMotSetupResources", typeof(AdvMotSetupResources).Assembly);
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
        
        internal static string AbortReasonDriveStatus {
            get {
                return ResourceManager.GetString("AbortReasonDriveStatus", resourceCulture);
            }
        }

        internal static string Calculating {
            get {
                return ResourceManager.GetString("Calculating", resourceCulture);
            }
        }

        internal static string CurrentlyParameterizationCanNotBeDone {
            get {
                return ResourceManager.GetString("CurrentlyParameterizationCanNotBeDone", resourceCulture);
            }
        }

        internal static string DeltaConnection {
            get {
                return ResourceManager.GetString("DeltaConnection", resourceCulture);
            }
        }

        internal static string ErrorWhileCalculatingParameterValues {
            get {
                return ResourceManager.GetString("ErrorWhileCalculatingParameterValues", resourceCulture);
            }
        }

        internal static string ErrorWhileReadingParameter {
            get {
                return ResourceManager.GetString("ErrorWhileReadingParameter", resourceCulture);
            }
        }

        internal static string ErrorWhileWritingParameter {
            get {
                return ResourceManager.GetString("ErrorWhileWritingParameter", resourceCulture);
            }
        }

        internal static string EstimateAndDeriveMotorParametersHeadline {
            get {
                return ResourceManager.GetString("EstimateAndDeriveMotorParametersHeadline", resourceCulture);
            }
        }

        internal static string IdentifyingInputParameters {
            get {
                return ResourceManager.GetString("IdentifyingInputParameters", resourceCulture);
            }
        }

        internal static string InitializationOfControllerSettingsAborted {
            get {
                return ResourceManager.GetString("InitializationOfControllerSettingsAborted", resourceCulture);
            }
        }

        internal static string InitializeControllerSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeControllerSettingsHeadline", resourceCulture);
            }
        }

        internal static string InitializeMonitoringSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeMonitoringSettingsHeadline", resourceCulture);
            }
        }

        internal static string InitializeSpeedControllerSettingsHeadline {
            get {
                return ResourceManager.GetString("InitializeSpeedControllerSettingsHeadline", resourceCulture);
            }
        }

        internal static string InvalidParameterValue {
            get {
                return ResourceManager.GetString("InvalidParameterValue", resourceCulture);
            }
        }

        internal static string IsolationClass {
            get {
                return ResourceManager.GetString("IsolationClass", resourceCulture);
            }
        }

        internal static string MotorCircuitConfiguration {
            get {
                return ResourceManager.GetString("MotorCircuitConfiguration", resourceCulture);
            }
        }

        internal static string MotorDescriptionIndexIsEmptyLabel {
            get {
                return ResourceManager.GetString("MotorDescriptionIndexIsEmptyLabel", resourceCulture);
            }
        }

        internal static string MotorDescriptionIndexIsEmptyText {
            get {
                return ResourceManager.GetString("MotorDescriptionIndexIsEmptyText", resourceCulture);
            }
        }

        internal static string MotorType {
            get {
                return ResourceManager.GetString("MotorType", resourceCulture);
            }
        }

        internal static string ParameterCorrectionNote1 {
            get {
                return ResourceManager.GetString("ParameterCorrectionNote1", resourceCulture);
            }
        }

        internal static string ParameterCorrectionNote2 {
            get {
                return ResourceManager.GetString("ParameterCorrectionNote2", resourceCulture);
            }
        }

        internal static string ParameterCorrectionWithUnitNote1 {
            get {
                return ResourceManager.GetString("ParameterCorrectionWithUnitNote1", resourceCulture);
            }
        }

        internal static string ParameterCorrectionWithUnitNote2 {
            get {
                return ResourceManager.GetString("ParameterCorrectionWithUnitNote2", resourceCulture);
            }
        }

        internal static string ParameterizationAborted {
            get {
                return ResourceManager.GetString("ParameterizationAborted", resourceCulture);
            }
        }

        internal static string ParameterizationAborted_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationAborted_SeeMessagesListedBelow", resourceCulture);
            }
        }

        internal static string ParameterizationFinished {
            get {
                return ResourceManager.GetString("ParameterizationFinished", resourceCulture);
            }
        }

        internal static string ParameterizationFinishedSuccessfully {
            get {
                return ResourceManager.GetString("ParameterizationFinishedSuccessfully", resourceCulture);
            }
        }

        internal static string ParameterizationFinishedSuccessfullyWithCorrections {
            get {
                return ResourceManager.GetString("ParameterizationFinishedSuccessfullyWithCorrections", resourceCulture);
            }
        }

        internal static string ParameterizationFinishedWithErrors_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationFinishedWithErrors_SeeMessagesListedBelow", resourceCulture);
            }
        }

        internal static string ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow {
            get {
                return ResourceManager.GetString("ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow", resourceCulture);
            }
        }

        internal static string ParametersMissingMessage {
            get {
                return ResourceManager.GetString("ParametersMissingMessage", resourceCulture);
            }
        }

        internal static string ParametersMissingRequest {
            get {
                return ResourceManager.GetString("ParametersMissingRequest", resourceCulture);
            }
        }

        internal static string RatedCosinePhi {
            get {
                return ResourceManager.GetString("RatedCosinePhi", resourceCulture);
            }
        }

        internal static string RatedCurrent {
            get {
                return ResourceManager.GetString("RatedCurrent", resourceCulture);
            }
        }

        internal static string RatedFrequency {
            get {
                return ResourceManager.GetString("RatedFrequency", resourceCulture);
            }
        }

        internal static string RatedPower {
            get {
                return ResourceManager.GetString("RatedPower", resourceCulture);
            }
        }

        internal static string RatedSpeed {
            get {
                return ResourceManager.GetString("RatedSpeed", resourceCulture);
            }
        }

        internal static string RatedVoltage {
            get {
                return ResourceManager.GetString("RatedVoltage", resourceCulture);
            }
        }

        internal static string ReadingParameterValues {
            get {
                return ResourceManager.GetString("ReadingParameterValues", resourceCulture);
            }
        }

        internal static string SelectMotorFromCatalog {
            get {
                return ResourceManager.GetString("SelectMotorFromCatalog", resourceCulture);
            }
        }

        internal static string SetCommonMotorParametersHeadline {
            get {
                return ResourceManager.GetString("SetCommonMotorParametersHeadline", resourceCulture);
            }
        }

        internal static string StarConnection {
            get {
                return ResourceManager.GetString("StarConnection", resourceCulture);
            }
        }

        internal static string TheFollowingParametersAreNotAvailable {
            get {
                return ResourceManager.GetString("TheFollowingParametersAreNotAvailable", resourceCulture);
            }
        }

        internal static string Using {
            get {
                return ResourceManager.GetString("Using", resourceCulture);
            }
        }

        internal static string ValueIsNotInitialized {
            get {
                return ResourceManager.GetString("ValueIsNotInitialized", resourceCulture);
            }
        }

        internal static string WritingParameterValues {
            get {
                return ResourceManager.GetString("WritingParameterValues", resourceCulture);
            }
        }
    }
}
