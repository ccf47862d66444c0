/*
 * Wraps an existing tappet adapter, adds a track id, and passes every other member through to the
 * wrapped object. Change notifications from the inner adapter are re-raised through this object's
 * own PropertyChanged event. The inner adapter must also implement INotifyPropertyChanged and
 * IComponentAdapter, because several members cast it to those interfaces.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    internal class WrappedElementAdapter : ITrackTappetAdapter, ITappetAdapter, IComponentAdapter, IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned once in the constructor. Every read below goes back to it, so nothing is
        /// cached.
        /// </summary>
        private ITappetAdapter innerAdapter;

        /// <summary>
        /// trackId is stored as given, and adapter is not checked. A null adapter makes the cast in
        /// the constructor throw NullReferenceException.
        /// </summary>
        public WrappedElementAdapter(ITappetAdapter adapter, int trackId)
        {
            TrackId = trackId;
            // If the adapter does not implement INotifyPropertyChanged, the explicit casts that
            // follow throw InvalidCastException.
            innerAdapter = adapter;
            ((INotifyPropertyChanged)innerAdapter).PropertyChanged -= OnInnerPropertyChanged;
            ((INotifyPropertyChanged)innerAdapter).PropertyChanged += OnInnerPropertyChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Forwards the inner adapter's sender and arguments unchanged, so listeners see the inner
        /// adapter as the sender, not this wrapper. If nothing is subscribed, the notification is
        /// dropped.
        /// </summary>
        private void OnInnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Set only by the constructor. It is the only member whose value does not come from the
        /// inner adapter.
        /// </summary>
        public int TrackId { get; private set; }

        /// <summary>
        /// The tappet members from here through InternalPoints read the inner adapter on each
        /// access. Their values follow any change in it.
        /// </summary>
        public IPoint EndPosition
        {
            get { return innerAdapter.EndPosition; }
        }

        public INumber Length
        {
            get { return innerAdapter.Length; }
        }

        public bool IsLeftMergable
        {
            get { return innerAdapter.IsLeftMergable; }
        }

        public bool IsRightMergable
        {
            get { return innerAdapter.IsRightMergable; }
        }

        public ITappetAdapter LeftTappetAdapter
        {
            get { return innerAdapter.LeftTappetAdapter; }
        }

        public ITappetAdapter RightTappetAdapter
        {
            get { return innerAdapter.RightTappetAdapter; }
        }

        public INumberSet NumberFactory
        {
            get { return innerAdapter.NumberFactory; }
        }

        public Collection<IPoint> InternalPoints
        {
            get { return innerAdapter.InternalPoints; }
        }

        /// <summary>
        /// The component members each cast the inner adapter to IComponentAdapter on every access.
        /// An adapter lacking that interface fails only when one of these members is used.
        /// </summary>
        public int ComponentId
        {
            get { return ((IComponentAdapter)innerAdapter).ComponentId; }
        }

        public ComponentClassification Classification
        {
            get { return ((IComponentAdapter)innerAdapter).Classification; }
        }

        public int ModelTypeKey
        {
            get { return ((IComponentAdapter)innerAdapter).ModelTypeKey; }
        }

        public int TargetTypeKey
        {
            get { return ((IComponentAdapter)innerAdapter).TargetTypeKey; }
        }

        public int TargetTypeKeyMode
        {
            get { return ((IComponentAdapter)innerAdapter).TargetTypeKeyMode; }
        }

        public IPoint Position
        {
            get { return ((IComponentAdapter)innerAdapter).Position; }
        }

        public Collection<IPoint> ControlPoints
        {
            get { return ((IComponentAdapter)innerAdapter).ControlPoints; }
        }

        public int SelectedControlPointIndex
        {
            get { return ((IComponentAdapter)innerAdapter).SelectedControlPointIndex; }
        }

        public bool IsSlidable
        {
            get { return ((IComponentAdapter)innerAdapter).IsSlidable; }
        }

        public bool IsControllable
        {
            get { return ((IComponentAdapter)innerAdapter).IsControllable; }
        }

        public byte VisibilityLayer
        {
            get { return ((IComponentAdapter)innerAdapter).VisibilityLayer; }
        }

        public bool Enable
        {
            get { return ((IComponentAdapter)innerAdapter).Enable; }
        }

        public SelectionState IsSelected
        {
            get { return ((IComponentAdapter)innerAdapter).IsSelected; }
        }

        /// <summary>
        /// Both UpdateControlPoints overloads pass their arguments straight to the inner adapter,
        /// so any parsing of data happens there.
        /// </summary>
        public void UpdateControlPoints(string data)
        {
            ((IComponentAdapter)innerAdapter).UpdateControlPoints(data);
        }

        public void UpdateControlPoints(string data, INumber value)
        {
            ((IComponentAdapter)innerAdapter).UpdateControlPoints(data, value);
        }

        /// <summary>
        /// index is passed on unchanged, and the inner adapter decides which range is valid.
        /// </summary>
        public bool IsStartOrEnd(int index)
        {
            return ((IComponentAdapter)innerAdapter).IsStartOrEnd(index);
        }

        public bool IsFlippable
        {
            get { return ((IComponentAdapter)innerAdapter).IsFlippable; }
        }
    }
}
