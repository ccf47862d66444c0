namespace Lanrovel.Engineering.Oscilloscope.Contracts.Presenter
{
    /// <summary>
    /// Presenter of the recording settings view.
    /// </summary>
    public interface ISettingsPresenter : IPresenter
    {
    }
}
