namespace Lanrovel.Datalogger.Core.View
{
    /// <summary>
    /// The mouse cursor the trend's plot view shows.
    /// </summary>
    public enum CursorType
    {
        Default,
        Arrow,
        Hand,
        HandLeftRight,
        HandUpDown
    }
}
