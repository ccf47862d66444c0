/*
 * Wraps a model component for the presenter layer: it passes through the component's identity,
 * classification, position and flags, and keeps its own list of control points that subclasses
 * fill in through UpdateControlPoints. Each model PropertyChanged first refreshes the control
 * points, unless that is suspended, and then re-raises ModelPropertyChangedArgs to the adapter's
 * own subscribers. The relocation methods overwrite control points and then reverse their order if
 * the first point lies to the right of the last. Two measure system adapters bound where a point
 * may be moved and supply the aspect ratio, which is computed once in the constructor. Subscribers
 * are invoked one at a time, and an exception from one is logged so the rest still run.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using NLog;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{


    /// <summary>
    /// The component adapter which encapsulates the common functionality for the components.
    /// </summary>
    public abstract class ComponentAdapter : IComponentAdapter, IElementAdapter, INotifyPropertyChanged
    {
        #region class level declaration

        /// <summary>
        /// The underlying component object.
        /// </summary>
        private readonly IComponent _componentObject;

        /// <summary>
        /// The control points.
        /// </summary>
        private Collection<IPoint> _controlPoints;

        /// <summary>
        /// The selection state of the component.
        /// </summary>
        private SelectionState _isSelected;

        /// <summary>
        /// The index of the selected control point.
        /// </summary>
        private int _selectedControlPointIndex;

        /// <summary>
        /// The horizontal measure system adapter.
        /// </summary>
        private readonly MeasureSystemObjectAdapter _measureSystemHorizontalAdapter;

        /// <summary>
        /// The vertical measure system adapter.
        /// </summary>
        private readonly MeasureSystemObjectAdapter _measureSystemVerticalAdapter;

        /// <summary>
        /// The property changed event.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// The member indicating if the controlpoint update is suspended.
        /// </summary>
        private bool _isControlPointUpdateSuspended;

        /// <summary>
        /// Vertical range span divided by horizontal range span; set in the constructor and
        /// replaceable by subclasses through the protected setter.
        /// </summary>
        private INumber _aspectRatio;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentAdapter" /> class.
        /// </summary>
        /// <param name="componentObject">
        /// The component object.
        /// </param>
        /// <param name="hMeasureSystemAdapter">
        /// The horizontal Measure System Adapter.
        /// </param>
        /// <param name="vMeasureSystemAdapter">
        /// The vertical Measure System Adapter.
        /// </param>
        protected ComponentAdapter(IComponent componentObject, MeasureSystemObjectAdapter hMeasureSystemAdapter,
            MeasureSystemObjectAdapter vMeasureSystemAdapter)
        {
            this._componentObject = componentObject;
            // Goes through the setter, but no handler can be attached yet, so
            // InvokePropertyChanged returns early; -1 means no control point is selected.
            this.SelectedControlPointIndex = -1;
            this._isSelected = SelectionState.Owned;

            this._measureSystemHorizontalAdapter = hMeasureSystemAdapter;
            this._measureSystemVerticalAdapter = vMeasureSystemAdapter;

            // Reads both ranges only here, so later range changes are not reflected unless a
            // subclass sets AspectRatio again. Example: vertical range 0..10 and horizontal range
            // 0..100 give (10 - 0) / (100 - 0) = 0.1.
            this.AspectRatio = vMeasureSystemAdapter.RangeMax.Sub(vMeasureSystemAdapter.RangeMin).Div(hMeasureSystemAdapter.RangeMax.Sub(hMeasureSystemAdapter.RangeMin));
            this._controlPoints = new Collection<IPoint>();

            // Written to the field directly, bypassing the IsSelected setter, so no event is
            // raised and the selected index is not touched.
            this._isSelected = SelectionState.None;
            // From here on, every property change on the model component runs
            // ComponentPropertyChanged, which refreshes control points before notifying
            // subscribers.
            this._componentObject.PropertyChanged += this.ComponentPropertyChanged;
            this._isControlPointUpdateSuspended = false;

        }

        /// <summary>
        /// Empty hook that subclasses override for setup after construction; the base has no logic
        /// that an override needs to call.
        /// </summary>
        public virtual void Initialize()
        {}
        #endregion

        #region IElementAdapter implementation

        public int ComponentId
        {
            get { return this._componentObject.ComponentId; }
        }

        public ComponentClassification Classification
        {
            get
            {
                // Maps the model's classification onto the presenter's enum; any value other than
                // the four listed yields Unknown.
                switch (this._componentObject.Classification)
                {
                    case ModelClassification.Block:
                        return ComponentClassification.Block;
                    case ModelClassification.Line:
                        return ComponentClassification.Line;
                    case ModelClassification.Input:
                        return ComponentClassification.Input;
                    case ModelClassification.Output:
                        return ComponentClassification.Output;
                }
                return ComponentClassification.Unknown;
            }
        }

        public int ModelTypeKey
        {
            get
            {
                return this._componentObject.ModelTypeKey;
            }
        }

        public int TargetTypeKey
        {
            get
            {
                return this._componentObject.TargetTypeKey;
            }
        }

        public int TargetTypeKeyMode
        {
            get
            {
                // Exposed under the name TargetTypeKeyMode but read from the component's
                // TargetTypeMode.
                return this._componentObject.TargetTypeMode;
            }
        }

        public IPoint Position
        {
            get { return this._componentObject.Position; }
        }

        public virtual Collection<IPoint> ControlPoints
        {
            // Returns the live collection rather than a copy, so callers that edit it change
            // adapter state without any event being raised.
            get { return this._controlPoints; }
        }

        public int SelectedControlPointIndex
        {
            get { return this._selectedControlPointIndex; }
            internal set
            {
                // Raises only when the index actually changes; the property name sent comes from
                // the string table entry.
                if (this._selectedControlPointIndex != value)
                {
                    this._selectedControlPointIndex = value;
                    this.InvokePropertyChanged(StringTable.GetString(8540));
                }
            }
        }

        public bool IsSlidable
        {
            get
            {
                return true;
            }
        }

        public bool IsFlippable
        {
            // True only when the component's runtime type is FlippableComponent or derives from
            // it.
            get { return this._componentObject is FlippableComponent; }
        }

        public bool IsControllable
        {
            get { return this.CanRelocateControlPoint(); }
        }

        public SelectionState IsSelected
        {
            get { return this._isSelected; }
            internal set
            {
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    // Clearing the selection also resets the selected control point, whose own
                    // change event fires before the IsSelected event.
                    if (value == SelectionState.None)
                    {
                        this.SelectedControlPointIndex = -1;
                    }

                    this.InvokePropertyChanged("IsSelected");
                }
            }
        }

        public byte VisibilityLayer
        {
            get { return this._componentObject.VisibilityLayer; }
        }

        public bool Enable
        {
            get { return this._componentObject.Enable; }
        }

        /// <summary>
        /// Gets the aspect ratio.
        /// </summary>
        public INumber AspectRatio
        {
            get { return this._aspectRatio; }

            protected set { this._aspectRatio = value; }
        }

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: builds a combined delegate from a snapshot and installs it only
                // if the field still holds that snapshot; if another thread changed it first, the
                // loop retries with the newer value.
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler eventHandler;
                do
                {
                    eventHandler = handler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newValue, eventHandler);

                }
                while (handler != eventHandler);
            }

            remove
            {
                // Same retry pattern as add; removing a handler that is not in the list leaves the
                // list unchanged.
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler eventHandler;
                do
                {
                    eventHandler = handler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newValue, eventHandler);
                }
                while (handler != eventHandler);
            }
        }

        /// <summary>
        /// One logger shared by every adapter instance.
        /// </summary>
        internal static Logger Log = LogManager.GetCurrentClassLogger(typeof(Logger));

        /// <summary>
        /// This method invokes the property change delegate.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected void InvokePropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is logged or invoked.
            if (this._propertyChanged == null)
            {
                return;
            }

            Log.Trace(string.Format(CultureInfo.CurrentCulture, "ComponentId:{0}, PropertyChanged: {1}", this.ComponentId,
                propertyName));
            // Each handler is called on its own so that a throwing handler does not stop the rest;
            // every handler receives ElementPropertyArgs that carry this adapter.
            var delegates = this._propertyChanged.GetInvocationList();
            for (int i = 0; i < delegates.Length; i++)
            {
                var delegateMethod = delegates[i];
                try
                {
                    Log.Trace(delegateMethod.Method.Name + " Start");
                    delegateMethod.DynamicInvoke(this, new ElementPropertyArgs(propertyName, this));
                    Log.Trace(delegateMethod.Method.Name + " End");
                }
                catch (Exception ex)
                {
                    // DynamicInvoke wraps handler exceptions in a TargetInvocationException, so
                    // the logged exception is that wrapper, with the handler's exception as its
                    // inner exception.
                    Log.Error(string.Format(CultureInfo.InvariantCulture, "Exception raised during invoking PropertyChanged on {0}.", propertyName), ex);
                }
            }
        }
        #endregion

        #region BaseAdapter Event Handlers

        /// <summary>
        /// Component property changed event handler 
        /// </summary>
        /// <param name="sender">src</param>
        /// <param name="e">event params</param>
        private void ComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Control points are refreshed before notifying, so subscribers see updated points;
            // arguments that are not ModelPropertyChangedArgs update the points without raising
            // any event.
            this.UpdateControlPoints(e.PropertyName);
            var propertyUpdateEvArgs = e as ModelPropertyChangedArgs;
            if (null != propertyUpdateEvArgs)
            {
                this.InvokePropertyChanged(propertyUpdateEvArgs.PropertyName);
            }
        }

        #endregion

        public virtual bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            Log.Trace(string.Format(CultureInfo.CurrentCulture, "| Concat ComponentId: " + this.ComponentId.ToString(CultureInfo.CurrentCulture)));
            // An index outside 0..Count-1 is ignored, but the swap check and the event below still
            // run.
            if (controlPointIndex > -1 && controlPointIndex < this.ControlPoints.Count)
            {
                this._controlPoints[controlPointIndex] = location;


            }

            // True when the points were reversed. Example: (5,0),(2,3) has start X 5 greater than
            // end X 2, so it becomes (2,3),(5,0); subscribers then get
            // "RelocateControlPointsWithLocation" from the swap and afterwards
            // "RelocateControlPoint".
            var retVal = this.CheckAndSwapControlPoints();
            this.InvokePropertyChanged("RelocateControlPoint");
            Log.Trace(string.Format(CultureInfo.CurrentCulture, "ComponentId: " + this.ComponentId.ToString(CultureInfo.CurrentCulture)));
            return retVal;
        }

        public virtual void RelocateControlPoints(IPoint[] locations, bool raiseEvent)
        {
            Log.Trace(string.Format(CultureInfo.CurrentCulture, "| RelocateControlPoints ComponentId: " + this.ComponentId.ToString(CultureInfo.CurrentCulture)));
            // All-or-nothing: a null array or one whose length differs from the current point
            // count returns silently and changes nothing.
            if (locations == null)
            {
                return;
            }

            if (locations.Length != this._controlPoints.Count)
            {
                return;
            }

            for (int index = 0; index < locations.Length; index++)
            {
                this._controlPoints[index] = locations[index];
            }

            // Passing false lets a caller set several points without notifying subscribers.
            if (raiseEvent)
            {
                this.InvokePropertyChanged("RelocateControlPointsWithLocation");
            }

            Log.Trace(string.Format(CultureInfo.CurrentCulture, "| RelocateControlPoints ComponentId: " + this.ComponentId.ToString(CultureInfo.CurrentCulture)));
        }
        protected virtual Collection<IPoint> GetDefaultControlPoints(IPoint startPoint,
            IPoint endPoint)
        {
            // Supplies the adapter's own aspect ratio to the overload below.
            return this.GetDefaultControlPoints(startPoint, endPoint, this.AspectRatio);
        }
        protected virtual Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            // The base version ignores the aspect ratio and returns only the two given points,
            // start first.
            return new Collection<IPoint>() { startPoint, endPoint };
        }

        protected virtual bool CheckAndSwapControlPoints()
        {
            var cntrlPntsCount = this._controlPoints.Count;
            var startPoint = this._controlPoints[this.StartPointIndex];
            var endPoint = this._controlPoints[cntrlPntsCount - 1];
            // Only the first and last points' X values are compared; intermediate points are
            // reversed along with them, which keeps the path but runs it the other way.
            if (startPoint.X.IsGreaterThan(endPoint.X))
            {
                var controlPoints = new IPoint[cntrlPntsCount];
                // Takes a snapshot first, because RelocateControlPoints overwrites the live
                // collection in place while the reversed sequence is read.
                this._controlPoints.CopyTo(controlPoints, 0);
                this.RelocateControlPoints(controlPoints.Reverse().ToArray(), true);
                return true;
            }

            return false;
        }

        public virtual bool CanRelocateControlPoint()
        {
            return true;
        }
        public virtual bool CanRelocateControlPointTo(int controlPointIndex, IPoint location)
        {
            // Both coordinates must lie in range; Y is checked only after X passes.
            if (this._measureSystemHorizontalAdapter.IsLocationWithinRange(location.X))
            {
                return this._measureSystemVerticalAdapter.IsLocationWithinRange(location.Y);
            }

            return false;
        }

        #region Move displayable object

        public virtual bool SlideObject(INumber deltaX, INumber deltaY)
        {
            // The base always reports success without moving anything; subclasses override it to
            // move the component.
            return true;
        }

        protected virtual void AfterSlideObject()
        {}

        #endregion Move displayable object

        #region Flip component object

        public virtual int OppositeEnd(int controlPointIndex)
        {
            // The base always maps an index to 0, the start point index.
            return 0;
        }

        #endregion Flip component object

        public int EndPointIndex
        {
            // Equals -1 while the component has no control points.
            get { return this._controlPoints.Count - 1; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public int StartPointIndex
        {
            get { return 0; }
        }

        public abstract bool IsStartOrEnd(int controlPointIndex);

        public virtual void UpdateControlPoints(string propertyName)
        {
            // Only this overload honours the suspension flag; calling the two-argument overload
            // directly refreshes the points even while suspended.
            if (this.IsControlPointUpdateSuspended)
            {
                return;
            }

            this.UpdateControlPoints(propertyName, this.AspectRatio);
        }

        /// <summary>
        /// Empty in the base; subclasses rebuild their control points here from the changed
        /// property and the aspect ratio.
        /// </summary>
        public virtual void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
        }

        /// <summary>
        /// Gets the horizontal measure system adapter.
        /// </summary>
        protected IMeasureSystemAdapter HorizontalMeasureSystem
        {
            get { return this._measureSystemHorizontalAdapter; }
        }

        /// <summary>
        /// Gets the vertical measure system adapter.
        /// </summary>
        protected IMeasureSystemAdapter VerticalMeasureSystem
        {
            get { return this._measureSystemVerticalAdapter; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the Update of controlpoint is suspended.
        /// </summary>
        public bool IsControlPointUpdateSuspended
        {
            get { return this._isControlPointUpdateSuspended; }
            internal set
            {
                if (this._isControlPointUpdateSuspended != value)
                {
                    // Changing this flag raises no property change event.
                    this._isControlPointUpdateSuspended = value;
                }
            }
        }

        internal virtual int? FindCounterpartIndex(int controlPointIndex)
        {
            // Null means the base has no counterpart for any control point.
            return null;
        }

    }
}
