using System;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    /// <summary>
    /// Defines a Contract to cast to BootstrapperApplication's Variables.
    /// </summary>
    /// <remarks>Used to decouple access to important Wix'ish variables.</remarks>
    public interface IWiXVariables
    {
        /// <summary>
        /// Gets the build configuration.
        /// </summary>
        BuildConfigurationType BuildConfiguration { get; }

        /// <summary>
        /// Gets or Sets the Value for the FrameWork ARP List Name.
        /// </summary>
        string BundleArpListName { get; set; }

        /// <summary>
        /// Gets the bundle registry key base, used to derive ARP, Operation State and ReportingState key names.
        /// </summary>
        string BundleRegistryKeyBase { get; }

        /// <summary>
        /// Gets the forbidden process name expression.
        /// </summary>
        string ForbiddenProcessNameExpression { get; }

        /// <summary>
        /// Gets or sets the install path.
        /// </summary>
        /// <value>The install path.</value>
        string InstallPath { get; set; }

        /// <summary>
        /// Gets the length of the install path Max.
        /// </summary>
        /// <value>The length of the install path Max.</value>
        int InstallPathMaxLength { get; }

        /// <summary>
        /// Gets or sets the license company name.
        /// </summary>
        /// <value>The license company name.</value>
        string LicenseCompanyName { get; set; }

        /// <summary>
        /// Gets or sets the license username.
        /// </summary>
        /// <value>The license username.</value>
        string LicenseUserName { get; set; }

        /// <summary>
        /// Gets the localisation resource file name.
        /// </summary>
        string LocalisationFileName { get; }

        /// <summary>
        /// Gets the log file.
        /// </summary>
        /// <value>The log file.</value>
        string MainLogFile { get; }

        /// <summary>
        /// Gets the original source (location) the bundle.
        /// </summary>
        string OriginalSource { get; }

        /// <summary>
        /// Gets or sets the payload base path (the default cache directory).
        /// </summary>
        string PayloadPath { get; set; }

        /// <summary>
        /// Gets or sets the language chosen before the setup starts.
        /// </summary>
        string PredefinedLanguage { get; set; }

        /// <summary>
        /// Gets the build releasestate.
        /// </summary>
        ReleaseStateType ReleaseState { get; }

        /// <summary>
        /// Gets the AdvancedMode Switch Disable Variable Name.
        /// </summary>
        string ShowAdvancedModeSwitch { get; }

        /// <summary>
        /// Gets the full path the source license folderName.
        /// </summary>
        string SourceLicenseFolder { get; }

        /// <summary>
        /// Gets the suppress UI flags.
        /// </summary>
        ViewCompositionOptions SuppressUiFlags { get; }

        /// <summary>
        /// Gets the full path the target license folderName.
        /// </summary>
        string TargetLicenseFolder { get; }

        /// <summary>
        /// Gets the full path to target log folderName.
        /// </summary>
        string TargetLogFolder { get; }

        /// <summary>
        /// Gets the Upgrade code.
        /// </summary>
        Guid UpgradeCode { get; }

        /// <summary>
        /// Gets the bundle version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the version mode.
        /// </summary>
        VersionHandlingMode VersionMode { get; }

        /// <summary>
        /// Gets the custom setting definitions.
        /// </summary>
        /// <returns>An array of <see cref="CustomSetting"/>.</returns>
        CustomSetting[] GetCustomSettings();

        /// <summary>
        /// Gets the package log file.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns>The package log file.</returns>
        string GetLogFile(string packageId);

        /// <summary>
        /// Gets the package rollback log file.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns>The package rollback log file.</returns>
        string GetRollbackLogFile(string packageId);

        /// <summary>
        /// Sets the is hidden uninstall value.
        /// </summary>
        /// <param name="isHidden">The value to be set.</param>
        void SetIsHiddenUninstall(bool isHidden);

        /// <summary>
        /// Sets the variable override.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        void SetVariableOverride(string name, string value);
    }
}
