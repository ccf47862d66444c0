// Adapter enums that the presenter contracts and their implementations (546, 548) name and no part declares;
// the members are the ones their callers use.
namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    public enum ComponentClassification
    {
        Unknown = 0,
        Block = 1,
        Line = 2,
        Input = 3,
        Output = 4,
    }

    public enum MeasureSystemType
    {
        Position = 0,
        Time = 1,
        Load = 2,
        Work = 3,
        Angle = 4,
        Current = 5,
        PositionStep = 6,
        AccelerationStep = 7,

        // The report (548) reads a track's scale as Degree unless it is time based.
        Degree = Angle,

        // The views (548) ask for the applied velocity system (SV) and the inching system (SIS).
        Velocity = 8,
        SV = Velocity,
        SIS = 9,
    }

    public enum TraverseMode
    {
        Other = 0,
        Cyclic = 1,
        Bounceless = 2,
        LeftRight = 3,
        UpDown = 4,
        FixedIp = 5,
    }

    public enum MarginValueKind
    {
        Start = 0,
        End = 1,
        Left = 2,
        Right = 3,
        Beginning = 4,
        DC = 5,
        CMD = 6,

        // The names the table view (548) uses.
        StartPoint = Start,
        EndPoint = End,
    }

    public enum TrackMode
    {
        Default = 0,
        Inactive = 1,
        TimeBased = 2,
        PositionBased = 3,
        Velocity = 4,
        Ranged = 5,
        Waypoint = 6,
        Append = 7,
    }
}
