/*
 * Drives a WiX Burn bootstrapper through three engine phases (detect, plan and apply), keeping the
 * shared Content model, the WiX variables and the base controller's progress state in step with
 * engine callbacks. Initialize reads the bundle data into Content, subscribes the detect handlers
 * and calls Detect; those handlers record current package, feature and related-bundle state, and
 * DetectComplete unsubscribes them and ends initialization. InstallNow subscribes the plan
 * handlers, which push each package's and feature's RequestedState into the engine; PlanComplete
 * runs plugins and, unless cancelled, starts apply. The apply handlers report progress, copy
 * package logs, flag reboots and finally compute overall success from the health flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Engine.Controller.Common;
using Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class WiXSetupController : ControllerBase
    {
        private readonly BootstrapperApplication ba;
        private readonly IWxlTranslations translations;
        private readonly IWiXVariables variables;

        public WiXSetupController(BootstrapperApplication ba, ILicenseAccess access, IWiXVariables variables,
            IWxlTranslations translations) : base(access)
        {
            this.translations = translations;
            this.ba = ba;
            // The null check comes before any member access on the bootstrapper application,
            // because the event subscription and GetIsSilentUninstall both read from it.
            if (this.ba == null) throw new InvalidOperationException(WiXTextData.ErrorWiXControllerNeedsBootstrapperApplication);
            this.ba.Error += OnEngineError;
            this.variables = variables;
            // Must run after the field assignment above, since GetIsSilentUninstall reads the
            // command's Display and Action.
            this.variables.SetIsHiddenUninstall(this.GetIsSilentUninstall());
            this.Messages = new WiXMessageRepository(this.translations);
        }

        public override LaunchActionType BootstrapperAction => EnumConverter.Convert(this.ba.Command.Action);
        public override BuildConfigurationType BuildConfiguration => this.variables.BuildConfiguration;
        public override string Company => this.variables.LicenseCompanyName;
        public override string InstallPath => this.variables.InstallPath;
        public override int InstallPathMaxLength => this.variables.InstallPathMaxLength;
        /// <summary>
        /// Any display mode other than Full counts as silent, so Passive, None and Embedded all
        /// make this true.
        /// </summary>
        public override bool IsSilent => this.ba.Command.Display != Display.Full;
        public override bool IsSilentUninstall => this.GetIsSilentUninstall();
        public override IMessageRepository Messages { get; }
        public override string PayloadPath
        {
            get => this.variables.PayloadPath;
            set => this.variables.PayloadPath = value;
        }
        public override ReleaseStateType ReleaseState => this.variables.ReleaseState;
        public override string SourceLicenseFolder => this.variables.SourceLicenseFolder;
        public override string SourcePath => this.variables.OriginalSource;
        public override ViewCompositionOptions SuppressUiFlags
        {
            get
            {
                // The flags come from the variables, and the mode switch may be suppressed on top
                // of them. Example: ShowAdvancedModeSwitch is set and CommandParameters.HasSwitch
                // reports it absent, so SuppressModeSwitch is OR-ed in. A blank value returns the
                // flags unchanged.
                var suppressUiFlags = this.variables.SuppressUiFlags;
                string showAdvanced = this.variables.ShowAdvancedModeSwitch;
                if (string.IsNullOrWhiteSpace(showAdvanced)) return suppressUiFlags;
                if (!CommandParameters.HasSwitch(showAdvanced, null)) suppressUiFlags |= ViewCompositionOptions.SuppressModeSwitch;
                return suppressUiFlags;
            }
        }
        public override string TargetLicensePath => this.variables.TargetLicenseFolder;
        public override string TempFolder => this.variables.TargetLogFolder;
        public override string Version => this.variables.Version;
        public override VersionHandlingMode VersionMode => this.variables.VersionMode;

        public override CustomSetting[] GetCustomSettings() => this.variables.GetCustomSettings();

        public override string[] GetForbiddenProcessNames()
        {
            // A null expression is replaced by an empty string before matching.
            return GetProcessNamesByExpression(this.variables.ForbiddenProcessNameExpression ?? "");
        }

        public override void Initialize()
        {
            // Logs the launch action, upgrade code and full command line before base
            // initialization, then starts detection; StartPhase1 depends on the base state being
            // set up first.
            this.Log(string.Format(WiXTextData.LogMessageWiXControllerCreated, this.ba.Command.Action,
                         this.variables.UpgradeCode), LogLevelType.Info);
            this.Log(string.Format("{0} Display:{1}, LayoutDirectory:{2}, ", WiXTextData.LogMessageCommandContent,
                    this.ba.Command.Display, this.ba.Command.LayoutDirectory) +
                     string.Format("Passthrough:{0}, Relation:{1} Restart:{2}, ", this.ba.Command.Passthrough,
                         this.ba.Command.Relation, this.ba.Command.Restart) + string.Format("Resume:{0}",
                         this.ba.Command.Resume), LogLevelType.Info);
            base.Initialize();
            this.StartPhase1();
        }

        public override void InstallNow()
        {
            // Base bookkeeping runs first, then planning starts; apply follows only from
            // OnPhase2_PlanComplete.
            base.InstallNow();
            this.StartPhase2();
        }

        public override void Log(string message, LogLevelType level, bool showAsStep = false)
        {
            var logLevel = EnumConverter.Convert(level);
            // Messages beginning with "MsiMessage:" go to the engine log unchanged; every other
            // message gets the log prefix. The base logger always receives the message without the
            // prefix.
            var output = message.StartsWith("MsiMessage:") ? message : WiXTextData.LogFilePrefix + " " + message;
            // The null-conditional calls let logging continue when no engine is attached, while
            // the base log still receives the message.
            this.ba?.Engine?.Log(logLevel, output);
            base.Log(message, level, showAsStep);
        }

        public override void QuitApplication(ActionResultType result)
        {
            base.QuitApplication(result);
            // The engine gets the numeric value of the result enum as its exit code, after base
            // shutdown handling.
            this.ba.Engine.Quit((int)result);
        }

        public override void SetInstallPath(string path)
        {
            // Every path change, including the registry preset during detection, re-runs install
            // validation.
            this.variables.InstallPath = path;
            this.ValidateEnableInstall();
        }

        public override void SetLicense(ILicenseInfo lic)
        {
            base.SetLicense(lic);
            // Only non-blank license values overwrite the variables. A null license leaves them
            // untouched, but base handling and validation still run.
            if (!string.IsNullOrWhiteSpace(lic?.CompanyName)) this.variables.LicenseCompanyName = lic.CompanyName;
            if (!string.IsNullOrWhiteSpace(lic?.UserName)) this.variables.LicenseUserName = lic.UserName;
            this.ValidateEnableInstall();
        }

        public override void SetOverride(string variableName, string value)
        {
            this.variables.SetVariableOverride(variableName, value);
        }

        protected bool HandleCancellation(ResultEventArgs e)
        {
            // Returns false without touching the event while no cancellation is requested.
            // Otherwise the result is forced to Cancel, and the warning is logged only when the
            // engine had not already chosen Cancel.
            if (!this.CancelToken.IsCancellationRequested) return false;

            if (e.Result != Result.Cancel)
                this.Log(WiXTextData.LogMessageCancelEvent, LogLevelType.Warning);

            e.Result = Result.Cancel;
            return true;
        }

        protected void OnPhase1_DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Detect handlers are removed before EndInitialization so later detect callbacks no
            // longer update Content.
            this.ba.DetectRelatedBundle -= this.OnPhase1_DetectRelatedBundle;
            this.ba.DetectPackageComplete -= this.OnPhase1_PackageDetected;
            this.ba.DetectRelatedMsiPackage -= this.OnPhase1_RelatedMsiPackageDetected;
            this.ba.DetectMsiFeature -= this.OnPhase1_FeatureMsiDetected;
            this.ba.DetectComplete -= this.OnPhase1_DetectComplete;

            try
            {
                // Runs on an engine callback, so exceptions are routed to FireError rather than
                // thrown back into the engine.
                this.EndInitialization();
            }
            catch (Exception ex)
            {
                this.FireError(ex);
            }
        }

        protected void OnPhase1_DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            this.Log(string.Format(WiXTextData.LogMessagePhase1BundleDetected, e.Operation, e.BundleTag, e.ProductCode,
                e.RelationType, e.Version), LogLevelType.Info);
            // Each related bundle version triggers a registry lookup that may preset the install
            // path, then the related operation is stored on Content.
            this.PresetInstallPath(e.Version);
            this.Content.SetOperation(e.Operation);
        }

        protected void OnPhase1_FeatureMsiDetected(object sender, DetectMsiFeatureEventArgs e)
        {
            this.Log(string.Format(WiXTextData.LogMessagePhase1MsiFeatureDetected, e.FeatureId, e.PackageId, e.State),
                LogLevelType.Info);
            // Unknown package or feature ids are ignored without logging beyond the detection
            // message.
            var package = this.Content.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);
            package?.Features.FirstOrDefault(feat => feat.FeatureId == e.FeatureId)?.SetCurrentState(e.State);
        }

        protected void OnPhase1_PackageDetected(object sender, DetectPackageCompleteEventArgs e)
        {
            // The display name in the log may be null when the id is not in Content; the state is
            // then discarded.
            var package = this.Content.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);
            this.Log(string.Format(WiXTextData.LogMessagePhase1PackageDetected, e.PackageId, package?.DisplayName,
                e.State), LogLevelType.Info);
            package?.SetCurrentState(e.State);
        }

        protected void OnPhase1_RelatedMsiPackageDetected(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            this.Log(string.Format(WiXTextData.LogMessagePhase1RelatedMsiPackageDetected, e.PackageId, e.Operation,
                e.PerMachine, e.ProductCode, e.Version), LogLevelType.Info);
            // The related version is stored as its string form, and nothing is stored for unknown
            // packages.
            var package = this.Content.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);
            package?.SetRelatedOperation(e.Operation, e.Version.ToString());
        }

        protected void OnPhase2_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // Plan handlers are unsubscribed before continuing so a later plan does not run
            // through them again.
            this.ba.PlanPackageBegin -= this.OnPhase2_SetPackagePlannedState;
            this.ba.PlanMsiFeature -= this.OnPhase2_SetFeaturePlannedState;
            this.ba.PlanComplete -= this.OnPhase2_PlanComplete;

            try
            {
                this.RunPlugins(a => a.OnStep4PlanningComplete(this));
                // A cancellation requested during planning stops here: plugins still run, but
                // apply is never started.
                if (!this.CancelToken.IsCancellationRequested) this.StartPhase3();
            }
            catch (Exception ex)
            {
                this.FireError(ex);
            }
        }

        protected void OnPhase2_SetFeaturePlannedState(object sender, PlanMsiFeatureEventArgs e)
        {
            // Only packages without an install condition are searched, so a feature of a
            // conditional package is not matched and takes the error-logging branch, leaving the
            // engine's planned state as it was.
            var feature = this.Content.Packages.Where(a => a.Id == e.PackageId && !a.HasInstallCondition)
                .SelectMany(a => a.Features).FirstOrDefault(a => a.FeatureId == e.FeatureId);
            if (feature != null)
            {
                e.State = EnumConverter.Convert(feature.RequestedState);
                this.Log(string.Format(WiXTextData.LogMessagePhase2SettingFeatureState, e.FeatureId, e.State),
                    LogLevelType.Debug);
            }
            else
            {
                this.Log(string.Format(WiXTextData.LogMessagePhase2MissingFeature, e.FeatureId, e.PackageId),
                    LogLevelType.Error);
            }
        }

        protected void OnPhase2_SetPackagePlannedState(object sender, PlanPackageBeginEventArgs e)
        {
            var package = this.Content.Packages.FirstOrDefault(a => a.Id == e.PackageId);

            // Packages not found in Content keep the engine's own planned state.
            if (package == null) return;
            // A conditional package with no requested state is left to the engine's default, so
            // its condition decides the outcome rather than the controller.
            if (package.HasInstallCondition && package.RequestedState == RequestStateType.None)
            {
                this.Log(string.Format(WiXTextData.LogMessagePhase2SettingPackageStateSkipped, e.PackageId),
                    LogLevelType.Debug);
                return;
            }

            e.State = EnumConverter.Convert(package.RequestedState);
            this.Log(string.Format(WiXTextData.LogMessagePhase2SettingPackageState, e.PackageId, e.State),
                LogLevelType.Debug);
        }

        protected void OnPhase3_ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            this.Log(WiXTextData.LogMessagePhase3StartApply, LogLevelType.Info);
        }

        protected void OnPhase3_ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // All apply handlers except Shutdown are removed here; Shutdown stays subscribed
            // because it fires after apply completes.
            this.ba.ApplyComplete -= this.OnPhase3_ApplyComplete;
            this.ba.ExecuteMsiMessage -= this.OnPhase3_ExecuteMsiMessage;
            this.ba.Progress -= this.OnPhase3_Progress;
            this.ba.ExecutePackageBegin -= this.OnPhase3_ExecutePackageBegin;
            this.ba.ApplyBegin -= this.OnPhase3_ApplyBegin;
            this.ba.ExecutePackageComplete -= this.OnPhase3_ExecutePackageComplete;

            try
            {
                var health = this.GetHealth();
                this.Log(string.Format(WiXTextData.LogMessagePhase3Complete, e.Result, health, e.Status),
                    LogLevelType.Info);
                // Success requires none of the Failed, Canceled or Rollback bits in the health
                // flags. For example, health Canceled gives a non-zero mask, so allDone is false
                // even when the engine result is not Error.
                var successed = (health & (ProgressHealth.Failed | ProgressHealth.Canceled | ProgressHealth.Rollback)) == 0;
                var allDone = e.Result != Result.Error && successed;
                this.SetProgressAllDone(allDone);
            }
            catch (Exception ex)
            {
                this.FireError(ex);
            }
        }

        protected void OnPhase3_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Builds one debug line per MSI message. Example: package P, data "a" and "b", result
            // Ok gives a tab, then "P (type): text --> Ok Data:a, b".
            var sb = new StringBuilder();
            sb.AppendFormat("\t{0} ({1}): {2}", e.PackageId, e.MessageType, e.Message);
            if (e.Result != Result.None) sb.Append($" --> {e.Result}");
            if (e.Data.Any()) sb.Append(" Data:");
            foreach (var str in e.Data)
            {
                sb.Append(str);
                sb.Append(", ");
            }

            // Strips the trailing ", " left after the last data item; this only happens when data
            // was appended.
            if (e.Data.Any()) sb.Remove(sb.Length - 2, 2);
            this.Log(sb.ToString(), LogLevelType.Debug);
        }

        protected void OnPhase3_ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // The display name is looked up among the packages first, then among the
            // prerequisites; it stays null or empty when neither matches.
            var info = this.Content.Packages.Where(a => a.Id == e.PackageId).Select(a => a.DisplayName).FirstOrDefault();
            if (string.IsNullOrEmpty(info))
                info = this.Content.PreRequirements.Where(a => a.Id == e.PackageId).Select(a => a.DisplayName)
                    .FirstOrDefault();
            // An execute-begin with ShouldExecute false is treated as rollback and marks the run,
            // which later makes OnPhase3_ApplyComplete report failure.
            var rollback = !e.ShouldExecute;
            if (rollback) this.SetRollback();
            // Resets package progress to 0 and shows the package name, leaving overall progress as
            // it is.
            this.SetProgress(null, 0, info);
            this.RemainingTime.SetCurrentPackage(e.PackageId);
            this.Log(string.Format(WiXTextData.LogMessagePhase3ExecutePackageBegin, e.PackageId, info, rollback),
                LogLevelType.Info);
            if (rollback) this.Log(string.Format(WiXTextData.LogMessagePhase3Rollback, e.PackageId), LogLevelType.Error);
        }

        protected void OnPhase3_ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            this.Log(string.Format(WiXTextData.LogMessagePhase3ExecutePackageComplete, e.PackageId, e.Restart, e.Status,
                e.Result), LogLevelType.Info);
            this.SavePackageLogFile(e.PackageId);
            // Any restart value other than None marks a reboot as required; OnPhase3_Shutdown only
            // requests it if it is also approved.
            if (e.Restart != ApplyRestart.None) this.IsRebootRequired = true;
            this.SetProgress(null, 100, null);
        }

        protected void OnPhase3_Progress(object sender, ProgressEventArgs e)
        {
            // Once cancelled, progress updates stop and each progress callback returns Cancel to
            // the engine.
            if (this.HandleCancellation(e))
                return;
            this.SetProgress(e.OverallPercentage, e.ProgressPercentage, null);
        }

        protected void StartPhase1()
        {
            this.SetProgress(0, 0, "");
            // The bundle data is read from the working folder, and its application title becomes
            // the bundle's Add/Remove Programs list name before any plugin sees Content.
            var reader = new BootstrapperApplicationDataReader(this.translations, this.WorkingFolderPath);
            this.Content = reader.Read(null);
            this.variables.BundleArpListName = this.Content.SetupApplicationTitle;

            // Debug builds also write diagnostic output about the working folder and config file
            // into temp.
            if (this.BuildConfiguration == BuildConfigurationType.Debug)
            {
                var debugInfoWriter = new DebugInfoWriter((msg, lvl) => this.Log(msg, lvl));
                debugInfoWriter.CreateDebugOutputInTemp(this.WorkingFolderPath, reader.ConfigFilePath);
            }

            // Plugins run before the detect handlers are attached, so they can adjust Content
            // before detection fills in its state.
            this.RunPlugins(a => a.OnStep1PreInitialize(this));

            this.ba.DetectRelatedBundle += this.OnPhase1_DetectRelatedBundle;
            this.ba.DetectPackageComplete += this.OnPhase1_PackageDetected;
            this.ba.DetectRelatedMsiPackage += this.OnPhase1_RelatedMsiPackageDetected;
            this.ba.DetectMsiFeature += this.OnPhase1_FeatureMsiDetected;
            this.ba.DetectComplete += this.OnPhase1_DetectComplete;
            // Without an engine, detection is not started, so DetectComplete and EndInitialization
            // are never reached on this path.
            this.ba.Engine?.Detect();
        }

        protected void StartPhase2()
        {
            this.ba.PlanPackageBegin += this.OnPhase2_SetPackagePlannedState;
            this.ba.PlanMsiFeature += this.OnPhase2_SetFeaturePlannedState;
            this.ba.PlanComplete += this.OnPhase2_PlanComplete;
            // Handlers must be attached before Plan, because the engine raises plan callbacks
            // during that call. The plan uses the action from the command line.
            this.ba.Engine?.Plan(this.ba.Command.Action);
        }

        protected void StartPhase3()
        {
            this.ba.ExecuteMsiMessage += this.OnPhase3_ExecuteMsiMessage;
            this.ba.Progress += this.OnPhase3_Progress;
            this.ba.ExecutePackageBegin += this.OnPhase3_ExecutePackageBegin;
            this.ba.ExecutePackageComplete += this.OnPhase3_ExecutePackageComplete;
            this.ba.ApplyBegin += this.OnPhase3_ApplyBegin;
            this.ba.ApplyComplete += this.OnPhase3_ApplyComplete;
            this.ba.Shutdown += this.OnPhase3_Shutdown;
            // Apply is called with a zero parent window handle after all apply handlers are
            // attached.
            this.ba.Engine?.Apply(IntPtr.Zero);
        }

        protected override void WriteLog()
        {
            this.Log(string.Format(WiXTextData.LogMessageLogTargetFolder, this.TempFolder), LogLevelType.Debug);
            try
            {
                var logFile = this.variables.MainLogFile;
                this.Log(string.Format(WiXTextData.LogMessageLogMainLog, logFile), LogLevelType.Debug);
                // Failure to copy the main log is only logged, so the base log writing still runs.
                this.CopyLogfile(logFile);
            }
            catch (Exception ex)
            {
                this.Log(ex.ToString(), LogLevelType.Error);
            }

            base.WriteLog();
        }

        private void CopyLogfile(string logFile)
        {
            // The target folder is created even when no log file will be copied.
            if (!Directory.Exists(this.TempFolder)) Directory.CreateDirectory(this.TempFolder);

            if (string.IsNullOrWhiteSpace(logFile) || !File.Exists(logFile))
            {
                this.Log(string.Format(WiXTextData.LogMessageLogFileMissing, logFile), LogLevelType.Debug);
                return;
            }

            // Copies by file name only into the target folder and overwrites an existing copy, so
            // logs with the same name in different folders replace each other.
            File.Copy(logFile, Path.Combine(this.TempFolder, Path.GetFileName(logFile)), true);
        }

        private bool GetIsSilentUninstall()
        {
            // True only when the display is not Full and the action is Uninstall.
            if (!this.IsSilent) return false;
            return this.ba.Command.Action == LaunchAction.Uninstall;
        }

        private void OnEngineError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            try
            {
                // A positive error code is thrown and caught right away so it reaches FireError as
                // a WixEngineException. Any other code is logged, and the engine is told to ignore
                // it.
                if (e.ErrorCode > 0)
                    throw new WixEngineException(e);

                this.Log($"{e.ErrorType}: {e.ErrorMessage} @{e.PackageId} ({e.ErrorCode})", LogLevelType.Error);
                e.Result = Result.Ignore;
            }
            catch (Exception ex)
            {
                this.FireError(ex);
            }
        }

        private void OnPhase3_Shutdown(object sender, ShutdownEventArgs e)
        {
            // A restart is requested only when a package reported one and the reboot was approved;
            // otherwise the engine's shutdown result is left unchanged.
            if (this.IsRebootRequired && this.IsRebootApproved) e.Result = Result.Restart;
        }

        private void PresetInstallPath(Version relatedVersion)
        {
            var keyPath = $@"HKEY_LOCAL_MACHINE\{this.variables.BundleRegistryKeyBase}\{relatedVersion}";
            var path = Registry.GetValue(keyPath, "BundlePath", "") as string;
            if (string.IsNullOrEmpty(path)) return;
            this.Log(string.Format(WiXTextData.LogMessagePhase1PresetInstallPath, path, relatedVersion, keyPath),
                LogLevelType.Info);
            this.SetInstallPath(path);
        }

        private void SavePackageLogFile(string packageId)
        {
            try
            {
                // Both the package log and its rollback log are copied when the variables name
                // them; an exception in either copy goes to FireError.
                var logFile = this.variables.GetLogFile(packageId);

                if (!string.IsNullOrWhiteSpace(logFile))
                {
                    this.Log(string.Format(WiXTextData.LogMessageLogFilePackage, packageId, logFile), LogLevelType.Debug);
                    this.CopyLogfile(logFile);
                }

                var rollbackFile = this.variables.GetRollbackLogFile(packageId);
                if (!string.IsNullOrWhiteSpace(rollbackFile))
                {
                    this.Log(string.Format(WiXTextData.LogMessageLogFilePackageRollback, packageId, rollbackFile),
                        LogLevelType.Debug);
                    this.CopyLogfile(rollbackFile);
                }
            }
            catch (Exception ex)
            {
                this.FireError(ex);
            }
        }
    }
}
