using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Model.Functions.Base
{
    /// <summary>
    /// The abstract function base is the base class of all join functions. No specializations 
    /// are added yet. All relevant points are public accessible.
    /// </summary>
    public abstract class FunctionBase : ModelFunctionBase, FunctionComponent, IModelFunction, ICloneable, INotifyPropertyChanged
    {
        #region Fields...

        /// <summary>
        /// This stays null until Initialize or a derived class assigns it.
        /// </summary>
        private INumberSet m_numberFactory = null;
        private bool m_includeTimerMargin = false;
        #endregion

        #region iBasicViewFunction Members...

        /// <summary>
        /// Get or set the end position of the function.
        /// </summary>
        public abstract ExtremumPoint EndPosition { get; set; }

        #endregion

        #region iFunctionMargin Members...

        /// <summary>
        /// Resets the margin values of the function.
        /// </summary>
        public abstract void ResetMarginValues();

        #endregion

        #region Private Base Implementations...

        #region iLocalExtremumsProviderFunction Members...

        /// <summary>
        /// Gets the minimum value of the function.
        /// </summary>
        /// <param name="ControlIndex">Index of the control.</param>
        /// <returns>A real number.</returns>
        public abstract INumber GetMinimum(byte ControlIndex);

        /// <summary>
        /// Gets the maximum value of the function.
        /// </summary>
        /// <param name="ControlIndex">Index of the control.</param>
        /// <returns>A real number.</returns>
        public abstract INumber GetMaximum(byte ControlIndex);

        /// <summary>
        /// Gets all local extremum points.
        /// </summary>
        /// <param name="controlIndex">Index of the control.</param>
        /// <returns> All local extremum points. </returns>
        public abstract ExtremumPoint[] GetAllLocalExtremumPoints(byte controlIndex);

        #endregion

        #endregion

        #region Properties...

        /// <summary>
        /// Gets the number factory.
        /// </summary>
        /// <value>The number factory.</value>
        public INumberSet NumberFactory
        {
            get { return m_numberFactory; }
            protected set { m_numberFactory = value; }
        }

        #endregion

        /// <summary>
        /// Copies the number factory reference into the clone, so the clone and the original share
        /// one factory instance.
        /// </summary>
        protected override void BuildClonedObject(ModelFunctionBase clone)
        {
            // The cast yields null when the clone is not a FunctionBase, and the assignment below
            // would then throw.
            var tmpObject = clone as FunctionBase;
            base.BuildClonedObject(tmpObject);
            tmpObject.NumberFactory = NumberFactory;
        }

        /// <summary>
        /// Sets IsInitializing for the duration of the call, so setters reached from here
        /// (EndPosition in particular) can tell that initialization is in progress. The flag is
        /// cleared at the end; if a setter throws, it stays set.
        /// </summary>
        internal virtual void Initialize(INumberSet factory,HorizontalMeasureSystem horizontalDisplacementMeasureSystem, IVerticalMeasureSystem abstractVerticalDisplacementMeasureSystem, Int32 tiContextID, ExtremumPoint tiContextPosition, ExtremumPoint tiContextEndPosition)
        {
            m_includeTimerMargin = true;
            // The base initialization runs first, so the ID and start position exist before the
            // factory and measure systems are assigned.
            base.Initialize(tiContextID, tiContextPosition);
            NumberFactory = factory;
            HorizontalDisplacementMeasureSystem = horizontalDisplacementMeasureSystem;
            VerticalDisplacementMeasureSystem = abstractVerticalDisplacementMeasureSystem;
            // EndPosition is assigned last because overrides may read the factory or the measure
            // systems set just above.
            EndPosition = tiContextEndPosition;
            m_includeTimerMargin = false;
        }

        /// <summary>
        /// This flag is true only while Initialize is running, unless a derived class sets it
        /// directly.
        /// </summary>
        protected bool IsInitializing
        {
            get { return m_includeTimerMargin; }
            set { m_includeTimerMargin = value; }
        }
    }
}
