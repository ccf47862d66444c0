// Stand-in for the WiX v5 bootstrapper application API (WixToolset.BootstrapperApplicationApi): the enums,
// engine and command contracts and event arguments that the setup frame engine calls. Called members only.
using System;
using System.Collections.Generic;

namespace WixToolset.BootstrapperApplicationApi
{
    public enum LaunchAction { Unknown, Help, Layout, Uninstall, Cache, Install, Modify, Repair, UpdateReplace, UpdateReplaceEmbedded }
    public enum Display { Unknown, Embedded, None, Passive, Full }
    public enum LogLevel { None, Standard, Verbose, Debug, Error }
    public enum PackageState { Unknown, Obsolete, Absent, Present, Superseded }
    public enum FeatureState { Unknown, Absent, Advertised, Local, Source }
    public enum RequestState { None, ForceAbsent, Absent, Cache, Present, ForcePresent, Repair }
    public enum RelatedOperation { None, Downgrade, MinorUpdate, MajorUpgrade, Remove, Install, Repair }
    public enum RelationType { None, Detect, Upgrade, Addon, Patch, DependentAddon, DependentPatch, Update, ChainPackage }
    public enum ResumeType { None, Invalid, Interrupted, Reboot, Suspend, Arp }
    public enum Result { Error = -1, None, Ok, Cancel, Abort, Retry, Ignore, Yes, No, Close, Help, TryAgain, Continue }
    public enum ApplyRestart { None, RestartRequired, RestartInitiated }
    public enum ErrorType { Elevate, WindowsInstaller, ExePackage, HttpServerAuthentication, HttpProxyAuthentication, Apply }
    public enum InstallMessage { FatalExit, Error, Warning, User, Info, FilesInUse, ResolveSource, OutOfDiskSpace, ActionStart, ActionData, Progress, CommonData, Initialize, Terminate, ShowDialog, RMFilesInUse }
    public enum BOOTSTRAPPER_SHUTDOWN_ACTION { None, Restart, ReloadBootstrapper, Restart_Required }
    public enum BOOTSTRAPPER_APPLYCOMPLETE_ACTION { None, Restart }
    public enum BOOTSTRAPPER_EXECUTEPACKAGECOMPLETE_ACTION { None, Restart, Suspend }
    public enum SplashScreenType { None, Display }

    public interface IBootstrapperCommand
    {
        LaunchAction Action { get; }
        Display Display { get; }
        string CommandLine { get; }
        int CmdShow { get; }
        ResumeType Resume { get; }
        IntPtr SplashScreen { get; }
        RelationType Relation { get; }
        bool Passthrough { get; }
        string LayoutDirectory { get; }
        string BootstrapperWorkingFolder { get; }
        string BootstrapperApplicationDataPath { get; }
    }

    public interface IEngine
    {
        bool ContainsVariable(string name);
        string GetVariableString(string name);
        long GetVariableNumeric(string name);
        void SetVariableString(string name, string value, bool formatted);
        void Log(LogLevel level, string message);
        void Detect();
        void Plan(LaunchAction action);
        void Apply(IntPtr hwndParent);
        void Quit(int exitCode);
    }

    public class CreateEventArgs : EventArgs
    {
        public CreateEventArgs(IEngine engine, IBootstrapperCommand command) { this.Engine = engine; this.Command = command; }
        public IEngine Engine { get; }
        public IBootstrapperCommand Command { get; }
    }

    public class DestroyEventArgs : EventArgs { }

    /// <summary>
    /// This class and the event argument classes after it have public setters and parameterless
    /// construction. The real library's event arguments are built by the engine through
    /// constructors and mostly expose read-only properties, apart from fields such as Cancel,
    /// Result or Action.
    /// </summary>
    public class CancellableHResultEventArgs : EventArgs { public bool Cancel { get; set; } }

    public class DetectCompleteEventArgs : EventArgs { public int Status { get; set; } }

    public class DetectRelatedBundleEventArgs : CancellableHResultEventArgs
    {
        public string ProductCode { get; set; }
        public string BundleTag { get; set; }
        public RelationType RelationType { get; set; }
        public string Version { get; set; }
    }

    public class DetectPackageCompleteEventArgs : EventArgs
    {
        public string PackageId { get; set; }
        public int Status { get; set; }
        public PackageState State { get; set; }
    }

    public class DetectRelatedMsiPackageEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public string ProductCode { get; set; }
        public bool PerMachine { get; set; }
        public string Version { get; set; }
        public RelatedOperation Operation { get; set; }
    }

    public class DetectMsiFeatureEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public string FeatureId { get; set; }
        public FeatureState State { get; set; }
    }

    public class PlanPackageBeginEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public RequestState State { get; set; }
    }

    public class PlanMsiFeatureEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public string FeatureId { get; set; }
        public FeatureState State { get; set; }
    }

    public class PlanCompleteEventArgs : EventArgs { public int Status { get; set; } }

    public class ApplyBeginEventArgs : CancellableHResultEventArgs { public int PhaseCount { get; set; } }

    public class ApplyCompleteEventArgs : EventArgs
    {
        public int Status { get; set; }
        public ApplyRestart Restart { get; set; }
        public BOOTSTRAPPER_APPLYCOMPLETE_ACTION Action { get; set; }
    }

    public class ExecuteMsiMessageEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public InstallMessage MessageType { get; set; }
        public string Message { get; set; }
        public Result Result { get; set; }
        public IList<string> Data { get; set; } = new List<string>();
    }

    public class ExecutePackageBeginEventArgs : CancellableHResultEventArgs
    {
        public string PackageId { get; set; }
        public bool ShouldExecute { get; set; }
    }

    public class ExecutePackageCompleteEventArgs : EventArgs
    {
        public string PackageId { get; set; }
        public int Status { get; set; }
        public ApplyRestart Restart { get; set; }
        public BOOTSTRAPPER_EXECUTEPACKAGECOMPLETE_ACTION Action { get; set; }
    }

    public class ProgressEventArgs : CancellableHResultEventArgs
    {
        public int ProgressPercentage { get; set; }
        public int OverallPercentage { get; set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorType ErrorType { get; set; }
        public string PackageId { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public int UIHint { get; set; }
        public IList<string> Data { get; set; } = new List<string>();
        public Result Result { get; set; }
    }

    public class ShutdownEventArgs : EventArgs { public BOOTSTRAPPER_SHUTDOWN_ACTION Action { get; set; } }
}
