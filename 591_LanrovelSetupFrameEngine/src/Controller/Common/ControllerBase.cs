using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Contracts.Parameters;
using Lanrovel.Setup.Frame.Engine.Controller.Common.Timing;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common
{
    /// <summary>
    /// The engine-independent part of the setup controller: the state, the log, the plugins and their steps, the
    /// package states, the progress and the licence. The engine-specific controller drives the phases.
    /// </summary>
    public abstract class ControllerBase : ISetupController
    {
        private readonly CancellationTokenSource cancelSource = new CancellationTokenSource();
        private readonly List<LogEntry> logEntries = new List<LogEntry>();
        private readonly PackageStateHelper packageStateHelper;
        private List<IPlugin> plugins = new List<IPlugin>();
        private ProgressHealth health;
        private ControllerState state = ControllerState.Boot;

        protected ControllerBase(ILicenseAccess access)
        {
            this.LicenseManager = access;
            this.packageStateHelper = new PackageStateHelper((msg, level) => this.Log(msg, level));
        }

        public event EventHandler<ControllerErrorEventArgs> Error;

        public event EventHandler<InitializedEventArgs> Initialized;

        public event EventHandler<LogEventArgs> LogReceived;

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<LicenceChangedEventArgs> LicenseChanged;

        public event EventHandler ApplicationEnd;

        public abstract LaunchActionType BootstrapperAction { get; }

        public abstract BuildConfigurationType BuildConfiguration { get; }

        public abstract ICommandParameters CommandLineOptions { get; }

        public abstract string Company { get; }

        public IBundle Content { get; protected set; }

        public InstallState DetectedInstallationState { get; private set; }

        public abstract string InstallPath { get; }

        public abstract int InstallPathMaxLength { get; }

        public bool IsRebootApproved { get; private set; }

        public bool IsReadyToInstall => this.State == ControllerState.ReadyToInstall;

        public bool IsRebootRequired { get; protected set; }

        public abstract bool IsSilent { get; }

        public abstract bool IsSilentUninstall { get; }

        public ILicenseInfo License { get; private set; }

        public ILicenseAccess LicenseManager { get; }

        public bool LicenseTermsAccepted { get; private set; }

        public abstract IMessageRepository Messages { get; }

        public abstract string PayloadPath { get; set; }

        public abstract string PredefinedLanguage { get; }

        public abstract ReleaseStateType ReleaseState { get; }

        public abstract string SourceLicenseFolder { get; }

        public abstract string SourcePath { get; }

        public ControllerState State
        {
            get => this.state;
            protected set
            {
                if (this.state == value)
                {
                    return;
                }

                this.Log(string.Format(ControllerTextData.LogMessageControllerStateChanged, nameof(this.State), value, nameof(this.BootstrapperAction), this.BootstrapperAction, nameof(this.IsSilent), this.IsSilent, nameof(this.IsRebootRequired), this.IsRebootRequired), LogLevelType.Debug);
                this.state = value;
                this.StateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }

        public abstract ViewCompositionOptions SuppressUiFlags { get; }

        public abstract string TargetLicensePath { get; }

        public abstract string TempFolder { get; }

        public abstract string Version { get; }

        public abstract VersionHandlingMode VersionMode { get; }

        /// <summary>The folder the bundle engine extracted the setup frame to; the plugins lie beside it.</summary>
        public string WorkingFolderPath => Path.GetDirectoryName(typeof(ControllerBase).Assembly.Location) ?? string.Empty;

        protected CancellationToken CancelToken => this.cancelSource.Token;

        protected RemainingTimeCalculator RemainingTime { get; private set; }

        protected IntPtr WindowHandle => IntPtr.Zero;

        public void ApproveReboot(bool approve)
        {
            this.IsRebootApproved = approve;
        }

        public void Cancel()
        {
            this.Log(ControllerTextData.LogMessageErrorCancel, LogLevelType.Warning);
            this.health |= ProgressHealth.Canceled;
            this.cancelSource.Cancel();
        }

        public abstract CustomSetting[] GetCustomSettings();

        public abstract string[] GetForbiddenProcessNames();

        public bool EstimatedRemainingTime(out TimeSpan time)
        {
            time = TimeSpan.Zero;
            return this.RemainingTime?.EstimateRemainingTime(out time) ?? false;
        }

        /// <summary>Warnings and errors of the log, as the health flags ask for them.</summary>
        public LogEntry[] GetLogs(ProgressHealth filter)
        {
            lock (this.logEntries)
            {
                return this.logEntries.Where(e => (filter.HasFlag(ProgressHealth.Warning) && e.Type == LogLevelType.Warning) ||
                                                  (filter.HasFlag(ProgressHealth.Error) && e.Type >= LogLevelType.Error)).ToArray();
            }
        }

        public virtual void Initialize()
        {
            this.State = ControllerState.Started;
            this.License = this.LicenseManager?.Read();
            this.plugins = new PluginLoader(this.WorkingFolderPath).Load().OrderBy(p => p.Priority).ToList();
            foreach (var plugin in this.plugins)
            {
                this.Log(string.Format(ControllerTextData.PluginLoaded, plugin.Name), LogLevelType.Verbose);
            }

            this.State = ControllerState.Engine;
        }

        public virtual void InstallNow()
        {
            // The licence is written to the store before anything is installed; a hidden removal keeps it.
            if (!this.IsSilentUninstall && this.License != null && this.LicenseManager != null && !this.LicenseManager.IsReadOnly)
            {
                this.License = this.LicenseManager.Register(this.License);
            }

            this.State = ControllerState.Running;
            this.RunPlugins(p => p.OnStep5StartInstall(this));
        }

        public void Log(string message)
        {
            this.Log(message, LogLevelType.Standard);
        }

        public virtual void Log(string message, LogLevelType level, bool showAsStep = false)
        {
            var entry = new LogEntry(message, null, level, showAsStep);
            lock (this.logEntries)
            {
                this.logEntries.Add(entry);
            }

            this.LogReceived?.Invoke(this, new LogEventArgs(entry));
        }

        public virtual void QuitApplication(ActionResultType result)
        {
            this.State = ControllerState.WaitToRelease;
            this.ApplicationEnd?.Invoke(this, EventArgs.Empty);
        }

        public abstract void SetInstallPath(string path);

        public virtual void SetLicense(ILicenseInfo lic)
        {
            this.License = lic;
            this.RunPlugins(p => p.OnStep3LicenseChange(this));
            this.LicenseChanged?.Invoke(this, new LicenceChangedEventArgs(lic));
        }

        public void SetLicenseTermsAccepted(bool accepted)
        {
            this.LicenseTermsAccepted = accepted;
            this.ValidateEnableInstall();
        }

        public abstract void SetOverride(string variableName, string value);

        /// <summary>Ends detection: sets the package states for the action, validates them and tells the front end.</summary>
        protected void EndInitialization()
        {
            this.DetectedInstallationState = this.packageStateHelper.GetCurrentState(this.Content);
            this.packageStateHelper.Initialize(this.Content, this.BootstrapperAction);
            this.packageStateHelper.Validate(this.Content, this.IsSilentUninstall);
            this.RemainingTime = new RemainingTimeCalculator(this.Content, (msg, level) => this.Log(msg, level));
            this.State = ControllerState.Configured;
            this.RunPlugins(p => p.OnStep2Initialized(this));
            if (this.IsSilentUninstall)
            {
                this.Log(ControllerTextData.HiddenRemovalPluginAction, LogLevelType.Verbose);
                this.RunPlugins(p => p.OnStep7HiddenRemoval(this));
            }

            this.ValidateEnableInstall();
            this.Initialized?.Invoke(this, new InitializedEventArgs());
        }

        protected void FireError(Exception ex)
        {
            this.health |= ProgressHealth.ErrorOccured;
            this.Log(ex.ToString(), LogLevelType.Error);
            this.Error?.Invoke(this, new ControllerErrorEventArgs(ex));
        }

        public ProgressHealth GetHealth() => this.health;

        protected string[] GetProcessNamesByExpression(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return new string[0];
            }

            Regex regex;
            try
            {
                regex = new Regex(expression, RegexOptions.IgnoreCase);
            }
            catch (ArgumentException)
            {
                this.Log(string.Format(ControllerTextData.ErrorInvalidBundleRegex, expression), LogLevelType.Error);
                return new string[0];
            }

            return Process.GetProcesses().Select(p => p.ProcessName).Where(name => regex.IsMatch(name)).Distinct().ToArray();
        }

        protected void RunPlugins(Action<IPlugin> step)
        {
            foreach (var plugin in this.plugins)
            {
                step(plugin);
            }
        }

        protected void SetProgress(int progress, string displayText)
        {
            this.Progress?.Invoke(this, new ProgressEventArgs(progress, displayText));
        }

        protected void SetProgress(int overallProgress, int packageProgress, string displayText = null)
        {
            this.Progress?.Invoke(this, new ProgressEventArgs(overallProgress, displayText) { PackageProgress = packageProgress });
        }

        /// <summary>Ends the run: copies the logs, lets the plugins finish and reports the last progress.</summary>
        protected void SetProgressAllDone(bool isSuccess)
        {
            this.WriteLog();
            this.RunPlugins(p => p.OnStep6InstallationDone(this, isSuccess));
            this.Log(string.Format(ControllerTextData.AllDone, this.IsRebootRequired), LogLevelType.Info);
            this.State = ControllerState.WaitToRelease;
            this.Progress?.Invoke(this, new ProgressEventArgs(100, null) { AllDone = true, IsSuccess = isSuccess });
        }

        protected void SetRollback()
        {
            this.health |= ProgressHealth.RollbackOccured;
        }

        protected void ValidateEnableInstall()
        {
            if (this.State < ControllerState.Configured || this.State > ControllerState.ReadyToInstall)
            {
                return;
            }

            var ready = !string.IsNullOrWhiteSpace(this.InstallPath);
            this.Log(string.Format(ControllerTextData.ReadyToInstallChanged, ready), LogLevelType.Verbose);
            this.State = ready ? ControllerState.ReadyToInstall : ControllerState.Configured;
        }

        /// <summary>Writes the setup's own log into the log folder.</summary>
        protected virtual void WriteLog()
        {
            if (string.IsNullOrWhiteSpace(this.TempFolder))
            {
                return;
            }

            Directory.CreateDirectory(this.TempFolder);
            lock (this.logEntries)
            {
                File.WriteAllLines(Path.Combine(this.TempFolder, "Setup.log"), this.logEntries.Select(e => $"{e.Timestamp:HH:mm:ss} {e.Type}: {e.Message}"));
            }
        }
    }
}
