/*
 * Reports a finished change to one or more graphical objects: the kind of update, the affected
 * ids, and optionally the start and end locations and a control point index. Five constructors
 * fill different subsets of these, and the nullable fields record which values were supplied.
 * Because it derives from CancelEventArgs, a handler can set Cancel to reject the update. The two
 * resolution values can only be set inside the assembly and stay 0 until then.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.ComponentModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class GraphicalObjectsUpdatedEventArgs: CancelEventArgs
    {
        #region Class Variables
        private UpdationType _updationType;
        /// <summary>
        /// These fields are nullable so that constructors without locations can leave them null,
        /// and the getters below then throw when they read Value.
        /// </summary>
        private PointF? _startLocation;
        private PointF? _currentLocation;
        private ReadOnlyCollection<UniqueId> _objectIds;
        private int? _controlPointIndex;
        private float xScaleMinResolution;
        private float yScaleMinResolution;
        #endregion

        /// <summary>
        /// Takes locations but no control point, so ControlPointIndex stays null.
        /// </summary>
        public GraphicalObjectsUpdatedEventArgs(UpdationType updationType, PointF startLocation, PointF currentLocation, ReadOnlyCollection<UniqueId> objectIds):base()
        {
            this._updationType = updationType;
            this._startLocation = startLocation;
            this._currentLocation = currentLocation;
            this._objectIds = objectIds;
        }
        public GraphicalObjectsUpdatedEventArgs(UpdationType updationType, int controlPointIndex, PointF startLocation, PointF currentLocation, ReadOnlyCollection<UniqueId> objectIds) : base()
        {
            this._updationType = updationType;
            this._controlPointIndex = controlPointIndex;
            this._startLocation = startLocation;
            this._currentLocation = currentLocation;
            this._objectIds = objectIds;
        }
        /// <summary>
        /// Wraps the single id in a one-element read-only collection, so ObjectIds has the same
        /// type whatever the constructor. Both locations stay null.
        /// </summary>
        public GraphicalObjectsUpdatedEventArgs(UpdationType updationType, UniqueId objectId, int controlPointIndex) : base()
        {
            this._updationType = updationType;
            this._objectIds = new ReadOnlyCollection<UniqueId>(new UniqueId[] { objectId });
            this._controlPointIndex = controlPointIndex;
        }
        public GraphicalObjectsUpdatedEventArgs(UpdationType updationType, ReadOnlyCollection<UniqueId> objectIds, int controlPointIndex) : base()
        {
            this._updationType = updationType;
            this._objectIds = objectIds;
            this._controlPointIndex = controlPointIndex;
        }
        /// <summary>
        /// Sets only the type and ids, leaving both locations and the control point index null.
        /// </summary>
        public GraphicalObjectsUpdatedEventArgs(UpdationType updationType, ReadOnlyCollection<UniqueId> objectIds) : base()
        {
            this._updationType = updationType;
            this._objectIds = objectIds;
        }
        public UpdationType UpdationType
        {
            get { return _updationType; }
        }
        public PointF StartLocation
        {
            // Reading this on an instance built by a constructor without locations throws
            // InvalidOperationException, because Value on a null PointF? throws.
            get { return _startLocation.Value; }
        }
        public PointF CurrentLocation
        {
            // Has the same null behaviour as StartLocation, since both locations are always
            // supplied together or not at all.
            get { return _currentLocation.Value; }
        }
        public ReadOnlyCollection<UniqueId> ObjectIds
        {
            get { return _objectIds; }
        }
        public int? ControlPointIndex
        {
            // Null unless one of the three constructors that take a control point index was used.
            get { return _controlPointIndex; }
        }
        /// <summary>
        /// The X - axis resolution with this point scale can be support.
        /// </summary>
        public float XScaleMinResolution
        {
            get
            {
                return xScaleMinResolution;
            }

            // Internal, so the owning assembly fills this in after construction and handlers can
            // only read it.
            internal set
            {
                this.xScaleMinResolution = value;
            }
        }
        /// <summary>
        /// The Y - axis resolution with this point scale can be support.
        /// </summary>
        public float YScaleMinResolution
        {
            get
            {
                return yScaleMinResolution;
            }

            internal set
            {
                this.yScaleMinResolution = value;
            }
        }
    }
}
