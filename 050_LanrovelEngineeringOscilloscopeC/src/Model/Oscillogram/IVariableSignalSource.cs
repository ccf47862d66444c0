namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A scalable signal source addressed by a variable.
    /// </summary>
    public interface IVariableSignalSource : IScalableSignalSource
    {
    }
}
