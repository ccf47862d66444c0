using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

// The trend recording contracts of namespace PELTELOR.ElreVia.RuntimeStorage, which no part declares: written from
// their implementers in this part (the trend recording and its manager, the storage limits) and their callers (657,
// the trend elements of 663); the storage file limits they use are 116's (RuntimeStorageFileLimitContracts.cs).
// The enums carry the names of the several versions that call them, as aliases of one value each; those that are stored carry a type guid of their own, as the archive asks. Called members only.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>How a trend recording records: on each change of its values, or every interval.</summary>
    [TypeGuid("{5FF1DB36-6A28-4E8A-BDBD-B6E9C1E2D1E3}")]
    public enum ETrendRecordingMode
    {
        Change = 0,
        eCONTINUOUS = 0,
        SampleInterval = 1,
        eINTERVAL = 1,
        INTERVAL = 1,
        interval = 1,
        CycleTime = 1,
        ETrendRecording_Cyclic = 1,
        // Not recording: the mode the trend element's editor (661) gives a recording it creates.
        Stop = 2,
    }

    /// <summary>The unit of a recording interval (663 reads a combo box index + 1).</summary>
    [TypeGuid("{59153F47-E457-4192-B3FB-6E35A3EB112A}")]
    public enum ETimeUnits : ushort
    {
        eTIME_MSEC = 1, etsMillisecond = 1, Milliseconds = 1, MilliSeconds = 1,
        eTIME_SECONDS = 2, etsSecond = 2, Seconds = 2,
        eTIME_MINUTE = 3, etsMinute = 3, Minutes = 3,
        eTIME_HOUR = 4, etsHour = 4, Hours = 4,
        eTIME_DAY = 5, etsDay = 5, Days = 5,
    }

    [ReleasedInterface]
    public interface ITrendRecordingObject : IObject
    {
        ITraceMgrPacket Packet { get; set; }

        byte MaxNumberOfVariables { get; set; }

        IFileLimit Limit { get; set; }
    }

    [ReleasedInterface]
    public interface ITrendRecordingObject2 : ITrendRecordingObject
    {
        uint StoreEveryNMilliseconds { get; set; }
    }

    [ReleasedInterface]
    public interface ITrendRecordingObject3 : ITrendRecordingObject2
    {
        ETrendRecordingMode RecordingMode { get; set; }

        short IntervalTaskPriority { get; set; }

        ETimeUnits IntervalTimeUnit { get; set; }

        uint IntervalTimeValue { get; set; }
    }

    [ReleasedInterface]
    public interface ITrendRecordingObject4 : ITrendRecordingObject3
    {
        /// <summary>The expression whose value slows the recording down (recorded every n-th time); empty for none.</summary>
        string MeasureSlowdownFactor { get; set; }
    }

    [ReleasedInterface]
    public interface ITrendRecordingManagerObject : IObject
    {
    }

    [ReleasedInterface]
    public interface ITrendRecordingManagerObject2 : ITrendRecordingManagerObject
    {
        string GetTrendRecordingDescription();
    }

    [ReleasedInterface]
    public interface ITrendRecordingManagerObject3 : ITrendRecordingManagerObject2
    {
        /// <summary>The manager's trend recordings (the visualization checker reads their packets and slowdown factors).</summary>
        System.Collections.Generic.IEnumerable<ITrendRecordingObject2> TrendRecord { get; }
    }
}
