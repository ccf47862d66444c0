namespace Lanrovel.SafetyParameterEditor.Properties
{
    /// <summary>
    /// The safety parameter editor's texts (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.SafetyParameterEditor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AIENotExecutedSuccessful => ResourceManager.GetString("AIENotExecutedSuccessful", Culture);

        internal static string AISNotExecutedSuccessful => ResourceManager.GetString("AISNotExecutedSuccessful", Culture);

        internal static string Active => ResourceManager.GetString("Active", Culture);

        internal static string ApplyFactorySettings => ResourceManager.GetString("ApplyFactorySettings", Culture);

        internal static string ApplyFactorySettingsMessage => ResourceManager.GetString("ApplyFactorySettingsMessage", Culture);

        internal static string BinaryFileFilter => ResourceManager.GetString("BinaryFileFilter", Culture);

        internal static string ChangePasswordSuccess => ResourceManager.GetString("ChangePasswordSuccess", Culture);

        internal static string CheckModuleIDCaption => ResourceManager.GetString("CheckModuleIDCaption", Culture);

        internal static string CheckModuleIdText1 => ResourceManager.GetString("CheckModuleIdText1", Culture);

        internal static string CheckModuleIdText2 => ResourceManager.GetString("CheckModuleIdText2", Culture);

        internal static string CheckModuleIdText3 => ResourceManager.GetString("CheckModuleIdText3", Culture);

        internal static string CheckModuleIdText4 => ResourceManager.GetString("CheckModuleIdText4", Culture);

        internal static string CheckModuleIdText5 => ResourceManager.GetString("CheckModuleIdText5", Culture);

        internal static string CheckVerifyAddrText1 => ResourceManager.GetString("CheckVerifyAddrText1", Culture);

        internal static string CheckVerifyAddrText2 => ResourceManager.GetString("CheckVerifyAddrText2", Culture);

        internal static string CheckVerifyAddrText3 => ResourceManager.GetString("CheckVerifyAddrText3", Culture);

        internal static string ConfirmSafetyAddressTooltip => ResourceManager.GetString("ConfirmSafetyAddressTooltip", Culture);

        internal static string Confirmation => ResourceManager.GetString("Confirmation", Culture);

        internal static string ConfirmationWithFirmwareInfo => ResourceManager.GetString("ConfirmationWithFirmwareInfo", Culture);

        internal static string CurrentParameterSet => ResourceManager.GetString("CurrentParameterSet", Culture);

        internal static string DescriptionFileNotFound => ResourceManager.GetString("DescriptionFileNotFound", Culture);

        internal static string DeviceOffline => ResourceManager.GetString("DeviceOffline", Culture);

        internal static string DeviceOfflineDownloadFails => ResourceManager.GetString("DeviceOfflineDownloadFails", Culture);

        internal static string DeviceOfflineResetFails => ResourceManager.GetString("DeviceOfflineResetFails", Culture);

        internal static string DeviceOfflineUploadFails => ResourceManager.GetString("DeviceOfflineUploadFails", Culture);

        internal static string DonwloadQuestionCaption => ResourceManager.GetString("DonwloadQuestionCaption", Culture);

        internal static string DownloadFailed => ResourceManager.GetString("DownloadFailed", Culture);

        internal static string DownloadFinished => ResourceManager.GetString("DownloadFinished", Culture);

        internal static string DownloadQuestion => ResourceManager.GetString("DownloadQuestion", Culture);

        internal static string EditorClosed => ResourceManager.GetString("EditorClosed", Culture);

        internal static string Error => ResourceManager.GetString("Error", Culture);

        internal static string ErrorCopyToClipboard => ResourceManager.GetString("ErrorCopyToClipboard", Culture);

        internal static string ErrorCreateSafetyEditorMuting => ResourceManager.GetString("ErrorCreateSafetyEditorMuting", Culture);

        internal static string ErrorEncryptingFailed => ResourceManager.GetString("ErrorEncryptingFailed", Culture);

        internal static string ErrorImportVerificationFailed => ResourceManager.GetString("ErrorImportVerificationFailed", Culture);

        internal static string ErrorReadingIdentificationParameters => ResourceManager.GetString("ErrorReadingIdentificationParameters", Culture);

        internal static string ErrorReadingMutingState => ResourceManager.GetString("ErrorReadingMutingState", Culture);

        internal static string ErrorReadingRemainingTime => ResourceManager.GetString("ErrorReadingRemainingTime", Culture);

        internal static string FileOpenFailed => ResourceManager.GetString("FileOpenFailed", Culture);

        internal static string ImportWindowDeviceTypeTitle => ResourceManager.GetString("ImportWindowDeviceTypeTitle", Culture);

        internal static string ImportWindowFileTypeTitle => ResourceManager.GetString("ImportWindowFileTypeTitle", Culture);

        internal static string LegacyString => ResourceManager.GetString("LegacyString", Culture);

        internal static string LoadedParameterSet => ResourceManager.GetString("LoadedParameterSet", Culture);

        internal static string MissedParametersFromDevice => ResourceManager.GetString("MissedParametersFromDevice", Culture);

        internal static string MissedParametersFromFile => ResourceManager.GetString("MissedParametersFromFile", Culture);

        internal static string MutingCantBeStarted => ResourceManager.GetString("MutingCantBeStarted", Culture);

        internal static string MutingIsAlreadyActive => ResourceManager.GetString("MutingIsAlreadyActive", Culture);

        internal static string MutingPasswordVerificationError => ResourceManager.GetString("MutingPasswordVerificationError", Culture);

        internal static string MutingPasswordVerificationTitle => ResourceManager.GetString("MutingPasswordVerificationTitle", Culture);

        internal static string MutingWasAborted => ResourceManager.GetString("MutingWasAborted", Culture);

        internal static string NotActive => ResourceManager.GetString("NotActive", Culture);

        internal static string NotNamed => ResourceManager.GetString("NotNamed", Culture);

        internal static string ParameterSetDataFalsified => ResourceManager.GetString("ParameterSetDataFalsified", Culture);

        internal static string ParameterSetFalsified => ResourceManager.GetString("ParameterSetFalsified", Culture);

        internal static string ParameterSetSaveFailed => ResourceManager.GetString("ParameterSetSaveFailed", Culture);

        internal static string ParametersetFilterPrivalixAndCSV => ResourceManager.GetString("ParametersetFilterPrivalixAndCSV", Culture);

        internal static string ParametersetLoadConfirmMessage => ResourceManager.GetString("ParametersetLoadConfirmMessage", Culture);

        internal static string ParametersetNotAvailable => ResourceManager.GetString("ParametersetNotAvailable", Culture);

        internal static string PlausibilityCheck => ResourceManager.GetString("PlausibilityCheck", Culture);

        internal static string ReadErrorFileFailed => ResourceManager.GetString("ReadErrorFileFailed", Culture);

        internal static string ReadbackSuccessfulCaption => ResourceManager.GetString("ReadbackSuccessfulCaption", Culture);

        internal static string ReopenMutingDialog => ResourceManager.GetString("ReopenMutingDialog", Culture);

        internal static string ResetCaption => ResourceManager.GetString("ResetCaption", Culture);

        internal static string ResetConfirmation => ResourceManager.GetString("ResetConfirmation", Culture);

        internal static string ResetFailed => ResourceManager.GetString("ResetFailed", Culture);

        internal static string ResetSuccessful => ResourceManager.GetString("ResetSuccessful", Culture);

        internal static string RetryDownload => ResourceManager.GetString("RetryDownload", Culture);

        internal static string RetryDownloadCaption => ResourceManager.GetString("RetryDownloadCaption", Culture);

        internal static string SetDeviceStateFailure => ResourceManager.GetString("SetDeviceStateFailure", Culture);

        internal static string SetDownloadFailed => ResourceManager.GetString("SetDownloadFailed", Culture);

        internal static string SosObservedErrorMessage => ResourceManager.GetString("SosObservedErrorMessage", Culture);

        internal static string UnableToPerformOperation => ResourceManager.GetString("UnableToPerformOperation", Culture);

        internal static string UnsafeImportMessage => ResourceManager.GetString("UnsafeImportMessage", Culture);

        internal static string UploadDataOverwrite => ResourceManager.GetString("UploadDataOverwrite", Culture);

        internal static string UploadDataOverwriteTitle => ResourceManager.GetString("UploadDataOverwriteTitle", Culture);

        internal static string UploadFailed => ResourceManager.GetString("UploadFailed", Culture);

        internal static string VerificationFailed => ResourceManager.GetString("VerificationFailed", Culture);

        internal static string VersionMismatch => ResourceManager.GetString("VersionMismatch", Culture);

        internal static string Warning => ResourceManager.GetString("Warning", Culture);
    }
}
