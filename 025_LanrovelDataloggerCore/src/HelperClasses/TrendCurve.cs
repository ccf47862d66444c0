namespace Lanrovel.Datalogger.Core.HelperClasses
{
    /// <summary>
    /// A curve drawn against a <see cref="TrendYScale"/>.
    /// </summary>
    public class TrendCurve
    {
    }
}
