/*
 * Adds a scaling mode and an orthogonal measure system to a value model and to the snapshots it
 * produces. ScaledValueModel holds the live state, and CreateNewInstance copies it into a
 * ScaledValueSnapshot, which then keeps its own Scaling and orthogonal reference. Both classes
 * build a display unit in GetScaleUnit from Unit, the scaling mode, the orthogonal system's Unit
 * and suffixes read from SharedDataLoader, each class using its own keys.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Model
{
    public class ScaledValueModel : ValueModel, IPoweredAxisRange, IModelItem, MeasureSystem, INotifyPropertyChanged, IScalingMeasure
    {
        public ScaledValueModel() : base()
        {
        }

        /// <summary>
        /// Snapshot form of the scaled model; unlike the model, its Scaling and
        /// OrthogonalMeasureSystem setters return early on an equal value and raise no event.
        /// </summary>
        protected class ScaledValueSnapshot : ValueSnapshot, IVerticalMeasureSystem, HorizontalMeasureSystem, MeasureSystem, INotifyPropertyChanged, ICloneable, IScalingMeasure
        {
            public ScaledValueSnapshot(string name, INumber minimum, INumber maximum, INumber minProfileLimit, INumber maxProfileLimit, string unit, string userDefinedUnit, TraverseType2 traversableType, INumber refVelocity, ScalingMode scaleFactor)
                : base(name, minimum, maximum, minProfileLimit, maxProfileLimit, unit, userDefinedUnit, traversableType, refVelocity)
            {
                this.ScalingValue = scaleFactor;
                // Takes the current shared counter as this snapshot's Id, then advances it: a
                // count of 4 gives Id 4 and leaves 5 for the next snapshot or clone.
                int num = ValueSnapshot.SnapshotCount;
                ValueSnapshot.SnapshotCount = num + 1;
                this.IdValue = num;
            }

            public ScalingMode Scaling
            {
                get
                {
                    return this.ScalingValue;
                }
                set
                {
                    if (value == this.ScalingValue)
                    {
                        return;
                    }
                    this.ScalingValue = value;
                    this.RaisePropertyChanged(nameof(Scaling));
                }
            }

            /// <summary>
            /// scaleType 0 returns the plain Unit whatever the mode, and Dimensionless returns an
            /// empty string with no suffix. Otherwise a base string is built and scaleType 3 or 2
            /// appends one of two suffixes; other values append none. For example, UserDefined with
            /// scaleType 2 gives Unit, then the 27377 value, then the 27035 value. A mode outside
            /// the three cases leaves the base empty.
            /// </summary>
            public string GetScaleUnit(byte scaleType)
            {
                string res = "";
                if (scaleType == 0)
                {
                    return this.Unit;
                }
                switch (this.Scaling)
                {
                    case ScalingMode.Dimensionless:
                        return "";
                    case ScalingMode.UserDefined:
                        res = this.Unit + SharedDataLoader.GetSharedValue(27377);
                        break;
                    case ScalingMode.OrgUnitPerRot:
                        // Reads the orthogonal system's Unit, so OrgUnitPerRot needs that system
                        // set first; a null reference here throws NullReferenceException.
                        res = this.Unit + SharedDataLoader.GetSharedValue(27279) + ((MeasureSystem)this.OrthogonalMeasureSystem).Unit;
                        break;
                }
                if (scaleType == 3)
                {
                    res += SharedDataLoader.GetSharedValue(27250);
                }
                else if (scaleType == 2)
                {
                    res += SharedDataLoader.GetSharedValue(27035);
                }
                return res;
            }

            public HorizontalMeasureSystem OrthogonalMeasureSystem
            {
                get
                {
                    return this.OrthogonalMeasureSystemValue;
                }
                set
                {
                    if (this.OrthogonalMeasureSystemValue == value)
                    {
                        return;
                    }
                    this.OrthogonalMeasureSystemValue = value;
                    this.RaisePropertyChanged(nameof(OrthogonalMeasureSystem));
                    // Unit listeners are told as well, since the orthogonal system's Unit is part
                    // of the text GetScaleUnit builds in OrgUnitPerRot mode.
                    this.RaisePropertyChanged("Unit");
                }
            }

            protected HorizontalMeasureSystem OrthogonalMeasureSystemValue;

            private ScalingMode ScalingValue = ScalingMode.UserDefined;
        }

        public ScalingMode Scaling
        {
            get
            {
                return this.ScalingValue;
            }
            set
            {
                // Stores and raises the event even when the value is unchanged.
                this.ScalingValue = value;
                this.RaisePropertyChanged(nameof(Scaling));
            }
        }

        /// <summary>
        /// Follows the same rules as the snapshot's GetScaleUnit, with this model's own
        /// shared-value keys.
        /// </summary>
        public string GetScaleUnit(byte scaleType)
        {
            string res = "";
            if (scaleType == 0)
            {
                return this.Unit;
            }
            switch (this.Scaling)
            {
                case ScalingMode.Dimensionless:
                    return "";
                case ScalingMode.UserDefined:
                    res = this.Unit + SharedDataLoader.GetSharedValue(31671);
                    break;
                case ScalingMode.OrgUnitPerRot:
                    res = this.Unit + SharedDataLoader.GetSharedValue(31676) + ((MeasureSystem)this.OrthogonalMeasureSystem).Unit;
                    break;
            }
            if (scaleType == 3)
            {
                res += SharedDataLoader.GetSharedValue(31672);
            }
            else if (scaleType == 2)
            {
                res += SharedDataLoader.GetSharedValue(31675);
            }
            return res;
        }

        public HorizontalMeasureSystem OrthogonalMeasureSystem
        {
            get
            {
                return this.OrthogonalMeasureSystemValue;
            }
            set
            {
                // Raises only OrthogonalMeasureSystem, not Unit, and raises it even when the same
                // system is assigned again.
                this.OrthogonalMeasureSystemValue = value;
                this.RaisePropertyChanged(nameof(OrthogonalMeasureSystem));
            }
        }

        /// <summary>
        /// The snapshot copies the current field values, so later edits to this model do not reach
        /// it. The orthogonal system is assigned to the copy by reference.
        /// </summary>
        public override HorizontalMeasureSystem CreateNewInstance()
        {
            // Scaling goes in through the constructor, while the orthogonal system is set by the
            // initializer, before any caller can subscribe to the new snapshot.
            return new ScaledValueSnapshot(this.Name, this.RangeMin, this.RangeMax, this.AbsoluteMin, this.AbsoluteMax, this.Unit, this.UserDefinedUnit, this.TraverseType, this.ReferenceVelocity, this.Scaling) { OrthogonalMeasureSystem = this.OrthogonalMeasureSystem };
        }

        protected HorizontalMeasureSystem OrthogonalMeasureSystemValue;

        protected ScalingMode ScalingValue = ScalingMode.UserDefined;
    }
}
