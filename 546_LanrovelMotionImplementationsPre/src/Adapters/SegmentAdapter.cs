using System;
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
	/// <summary>
	/// The implementation of a segment used as an adapter for data binding for the presenter.
	/// </summary>
	public class SegmentAdapter : ISegmentAdapter
	{
		#region Private Members

		/// <summary>
		/// Segment   
		/// </summary>
		private ISegment mSegment;

		/// <summary>
		/// Access to the graph adapter.
		/// </summary>
		private IGraphAdapter mGraphAdapter;

	   /// <summary>
		/// Horizontal measure system. 
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private MeasureSystemObjectAdapter mMeasureSystemObjectAdapterHorizontalMeasure;

		/// <summary>
		/// Vertical measure system. 
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private MeasureSystemObjectAdapter mMeasureSystemObjectAdapterVerticalMeasure;

		/// <summary>
		/// Selected state of the segment in the graph.
		/// </summary>
		private bool mIsSelected;
	
		/// <summary>
		/// To check the IsMarginValueSettingChronized or IsMarginValueReadOnly state of velocity, acceleration, 
        /// jerk and displacement
		/// </summary>
		private readonly Dictionary<ConditionKind, Dictionary<byte, bool>> mMarginValueSetting;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="segment">A segment from the output model.</param>
		/// <param name="hMeasureSystemObjectAdapter">The measure system of the horizontal axis in which the data is to be presented.</param>
		/// <param name="vMeasureSystemObjectAdapter">The measure system of the vertical axis in which the data is to be presented.</param>
		public SegmentAdapter(ISegment segment, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
			MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
		{
			mSegment = segment;
			mMarginValueSetting = new Dictionary<ConditionKind, Dictionary<byte, bool>>();
			// Property changes on the segment are forwarded as this adapter's own events. The
			// subscription is never removed, so the segment keeps this adapter alive.
			mSegment.PropertyChanged += HandlePropertyChanged;
			mMeasureSystemObjectAdapterHorizontalMeasure = hMeasureSystemObjectAdapter;
			mMeasureSystemObjectAdapterVerticalMeasure = vMeasureSystemObjectAdapter;
			// A new adapter always starts unselected. Selection is changed only through the
			// internal setter of IsSelected.
			mIsSelected = false;
		}

		/// <summary>
		/// Initializes a segment adapter. When this method is called e.g. by the application state manager an
		/// adapter can access a state of its host.
		/// </summary>
		/// <param name="applicationStateManager">
		/// An instance of <see cref="IApplicationStateManager"/>.
		/// </param>
		public void Initialize(IApplicationStateManager applicationStateManager)
		{
			// Initialize must run before the neighbour properties or IsMarginValueSettingReadOnly
			// are used, because those read mGraphAdapter.
			mGraphAdapter = applicationStateManager.GetAdapter<IGraphAdapter>();
			// Calling Initialize a second time throws, since Dictionary.Add rejects the duplicate
			// Left and Right keys.
			mMarginValueSetting.Add(ConditionKind.Left, new Dictionary<byte, bool>());
			mMarginValueSetting.Add(ConditionKind.Right, new Dictionary<byte, bool>());

			// Degrees 1 to 5 are registered for each edge, and each one starts as true.
			for (byte i = 1; i <= 5; i++)
			{
				mMarginValueSetting[ConditionKind.Left].Add(i, true);
			}

			for (byte i = 1; i <= 5; i++)
			{
				mMarginValueSetting[ConditionKind.Right].Add(i, true);
			}
		}

		#endregion

		#region Interface ISegmentAdapter

		/// <summary>
		/// Gets the Id of the adapted segment.
		/// </summary>
		public int SegmentId
		{
			get
			{
				return mSegment.SegmentId;
			}
		}

		/// <summary>
		/// Gets the index of this segment in the segment list of its point sequence 
		/// </summary>
		public int Index
		{
			get
			{
				return mSegment.Index;
			}
		}

		/// <summary>
		/// Gets whether or not the adapted segment is currently selected.
		/// </summary>
		public bool IsSelected
		{
			get 
			{ 
				return mIsSelected; 
			}
            internal set
            {
                // The event is raised only on a real change, so setting the same value again does
                // not notify bindings.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    // This uses the same forwarding path as segment events, so listeners always
                    // receive ElementPropertyArgs with this adapter as the element.
                    HandlePropertyChanged("IsSelected");
                }
            }
		}

		/// <summary>
		/// Gets the X Position of a segment
		/// </summary>
		public INumber Position
		{
			get
			{
				return mSegment.Position;
			}
		}

		/// <summary>
		/// Gets the end position of a segment
		/// </summary>
		public INumber EndPosition
		{
			get
			{
				return mSegment.EndPosition;
			}
		}

		/// <summary>
		/// Gets the X-Width of a segment
		/// </summary>
		public INumber Width
		{
			get
			{
				return mSegment.Width;
			}
		}

		/// <summary>
		/// Gets the left segment adapter
		/// </summary>
		public ISegmentAdapter LeftSegmentAdapter
		{
			get
			{
				if (mSegment.LeftSegment != null)
				{
					// The neighbour is resolved through the graph adapter by segment id, so the
					// result is null if the graph has no adapter for that id.
					return mGraphAdapter.GetSegmentAdapter(mSegment.LeftSegment.SegmentId);
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the right segment adapter
		/// </summary>
		public ISegmentAdapter RightSegmentAdapter  
		{
			get
			{
				if (mSegment.RightSegment != null)
				{
					return mGraphAdapter.GetSegmentAdapter(mSegment.RightSegment.SegmentId);
				}
				return null;
			}
		}

        /// <summary>
        /// Sets or gets the synchronization id for a specific degree of derivation of the margin value of one of the numeric updown cotrol used to display the margin value.
        /// </summary>
        /// <param name="margin">The margin.</param> 
        /// <param name="degreeOfDerivation">The degree of curve derivation.</param>
        /// <returns>true if it is sync; otherwise false</returns>
        public bool IsMarginValueSettingSynchronized(ConditionKind margin, byte degreeOfDerivation)
        {
            // The synchronization state is owned by the segment. This adapter only passes the
            // question on.
            return mSegment.IsMarginValueSettingSynchronized(margin, degreeOfDerivation);
        }


        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Handles the property changed event.
        /// </summary>
        /// <param name="sender">Source that has thrown an event.</param>
        /// <param name="e">The event arguments.</param>
        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This check skips work when no one listens. The string overload checks again before
            // raising.
            if (PropertyChanged != null)
            {
                HandlePropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// Handles the given property.
        /// </summary>
        /// <param name="propertyName">The property to be handled.</param>
        private void HandlePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new ElementPropertyArgs(propertyName, this));
            }
        }

        /// <summary>
        /// Sets or gets the Read-Only status orf a specific degree of derivation of the margin value of one of the numeric updown cotrol used to display the margin value.
        /// </summary>
        /// <param name="margin">The margin.</param> 
        /// <param name="degreeOfDerivation">The degree of curve derivation.</param>
        /// <returns>true if it is read only; otherwise false</returns>
        public bool IsMarginValueSettingReadOnly(ConditionKind margin, byte degreeOfDerivation)
        {
            // The default is read-only. Any missing adapter, failed cast, or degree other than 1,
            // 2 or 3 leaves the value locked.
            var conditionState = true;
            IComponentAdapter polynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(this.SegmentId);  
            if (polynomialBaseAdapter == null)
            {
                return conditionState;
            }

            ICoefficientAdapter velocityStartCondition;
            AccelerationStartAdapter accStartCondition;
            IAspectRatioAdapter2 jerkStartCondition;
            IComponentAdapter leftPolynomialBaseAdapter;

            IControlPointsAdapter velocityEndCondition;
            AccelerationEndAdapter accEndCondition;
            IJerkEndConditionForAdapter jerkEndCondition;

            IComponentAdapter rightPolynomialBaseAdapter;

            // Any margin that is not Left is handled as the right edge.
            if (margin == ConditionKind.Left)
            {
                switch (degreeOfDerivation)
                {
                    case 1:
                        {
                            velocityStartCondition = polynomialBaseAdapter as ICoefficientAdapter;
                            if (velocityStartCondition == null) return conditionState;

                            conditionState = velocityStartCondition.IsVelocityStartConditionReadOnly;

                            // If this segment's own start condition is fixed, the neighbour's
                            // state is not checked.
                            if (conditionState) return conditionState;
                            // A synchronized edge is shared with the left neighbour's end value,
                            // so the edge is editable only if that value is also editable.
                            if (IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                            {
                                // The first segment has no left neighbour, so its synchronized
                                // edge stays editable because conditionState is false at this
                                // point.
                                if (LeftSegmentAdapter == null) return conditionState;

                                leftPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(LeftSegmentAdapter.SegmentId);
                                if (leftPolynomialBaseAdapter == null) return conditionState;

                                velocityEndCondition = leftPolynomialBaseAdapter as IControlPointsAdapter;

                                if (velocityEndCondition == null) return conditionState;
                                conditionState = velocityEndCondition.IsVelocityEndConditionReadOnly;
                            }
                            else
                            {
                                // An edge that is not synchronized depends only on this segment,
                                // which was already shown to be adjustable.
                                conditionState = false;
                            }
                        }
                        break;
                    case 2:
                        {
                            accStartCondition = polynomialBaseAdapter as AccelerationStartAdapter;
                            if (accStartCondition == null) return conditionState;

                            conditionState = accStartCondition.IsAccelerationStartConditionReadOnly;

                            if (conditionState) return conditionState;
                            if (this.IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                            {
                                if (LeftSegmentAdapter == null) return conditionState;

                                leftPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(LeftSegmentAdapter.SegmentId);
                                if (leftPolynomialBaseAdapter == null) return conditionState;

                                accEndCondition = leftPolynomialBaseAdapter as AccelerationEndAdapter;
                                if (accEndCondition == null) return conditionState;

                                conditionState = accEndCondition.IsAccelerationEndConditionReadOnly;
                            }
                            else
                            {
                                conditionState = false;
                            }
                        }
                        break;
                    case 3:
                        {
                            jerkStartCondition = polynomialBaseAdapter as IAspectRatioAdapter2;
                            if (jerkStartCondition == null) return conditionState;

                            conditionState = jerkStartCondition.IsJerkStartConditionReadOnly;

                            if (conditionState) return conditionState;
                            if (this.IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                            {
                                if (LeftSegmentAdapter == null) return conditionState;

                                leftPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(LeftSegmentAdapter.SegmentId);
                                if (leftPolynomialBaseAdapter == null) return conditionState;

                                jerkEndCondition = leftPolynomialBaseAdapter as IJerkEndConditionForAdapter;
                                if (jerkEndCondition == null) return conditionState;

                                conditionState = jerkEndCondition.IsJerkEndConditionReadOnly;
                            }
                            else
                            {
                                conditionState = false;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (degreeOfDerivation)
                {
                    case 1:
                        {
                            // The right edge uses this segment's end condition and then the right
                            // neighbour's start condition, which mirrors the left case.
                            velocityEndCondition = polynomialBaseAdapter as IControlPointsAdapter;
                            if (velocityEndCondition == null) return conditionState;

                            conditionState = velocityEndCondition.IsVelocityEndConditionReadOnly;
                            if (conditionState) return conditionState;

                            if (this.IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                            {
                                if (RightSegmentAdapter == null) return conditionState;

                                rightPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(RightSegmentAdapter.SegmentId);
                                if (rightPolynomialBaseAdapter == null) return conditionState;
                                velocityStartCondition = rightPolynomialBaseAdapter as ICoefficientAdapter;
                                if (velocityStartCondition == null) return conditionState;

                                conditionState = velocityStartCondition.IsVelocityStartConditionReadOnly;
                            }
                            else
                            {
                                conditionState = false;
                            }
                            
                        }
                        break;
                    case 2:
                        {
                            accEndCondition = polynomialBaseAdapter as AccelerationEndAdapter;
                            if (accEndCondition == null) return conditionState;

                            conditionState = accEndCondition.IsAccelerationEndConditionReadOnly;
                            if (conditionState) return conditionState;

                            if (this.IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                            {
                                if (RightSegmentAdapter == null) return conditionState;
                                rightPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(RightSegmentAdapter.SegmentId);
                                if (rightPolynomialBaseAdapter == null) return conditionState;

                                accStartCondition = rightPolynomialBaseAdapter as AccelerationStartAdapter;
                                if (accStartCondition == null) return conditionState;

                                conditionState = accStartCondition.IsAccelerationStartConditionReadOnly;
                            }
                            else
                            {
                                conditionState = false;
                            }
                            
                        }
                        break;
                    case 3:
                        {
                            jerkEndCondition = polynomialBaseAdapter as IJerkEndConditionForAdapter;
                            if (jerkEndCondition == null) return conditionState;

                            conditionState = jerkEndCondition.IsJerkEndConditionReadOnly;
                            // This case uses nested ifs instead of early returns. The result is
                            // the same: any missing neighbour or adapter leaves the value false,
                            // that is, editable.
                            if(conditionState == false)
                            {
                                if (this.IsMarginValueSettingSynchronized(margin, degreeOfDerivation))
                                {
                                    if (RightSegmentAdapter != null)
                                    {
                                        rightPolynomialBaseAdapter = mGraphAdapter.GetComponentAdapterBySegmentId(RightSegmentAdapter.SegmentId);
                                        if (rightPolynomialBaseAdapter != null)
                                        {
                                            jerkStartCondition = rightPolynomialBaseAdapter as IAspectRatioAdapter2;
                                            if(jerkStartCondition != null)
                                            {
                                                conditionState = jerkStartCondition.IsJerkStartConditionReadOnly;
                                            }                                                
                                        }
                                    }
                                }
                                else
                                {
                                    conditionState = false;
                                }
                                
                            }
                        }
                        break;
                }
            }
        
            // This is reached after a degree was handled, or with the default true when the degree
            // is not 1, 2 or 3.
            return conditionState;
        }

		#endregion
	}
}
