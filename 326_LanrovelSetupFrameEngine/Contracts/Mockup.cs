/*
 * Lets the front end run with no installer engine. MockupSetupController keeps the install path,
 * licence, licence-terms and reboot choices the views set. It moves its state from Boot to
 * ReadyToInstall, Apply or WaitToRelease as the front end calls Initialize, InstallNow, Cancel or
 * QuitApplication, and raises StateChanged on each step. Members that would need the engine return
 * fixed values, empty arrays or null. MockupPackage is a package that has only a display name,
 * which also serves as its Id.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Contracts.Parameters;

namespace Lanrovel.Setup.Frame.Contracts.Mockup
{
    /// <summary>
    /// A setup controller without a bundle engine, for the front end started on its own: it holds the choices the
    /// front end makes and reports its state changes, and installs nothing.
    /// </summary>
    public class MockupSetupController : ISetupController
    {
        /// <summary>
        /// Starts at Boot; only the State setter changes it, so each change goes through
        /// StateChanged.
        /// </summary>
        private ControllerState state = ControllerState.Boot;

        public event EventHandler<InitializedEventArgs> Initialized;

        public event EventHandler<LogEventArgs> LogReceived;

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ControllerErrorEventArgs> Error;

        public event EventHandler<LicenceChangedEventArgs> LicenseChanged;

        public event EventHandler ApplicationEnd;

        public LaunchActionType BootstrapperAction => LaunchActionType.Install;

        public BuildConfigurationType BuildConfiguration => default(BuildConfigurationType);

        public ICommandParameters CommandLineOptions => null;

        public string Company => string.Empty;

        public IBundle Content => null;

        public InstallState DetectedInstallationState => InstallState.NotInstalled;

        public string InstallPath { get; private set; } = string.Empty;

        public int InstallPathMaxLength => 260;

        public bool IsRebootApproved { get; private set; }

        public bool IsRebootRequired => false;

        public bool IsSilent => false;

        public bool IsSilentUninstall => false;

        public ILicenseInfo License { get; private set; }

        public ILicenseAccess LicenseManager => null;

        /// <summary>
        /// True from Initialize until the next InstallNow, Cancel or QuitApplication.
        /// </summary>
        public bool IsReadyToInstall => this.State == ControllerState.ReadyToInstall;

        public bool LicenseTermsAccepted { get; private set; }

        public IMessageRepository Messages => null;

        public string PayloadPath { get; set; }

        public string PredefinedLanguage => null;

        public ReleaseStateType ReleaseState => default(ReleaseStateType);

        public string SourceLicenseFolder => string.Empty;

        public string SourcePath => string.Empty;

        public ControllerState State
        {
            get => this.state;
            // Raises StateChanged on every assignment, even when the value is unchanged, so
            // handlers can see the same state twice.
            private set
            {
                this.state = value;
                this.StateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }

        public ViewCompositionOptions SuppressUiFlags => ViewCompositionOptions.None;

        public string TargetLicensePath => string.Empty;

        public string TempFolder => System.IO.Path.GetTempPath();

        public string Version => "1.0.0.0";

        public VersionHandlingMode VersionMode => VersionHandlingMode.Standard;

        public string WorkingFolderPath => Environment.CurrentDirectory;

        public void ApproveReboot(bool approve) => this.IsRebootApproved = approve;

        /// <summary>
        /// Cancel and QuitApplication both end in WaitToRelease; only QuitApplication also raises
        /// ApplicationEnd.
        /// </summary>
        public void Cancel() => this.State = ControllerState.WaitToRelease;

        public CustomSetting[] GetCustomSettings() => new CustomSetting[0];

        /// <summary>
        /// Never has an estimate: always reports false with a zero time.
        /// </summary>
        public bool EstimatedRemainingTime(out TimeSpan time)
        {
            time = TimeSpan.Zero;
            return false;
        }

        public ProgressHealth GetHealth() => ProgressHealth.Ok;

        public LogEntry[] GetLogs(ProgressHealth filter) => new LogEntry[0];

        public string[] GetForbiddenProcessNames() => new string[0];

        /// <summary>
        /// The state is set before Initialized fires, so Initialized handlers already see
        /// IsReadyToInstall as true and have received a StateChanged for ReadyToInstall.
        /// </summary>
        public void Initialize()
        {
            this.State = ControllerState.ReadyToInstall;
            this.Initialized?.Invoke(this, new InitializedEventArgs());
        }

        /// <summary>
        /// Only switches to Apply; nothing in this class raises Progress or Error, so no progress
        /// follows.
        /// </summary>
        public void InstallNow() => this.State = ControllerState.Apply;

        public void Log(string message) => this.Log(message, LogLevelType.Info);

        /// <summary>
        /// Each call raises one LogReceived with a new entry whose second argument is null; with no
        /// subscriber the message goes nowhere.
        /// </summary>
        public void Log(string message, LogLevelType level, bool showAsStep = false) =>
            this.LogReceived?.Invoke(this, new LogEventArgs(new LogEntry(message, null, level, showAsStep)));

        /// <summary>
        /// The result argument is not used; StateChanged for WaitToRelease is raised before
        /// ApplicationEnd.
        /// </summary>
        public void QuitApplication(ActionResultType result)
        {
            this.State = ControllerState.WaitToRelease;
            this.ApplicationEnd?.Invoke(this, EventArgs.Empty);
        }

        public void SetInstallPath(string path) => this.InstallPath = path;

        /// <summary>
        /// Stores the licence and raises LicenseChanged every time, also for null or the same
        /// licence.
        /// </summary>
        public void SetLicense(ILicenseInfo license)
        {
            this.License = license;
            this.LicenseChanged?.Invoke(this, new LicenceChangedEventArgs(license));
        }

        public void SetLicenseTermsAccepted(bool accepted) => this.LicenseTermsAccepted = accepted;

        /// <summary>
        /// Overrides are not kept.
        /// </summary>
        public void SetOverride(string variableName, string value)
        {
        }
    }

    /// <summary>A package for the front end started on its own; it has only a name and the states it is given.</summary>
    public class MockupPackage : IPackage
    {
        /// <summary>
        /// The display name is also the Id, so two packages with the same name share an Id.
        /// </summary>
        public MockupPackage(string displayName)
        {
            this.DisplayName = displayName;
        }

        public PackageStateType CurrentState { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; }

        /// <summary>
        /// Returns a new empty array on each read.
        /// </summary>
        public IEnumerable<IFeature> Features => new IFeature[0];

        public PackageFlags Flags { get; set; }

        public bool HasInstallCondition { get; set; }

        public string Id => this.DisplayName;

        public long InstalledSize { get; set; }

        public RelatedOperationType RelatedOperation { get; set; }

        public string RelatedVersion { get; set; }

        public RequestStateType RequestedState { get; set; }

        public IPackageSettings Settings { get; set; }

        public string Version { get; set; }
    }
}
