/*
 * Reacts to the numbered setup steps. Before initialization it closes the process named by
 * NavigatorProcessName, and after initialization it logs the custom settings. When planning is
 * complete it points the payload path at the working folder and stops the package manager. When
 * the install starts it may reset the requested state of one redistributable package. Only after a
 * successful installation or repair does it write the UI language, copy the license files and
 * start the package manager update. Steps 3 and 7 do nothing, and one PackageManagerHandling
 * instance created in the constructor is shared by steps 4 and 6.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using Microsoft.Win32;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Plugin.Common;

namespace Lanrovel.Setup.Plugin.JalreRio
{
    public class ToolsPlugin : IPlugin
    {
        private readonly PackageManagerHandling packageManagerHandling;

        public ToolsPlugin()
        {
            // This plugin is passed as the parent, so the helper's log messages carry this plugin
            // as their source.
            packageManagerHandling = new PackageManagerHandling(this);
        }

        #region properties
        private const string NavigatorProcessName   = "EASYNavigator";
        private const string RegKeyCulture          = @"HKEY_CURRENT_USER\SOFTWARE\Lanrovel\Lanrovel Engineering";
        private const string RegValueNameCulture    = "CurrentGlobalLanguage";
        private const string CultureNameEnglish     = "en-US";
        private const string CultureNameGerman      = "de-DE";
        private const string CultureNameFrench      = "fr-FR";
        private const string CultureNameChinese     = "zh-CN";

        public string Name { get { return LogMessages.Title; } }

        public int Priority { get { return 5; } }
        #endregion


        #region interface methods
        public void OnStep1PreInitialize(ISetupConfig config)
        {
            StopNavigator(config);
        }

        public void OnStep2Initialized(ISetupConfig config)
        {
            LogCustomSettings(config);
        }

        public void OnStep3LicenseChange(ISetupConfig config)
        {
        }

        public void OnStep4PlanningComplete(ISetupConfig config)
        {
            config.LogMsg(this, LogMessages.SettingPayloadPath, LogLevelType.Information, config.WorkingFolderPath);
            // The payload path is set before the package manager processes are stopped, and both
            // happen before step 5 starts the install.
            config.PayloadPath = config.WorkingFolderPath;
            packageManagerHandling.StopPackageManager(config);
        }

        public void OnStep5StartInstall(ISetupConfig config)
        {
            FixOpcRedistPackageState(config);
        }

        public void OnStep6InstallationDone(ISetupConfig config, bool success)
        {
            if (!success)
                return;
            // Both a failed run and a run that is neither an installation nor a repair skip every
            // post-install action.
            if (!config.IsAnyInstallationOrRepair())
                return;

            // The steps run in this order; an exception from CopyLicenseFiles is not caught here
            // and would prevent the update start.
            WriteCurrentLanguage(config);
            CopyLicenseFiles(config);
            packageManagerHandling.StartPackageManagerUpdate(config);
        }

        public void OnStep7HiddenRemoval(ISetupConfig config)
        {
        }
        #endregion


        #region operations
        private void CopyLicenseFiles(ISetupConfig config)
        {
            // An empty target path turns license copying off, and an empty source folder also
            // stops it, with its own log message.
            if (string.IsNullOrWhiteSpace(config.TargetLicensePath))
            {
                config.LogMsg(this, LogMessages.LicenseCopyOff, LogLevelType.Information);
                return;
            }

            if (string.IsNullOrWhiteSpace(config.SourceLicenseFolder))
            {
                config.LogMsg(this, LogMessages.LicenseCopyOffNoSource, LogLevelType.Information);
                return;
            }

            // The source folder is relative to the directory of SourcePath; if that directory is
            // null, the folder name is used on its own.
            var sourcePath = Path.Combine(Path.GetDirectoryName(config.SourcePath) ?? "", config.SourceLicenseFolder);
            if (!Directory.Exists(sourcePath))
            {
                config.LogMsg(this, LogMessages.LicenseCopyNoSource, LogLevelType.Information, sourcePath, config.TargetLicensePath);
                return;
            }

            // The target is relative to the common application data folder and is created when it
            // is missing.
            var targetPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), config.TargetLicensePath);
            if (!Directory.Exists(targetPath))
            {
                config.LogMsg(this, LogMessages.LicenseCreatingTargetPath, LogLevelType.Information, targetPath);
                Directory.CreateDirectory(targetPath);
            }

            // Only the files directly inside the source folder are copied, with no subfolders, and
            // existing target files are overwritten.
            var files = Directory.GetFiles(sourcePath);
            config.LogMsg(this, LogMessages.LicenseCopyFiles, LogLevelType.Information, files.Length, targetPath);
            foreach (var filePath in files)
            {
                var targetFilePath = Path.Combine(targetPath, Path.GetFileName(filePath));
                config.LogMsg(this, LogMessages.LicenseCopyFile, LogLevelType.Information, filePath, targetFilePath);
                File.Copy(filePath, targetFilePath, true);
            }
        }

        /// <summary>
        /// workaround a bug NOT in PackageManager reg packaging but in OPC Foundation redistributable setup packaging
        /// where the uninstaller is unaware of the installation being cancelled
        /// </summary>
        private void FixOpcRedistPackageState(ISetupConfig config)
        {
            // The fix applies only when the uninstall entry reports one of these exact
            // DisplayVersion strings.
            var affectedVersions = new[] { "2.00.230", "2.00.220" };

            // SingleOrDefault yields null when no package has this Id, and the null-conditional
            // check below then returns.
            var package = config.Content.Packages.SingleOrDefault(i => i.Id == "OPC_Core_Components_Redist_2_00");
            // Only a package that is currently present is examined.
            if (package?.CurrentState != PackageStateType.Present)
                return;

            try
            {
                var currentVersion = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{7D0575F4-A8BD-4B4D-9244-542E9EE54FED}", "DisplayVersion", "0.0") as string;
                config.LogMsg(this, string.Format(LogMessages.OpcFixReadVersion, @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{7D0575F4-A8BD-4B4D-9244-542E9EE54FED}", "DisplayVersion", currentVersion), LogLevelType.Information);

                // A missing entry yields the default "0.0", and a non-string value yields null;
                // neither is in the list, so nothing changes.
                if (!affectedVersions.Contains(currentVersion))
                    return;

                package.RequestedState = config.BootstrapperAction == LaunchActionType.Result ? RequestStateType.Add : RequestStateType.None;

                // The requested state is Add only when BootstrapperAction is Result, and None for
                // every other action.
                config.LogMsg(this, string.Format(LogMessages.OpcFixResetPackage, package.DisplayName, package.Id, package.CurrentState, package.RequestedState), LogLevelType.Information);
            }
            catch (Exception ex)
            {
                // Errors are logged at Information level and swallowed, so the install start goes
                // on.
                config.LogMsg(this, ex.GetFullErrorMessage(), LogLevelType.Information);
            }
        }

        private string GetLanrovelCurrentCultureName(CultureInfo ci)
        {
            // An empty or one-character culture name, such as the invariant culture's empty name,
            // is returned unchanged.
            if (string.IsNullOrEmpty(ci.Name) || ci.Name.Length < 2)
                return ci.Name;

            // Any culture is reduced to its language, so de-AT gives de-DE, and any language other
            // than German, French or Chinese gives en-US, for example es-ES.
            return ci.TwoLetterISOLanguageName switch
            {
                "de" => CultureNameGerman,
                "fr" => CultureNameFrench,
                "zh" => CultureNameChinese,
                _    => CultureNameEnglish,
            };
        }

        private void LogCustomSettings(ISetupConfig config)
        {
            var customSettings = config.GetCustomSettings();

            config.LogMsg(this, LogMessages.CustomSettingCount, LogLevelType.Verbose, customSettings.Length);

            // Settings are logged at Verbose level, count first and then each name and value.
            foreach (var customSetting in config.GetCustomSettings())
            {
                config.LogMsg(this, LogMessages.CustomSettingContent, LogLevelType.Verbose, customSetting.Name, customSetting.Value);
            }
        }

        private void StopNavigator(ISetupConfig config)
        {
            config.LogMsg(this, LogMessages.StoppingNavigator, LogLevelType.Information);
            // A separate ProcessHelper is created here, while PackageManagerHandling keeps its
            // own.
            new ProcessHelper(this).CloseApp(NavigatorProcessName, config);
        }

        private void WriteCurrentLanguage(ISetupConfig config)
        {
            try
            {
                var val = (Registry.GetValue(RegKeyCulture, RegValueNameCulture, "") as string);
                // A value that is already one of the four supported culture names is kept; any
                // other value, for example it-IT, is overwritten.
                if (!string.IsNullOrEmpty(val)
                &&  (val == CultureNameGerman || val == CultureNameEnglish || val == CultureNameFrench || val == CultureNameChinese))
                {
                    config.LogMsg(this, LogMessages.CultureDetected, LogLevelType.Information, val);
                    return;
                }

                var cultureName = GetLanrovelCurrentCultureName(CultureInfo.CurrentCulture);
                // The value is written to the current user's hive, so it applies to the account
                // running setup.
                Registry.SetValue(RegKeyCulture, RegValueNameCulture, cultureName);

                config.LogMsg(this, LogMessages.CultureWritten, LogLevelType.Information, cultureName);
            }
            catch (Exception ex)
            {
                // Registry failures are logged as errors and swallowed, so license copying and the
                // update still run.
                config.LogMsg(this, ex.GetFullErrorMessage(), LogLevelType.Error);
            }
        }
        #endregion
    }
}
