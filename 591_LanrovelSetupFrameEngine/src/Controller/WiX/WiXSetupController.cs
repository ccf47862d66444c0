/*
 * Drives a WiX bootstrapper engine through three phases (detection, planning and apply) by
 * attaching handlers to BootstrapperApplication events, calling the engine's Detect, Plan or
 * Apply, and detaching most of those handlers in that phase's completion handler. Initialize
 * starts phase 1. InstallNow starts phase 2. Phase 3 starts only when planning completes without
 * cancellation. StartPhase1 fills Content from the bootstrapper data before detection, and the
 * detect and plan handlers look packages and features up in it, copying detected states in and
 * requested states back out to the engine. Most properties read or write the shared IWiXVariables
 * store, and exceptions raised in handlers are passed to FireError instead of escaping into the
 * engine callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Contracts.Parameters;
using Lanrovel.Setup.Frame.Engine.Controller.Common;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;
using Lanrovel.Setup.Frame.Engine.Model;
using Microsoft.Win32;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class WiXSetupController : ControllerBase
    {
        /// <summary>
        /// Event source for every phase; its Error handler is attached in the constructor and never
        /// detached here.
        /// </summary>
        private readonly BootstrapperApplication ba;
        /// <summary>
        /// Supplies Action and Display, which decide IsSilent, IsSilentUninstall and the action
        /// passed to Plan.
        /// </summary>
        private readonly IBootstrapperCommand command;
        /// <summary>
        /// Built from the same command, so CommandLineOptions and the switch test in
        /// SuppressUiFlags see the same command line.
        /// </summary>
        private readonly WiXCommandParameterExtractor commandParameterExtractor;
        private readonly IEngine engine;
        private readonly IWxlTranslations translations;
        /// <summary>
        /// Backing store for most properties; setters such as PayloadPath and SetInstallPath write
        /// straight into it.
        /// </summary>
        private readonly IWiXVariables variables;

        /// <summary>
        /// engine, command and translations are assigned before the null check on ba, and variables
        /// is used without a check, so a null variables store fails on SetIsHiddenUninstall.
        /// </summary>
        public WiXSetupController(BootstrapperApplication ba, IEngine eng, IBootstrapperCommand command, ILicenseAccess access, IWiXVariables variables, IWxlTranslations translations) : base(access)
        {
            engine = eng;
            this.command = command;
            this.translations = translations;
            this.ba = ba;
            if (this.ba == null)
            {
                // Thrown before the Error subscription, so a failed construction leaves no handler
                // attached to any object.
                throw new InvalidOperationException(WiXTextData.ErrorWiXControllerNeedsBootstrapperApplication);
            }

            commandParameterExtractor = new WiXCommandParameterExtractor(command);
            this.ba.Error += OnEngineError;
            this.variables = variables;
            // The hidden-uninstall flag is stored once here from the command; the
            // IsSilentUninstall property recomputes the same value on each read.
            this.variables.SetIsHiddenUninstall(GetIsSilentUninstall());
            Messages = new WiXMessageRepository(translations);
        }

        public override LaunchActionType BootstrapperAction
        {
            get
            {
                return EnumConverter.Convert(command.Action);
            }
        }

        public override BuildConfigurationType BuildConfiguration
        {
            get
            {
                return variables.BuildConfiguration;
            }
        }

        public override ICommandParameters CommandLineOptions
        {
            get
            {
                return commandParameterExtractor.GetOptions(SourcePath);
            }
        }

        public override string Company
        {
            get
            {
                return variables.LicenseCompanyName;
            }
        }

        public override string InstallPath
        {
            get
            {
                return variables.InstallPath;
            }
        }

        public override int InstallPathMaxLength
        {
            get
            {
                return variables.InstallPathMaxLength;
            }
        }

        public override bool IsSilent
        {
            get
            {
                // Any display mode other than Full counts as silent, so a passive or no-UI run is
                // silent too.
                return command.Display != Display.Full;
            }
        }

        public override bool IsSilentUninstall
        {
            get
            {
                return GetIsSilentUninstall();
            }
        }

        public override IMessageRepository Messages { get; }

        public override string PayloadPath
        {
            get
            {
                return variables.PayloadPath;
            }

            set
            {
                variables.PayloadPath = value;
            }
        }

        public override ReleaseStateType ReleaseState
        {
            get
            {
                return variables.ReleaseState;
            }
        }

        public override string SourceLicenseFolder
        {
            get
            {
                return variables.SourceLicenseFolder;
            }
        }

        public override string SourcePath
        {
            get
            {
                return variables.OriginalSource;
            }
        }

        public override ViewCompositionOptions SuppressUiFlags
        {
            get
            {
                // If ShowAdvancedModeSwitch names a switch that the command line lacks, the
                // continue-page flag is added. For example, with the variable set to a switch name
                // and that switch absent, the flag is set; with the switch present, or with a
                // blank variable, the stored flags are returned unchanged.
                ViewCompositionOptions options = variables.SuppressUiFlags;
                string override_advancedmode = variables.ShowAdvancedModeSwitch;

                if (!string.IsNullOrWhiteSpace(override_advancedmode))
                {
                    if (!commandParameterExtractor.HasSwitch(override_advancedmode))
                    {
                        options |= ViewCompositionOptions.ShowContinuePageInsteadOfMainPage;
                    }
                }

                return options;
            }
        }

        public override string TargetLicensePath
        {
            get
            {
                return variables.TargetLicenseFolder;
            }
        }

        public override string TempFolder
        {
            get
            {
                return variables.TargetLogFolder;
            }
        }

        public override string Version
        {
            get
            {
                return variables.Version;
            }
        }

        public override VersionHandlingMode VersionMode
        {
            get
            {
                return variables.VersionMode;
            }
        }

        public override string PredefinedLanguage
        {
            get
            {
                return variables.PredefinedLanguage;
            }
        }

        public override CustomSetting[] GetCustomSettings()
        {
            return variables.GetCustomSettings();
        }

        public override string[] GetForbiddenProcessNames()
        {
            // A null expression becomes an empty string before it is passed on for matching.
            return GetProcessNamesByExpression(variables.ForbiddenProcessNameExpression ?? "");
        }

        public override void Initialize()
        {
            // Logs the action and the upgrade code, then the command fields, before base
            // initialization and detection start.
            Log(string.Format(WiXTextData.LogMessageWiXControllerCreated, command.Action, variables.UpgradeCode), LogLevelType.Info);
            LogCommandDataField();
            base.Initialize();
            // Starts detection; the rest of initialization finishes in OnPhase1_DetectComplete.
            StartPhase1();
        }

        /// <inheritdoc />
        public override void InstallNow()
        {
            base.InstallNow();
            // The base step runs before planning starts. Apply then follows from
            // OnPhase2_PlanComplete.
            StartPhase2();
        }

        public override void Log(string message, LogLevelType level, bool showAsStep = false)
        {
            LogLevel logLevel = EnumConverter.Convert(level);

            // Lines that already start with "MsiMessage:" reach the engine log as they are, and
            // all others get the prefix. The base log receives the message without the prefix.
            string logMessage = message.StartsWith("MsiMessage:") ? message : WiXTextData.LogFilePrefix + " " + message;
            engine.Log(logLevel, logMessage);
            base.Log(message, level, showAsStep);
        }

        public override void QuitApplication(ActionResultType result)
        {
            base.QuitApplication(result);
            // The engine receives the numeric value of the result enum as its exit code.
            engine.Quit((int)result);
        }

        public override void SetInstallPath(string path)
        {
            variables.InstallPath = path;
            // Re-validation runs after each path change, including the preset from the registry.
            ValidateEnableInstall();
        }

        public override void SetLicense(ILicenseInfo lic)
        {
            base.SetLicense(lic);

            // lic may be null; a blank company or user name leaves the stored value untouched,
            // while the license itself is still passed to the base.
            if (!string.IsNullOrWhiteSpace(lic?.CompanyName))
            {
                variables.LicenseCompanyName = lic.CompanyName;
            }

            if (!string.IsNullOrWhiteSpace(lic?.UserName))
            {
                variables.LicenseUserName = lic.UserName;
            }

            ValidateEnableInstall();
        }

        public override void SetOverride(string variableName, string value)
        {
            variables.SetVariableOverride(variableName, value);
        }

        /// <summary>
        /// Returns true and sets e.Cancel when cancellation is requested, so the progress event
        /// asks the engine to cancel and the caller skips its progress update.
        /// </summary>
        protected bool HandleCancellation(ProgressEventArgs e)
        {
            if (!CancelToken.IsCancellationRequested)
            {
                return false;
            }

            e.Cancel = true;
            return true;
        }


        protected void OnPhase1_DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Detaches all phase 1 handlers once detection ends, so they cannot stack with a
            // second set if StartPhase1 runs again.
            ba.DetectRelatedBundle -= OnPhase1_DetectRelatedBundle;
            ba.DetectPackageComplete -= OnPhase1_PackageDetected;
            ba.DetectRelatedMsiPackage -= OnPhase1_RelatedMsiPackageDetected;
            ba.DetectMsiFeature -= OnPhase1_FeatureMsiDetected;
            ba.DetectComplete -= OnPhase1_DetectComplete;

            try
            {
                // Any exception here goes to FireError rather than propagating back into the
                // engine's DetectComplete callback.
                EndInitialization();
            }

            catch (Exception ex)
            {
                FireError(ex);
            }
        }

        protected void OnPhase1_DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            Log(string.Format(
                WiXTextData.LogMessagePhase1BundleDetected, "", e.BundleTag, e.ProductCode, e.RelationType, e.Version),
                LogLevelType.Info);

            // The related bundle's version selects the registry key that may preset the install
            // path.
            PresetInstallPath(e.Version);
        }

        protected void OnPhase1_FeatureMsiDetected(object sender, DetectMsiFeatureEventArgs e)
        {
            Log(string.Format(
                WiXTextData.LogMessagePhase1MsiFeatureDetected,
                e.FeatureId, e.PackageId, e.State),
                LogLevelType.Info);

            IPackage package = Content.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);

            // Features of packages that the model does not know are ignored.
            if (package == null)
            {
                return;
            }

            // A feature that the package model does not list is skipped.
            IFeature feature = package.Features.FirstOrDefault(feat => feat.FeatureId == e.FeatureId);

            feature?.SetCurrentState(e.State);
        }

        protected void OnPhase1_PackageDetected(object sender, DetectPackageCompleteEventArgs e)
        {
            IPackage pkg = Content.Packages.FirstOrDefault(p => p.Id == e.PackageId);
            Log(string.Format(WiXTextData.LogMessagePhase1PackageDetected,
                e.PackageId, pkg?.DisplayName, e.State),
                LogLevelType.Info);

            // Only concrete Package instances receive the detected state; other IPackage
            // implementations are only logged.
            if (pkg is Package myPackage)
            {
                myPackage.CurrentState = EnumConverter.Convert(e.State);
            }
        }

        protected void OnPhase1_RelatedMsiPackageDetected(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            Log(string.Format(
                WiXTextData.LogMessagePhase1RelatedMsiPackageDetected,
                e.PackageId, e.Operation, e.PerMachine, e.ProductCode, e.Version),
                LogLevelType.Info);

            IPackage package = Content.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);

            if (package == null)
            {
                return;
            }

            package.SetRelatedOperation(e.Operation, e.Version);
        }

        protected void OnPhase2_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            ba.PlanPackageBegin -= OnPhase2_SetPackagePlannedState;
            ba.PlanMsiFeature -= OnPhase2_SetFeaturePlannedState;
            ba.PlanComplete -= OnPhase2_PlanComplete;

            try
            {
                // Plugins see the finished plan before apply starts.
                RunPlugins(p => p.OnStep4PlanningComplete(this));

                // On cancellation phase 3 never starts, so its handlers are not attached and Apply
                // is not called.
                if (!CancelToken.IsCancellationRequested)
                {
                    StartPhase3();
                }
            }

            catch (Exception ex)
            {
                FireError(ex);
            }
        }

        protected void OnPhase2_SetFeaturePlannedState(object sender, PlanMsiFeatureEventArgs e)
        {
            // Packages with an install condition are excluded, so their features fall through to
            // the warning branch and keep the state the engine planned.
            IFeature feature = Content.Packages.Where(p => p.Id == e.PackageId && !p.HasInstallCondition)
                .SelectMany(p => p.Features)
                .FirstOrDefault(x => x.FeatureId == e.FeatureId);

            if (feature != null)
            {
                e.State = EnumConverter.Convert(feature.RequestedState);
                Log(string.Format(WiXTextData.LogMessagePhase2SettingFeatureState, e.FeatureId, e.State),
                    LogLevelType.Debug);
            }

            else
            {
                Log(string.Format(WiXTextData.LogMessagePhase2MissingFeature, e.FeatureId, e.PackageId),
                    LogLevelType.Warning);
            }
        }

        protected void OnPhase2_SetPackagePlannedState(object sender, PlanPackageBeginEventArgs e)
        {
            IPackage p = Content.Packages.FirstOrDefault(x => x.Id == e.PackageId);

            if (p == null)
            {
                return;
            }

            // A conditional package whose requested state is None keeps the engine's planned
            // state. Every other case overrides it, including None on a package without a
            // condition.
            if (p.HasInstallCondition && p.RequestedState == RequestStateType.None)
            {
                Log(string.Format(WiXTextData.LogMessagePhase2SettingPackageStateSkipped, e.PackageId),
                    LogLevelType.Debug);
                return;
            }

            e.State = EnumConverter.Convert(p.RequestedState);
            Log(string.Format(WiXTextData.LogMessagePhase2SettingPackageState, e.PackageId, e.State),
                LogLevelType.Debug);
        }

        protected void OnPhase3_ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            Log(WiXTextData.LogMessagePhase3StartApply, LogLevelType.Info);
        }

        protected void OnPhase3_ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            ba.ApplyComplete -= OnPhase3_ApplyComplete;
            ba.ExecuteMsiMessage -= OnPhase3_ExecuteMsiMessage;
            ba.Progress -= OnPhase3_Progress;
            ba.ExecutePackageBegin -= OnPhase3_ExecutePackageBegin;
            ba.ApplyBegin -= OnPhase3_ApplyBegin;
            ba.ExecutePackageComplete -= OnPhase3_ExecutePackageComplete;
            try
            {
                // The health flags come from the base controller and are combined with the
                // engine's apply status.
                ProgressHealth health = GetHealth();
                Log(string.Format(WiXTextData.LogMessagePhase3Complete, e.Action, health, e.Status), LogLevelType.Info);
                // Any rollback, error or fatal flag marks the run unhealthy. For example, Status 0
                // with RollbackOccured set still gives isSuccess false, and so does a non-zero
                // Status with clean health.
                bool areAllHealthy = (health & (ProgressHealth.RollbackOccured | ProgressHealth.ErrorOccured | ProgressHealth.FatalErrorOccured)) == 0;
                bool isSuccess = e.Status == 0 && areAllHealthy;
                SetProgressAllDone(isSuccess);
            }

            catch (Exception ex)
            {
                FireError(ex);
            }
        }

        protected void OnPhase3_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            StringBuilder msg = new StringBuilder();
            // The line starts with a tab, so it never matches the "MsiMessage:" check in Log and
            // is always prefixed.
            msg.AppendFormat("\t{0} ({1}): {2}", e.PackageId, e.MessageType, e.Message);

            if (e.Result != Result.None)
            {
                msg.Append(string.Format(" --> {0}", e.Result));
            }

            // Data items follow " Data:" with no space before the first item, each followed by ",
            // ".
            if (e.Data.Any())
            {
                msg.Append(" Data:");
            }

            foreach (string data in e.Data)
            {
                msg.Append(data);
                msg.Append(", ");
            }

            if (e.Data.Any())
            {
                // Drops the trailing ", " after the last item. For example, data ["a", "b"] yields
                // " Data:a, b".
                msg.Remove(msg.Length - 2, 2);
            }

            Log(msg.ToString(), LogLevelType.Debug);
        }

        protected void OnPhase3_ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // Depending on the situation (e.g. rollback), the phase 1 package entries seem to have removed by now
            // So lets just get a package name without becoming more complicated.
            string pkgDisplayName = Content.Packages.Where(p => p.Id == e.PackageId).Select(p => p.DisplayName)
                                        .FirstOrDefault();

            // Falls back to the prerequisite list when no regular package has a display name for
            // this id; the name stays null if neither list has one.
            if (string.IsNullOrEmpty(pkgDisplayName))
            {
                pkgDisplayName = Content.PreRequirements.Where(p => p.Id == e.PackageId).Select(p => p.DisplayName)
                                     .FirstOrDefault();
            }

            // A package that should not execute is treated as being rolled back, and the base
            // controller is told before progress is reset.
            bool isRollback = !e.ShouldExecute;

            if (isRollback)
            {
                SetRollback();
            }

            // Resets the bar to 0 with the package name, and RemainingTime switches its estimate
            // to this package.
            SetProgress(progress: 0, displayText: pkgDisplayName);
            RemainingTime.SetCurrentPackage(e.PackageId);
            Log(string.Format(WiXTextData.LogMessagePhase3ExecutePackageBegin, e.PackageId, pkgDisplayName, isRollback),
                LogLevelType.Info);

            if (isRollback)
            {
                Log(string.Format(WiXTextData.LogMessagePhase3Rollback, e.PackageId), LogLevelType.Warning);
            }
        }

        protected void OnPhase3_ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            Log(string.Format(
                WiXTextData.LogMessagePhase3ExecutePackageComplete, e.PackageId, e.Restart, e.Status, e.Action),
                LogLevelType.Info);
            // Copies this package's logs before the reboot check and progress update.
            SavePackageLogFile(e.PackageId);

            // Any restart value other than None sets the flag. Nothing in this class clears it, so
            // one package requesting a restart is enough for OnPhase3_Shutdown.
            if (e.Restart != ApplyRestart.None)
            {
                IsRebootRequired = true;
            }

            // Setting progress to 100% here without ProgressDisplayText will smoothen the progress bar updates.
            SetProgress(progress: 100, displayText: null);
        }

        protected void OnPhase3_Progress(object sender, ProgressEventArgs e)
        {
            if (HandleCancellation(e))
            {
                return;
            }

            // Passes the engine's overall percentage and its per-package percentage to the base
            // progress handling.
            SetProgress(e.OverallPercentage, e.ProgressPercentage);
        }

        protected void StartPhase1()
        {
            SetProgress(0, 0, "");
            BootstrapperApplicationDataReader reader = new BootstrapperApplicationDataReader(translations, command);
            // Content must be filled before the detect handlers are attached, because they look up
            // Content.Packages as events arrive.
            Content = reader.Read();
            variables.BundleArpListName = Content.SetupApplicationTitle;

            // Only Debug builds write the extra debug output into the working folder.
            if (BuildConfiguration == BuildConfigurationType.Debug)
            {
                DebugInfoWriter debugWriter = new DebugInfoWriter(
                    (msg, lvl) => { Log(msg, lvl); });
                debugWriter.CreateDebugOutputInTemp(WorkingFolderPath, reader.ConfigFilePath);
            }

            Log(WiXTextData.LogMessagePhase1Enter, LogLevelType.Debug);
            RunPlugins(p => p.OnStep1PreInitialize(this));
            // Handlers are attached before Detect so that no detection event is missed;
            // OnPhase1_DetectComplete detaches them.
            ba.DetectRelatedBundle += OnPhase1_DetectRelatedBundle;
            ba.DetectPackageComplete += OnPhase1_PackageDetected;
            ba.DetectRelatedMsiPackage += OnPhase1_RelatedMsiPackageDetected;
            ba.DetectMsiFeature += OnPhase1_FeatureMsiDetected;
            ba.DetectComplete += OnPhase1_DetectComplete;
            engine.Detect();
            Log(WiXTextData.LogMessagePhase1Exit, LogLevelType.Debug);
        }

        protected void StartPhase2()
        {
            ba.PlanPackageBegin += OnPhase2_SetPackagePlannedState;
            ba.PlanMsiFeature += OnPhase2_SetFeaturePlannedState;
            ba.PlanComplete += OnPhase2_PlanComplete;
            Log(WiXTextData.LogMessagePhase2Enter, LogLevelType.Debug);
            // The null-conditional call skips planning without an engine, since the constructor
            // does not check eng for null.
            engine?.Plan(command.Action);
            Log(WiXTextData.LogMessagePhase2Exit, LogLevelType.Debug);
        }

        protected void StartPhase3()
        {
            ba.ExecuteMsiMessage += OnPhase3_ExecuteMsiMessage;
            ba.Progress += OnPhase3_Progress;
            ba.ExecutePackageBegin += OnPhase3_ExecutePackageBegin;
            ba.ExecutePackageComplete += OnPhase3_ExecutePackageComplete;
            ba.ApplyBegin += OnPhase3_ApplyBegin;
            ba.ApplyComplete += OnPhase3_ApplyComplete;
            // Unlike the other phase 3 handlers, Shutdown is not detached in
            // OnPhase3_ApplyComplete, so it still runs when the engine shuts down.
            ba.Shutdown += OnPhase3_Shutdown;
            Log(WiXTextData.LogMessagePhase3Enter, LogLevelType.Debug);
            // WindowHandle is passed to the engine as the owner window for the apply phase.
            engine?.Apply(WindowHandle);
            Log(WiXTextData.LogMessagePhase3Exit, LogLevelType.Debug);
        }

        protected override void WriteLog()
        {
            Log(string.Format(WiXTextData.LogMessageLogTargetFolder, TempFolder), LogLevelType.Debug);

            // A failure while copying the main log is only logged as a warning, so base.WriteLog
            // still runs.
            try
            {
                string mainLogFile = variables.MainLogFile;
                Log(string.Format(WiXTextData.LogMessageLogMainLog, mainLogFile), LogLevelType.Debug);
                CopyLogfile(mainLogFile);
            }

            catch (Exception ex)
            {
                Log(ex.ToString(), LogLevelType.Warning);
            }

            base.WriteLog();
        }

        private void CopyLogfile(string logFile)
        {
            // The target folder is created even when the log file turns out to be missing.
            if (!Directory.Exists(TempFolder))
            {
                Directory.CreateDirectory(TempFolder);
            }

            if (string.IsNullOrWhiteSpace(logFile) || !File.Exists(logFile))
            {
                Log(string.Format(WiXTextData.LogMessageLogFileMissing, logFile), LogLevelType.Debug);
                return;
            }

            // The copy keeps only the file name and overwrites, so two logs with the same name
            // from different folders replace each other.
            File.Copy(logFile, Path.Combine(TempFolder, Path.GetFileName(logFile)), true);
        }

        private bool GetIsSilentUninstall()
        {
            // True only for an uninstall run without the full UI.
            return IsSilent && command.Action == LaunchAction.Uninstall;
        }

        private void LogCommandDataField()
        {
            var relevantFields = new List<string>
            {
                $"Display: {command.Display}",
                $"LayoutDirectory: {command.LayoutDirectory}",
                $"Pass-through: {command.Passthrough}",
                $"Relation: {command.Relation}",
                $"Action: {command.Action}",
                $"BootstrapperApplicationDataPath: {command.BootstrapperApplicationDataPath}",
                $"Resume: {command.Resume}",
                $"BootstrapperWorkingFolder: {command.BootstrapperWorkingFolder}",
                $"CmdShow: {command.CmdShow}",
                $"CommandLine: {command.CommandLine}",
                $"SplashScreen: {command.SplashScreen}"
            };

            // Sorting orders the lines alphabetically by their label text, not by the order in
            // which they are listed.
            relevantFields.Sort();

            relevantFields.ForEach(t => { Log(WiXTextData.LogMessageCommandContent + " " + t, LogLevelType.Info); });
        }

        private void OnEngineError(object sender, WixToolset.BootstrapperApplicationApi.ErrorEventArgs e)
        {
            try
            {
                // A positive error code is thrown and passed to FireError, so e.Result is left
                // unchanged. A zero or negative code is logged as a warning and answered with
                // Ignore.
                if (e.ErrorCode > 0)
                {
                    throw new WixEngineException(e);
                }

                Log(string.Format("{0}: {1} @{2} ({3})", e.ErrorType, e.ErrorMessage, e.PackageId, e.ErrorCode),
                    LogLevelType.Warning);
                e.Result = Result.Ignore;
            }

            catch (Exception ex)
            {
                FireError(ex);
            }
        }

        private void OnPhase3_Shutdown(object sender, ShutdownEventArgs e)
        {
            // A restart is requested only when a package needed one and the reboot was approved.
            if (IsRebootRequired && IsRebootApproved)
            {
                e.Action = BOOTSTRAPPER_SHUTDOWN_ACTION.Restart;
            }
        }

        private void PresetInstallPath(string relatedVersion)
        {
            // The key sits under HKLM at BundleRegistryKeyBase followed by the related version.
            // For example, a base of "Base" and a version of "1.2.0" give
            // "HKEY_LOCAL_MACHINE\Base\1.2.0".
            string keyName = $@"HKEY_LOCAL_MACHINE\{variables.BundleRegistryKeyBase}\{relatedVersion}";
            string bundlePath = Registry.GetValue(keyName, "BundlePath", "") as string;

            // Registry.GetValue returns null for a missing key and the "" default for a missing
            // value; both leave the install path as it is.
            if (string.IsNullOrEmpty(bundlePath))
            {
                return;
            }

            Log(string.Format(
                WiXTextData.LogMessagePhase1PresetInstallPath,
                bundlePath,
                relatedVersion,
                keyName),
                LogLevelType.Info);

            // Goes through SetInstallPath so that the install validation also runs after the
            // preset.
            SetInstallPath(bundlePath);
        }

        private void SavePackageLogFile(string packageId)
        {
            try
            {
                // The install log and the rollback log are each copied only when the store names
                // one for this package.
                string installLogFile = variables.GetLogFile(packageId);

                if (!string.IsNullOrWhiteSpace(installLogFile))
                {
                    Log(string.Format(WiXTextData.LogMessageLogFilePackage, packageId, installLogFile),
                        LogLevelType.Debug);
                    CopyLogfile(installLogFile);
                }

                string rollbackLogFile = variables.GetRollbackLogFile(packageId);

                if (!string.IsNullOrWhiteSpace(rollbackLogFile))
                {
                    Log(string.Format(WiXTextData.LogMessageLogFilePackageRollback, packageId, rollbackLogFile),
                        LogLevelType.Debug);
                    CopyLogfile(rollbackLogFile);
                }
            }

            catch (Exception ex)
            {
                // Unlike WriteLog, which only logs copy failures, a failure here is passed to
                // FireError.
                FireError(ex);
            }
        }
    }
}
