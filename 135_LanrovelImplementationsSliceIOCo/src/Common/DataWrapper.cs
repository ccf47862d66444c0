namespace Lanrovel.Implementations.SliceIO.Controls.Common
{
    /// <summary>
    /// The data a <see cref="ParameterValueCell"/> carries beside its parameter value; no caller
    /// sets any yet.
    /// </summary>
    public class DataWrapper
    {
    }
}
