// Strongly typed access to the add-in's texts (Resources.resx beside it); no part held this class.
// The texts are derived from their names.
namespace Lanrovel.AddIn.I700MotorCommissioning.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.AddIn.I700MotorCommissioning.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>Background of the wizard's interaction panel: a blank placeholder.</summary>
        internal static Bitmap InteractionPanelBackground697 => new Bitmap(1, 1);

        internal static string Calculating => ResourceManager.GetString("Calculating", Culture);

        internal static string EncoderDescriptionIndexIsEmptyLabel => ResourceManager.GetString("EncoderDescriptionIndexIsEmptyLabel", Culture);

        internal static string EncoderDescriptionIndexIsEmptyText => ResourceManager.GetString("EncoderDescriptionIndexIsEmptyText", Culture);

        internal static string EncoderInterfaceSelectionAny => ResourceManager.GetString("EncoderInterfaceSelectionAny", Culture);

        internal static string ErrorWhileCalculatingParameterValues => ResourceManager.GetString("ErrorWhileCalculatingParameterValues", Culture);

        internal static string ErrorWhileReadingParameter => ResourceManager.GetString("ErrorWhileReadingParameter", Culture);

        internal static string ErrorWhileWritingParameter => ResourceManager.GetString("ErrorWhileWritingParameter", Culture);

        internal static string EstimateAndDeriveMotorParametersHeadline => ResourceManager.GetString("EstimateAndDeriveMotorParametersHeadline", Culture);

        internal static string IdentifyingInputParameters => ResourceManager.GetString("IdentifyingInputParameters", Culture);

        internal static string InitializationOfControllerSettingsAborted => ResourceManager.GetString("InitializationOfControllerSettingsAborted", Culture);

        internal static string InitializationOfMonitoringSettingsAborted => ResourceManager.GetString("InitializationOfMonitoringSettingsAborted", Culture);

        internal static string InitializeControllerSettingsHeadline => ResourceManager.GetString("InitializeControllerSettingsHeadline", Culture);

        internal static string InitializeMonitoringSettingsHeadline => ResourceManager.GetString("InitializeMonitoringSettingsHeadline", Culture);

        internal static string InitializeSpeedControllerSettingsHeadline => ResourceManager.GetString("InitializeSpeedControllerSettingsHeadline", Culture);

        internal static string InvalidParameterValue => ResourceManager.GetString("InvalidParameterValue", Culture);

        internal static string OperationCompletedSuccessfully => ResourceManager.GetString("OperationCompletedSuccessfully", Culture);

        internal static string OperationFinishedWithErrors => ResourceManager.GetString("OperationFinishedWithErrors", Culture);

        internal static string ParameterCorrectionNote1 => ResourceManager.GetString("ParameterCorrectionNote1", Culture);

        internal static string ParameterCorrectionNote2 => ResourceManager.GetString("ParameterCorrectionNote2", Culture);

        internal static string ParameterCorrectionWithUnitNote1 => ResourceManager.GetString("ParameterCorrectionWithUnitNote1", Culture);

        internal static string ParameterCorrectionWithUnitNote2 => ResourceManager.GetString("ParameterCorrectionWithUnitNote2", Culture);

        internal static string ParameterizationAborted => ResourceManager.GetString("ParameterizationAborted", Culture);

        internal static string ParameterizationAborted_SeeMessagesListedBelow => ResourceManager.GetString("ParameterizationAborted_SeeMessagesListedBelow", Culture);

        internal static string ParameterizationFinished => ResourceManager.GetString("ParameterizationFinished", Culture);

        internal static string ParameterizationFinishedSuccessfully => ResourceManager.GetString("ParameterizationFinishedSuccessfully", Culture);

        internal static string ParameterizationFinishedSuccessfullyWithCorrections => ResourceManager.GetString("ParameterizationFinishedSuccessfullyWithCorrections", Culture);

        internal static string ParameterizationFinishedWithErrors_SeeMessagesListedBelow => ResourceManager.GetString("ParameterizationFinishedWithErrors_SeeMessagesListedBelow", Culture);

        internal static string ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow => ResourceManager.GetString("ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow", Culture);

        internal static string PleaseWaitWhileLoadingEncoderData => ResourceManager.GetString("PleaseWaitWhileLoadingEncoderData", Culture);

        internal static string ReadingParameterValues => ResourceManager.GetString("ReadingParameterValues", Culture);

        internal static string SeeMessagesListedAbove => ResourceManager.GetString("SeeMessagesListedAbove", Culture);

        internal static string SelectMotorFromCatalog => ResourceManager.GetString("SelectMotorFromCatalog", Culture);

        internal static string SelectedMotorFeedbackSystem => ResourceManager.GetString("SelectedMotorFeedbackSystem", Culture);

        internal static string SetCommonMotorParametersHeadline => ResourceManager.GetString("SetCommonMotorParametersHeadline", Culture);

        internal static string StepTextFinish => ResourceManager.GetString("StepTextFinish", Culture);

        internal static string StepTextSelectEncoder => ResourceManager.GetString("StepTextSelectEncoder", Culture);

        internal static string StepTextSetEncoderParameters => ResourceManager.GetString("StepTextSetEncoderParameters", Culture);

        internal static string Summary => ResourceManager.GetString("Summary", Culture);

        internal static string TheFollowingParametersAreNotAvailable => ResourceManager.GetString("TheFollowingParametersAreNotAvailable", Culture);

        internal static string ValueIsNotInitialized => ResourceManager.GetString("ValueIsNotInitialized", Culture);

        internal static string WritingParameterValues => ResourceManager.GetString("WritingParameterValues", Culture);
    }
}
