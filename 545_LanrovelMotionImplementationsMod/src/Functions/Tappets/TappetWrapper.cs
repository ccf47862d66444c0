/*
 * Presents one tappet under a track number as a read-only view. Every property reads through to
 * the wrapped tappet, while every public setter, Update and Clone throw NotImplementedException.
 * Change notifications raised by the wrapped tappet are passed on to this wrapper's own
 * subscribers, so listeners on the wrapper see changes made directly on the tappet.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Model.Functions.Tappets
{
    internal class TappetWrapper : TappetBase, ITappet, IModelFunction, ICloneable, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The wrapped tappet that all reads go to; it is assigned only in the constructor.
        /// </summary>
        private ITappet tappet;

        /// <summary>
        /// Backing value of TrackId, set only through the constructor.
        /// </summary>
        private int trKn; // Trackid von Joint1....

        #endregion

        /// <summary>
        /// Raised only when the wrapped tappet raises its own PropertyChanged, and the sender
        /// passed on is the wrapped tappet, not this wrapper.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The tappet must implement INotifyPropertyChanged, or the cast throws
        /// InvalidCastException. A null tappet casts to null and then fails with
        /// NullReferenceException when the handler is attached.
        /// </summary>
        public TappetWrapper(ITappet joint1, int Trackid)
        {
            this.tappet = joint1;
            ((INotifyPropertyChanged)tappet).PropertyChanged += (n,m) => 
            {
                // The null check lets a wrapper with no subscribers ignore the forwarded event.
                if (PropertyChanged != null) this.PropertyChanged(n, m);
            };
            this.TrackId = Trackid;
        }

        #region Properties

        public int TrackId
        {
            get { return trKn; }
            private set { trKn = value; }
        }

        public ITappet LeftTappet
        {
            get { return tappet.LeftTappet; }
        }

        public ITappet RightTappet
        {
            get { return tappet.RightTappet; }
        }

        public INumberSet NumberFactory
        {
            get { return tappet.NumberFactory; }
        }

        public INumber Length
        {
            get { return tappet.Length; }
        }

        #endregion

        #region Local Implemetations

        /// <summary>
        /// Identity and measure-system members are read through the wrapped tappet's IModelFunction
        /// interface, so a tappet that does not implement it fails with InvalidCastException on the
        /// first read.
        /// </summary>
        public int ComponentId
        {
            get
            {
                return ((IModelFunction)tappet).ComponentId;
            }
        }

        public int ModelTypeKey
        {
            get
            {
                return ((IModelFunction)tappet).ModelTypeKey;
            }
        }

        public int TargetTypeKey
        {
            get
            {
                return ((IModelFunction)tappet).TargetTypeKey;
            }
        }

        public HorizontalMeasureSystem HorizontalDisplacementMeasureSystem
        {
            get
            {
                return ((IModelFunction)tappet).HorizontalDisplacementMeasureSystem;
            }
        }

        public IVerticalMeasureSystem VerticalDisplacementMeasureSystem
        {
            get
            {
                return ((IModelFunction)tappet).VerticalDisplacementMeasureSystem;
            }
        }

        public byte VisibilityLayer
        {
            get
            {
                return ((IModelFunction)tappet).VisibilityLayer;
            }
        }

        public FunctionClassification Classification
        {
            get
            {
                return ((IModelFunction)tappet).Classification;
            }
        }

        public ExtremumPoint Position
        {
            get
            {
                return ((IModelFunction)tappet).Position;
            }

            set
            {
                // Positions can only be changed on the wrapped tappet, whose notification then
                // reaches this wrapper's subscribers.
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        public ExtremumPoint EndPosition
        {
            get
            {
                return tappet.EndPosition;
            }
            set
            {
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        /// <summary>
        /// MergeLocation and PreviousPosition are read straight through ITappet and reject writes
        /// in the same way.
        /// </summary>
        public ExtremumPoint MergeLocation
        {
            get { return tappet.MergeLocation;}
            set { throw new System.NotImplementedException("is not implemeted"); }
        }

        public ExtremumPoint PreviousPosition
        {
            get { return tappet.PreviousPosition; }
            set { throw new System.NotImplementedException("is not implemeted"); }
        }

        public int TargetTypeMode
        {
            get
            {
                return ((IModelFunction)tappet).TargetTypeMode;
            }
            set
            {
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        public bool Enable
        {
            get
            {
                return ((IModelFunction)tappet).Enable;
            }
            set
            {
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        public bool IsModelUpdateActive
        {
            get
            {
                return ((IModelFunction)tappet).IsModelUpdateActive;
            }
            set
            {
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        public bool IsBoundsCheckingActive
        {
            get
            {
                return ((IModelFunction)tappet).IsBoundsCheckingActive;
            }
            set
            {
                throw new System.NotImplementedException("is not implemeted");
            }
        }

        /// <summary>
        /// Update and Clone always throw, so code that updates or copies model functions
        /// generically must not be handed a wrapper.
        /// </summary>
        public void Update()
        {
            throw new NotImplementedException();
        }

        public object Clone()
        {
            throw new System.NotImplementedException();
        }

        #endregion

    }
}
