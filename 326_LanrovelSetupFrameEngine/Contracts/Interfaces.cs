/*
 * Declares the contracts between the setup engine, its front ends and its plugins. Plugins receive
 * ISetupConfig in each numbered step, a mostly read-only view of the running setup;
 * ISetupController extends that view with the events and commands a front end drives it by. The
 * bundle, package, feature and settings interfaces describe the installable content, and
 * CustomSetting and LogEntry are small immutable records that the config and log hand out.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Contracts.Parameters;

namespace Lanrovel.Setup.Frame.Contracts
{
    /// <summary>A front end that runs the setup: the GUI or the silent one.</summary>
    public interface ISetupApplication
    {
        void Run();
    }

    /// <summary>A setup plugin; the engine loads every Lanrovel.Setup.Plugin.*.dll beside it and calls the steps in order of Priority.</summary>
    public interface IPlugin
    {
        string Name { get; }

        int Priority { get; }

        void OnStep1PreInitialize(ISetupConfig config);

        void OnStep2Initialized(ISetupConfig config);

        void OnStep3LicenseChange(ISetupConfig config);

        void OnStep4PlanningComplete(ISetupConfig config);

        void OnStep5StartInstall(ISetupConfig config);

        /// <summary>
        /// This step alone gets a success flag besides the config; every other step gets only the
        /// config.
        /// </summary>
        void OnStep6InstallationDone(ISetupConfig config, bool success);

        void OnStep7HiddenRemoval(ISetupConfig config);
    }

    /// <summary>What the plugins see of a running setup.</summary>
    public interface ISetupConfig
    {
        LaunchActionType BootstrapperAction { get; }

        BuildConfigurationType BuildConfiguration { get; }

        ICommandParameters CommandLineOptions { get; }

        string Company { get; }

        IBundle Content { get; }

        InstallState DetectedInstallationState { get; }

        string InstallPath { get; }

        int InstallPathMaxLength { get; }

        bool IsRebootApproved { get; }

        bool IsRebootRequired { get; }

        bool IsSilent { get; }

        bool IsSilentUninstall { get; }

        ILicenseInfo License { get; }

        bool LicenseTermsAccepted { get; }

        IMessageRepository Messages { get; }

        /// <summary>
        /// PayloadPath is the only member of ISetupConfig with a setter, so a plugin holding the
        /// config can change it.
        /// </summary>
        string PayloadPath { get; set; }

        ReleaseStateType ReleaseState { get; }

        string SourceLicenseFolder { get; }

        string SourcePath { get; }

        ControllerState State { get; }

        /// <summary>
        /// SuppressUiFlags is a flag set of ViewCompositionOptions, so one value can carry several
        /// suppress options at once.
        /// </summary>
        ViewCompositionOptions SuppressUiFlags { get; }

        string TargetLicensePath { get; }

        string TempFolder { get; }

        string Version { get; }

        VersionHandlingMode VersionMode { get; }

        string WorkingFolderPath { get; }

        /// <summary>
        /// Each call returns an array; finding a setting by name is left to the caller, and the
        /// contract does not exclude duplicate names.
        /// </summary>
        CustomSetting[] GetCustomSettings();

        string[] GetForbiddenProcessNames();

        ProgressHealth GetHealth();

        /// <summary>
        /// showAsStep defaults to false; C# compiles the default into each call site, so callers
        /// built against this interface keep false until they are rebuilt.
        /// </summary>
        void Log(string message, LogLevelType level, bool showAsStep = false);
    }

    /// <summary>The setup engine as the front ends drive it.</summary>
    public interface ISetupController : ISetupConfig
    {
        event EventHandler<InitializedEventArgs> Initialized;

        event EventHandler<LogEventArgs> LogReceived;

        event EventHandler<ProgressEventArgs> Progress;

        event EventHandler<StateChangedEventArgs> StateChanged;

        event EventHandler<ControllerErrorEventArgs> Error;

        event EventHandler<LicenceChangedEventArgs> LicenseChanged;

        event EventHandler ApplicationEnd;

        ILicenseAccess LicenseManager { get; }

        bool IsReadyToInstall { get; }

        string PredefinedLanguage { get; }

        void ApproveReboot(bool approve);

        /// <summary>Gives the estimated time the installation still takes, when there is an estimate.</summary>
        bool EstimatedRemainingTime(out TimeSpan time);

        /// <summary>The log entries of the levels that the health flags name (warnings, errors).</summary>
        LogEntry[] GetLogs(ProgressHealth filter);

        void Cancel();

        void Initialize();

        void InstallNow();

        /// <summary>
        /// This one-string overload sits beside the inherited three-argument Log, whose level has
        /// no default, so Log(message) on a controller always binds here.
        /// </summary>
        void Log(string message);

        /// <summary>
        /// The result's numeric value is the exit code, so QuitApplication(ActionResultType.Cancel)
        /// carries 3.
        /// </summary>
        void QuitApplication(ActionResultType result);

        void SetInstallPath(string path);

        void SetLicense(ILicenseInfo license);

        void SetLicenseTermsAccepted(bool accepted);

        void SetOverride(string variableName, string value);
    }

    /// <summary>Resolves the front end's views and services from its container.</summary>
    public interface IResolver
    {
        object Resolve(Type type);

        /// <summary>
        /// The class constraint excludes value types; Resolve(Type) above returns object, so its
        /// caller must cast the result itself.
        /// </summary>
        T Resolve<T>() where T : class;
    }

    /// <summary>The texts the setup shows, in the current UI language.</summary>
    public interface IMessageRepository
    {
        string ForbiddenProcessMessage { get; }

        string GoodByeMessage { get; }

        string LicenseAgreementUrl { get; }

        string LicenseTerms { get; }

        string PrivacyLinkUrl { get; }

        string ProductTitle { get; }

        string WelcomeMessage { get; }

        string WelcomeMessageShort { get; }
    }

    public interface IBundle
    {
        /// <summary>
        /// Packages and PreRequirements are sequences, not lists, so a caller that reads them twice
        /// may enumerate them twice.
        /// </summary>
        IEnumerable<IPackage> Packages { get; }

        IEnumerable<IPrerequirement> PreRequirements { get; }

        string SetupApplicationTitle { get; }

        string SetupShortTitle { get; }
    }

    public interface IPrerequirement
    {
        string DisplayName { get; }

        string Id { get; }
    }

    public interface IPackage
    {
        PackageStateType CurrentState { get; }

        string Description { get; }

        string DisplayName { get; }

        IEnumerable<IFeature> Features { get; }

        PackageFlags Flags { get; }

        bool HasInstallCondition { get; }

        string Id { get; }

        long InstalledSize { get; }

        RelatedOperationType RelatedOperation { get; }

        string RelatedVersion { get; }

        /// <summary>
        /// RequestedState is the only settable member of IPackage; because RequestStateType has
        /// aliases, setting Install or Add stores the same value, Present.
        /// </summary>
        RequestStateType RequestedState { get; set; }

        IPackageSettings Settings { get; }

        string Version { get; }
    }

    public interface IFeature
    {
        /// <summary>
        /// Both states of a feature are settable, unlike a package's CurrentState.
        /// </summary>
        FeatureStateType CurrentState { get; set; }

        string Description { get; }

        string FeatureId { get; }

        string PackageId { get; }

        FeatureStateType RequestedState { get; set; }

        string Title { get; }
    }

    public interface IPackageSettings
    {
        TimeSpan Duration { get; }

        IEnumerable<ITranslation> FeatureTitles { get; }

        string IconFilepath { get; }

        string MasterId { get; }

        PackageModeFlags Mode { get; }

        string TranslationForId { get; }
    }

    public interface ITranslation
    {
        string Id { get; }

        string Title { get; }
    }

    /// <summary>One setting of the bundle that plugins read by name.</summary>
    public class CustomSetting
    {
        public CustomSetting(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        /// <summary>
        /// Interpolation gives name=value, so Name Mode with Value Full prints Mode=Full, and a
        /// null Value prints Mode= with nothing after it.
        /// </summary>
        public override string ToString() => $"{this.Name}={this.Value}";
    }

    /// <summary>One line of the setup log.</summary>
    public class LogEntry
    {
        public LogEntry(string message, Exception exception, LogLevelType type, bool showAsStep)
        {
            this.Message = message;
            this.Exception = exception;
            this.Type = type;
            this.ShowAsStep = showAsStep;
            // The timestamp is not a parameter: it is the local clock at construction, so an entry
            // built late carries the later time.
            this.Timestamp = DateTime.Now;
        }

        public Exception Exception { get; }

        public string Message { get; }

        public bool ShowAsStep { get; }

        public DateTime Timestamp { get; }

        public LogLevelType Type { get; }
    }
}

namespace Lanrovel.Setup.Frame.Contracts.Parameters
{
    /// <summary>The options given on the setup's command line or in its configuration file.</summary>
    public interface ICommandParameters
    {
        string Company { get; }

        string ConfigurationFile { get; }

        string LicenseCode { get; }

        bool NoRestart { get; }

        string User { get; }
    }
}

namespace Lanrovel.Setup.Frame.Contracts.Gui
{
    [System.Flags]
    public enum ViewCompositionOptions
    {
        /// <summary>
        /// Each option is one bit, so they combine: SuppressLicense with SuppressInstallDirectory
        /// is 10, and None is 0, with no bit set.
        /// </summary>
        None = 0,
        SuppressUi = 1,
        SuppressLicense = 2,
        SuppressLicenseView = 4,
        SuppressInstallDirectory = 8,
        SuppressAdvanced = 16,
        SuppressAdvancedViewButton = 32,
        SuppressModeSwitch = 64,
        SuppressRebootSelectionView = 128,
        HideLogFileLink = 256,
        ShowContinuePageInsteadOfMainPage = 512
    }
}
