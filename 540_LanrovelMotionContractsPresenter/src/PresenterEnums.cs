/*
 * Collects the small presenter enums: connection phase, track mode, validation and notification
 * levels, axes, selection state, error codes, several Flags sets, and execution status and
 * pattern. Some enums add aliases that share another member's value, so the aliases compare equal
 * and Enum.ToString may return either name.
 */
using System;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum ConnectionPhase
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Faulted = 3,
        Closing = 4,
    }

    public enum TrackModeKind
    {
        Absolute = 0,
        Relative = 1,
    }

    public enum SourceKind
    {
        Internal = 0,
        External = 1,
        Imported = 2,
    }

    public enum ValidationLevel
    {
        None = 0,
        Warning = 1,
        Error = 2,
    }

    public enum AxisScale
    {
        Primary = 0,
        Secondary = 1,

        // The graph and tappet views (548) name the axes.
        X = Primary,
        /// <summary>
        /// X equals Primary (0) and Y equals Secondary (1).
        /// </summary>
        Y = Secondary,
    }

    public enum EditMode
    {
        Insert = 0,
        Replace = 1,
    }

    public enum PresentationMode
    {
        Compact = 0,
        Expanded = 1,
    }

    /// <summary>
    /// The values 0 to 2 are exclusive states with many aliases, while the values from 4 upward are
    /// single bits meant to be tested with a mask.
    /// </summary>
    public enum SelectionState
    {
        None = 0,
        Partial = 1,
        Full = 2,

        // The names the table view (548) uses.
        Select = Full,
        UnSelect = None,
        CurveSelection = Full,
        Selected = Full,
        SelectedSingle = Full,
        NotSelected = None,
        Replace = Full,
        Singular = Partial,
        Local = Full,

        // The tappet view (548) shows a segment whose component is highlighted.
        Highlighted = 4,

        // The derived graph view (548) selects a component per derivative degree: the
        // displacement (XY), velocity, acceleration and jerk scales; the whole Y scale is all three.
        XYWholeScale = 8,
        XvelY = 16,
        XaccY = 32,
        XjerkY = 64,
        /// <summary>
        /// Equals 16 | 32 | 64 = 112, so testing for XvelY on it succeeds, but it excludes
        /// XYWholeScale (8).
        /// </summary>
        YWholeScale = XvelY | XaccY | XjerkY,
    }

    public enum EdgeSide
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Front = 4,
        Back = 5,
    }

    public enum ErrorCode
    {
        None = 0,
        Overflow = 1,
        Underflow = 2,
        Timeout = 3,
        InvalidInput = 4,
        Conflict = 5,
        NotFound = 6,
        Unknown = 7,
    }

    /// <summary>
    /// The bits combine, so Visible | Locked is 3.
    /// </summary>
    [Flags]
    public enum DisplayFlags
    {
        None = 0,
        Visible = 1,
        Locked = 2,
        Highlighted = 4,
    }

    [Flags]
    public enum CurveFlags
    {
        None = 0,
        Smooth = 1,
        Closed = 2,
        Visible = 3,
        Selected = 4,
        Locked = 5,
        Hidden = 6,
        Dirty = 7,
        Animated = 8,
        Linked = 9,
        Reversed = 10,
        Snapped = 11,
        Grouped = 12,
    }

    /// <summary>
    /// No member has the value 0, so default(AxisFlags) has no name.
    /// </summary>
    [Flags]
    public enum AxisFlags
    {
        Horizontal = 1,
        Vertical = 2,
        Diagonal = 4,
        Radial = 8,
        Angular = 16,
    }

    [Flags]
    public enum ClipboardFlags
    {
        Copy = 1,
        Cut = 2,
    }

    [Flags]
    public enum ExportFlags
    {
        None = 0,
        Csv = 1,
        Xml = 2,
    }

    /// <summary>
    /// ExecutedSuccessfully, Completed, Success and Sucessfully all equal Succeeded (2), so
    /// comparing against any of them matches a succeeded status.
    /// </summary>
    public enum ExecutionStatus
    {
        Pending = 0,
        Running = 1,
        Succeeded = 2,
        Failed = 3,
        Cancelled = 4,
        ExecutedSuccessfully = Succeeded,

        // The name the view service (548) uses.
        Completed = Succeeded,
        Success = Succeeded,
        Sucessfully = Succeeded,
    }

    /// <summary>
    /// Error (2) shares this enum with the two patterns, so a pattern value can also report a
    /// failed execution.
    /// </summary>
    public enum PatternKind
    {
        Synchronous = 0,
        Asynchronous = 1,

        // The cam editor (548) ignores a result whose execution failed.
        Error = 2,
    }

    public enum ResultKind
    {
        Success = 0,
        Warning = 1,
        Failure = 2,
    }

    public enum ParameterKind
    {
        Input = 0,
        Output = 1,
        InOut = 2,
    }

    public enum ConditionKind
    {
        Always = 0,
        Never = 1,
        Conditional = 2,
    }

    public enum NotificationLevel
    {
        Info = 0,
        Notice = 1,
        Alert = 2,
    }
}
