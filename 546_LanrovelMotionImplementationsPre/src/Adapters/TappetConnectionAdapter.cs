/*
 * Presents a tappet as a component whose two control points are its start Position and its
 * EndPosition, and tracks whether it lines up with its neighbouring tappets. Neighbours are found
 * through the graph adapter by the component id of the tappet's LeftTappet and RightTappet.
 * Initialize and UpdateControlPoints both run UpdateNeighbourAdapters, which compares X
 * coordinates at each shared edge and sets the mergable flag on this adapter together with the
 * matching flag on the neighbour, so both sides of a joint agree. Position changes then raise
 * ControlPoints so listeners can read the points again.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System;
    using System.Collections.ObjectModel;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    internal class TappetConnectionAdapter
        : ComponentAdapter
        , ITappetAdapter
        , IComponentAdapter
    {
        #region Private Fields
        /// <summary>
        /// Backing fields for IsLeftMergable and IsRightMergable; true when that edge's X matches
        /// the neighbour's.
        /// </summary>
        private bool leftTappetIsMarked;
        private bool rightTappetIsMarked;
        /// <summary>
        /// Resolves neighbour tappets to their adapters by component id.
        /// </summary>
        private readonly IGraphAdapter graphAdapter;

        private ITappet tappet;
        
        /// <summary>
        /// Reused lists: ControlPoints and InternalPoints each clear and refill their own list and
        /// return that same instance, so an earlier reference held by a caller shows the new
        /// contents after the next read.
        /// </summary>
        private Collection<IPoint> tappetControlPoints;
        private Collection<IPoint> tapetPoints;

        #endregion

        #region Constructor

        public TappetConnectionAdapter(
            ITappet tappet,
            MeasureSystemObjectAdapter adapterA,
            MeasureSystemObjectAdapter adapterB,
            IGraphAdapter graphAdapter)
            : base(tappet, adapterA, adapterB)
        {
            this.graphAdapter = graphAdapter;
            this.tappet = tappet;
            this.tappetControlPoints = new Collection<IPoint>();
            this.tapetPoints = new Collection<IPoint>();
        }

        #endregion

        #region Public Properties

        public INumberSet NumberFactory
        {
            get { return this.tappet.NumberFactory; }
        }

        public IPoint EndPosition
        {
            get { return this.tappet.EndPosition; }
        }

        public INumber Length
        {
            get { return this.tappet.Length; }
        }
        
        public bool IsLeftMergable 
        {
            get 
            {
                return this.leftTappetIsMarked;
            }
            private set
            {
                // Only a real change raises IsLeftMergable, so the paired updates in
                // UpdateNeighbourAdapters do not raise an event when the flag already has that
                // value.
                if (this.leftTappetIsMarked != value)
                {
                    this.leftTappetIsMarked = value;
                    this.InvokePropertyChanged("IsLeftMergable");
                }
            }
        }

        public bool IsRightMergable 
        {
            get
            {
                return this.rightTappetIsMarked;
            }
            private set
            {
                if (this.rightTappetIsMarked != value)
                {
                    this.rightTappetIsMarked = value;
                    this.InvokePropertyChanged("IsRightMergable");
                }
            }
        }

        public ITappetAdapter LeftTappetAdapter
        {
            get
            {
                // Null when the tappet has no left neighbour; otherwise the graph adapter is
                // queried again on every read.
                if (this.tappet != null && this.tappet.LeftTappet != null)
                {
                    return this.graphAdapter.GetTappetAdapter(((IComponent)this.tappet.LeftTappet).ComponentId);
                }

                return null;
            }
        }

        public ITappetAdapter RightTappetAdapter
        {
            get
            {
                if (this.tappet != null && this.tappet.RightTappet != null)
                {
                    return this.graphAdapter.GetTappetAdapter(((IComponent)this.tappet.RightTappet).ComponentId);
                }

                return null;
            }
        }

        public Collection<IPoint> InternalPoints
        {
            get
            {
                // Rebuilt on each read from the tappet's current positions, start first and end
                // second.
                this.tapetPoints.Clear();
                this.tapetPoints.Add(((IComponent)this.tappet).Position);
                this.tapetPoints.Add(this.tappet.EndPosition);
                return this.tapetPoints;
            }
        }

        #endregion

        #region Public Methods

        public override Collection<IPoint> ControlPoints
        {
            get
            {
                this.tappetControlPoints.Clear();
                // Index 0 is the start Position and index 1 is the EndPosition.
                this.tappetControlPoints.Add(((IComponent)this.tappet).Position);
                this.tappetControlPoints.Add(this.tappet.EndPosition);
                return this.tappetControlPoints;
            }
        }

        public override void Initialize()
        {
            // Base initialization runs first, then the neighbour flags are computed from the
            // current positions.
            base.Initialize();
            this.UpdateNeighbourAdapters();
        }

        public override void UpdateControlPoints(string propertyName)
        {
            // Only these position names can move a joint; any other name, e.g. "Name", raises
            // nothing here.
            if (propertyName == "PositionA"
                || propertyName == "PositionB"
                || propertyName == "Position"
                || propertyName == "EndPosition")
            {
                // The flags are recomputed before ControlPoints is raised, so listeners reacting
                // to ControlPoints already see the updated mergable state.
                this.UpdateNeighbourAdapters();
                this.InvokePropertyChanged("ControlPoints");
            }
        }

        /// <summary>
        /// Relocate specified Control Point
        /// </summary>
        /// <param name="index">Index to control point</param>
        /// <param name="newControlPoint">New position</param>
        /// <returns>True if Control Point was relocated</returns>
        public override bool RelocateControlPoint(int index, IPoint newControlPoint)
        {
            // Individual control points are not moved here; the call reports false and leaves the
            // tappet unchanged.
            return false;
        }

        /// <summary>
        /// Relocate the control points.
        /// </summary>
        /// <param name="newCoordinates">The array of points.</param>
        public override void RelocateControlPoints(IPoint[] newCoordinates, bool rebuildTappets)
        {
        }
        #endregion

        #region Non-Public Methods
        protected override bool CheckAndSwapControlPoints()
        {
            // Reports that no swap took place.
            return false;
        }

        #endregion

        /// <summary>
        /// Determines whether index is a start or end. (Whether the control point is a corner)
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns><c>true</c> if the specified control point is a corner; otherwise, <c>false</c>.</returns>
        public override bool IsStartOrEnd(int index)
        {
            // True only when the control point list has four entries; the index argument is not
            // consulted.
            if (this.ControlPoints.Count == 4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Left joint when this Position.X equals the left neighbour's EndPosition.X; right joint
        /// when EndPosition.X equals the right neighbour's Position.X. Example: this starts at X=10
        /// and the left tappet ends at X=10, so this IsLeftMergable and the neighbour's
        /// IsRightMergable both become true; if the left tappet ends at 12, both become false.
        /// </summary>
        private void UpdateNeighbourAdapters()
        {
            if (this.LeftTappetAdapter != null)
            {
                if (this.Position.X.IsEqualTo(this.LeftTappetAdapter.EndPosition.X))
                {
                    // The as-cast expects the neighbour's adapter to be a TappetConnectionAdapter;
                    // its private setter is reachable because this code runs inside that same
                    // class.
                    this.IsLeftMergable = true;
                    (this.LeftTappetAdapter as TappetConnectionAdapter).IsRightMergable = true;
                }
                else
                {
                    this.IsLeftMergable = false;
                    (this.LeftTappetAdapter as TappetConnectionAdapter).IsRightMergable = false;
                }
            }
            else
            {
                // With no left neighbour only this side is cleared, since there is no neighbour
                // flag to reset.
                this.IsLeftMergable = false;
            }

            if (this.RightTappetAdapter != null)
            {
                // The cast to IComponentAdapter gives access to the neighbour's start Position for
                // the comparison.
                if (this.EndPosition.X.IsEqualTo(((IComponentAdapter)this.RightTappetAdapter).Position.X))
                {
                    this.IsRightMergable = true;
                    (this.RightTappetAdapter as TappetConnectionAdapter).IsLeftMergable = true;
                }
                else
                {
                    this.IsRightMergable = false;
                    (this.RightTappetAdapter as TappetConnectionAdapter).IsLeftMergable = false;
                }
            }
            else
            {
                this.IsRightMergable = false;
            }
        }
    }
}
