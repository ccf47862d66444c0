/*
 * Holds a named value range with a unit, traverse type, reference velocity and enabled flag, and
 * reports property changes through PropertyChanged with ModelPropertyChangedEventArgs that also
 * carry the sender. RangeMin and RangeMax are clamped to the absolute limits in force at the
 * moment they are set. CreateNewInstance copies the current values into a ValueSnapshot. That
 * nested class has matching properties and clamps to its own LowerLimit and UpperLimit. Its Clone
 * draws a fresh Id from a static counter shared by every snapshot.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Model
{
    public partial class ValueModel : IModelItem, MeasureSystem, INotifyPropertyChanged
    {
        protected partial class ValueSnapshot : HorizontalMeasureSystem, MeasureSystem, INotifyPropertyChanged, ICloneable
        {
            /// <summary>
            /// Takes the Id as given and leaves SnapshotCount untouched.
            /// </summary>
            protected ValueSnapshot(int id)
            {
                this.IdValue = id;
            }

            public string Name
            {
                get
                {
                    return this.NameValue;
                }
                set
                {
                    this.NameValue = value;
                    this.RaisePropertyChanged(nameof(Name));
                }
            }

            public INumber RangeMin
            {
                get { return this.RangeMinValue; }
                set
                {
                    // Clamps only against LowerLimit, not against RangeMax: with LowerLimit 0,
                    // setting -5 stores 0. The event fires only when the clamped value differs
                    // from the stored one.
                    value = value.IsLessThan(this.LowerLimit) ? this.LowerLimit : value;
                    if (value != this.RangeMinValue)
                    {
                        this.RangeMinValue = value;
                        this.RaisePropertyChanged(nameof(RangeMin));
                    }
                }
            }

            public INumber RangeMax
            {
                get { return this.RangeMaxValue; }
                set
                {
                    // This is the mirror of RangeMin: with UpperLimit 100, setting 120 stores 100,
                    // and no event fires if 100 was already stored.
                    value = value.IsGreaterThan(this.UpperLimit) ? this.UpperLimit : value;
                    if (value != this.RangeMaxValue)
                    {
                        this.RangeMaxValue = value;
                        this.RaisePropertyChanged(nameof(RangeMax));
                    }
                }
            }

            public TraverseType2 TraverseType
            {
                get
                {
                    return this.TraverseTypeValue;
                }
                set
                {
                    this.TraverseTypeValue = value;
                    this.RaisePropertyChanged(nameof(TraverseType));
                }
            }

            public string Unit
            {
                get
                {
                    return this.UnitValue;
                }
                set
                {
                    this.UnitValue = value;
                    this.RaisePropertyChanged(nameof(Unit));
                }
            }

            public string UserDefinedUnit
            {
                get
                {
                    return this.UserDefinedUnitValue;
                }
                set
                {
                    this.UserDefinedUnitValue = value;
                    this.RaisePropertyChanged(nameof(UserDefinedUnit));
                }
            }

            public INumber ReferenceVelocity
            {
                get
                {
                    return this.ReferenceVelocityValue;
                }
                set
                {
                    this.ReferenceVelocityValue = value;
                    this.RaisePropertyChanged(nameof(ReferenceVelocity));
                }
            }

            /// <summary>
            /// It has no setter; the value comes from the constructors or from Clone.
            /// </summary>
            public int Id
            {
                get
                {
                    return this.IdValue;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                // Without subscribers the event field is null and nothing is raised.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new ModelPropertyChangedEventArgs(propertyName, this));
                }
            }

            /// <summary>
            /// MemberwiseClone copies every field, including derived ones and the PropertyChanged
            /// delegate. The clone therefore starts with the same subscribers and shares the same
            /// INumber and measure-system references. Only IdValue is replaced, taken from the
            /// shared counter, which is then advanced.
            /// </summary>
            public virtual object Clone()
            {
                ValueSnapshot clone = MemberwiseClone() as ValueSnapshot;
                int num = ValueSnapshot.SnapshotCount;
                ValueSnapshot.SnapshotCount = num + 1;
                clone.IdValue = num;
                return clone;
            }

            protected INumber RangeMinValue;

            protected INumber RangeMaxValue;

            protected readonly INumber LowerLimit;

            protected readonly INumber UpperLimit;

            protected TraverseType2 TraverseTypeValue;

            protected INumber ReferenceVelocityValue;

            protected int IdValue;

            protected string UnitValue = string.Empty;

            protected string UserDefinedUnitValue = string.Empty;

            protected string NameValue = string.Empty;

            /// <summary>
            /// Because it is static, one sequence of Ids runs across all snapshot types,
            /// ScaledValueSnapshot included, and across their clones.
            /// </summary>
            protected static int SnapshotCount;
        }

        /// <summary>
        /// IdValue is readonly, so the Id given here is fixed for the model's lifetime.
        /// </summary>
        public ValueModel(int id)
        {
            this.IdValue = id;
        }

        public string Name
        {
            get { return this.NameValue; }
            set
            {
                this.NameValue = value;
                this.RaisePropertyChanged(nameof(Name));
            }
        }

        public INumber RangeMin
        {
            get { return this.RangeMinValue; }
            set
            {
                // Clamps against AbsoluteMin as it stands now: with AbsoluteMin 0, setting -5
                // stores 0. Changing AbsoluteMin later does not re-clamp, so set the absolute
                // limits before the range.
                value = value.IsLessThan(this.AbsoluteMinValue) ? this.AbsoluteMinValue : value;
                if (value != this.RangeMinValue)
                {
                    this.RangeMinValue = value;
                    this.RaisePropertyChanged(nameof(RangeMin));
                }
            }
        }

        public INumber RangeMax
        {
            get { return this.RangeMaxValue; }
            set
            {
                // Same rule against AbsoluteMax: with AbsoluteMax 100, setting 120 stores 100.
                value = value.IsGreaterThan(this.AbsoluteMaxValue) ? this.AbsoluteMaxValue : value;
                if (value != this.RangeMaxValue)
                {
                    this.RangeMaxValue = value;
                    this.RaisePropertyChanged(nameof(RangeMax));
                }
            }
        }

        public INumber AbsoluteMin
        {
            get { return this.AbsoluteMinValue; }
            set
            {
                // Only the limit changes; RangeMin keeps its value even if it now lies below the
                // new minimum.
                if (value != this.AbsoluteMinValue)
                {
                    this.AbsoluteMinValue = value;
                    this.RaisePropertyChanged(nameof(AbsoluteMin));
                }
            }
        }

        public INumber AbsoluteMax
        {
            get { return this.AbsoluteMaxValue; }
            set
            {
                // RangeMax is not re-clamped here either, so it may now exceed the new maximum.
                if (value != this.AbsoluteMaxValue)
                {
                    this.AbsoluteMaxValue = value;
                    this.RaisePropertyChanged(nameof(AbsoluteMax));
                }
            }
        }

        public TraverseType2 TraverseType
        {
            get
            {
                return this.TraverseTypeValue;
            }
            set
            {
                this.TraverseTypeValue = value;
                this.RaisePropertyChanged(nameof(TraverseType));
            }
        }

        public string Unit
        {
            get
            {
                return this.UnitValue;
            }
            set
            {
                this.UnitValue = value;
                this.RaisePropertyChanged(nameof(Unit));
            }
        }

        public string UserDefinedUnit
        {
            get
            {
                return this.UserDefinedUnitValue;
            }
            set
            {
                this.UserDefinedUnitValue = value;
                this.RaisePropertyChanged(nameof(UserDefinedUnit));
            }
        }

        public INumber ReferenceVelocity
        {
            get
            {
                return this.ReferenceVelocityValue;
            }
            set
            {
                this.ReferenceVelocityValue = value;
                this.RaisePropertyChanged(nameof(ReferenceVelocity));
            }
        }

        public int Id
        {
            get
            {
                return this.IdValue;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new ModelPropertyChangedEventArgs(propertyName, this));
            }
        }

        /// <summary>
        /// Passes the current values, including the absolute limits, to the snapshot constructor;
        /// ScaledValueModel overrides this method to add scaling and the orthogonal system.
        /// </summary>
        public virtual HorizontalMeasureSystem CreateNewInstance()
        {
            return new ValueModel.ValueSnapshot(this.Name, this.RangeMin, this.RangeMax, this.AbsoluteMin, this.AbsoluteMax, this.Unit, this.UserDefinedUnit, this.TraverseType, this.ReferenceVelocity);
        }

        public bool IsEnabled
        {
            get { return this.isEnabledValue; }
            set
            {
                this.isEnabledValue = value;
                // The change is reported under the name hasChangedPosition rather than IsEnabled,
                // so handlers must test for that string; it fires even when the flag is unchanged.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new ModelPropertyChangedEventArgs("hasChangedPosition", this));
                }
            }
        }

        protected string UnitValue = string.Empty;

        protected string UserDefinedUnitValue = string.Empty;

        protected string NameValue = string.Empty;

        protected static int InstanceCount;

        protected INumber RangeMinValue;

        protected INumber RangeMaxValue;

        protected INumber AbsoluteMinValue;

        protected INumber AbsoluteMaxValue;

        protected TraverseType2 TraverseTypeValue;

        protected INumber ReferenceVelocityValue;

        protected bool isEnabledValue;

        protected readonly int IdValue;
    }
}
