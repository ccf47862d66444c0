// Adapter base contracts that the presenter contracts and their implementations (546) name and no part declares.
namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Base of every adapter that a presenter hands out by type.
    /// </summary>
    public interface IAdapterBase
    {
    }

    /// <summary>
    /// An adapter of one element of the camming project tree.
    /// </summary>
    public interface IElementAdapter : IAdapterBase
    {
    }

    /// <summary>
    /// An adapter whose numbers are made by one number set.
    /// </summary>
    public interface INumberProvider
    {
        INumberSet NumberFactory { get; }
    }
}
