// The item that CollectionScaleChangeEventArgs carries; no part declares it and no caller reads its members.
namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// An item of a scaled collection that is being changed, resized or deleted.
    /// </summary>
    public class PhaseData
    {
    }
}
