namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    /// <summary>The type of an IO-Link event, as the event qualifier codes it; the event history shows its name.</summary>
    internal enum EventTypes
    {
        NotValid = 0,
        Message = 1,
        Warning = 2,
        Error = 3
    }

    /// <summary>Whether an IO-Link event is a single one or a state that appears or disappears (event qualifier MODE).</summary>
    internal enum EventModes
    {
        SingleShot = 1,
        Disappears = 2,
        Appears = 3
    }
}
