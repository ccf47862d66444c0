/*
 * Reports an in-progress change to graphical objects, with start, previous and current pointer
 * positions and the ids involved. It derives from plain EventArgs, so unlike the updated variant
 * it cannot be cancelled. One constructor covers several objects without a control point. The
 * other covers a single object's control point and takes no previous location.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class GraphicalObjectsUpdatingEventArgs: EventArgs
    {
        #region Class Variables
        private UpdationType _updationType;
        /// <summary>
        /// Not nullable, so StartLocation always returns a value, unlike the previous and current
        /// positions.
        /// </summary>
        private PointF _startLocation;
        private PointF? _previousLocation;
        private PointF? _currentLocation;
        private ReadOnlyCollection<UniqueId> _objectIds;
        private int? _controlPointIndex;
        /// <summary>
        /// Both resolutions stay 0 until code in the same assembly sets them.
        /// </summary>
        private float xScaleMinResolution;
        private float yScaleMinResolution;
        #endregion

        /// <summary>
        /// Multi-object form, in which ControlPointIndex stays null.
        /// </summary>
        public GraphicalObjectsUpdatingEventArgs(UpdationType updationType, PointF startLocation, PointF previousLocation, PointF currentLocation, ReadOnlyCollection<UniqueId> objectIds) : base()
        {
            this._updationType = updationType;
            this._startLocation = startLocation;
            this._previousLocation = previousLocation;
            this._currentLocation = currentLocation;
            this._objectIds = objectIds;
        }
        /// <summary>
        /// Single-object control point form. It takes no previous location, so PreviousLocation
        /// throws on instances built here.
        /// </summary>
        public GraphicalObjectsUpdatingEventArgs(UpdationType updationType, PointF startLocation, PointF currentLocation, UniqueId objectId, int controlPointIndex) : base()
        {
            this._updationType = updationType;
            this._startLocation = startLocation;
            this._currentLocation = currentLocation;
            // Wraps the one id in a one-element read-only collection so ObjectIds keeps one type.
            this._objectIds = new ReadOnlyCollection<UniqueId>(new UniqueId[]{objectId});
            this._controlPointIndex = controlPointIndex;
        }
        public UpdationType UpdationType
        {
            get { return _updationType; }
        }
        public PointF CurrentLocation
        {
            get { return _currentLocation.Value; }
        }
        public PointF PreviousLocation
        {
            // Throws InvalidOperationException for instances from the control point constructor,
            // because _previousLocation is null there.
            get { return _previousLocation.Value; }
        }
        public PointF StartLocation
        {
            get { return _startLocation; }
        }
        public ReadOnlyCollection<UniqueId> ObjectIds
        {
            get { return _objectIds; }
        }
        public int? ControlPointIndex
        {
            // Set only by the single-object constructor and null otherwise.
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
