namespace PELTELOR.ElreVia.PackageManagementUI.Properties
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Windows.Forms;

    [CompilerGenerated, DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources
    {
        private static CultureInfo resourceCulture;
        private static ResourceManager resourceMan;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.PackageManagementUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string AbsolutePathRequired
        {
            get
            {
                return ResourceManager.GetString("AbsolutePathRequired", resourceCulture);
            }
        }

        internal static Icon AddSmall
        {
            get
            {
                return (Icon)ResourceManager.GetObject("AddSmall", resourceCulture);
            }
        }

        internal static string AdministrativeRightsRequired
        {
            get
            {
                return ResourceManager.GetString("AdministrativeRightsRequired", resourceCulture);
            }
        }

        internal static string ANewerVersionIsAvailable
        {
            get
            {
                return ResourceManager.GetString("ANewerVersionIsAvailable", resourceCulture);
            }
        }

        internal static string APInstaller_Description
        {
            get
            {
                return ResourceManager.GetString("APInstaller_Description", resourceCulture);
            }
        }

        internal static string APInstaller_Name
        {
            get
            {
                return ResourceManager.GetString("APInstaller_Name", resourceCulture);
            }
        }

        internal static string AssertPrerequisitesFailed
        {
            get
            {
                return ResourceManager.GetString("AssertPrerequisitesFailed", resourceCulture);
            }
        }

        internal static byte[] Avi_Install
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Avi_Install", resourceCulture);
            }
        }

        internal static byte[] Avi_Uninstall
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Avi_Uninstall", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Bmp_AddLocal
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Bmp_AddLocal", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Bmp_AddRemote
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Bmp_AddRemote", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Bmp_Maintain
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Bmp_Maintain", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Bmp_Start
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Bmp_Start", resourceCulture);
            }
        }

        internal static string BuildColon
        {
            get
            {
                return ResourceManager.GetString("BuildColon", resourceCulture);
            }
        }

        internal static string CannotLoadPackage
        {
            get
            {
                return ResourceManager.GetString("CannotLoadPackage", resourceCulture);
            }
        }

        internal static string ChecksumColon
        {
            get
            {
                return ResourceManager.GetString("ChecksumColon", resourceCulture);
            }
        }

        internal static string ConfirmRemove
        {
            get
            {
                return ResourceManager.GetString("ConfirmRemove", resourceCulture);
            }
        }

        internal static string ConfirmRemoveAllVersions
        {
            get
            {
                return ResourceManager.GetString("ConfirmRemoveAllVersions", resourceCulture);
            }
        }

        internal static string CopyrightColon
        {
            get
            {
                return ResourceManager.GetString("CopyrightColon", resourceCulture);
            }
        }

        internal static string DescriptionColon
        {
            get
            {
                return ResourceManager.GetString("DescriptionColon", resourceCulture);
            }
        }

        internal static string DownloadCanceled
        {
            get
            {
                return ResourceManager.GetString("DownloadCanceled", resourceCulture);
            }
        }

        internal static string DownloadHint
        {
            get
            {
                return ResourceManager.GetString("DownloadHint", resourceCulture);
            }
        }

        internal static string DownloadIdle
        {
            get
            {
                return ResourceManager.GetString("DownloadIdle", resourceCulture);
            }
        }

        internal static string DownloadInProgress
        {
            get
            {
                return ResourceManager.GetString("DownloadInProgress", resourceCulture);
            }
        }

        internal static string DownloadState
        {
            get
            {
                return ResourceManager.GetString("DownloadState", resourceCulture);
            }
        }

        internal static string ErrorInstallingItem
        {
            get
            {
                return ResourceManager.GetString("ErrorInstallingItem", resourceCulture);
            }
        }

        internal static string ErrorInstallingItemAbort
        {
            get
            {
                return ResourceManager.GetString("ErrorInstallingItemAbort", resourceCulture);
            }
        }

        internal static string Finalizing
        {
            get
            {
                return ResourceManager.GetString("Finalizing", resourceCulture);
            }
        }

        internal static string FoundNoUpdates
        {
            get
            {
                return ResourceManager.GetString("FoundNoUpdates", resourceCulture);
            }
        }

        internal static string FoundUpdates
        {
            get
            {
                return ResourceManager.GetString("FoundUpdates", resourceCulture);
            }
        }

        internal static string FreeUpdateAvailable
        {
            get
            {
                return ResourceManager.GetString("FreeUpdateAvailable", resourceCulture);
            }
        }

        internal static string HashUnknown
        {
            get
            {
                return ResourceManager.GetString("HashUnknown", resourceCulture);
            }
        }

        internal static Icon Ico_Checked
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_Checked", resourceCulture);
            }
        }

        internal static Icon Ico_ELREVIA
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_ELREVIA", resourceCulture);
            }
        }

        internal static Icon Ico_Error
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_Error", resourceCulture);
            }
        }

        internal static Icon Ico_PackageManager
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_PackageManager", resourceCulture);
            }
        }

        internal static Icon Ico_PackageManager_Store
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_PackageManager_Store", resourceCulture);
            }
        }

        internal static Icon Ico_PackageManager_Store_Update
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_PackageManager_Store_Update", resourceCulture);
            }
        }

        internal static Icon Ico_Unchecked
        {
            get
            {
                return (Icon)ResourceManager.GetObject("Ico_Unchecked", resourceCulture);
            }
        }

        internal static string IncompatibleExclamation
        {
            get
            {
                return ResourceManager.GetString("IncompatibleExclamation", resourceCulture);
            }
        }

        internal static string IncompatibleText
        {
            get
            {
                return ResourceManager.GetString("IncompatibleText", resourceCulture);
            }
        }

        internal static string InstallationDate
        {
            get
            {
                return ResourceManager.GetString("InstallationDate", resourceCulture);
            }
        }

        internal static string InstallationDateColon
        {
            get
            {
                return ResourceManager.GetString("InstallationDateColon", resourceCulture);
            }
        }

        internal static string LicenseActive
        {
            get
            {
                return ResourceManager.GetString("LicenseActive", resourceCulture);
            }
        }

        internal static string LicensedViaLicenseProviderAddOn
        {
            get
            {
                return ResourceManager.GetString("LicensedViaLicenseProviderAddOn", resourceCulture);
            }
        }

        internal static string LicenseInactive
        {
            get
            {
                return ResourceManager.GetString("LicenseInactive", resourceCulture);
            }
        }

        internal static string LicenseInfo
        {
            get
            {
                return ResourceManager.GetString("LicenseInfo", resourceCulture);
            }
        }

        internal static string LicenseInfoNotAvailable
        {
            get
            {
                return ResourceManager.GetString("LicenseInfoNotAvailable", resourceCulture);
            }
        }

        internal static string LicenseInfoSearching
        {
            get
            {
                return ResourceManager.GetString("LicenseInfoSearching", resourceCulture);
            }
        }

        internal static string LicenseMissing
        {
            get
            {
                return ResourceManager.GetString("LicenseMissing", resourceCulture);
            }
        }

        internal static string LicenseNotRequired
        {
            get
            {
                return ResourceManager.GetString("LicenseNotRequired", resourceCulture);
            }
        }

        internal static string LocationColon
        {
            get
            {
                return ResourceManager.GetString("LocationColon", resourceCulture);
            }
        }

        internal static string More
        {
            get
            {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }

        internal static string Name
        {
            get
            {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NameColon
        {
            get
            {
                return ResourceManager.GetString("NameColon", resourceCulture);
            }
        }

        internal static string NoComponentSelected
        {
            get
            {
                return ResourceManager.GetString("NoComponentSelected", resourceCulture);
            }
        }

        internal static string NoPackagesForImport
        {
            get
            {
                return ResourceManager.GetString("NoPackagesForImport", resourceCulture);
            }
        }

        internal static string NoTargetProfileAvailable1
        {
            get
            {
                return ResourceManager.GetString("NoTargetProfileAvailable1", resourceCulture);
            }
        }

        internal static string NoTargetProfileAvailable2
        {
            get
            {
                return ResourceManager.GetString("NoTargetProfileAvailable2", resourceCulture);
            }
        }

        internal static string NoTargetProfileAvailable3
        {
            get
            {
                return ResourceManager.GetString("NoTargetProfileAvailable3", resourceCulture);
            }
        }

        internal static string NoUpdateInfo
        {
            get
            {
                return ResourceManager.GetString("NoUpdateInfo", resourceCulture);
            }
        }

        internal static string PackageAlreadyInstalled
        {
            get
            {
                return ResourceManager.GetString("PackageAlreadyInstalled", resourceCulture);
            }
        }

        internal static string PackageAlreadyInstalled2
        {
            get
            {
                return ResourceManager.GetString("PackageAlreadyInstalled2", resourceCulture);
            }
        }

        internal static string PackageColon
        {
            get
            {
                return ResourceManager.GetString("PackageColon", resourceCulture);
            }
        }

        internal static string PackageHasBeenBlocked
        {
            get
            {
                return ResourceManager.GetString("PackageHasBeenBlocked", resourceCulture);
            }
        }

        internal static string PackageManager_Description
        {
            get
            {
                return ResourceManager.GetString("PackageManager_Description", resourceCulture);
            }
        }

        internal static string PackageManager_Name
        {
            get
            {
                return ResourceManager.GetString("PackageManager_Name", resourceCulture);
            }
        }

        internal static string PackageState_DelayedInstallation
        {
            get
            {
                return ResourceManager.GetString("PackageState_DelayedInstallation", resourceCulture);
            }
        }

        internal static string PackageState_DelayedUninstallation
        {
            get
            {
                return ResourceManager.GetString("PackageState_DelayedUninstallation", resourceCulture);
            }
        }

        internal static string PackageState_Package
        {
            get
            {
                return ResourceManager.GetString("PackageState_Package", resourceCulture);
            }
        }

        internal static string PackageState_StorePackage
        {
            get
            {
                return ResourceManager.GetString("PackageState_StorePackage", resourceCulture);
            }
        }

        internal static string PackageState_StorePackageUpdate
        {
            get
            {
                return ResourceManager.GetString("PackageState_StorePackageUpdate", resourceCulture);
            }
        }

        internal static string PendingInstallations
        {
            get
            {
                return ResourceManager.GetString("PendingInstallations", resourceCulture);
            }
        }

        internal static string PleaseWaitInstall
        {
            get
            {
                return ResourceManager.GetString("PleaseWaitInstall", resourceCulture);
            }
        }

        internal static string PleaseWaitUninstall
        {
            get
            {
                return ResourceManager.GetString("PleaseWaitUninstall", resourceCulture);
            }
        }

        internal static string PromptCancelSetup
        {
            get
            {
                return ResourceManager.GetString("PromptCancelSetup", resourceCulture);
            }
        }

        internal static string RatinErrorDetailMissing
        {
            get
            {
                return ResourceManager.GetString("RatinErrorDetailMissing", resourceCulture);
            }
        }

        internal static string RatingErrorEmailMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorEmailMissing", resourceCulture);
            }
        }

        internal static string RatingErrorFunctionalRatingMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorFunctionalRatingMissing", resourceCulture);
            }
        }

        internal static string RatingErrorNameMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorNameMissing", resourceCulture);
            }
        }

        internal static string RatingErrorPasswordMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorPasswordMissing", resourceCulture);
            }
        }

        internal static string RatingErrorQualityRatingMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorQualityRatingMissing", resourceCulture);
            }
        }

        internal static string RatingErrorTitleMissing
        {
            get
            {
                return ResourceManager.GetString("RatingErrorTitleMissing", resourceCulture);
            }
        }

        internal static Bitmap RatingStars
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("RatingStars", resourceCulture);
            }
        }

        internal static string ReinstallFinished
        {
            get
            {
                return ResourceManager.GetString("ReinstallFinished", resourceCulture);
            }
        }

        internal static string ReinstallInfo
        {
            get
            {
                return ResourceManager.GetString("ReinstallInfo", resourceCulture);
            }
        }

        internal static string ReinstallInstall
        {
            get
            {
                return ResourceManager.GetString("ReinstallInstall", resourceCulture);
            }
        }

        internal static string ReinstallUninstall
        {
            get
            {
                return ResourceManager.GetString("ReinstallUninstall", resourceCulture);
            }
        }

        internal static Icon RemoveSmall
        {
            get
            {
                return (Icon)ResourceManager.GetObject("RemoveSmall", resourceCulture);
            }
        }

        internal static string SetupCancelled
        {
            get
            {
                return ResourceManager.GetString("SetupCancelled", resourceCulture);
            }
        }

        internal static string SetupSucceeded
        {
            get
            {
                return ResourceManager.GetString("SetupSucceeded", resourceCulture);
            }
        }

        internal static string SetupSucceededRestart
        {
            get
            {
                return ResourceManager.GetString("SetupSucceededRestart", resourceCulture);
            }
        }

        internal static string Sign_ExpiredCert
        {
            get
            {
                return ResourceManager.GetString("Sign_ExpiredCert", resourceCulture);
            }
        }

        internal static string Sign_NoSignFound
        {
            get
            {
                return ResourceManager.GetString("Sign_NoSignFound", resourceCulture);
            }
        }

        internal static string Sign_TrustedSelfSignedCert
        {
            get
            {
                return ResourceManager.GetString("Sign_TrustedSelfSignedCert", resourceCulture);
            }
        }

        internal static string Sign_UnexpectedErrorOccured0
        {
            get
            {
                return ResourceManager.GetString("Sign_UnexpectedErrorOccured0", resourceCulture);
            }
        }

        internal static string Sign_UntrustedSelfSignedCert
        {
            get
            {
                return ResourceManager.GetString("Sign_UntrustedSelfSignedCert", resourceCulture);
            }
        }

        internal static string Sign_UnverifiedSign
        {
            get
            {
                return ResourceManager.GetString("Sign_UnverifiedSign", resourceCulture);
            }
        }

        internal static string Sign_UnverifiedSignError0
        {
            get
            {
                return ResourceManager.GetString("Sign_UnverifiedSignError0", resourceCulture);
            }
        }

        internal static string Sign_VerifiedSign
        {
            get
            {
                return ResourceManager.GetString("Sign_VerifiedSign", resourceCulture);
            }
        }

        internal static Icon SignedLibWithDeps
        {
            get
            {
                return (Icon)ResourceManager.GetObject("SignedLibWithDeps", resourceCulture);
            }
        }

        internal static string SignInfo_CertsTitle
        {
            get
            {
                return ResourceManager.GetString("SignInfo_CertsTitle", resourceCulture);
            }
        }

        internal static string SignInfo_CertTitle
        {
            get
            {
                return ResourceManager.GetString("SignInfo_CertTitle", resourceCulture);
            }
        }

        internal static string SignInfo_Issuer0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_Issuer0", resourceCulture);
            }
        }

        internal static string SignInfo_NotAfter0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_NotAfter0", resourceCulture);
            }
        }

        internal static string SignInfo_NotBefore0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_NotBefore0", resourceCulture);
            }
        }

        internal static string SignInfo_NotBefore0NotAfter1
        {
            get
            {
                return ResourceManager.GetString("SignInfo_NotBefore0NotAfter1", resourceCulture);
            }
        }

        internal static string SignInfo_Source0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_Source0", resourceCulture);
            }
        }

        internal static string SignInfo_Subject0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_Subject0", resourceCulture);
            }
        }

        internal static string SignInfo_Thumbprint0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_Thumbprint0", resourceCulture);
            }
        }

        internal static string SignInfo_Timestamp0
        {
            get
            {
                return ResourceManager.GetString("SignInfo_Timestamp0", resourceCulture);
            }
        }

        internal static string SignInfo_TSACertTitle
        {
            get
            {
                return ResourceManager.GetString("SignInfo_TSACertTitle", resourceCulture);
            }
        }

        internal static string SignInfo_UnknownError
        {
            get
            {
                return ResourceManager.GetString("SignInfo_UnknownError", resourceCulture);
            }
        }

        internal static string SignSource_SelfSigned
        {
            get
            {
                return ResourceManager.GetString("SignSource_SelfSigned", resourceCulture);
            }
        }

        internal static string SignSource_Unknown
        {
            get
            {
                return ResourceManager.GetString("SignSource_Unknown", resourceCulture);
            }
        }

        internal static string SignSource_Unsigned
        {
            get
            {
                return ResourceManager.GetString("SignSource_Unsigned", resourceCulture);
            }
        }

        internal static string SignSourceColon
        {
            get
            {
                return ResourceManager.GetString("SignSourceColon", resourceCulture);
            }
        }

        internal static string SuccessfullyInstalledWithoutSummary
        {
            get
            {
                return ResourceManager.GetString("SuccessfullyInstalledWithoutSummary", resourceCulture);
            }
        }

        internal static string SuccessfullyInstalledWithSummary
        {
            get
            {
                return ResourceManager.GetString("SuccessfullyInstalledWithSummary", resourceCulture);
            }
        }

        internal static Icon TamperedLibrary
        {
            get
            {
                return (Icon)ResourceManager.GetObject("TamperedLibrary", resourceCulture);
            }
        }

        internal static Icon UnavailableLibrary
        {
            get
            {
                return (Icon)ResourceManager.GetObject("UnavailableLibrary", resourceCulture);
            }
        }

        internal static string UninstallationSucceeded
        {
            get
            {
                return ResourceManager.GetString("UninstallationSucceeded", resourceCulture);
            }
        }

        internal static string UninstallationSucceededRestart
        {
            get
            {
                return ResourceManager.GetString("UninstallationSucceededRestart", resourceCulture);
            }
        }

        internal static string UpdateAvailable
        {
            get
            {
                return ResourceManager.GetString("UpdateAvailable", resourceCulture);
            }
        }

        internal static string UpdateInfo
        {
            get
            {
                return ResourceManager.GetString("UpdateInfo", resourceCulture);
            }
        }

        internal static string VendorColon
        {
            get
            {
                return ResourceManager.GetString("VendorColon", resourceCulture);
            }
        }

        internal static string Version
        {
            get
            {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        internal static string VersionColon
        {
            get
            {
                return ResourceManager.GetString("VersionColon", resourceCulture);
            }
        }
    }
}
