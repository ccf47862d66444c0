/*
 * Wraps an IMeasureSystem model for the presenter. Identity, unit, name and full range are read
 * straight from the model, while the adapter keeps its own actual (visible) range. The constructor
 * subscribes to the model's change event, and the handler re-raises each ModelPropertyChangedArgs
 * change as an ElementPropertyArgs with this adapter as the source. SetActualRange and
 * ResetActualRange alter only the local bounds, never the model, and announce the change under the
 * name ActualRangeMin. Subscribers attach through custom event accessors, which store handlers in
 * a private field so the class can raise the event itself.
 */
using System.ComponentModel;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

// ReSharper disable CheckNamespace
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    // ReSharper restore CheckNamespace

    public class MeasureSystemObjectAdapter : IMeasureSystemAdapter, INotifyPropertyChanged
    {
        #region Fields

        private readonly IMeasureSystem measureSystemModel;
        /// <summary>
        /// The actual range starts equal to the model's full range and changes only through
        /// SetActualRange and ResetActualRange; RangeMin and RangeMax keep reading live from the
        /// model.
        /// </summary>
        private INumber actualMax;
        private INumber actualMin;
        /// <summary>
        /// Backing delegate for PropertyChanged; it is null while nobody is subscribed, which is
        /// why every raise checks it first.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureSystemObjectAdapter"/> class.
        /// </summary>
        /// <param name="measureSystem">The measure system.</param>
        public MeasureSystemObjectAdapter(IMeasureSystem measureSystem)
        {
            measureSystemModel = measureSystem;
            // Subscribing here lets model property changes reach the adapter's subscribers through
            // PropertyChangedOnMeasureSystemModel.
            measureSystemModel.PropertyChanged += PropertyChangedOnMeasureSystemModel;

            actualMin = measureSystem.RangeMin;
            actualMax = measureSystem.RangeMax;
        }

        #endregion

        #region INotifyPropertyChanged

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }
        #endregion

        #region IMeasureSystem

        /// <inheritdoc/>
        public int Id
        {
            get { return measureSystemModel.Id; }
        }

        /// <inheritdoc/>
        public INumber RangeMin
        {
            get { return measureSystemModel.RangeMin; }
        }

        /// <inheritdoc/>
        public INumber RangeMax
        {
            get { return measureSystemModel.RangeMax; }
        }

        /// <inheritdoc/>
        public INumber ActualRangeMin
        {
            get { return actualMin; }
        }

        /// <inheritdoc/>
        public INumber ActualRangeMax
        {
            get { return actualMax; }
        }

        /// <inheritdoc/>
        public TraverseType TraverseType
        {
            // Converts the model's traverse type to the presenter's by formatting it to text and
            // parsing that back, so both sides must use matching names for each value.
            get { return PTraverseTypeConverter.Parse(TraverseTypeParser.Format(measureSystemModel.TraverseType)); }
        }

        /// <inheritdoc/>
        public string Unit
        {
            get
            {
                return measureSystemModel.Unit;
            }
        }

        /// <inheritdoc/>
        public string Name
        {
            get { return measureSystemModel.Name; }
        }

        /// <inheritdoc/>
        public INumber ReferenceVelocity
        {
            get { return measureSystemModel.ReferenceVelocity; }
        }

        /// <inheritdoc/>
        public string UserDefinedUnit
        {
            get { return measureSystemModel.UserDefinedUnit; }
        }

        #endregion

        #region ISetMeasureSystemRange

        /// <inheritdoc/>
        public void SetActualRange(INumber newActualMin, INumber newActualMax)
        {
            // A zero-width range is ignored: passing 10 and 10 leaves the current bounds in place
            // and raises nothing.
            if (newActualMin.IsEqualTo(newActualMax))
            {
                return;
            }

            // Setting the bounds already held is a no-op, so repeated calls with equal values
            // raise no event.
            if (this.actualMin.IsEqualTo(newActualMin) && this.actualMax.IsEqualTo(newActualMax))
            {
                return;
            }

            this.actualMin = newActualMin;
            this.actualMax = newActualMax;

            // A change of either bound raises a single notification, under the name
            // ActualRangeMin.
            this.InvokePropertyChanged("ActualRangeMin");
        }

        /// <inheritdoc/>
        public void ResetActualRange()
        {
            // Restores the model's full range; nothing changes and no event is raised when both
            // bounds already match by this comparison.
            if (this.actualMin != this.RangeMin || this.actualMax != this.RangeMax)
            {
                this.actualMin = this.RangeMin;
                this.actualMax = this.RangeMax;

                if (propertyChanged != null)
                {
                    propertyChanged(this, new ElementPropertyArgs("ActualRangeMin", this));
                }
            }
        }
        #endregion

        #region Event Handlers
        private void PropertyChangedOnMeasureSystemModel(object sender, PropertyChangedEventArgs e)
        {
            // Only ModelPropertyChangedArgs are forwarded, keeping the model's property name;
            // plain PropertyChangedEventArgs from the model are dropped.
            ModelPropertyChangedArgs eventArgs = e as ModelPropertyChangedArgs;

            if (eventArgs != null && propertyChanged != null)
            {
                propertyChanged(this, new ElementPropertyArgs(eventArgs.PropertyName, this));
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Notifies the PropertyChanged subscribers the property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been changed.</param>
        protected void InvokePropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new ElementPropertyArgs(propertyName, this));
            }
        }
        #endregion
    }
}
