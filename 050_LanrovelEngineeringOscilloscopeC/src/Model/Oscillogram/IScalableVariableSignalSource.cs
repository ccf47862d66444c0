namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A variable signal source whose values the user can scale.
    /// </summary>
    public interface IScalableVariableSignalSource : IVariableSignalSource, IScalableSignalSource
    {
    }
}
