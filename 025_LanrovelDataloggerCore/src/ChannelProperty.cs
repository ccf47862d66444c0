namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// The channel property that a <see cref="ChannelPropertyChangedEventArgs"/> reports as changed.
    /// </summary>
    public enum ChannelProperty
    {
        Visibility,
        Color,
        VariableName,
        Unit,
        Division,
        Offset,
        Position,
        Invert
    }
}
