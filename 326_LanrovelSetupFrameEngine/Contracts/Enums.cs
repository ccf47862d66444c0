/*
 * Declares the enums that the setup frame's contracts pass between engine, front ends and plugins.
 * Plain enums number from 0 in declaration order, and the Flags enums use powers of two so their
 * values combine. Several enums give a second name to an existing value, so both names compare
 * equal and a switch can carry only one of them as a case.
 */
using System;

namespace Lanrovel.Setup.Frame.Contracts
{
    public enum LogLevelType
    {
        Standard,
        Verbose,
        DebugDeep,
        Debug,
        Information,
        /// <summary>
        /// Info is the same value as Information (4), and the member after an alias counts on from
        /// it, so Warning is 5, Warn is 5 and Error is 6.
        /// </summary>
        Info = Information,
        Warning,
        Warn = Warning,
        Error
    }

    /// <summary>Values are the setup's exit codes: Success is 0.</summary>
    public enum ActionResultType
    {
        Success = 0,
        Failure = 1,
        Error = 2,
        Cancel = 3,
        Rollback = 4
    }

    /// <summary>
    /// Unknown is 0, so an unassigned field of this type reads as Unknown.
    /// </summary>
    public enum LaunchActionType
    {
        Unknown,
        Install,
        Modify,
        Repair,
        Uninstall,
        Diagnostics,
        Remove,
        RemoveElevated,
        RemoveInteractive,
        Result,
        RemovePackages
    }

    public enum BuildConfigurationType
    {
        Release,
        Debug
    }

    public enum ReleaseStateType
    {
        Release,
        Internal
    }

    public enum PackageStateType
    {
        Unknown,
        Obsolete,
        Absent,
        Cache,
        Present,
        Superseded,
        Permanent,
        Corrupted,
        Installed,
        NotInstalled
    }

    public enum RequestStateType
    {
        None,
        ForceAbsent,
        Absent,
        Cache,
        Present,
        Repair,
        CacheAndPresent,
        Current,
        Update,
        /// <summary>
        /// The aliases add no members: DoNothing is None (0), Remove is Absent (2), and Install and
        /// Add are both Present (4).
        /// </summary>
        DoNothing = None,
        Install = Present,
        Remove = Absent,
        Add = Present
    }

    public enum FeatureStateType
    {
        Unknown,
        Absent,
        Advertised,
        Local,
        Source,
        Invalid,
        CurrentOnly,
        AllCurrent,
        All,
        Present,
        Unchanged
    }

    /// <summary>The first values follow the bundle engine's related operation, so the engine casts between them.</summary>
    public enum RelatedOperationType
    {
        None,
        Downgrade,
        MinorUpdate,
        MajorUpgrade,
        Remove,
        Install,
        Repair,
        Upgrade,
        UpgradingSameVersion,
        Update,
        Cache,
        RemoveInstallNever,
        RepairInstallNever,
        SameVersionReinstall,
        SkipDowngrade,
        Unknown,
        UpdateToNever,
        /// <summary>
        /// The aliases come last, so no member after them is renumbered; MinorUpgrade equals
        /// MinorUpdate (2) and NoAction equals None (0).
        /// </summary>
        MinorUpgrade = MinorUpdate,
        NoAction = None
    }

    [Flags]
    public enum PackageFlags
    {
        None = 0,
        Permanent = 1,
        Vital = 2,
        Cached = 4,
        Compressed = 8,
        DisplayInternalUI = 16,
        NoProductMatch = 32
    }

    [Flags]
    public enum PackageModeFlags
    {
        None = 0,
        MainPackage = 1,
        IsVisible = 2,
        Unremovable = 4,
        NoRemove = 8,
        Surface = 16
    }

    public enum InstallState
    {
        NotInstalled,
        HasPreviousInstalls,
        ObsoleteProduct,
        ProductAlreadyInstalled,
        Initial,
        Installed,
        NewerVersionExists,
        Present
    }

    [Flags]
    public enum ProgressHealth
    {
        /// <summary>
        /// Ok is 0 and so sets no bit, which makes HasFlag(ProgressHealth.Ok) true for any value;
        /// Error, Critical and Rollback name existing bits, and RollbackOccured combined with
        /// Warning gives 18.
        /// </summary>
        Ok = 0,
        Canceled = 1,
        RollbackOccured = 2,
        ErrorOccured = 4,
        FatalErrorOccured = 8,
        Warning = 16,
        Error = ErrorOccured,
        Critical = FatalErrorOccured,
        Rollback = RollbackOccured
    }

    public enum ControllerState
    {
        Boot,
        Started,
        Engine,
        Configured,
        ReadyToInstall,
        Running,
        Apply,
        WaitToRelease,
        AppStart
    }
}

namespace Lanrovel.Setup.Frame.Contracts.Gui
{
    public enum VersionHandlingMode
    {
        Standard,
        Security
    }
}
