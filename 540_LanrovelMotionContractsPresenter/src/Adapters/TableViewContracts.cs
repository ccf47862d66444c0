// Written from its callers: the table view (548) reads the changed adapter from these arguments
// and keys its condition and snapping parameters with these names; no part declares them.
namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System.ComponentModel;

    /// <summary>
    /// A property change that names the graphical object whose property changed.
    /// </summary>
    public interface IGraphicalObjectPropertyChangedEventArgs
    {
        IElementAdapter GraphicalObjectAdapter { get; }

        /// <summary>
        /// The adapter that raised the change (the name the graph views (548) read).
        /// </summary>
        object Sender { get; }
    }

    /// <summary>
    /// A property change of one adapter, raised with the adapter that changed.
    /// </summary>
    public class AdapterPropertyChangedEventArgs : PropertyChangedEventArgs, IGraphicalObjectPropertyChangedEventArgs
    {
        public AdapterPropertyChangedEventArgs(string propertyName, IElementAdapter adapter)
            : base(propertyName)
        {
            this.Adapter = adapter;
        }

        public AdapterPropertyChangedEventArgs(string propertyName, IElementAdapter adapter, object newValue)
            : this(propertyName, adapter)
        {
            this.NewValue = newValue;
        }

        public IElementAdapter Adapter { get; }

        /// <summary>
        /// The adapter whose property changed (the name the views (548) read).
        /// </summary>
        public object Source => this.Adapter;

        public object Sender => this.Adapter;

        public object OriginalSource => this.Adapter;

        /// <summary>
        /// The property's new value, where the raiser hands it on.
        /// </summary>
        public object NewValue { get; }

        public IElementAdapter GraphicalObjectAdapter => this.Adapter;
    }
}

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// The margin condition a SetCondition command changes: the start (From) or end (To) condition
    /// of the velocity, acceleration and jerk, in the order of the table's V0, A0, J0, V1, A1, J1.
    /// </summary>
    public enum ConditionValueRange
    {
        FromMin = 0,
        BetweenFromMinAndValue = 1,
        BetweenValueAndToMax = 2,
        ToMax = 3,
        GreaterThanToMax = 4,
        GreaterThanZeroAndLessThanToMax = 5,
    }

    /// <summary>
    /// Whether a moved position snaps to the grid.
    /// </summary>
    public enum GraphLogicalActionType
    {
        Off = 0,
        On = 1,
    }
}
