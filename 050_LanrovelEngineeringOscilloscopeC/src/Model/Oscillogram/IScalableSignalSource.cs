namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A signal source whose values the user can scale.
    /// </summary>
    public interface IScalableSignalSource : ISignalSource, IUserScalable
    {
    }
}
