/*
 * Wraps an ITemplateMeasureSystemModel for the presenter, reading identity, unit, name and range
 * straight from the model. Unlike MeasureSystemObjectAdapter, it keeps no local actual range. The
 * constructor subscribes to the model's change event, and the handler re-raises each
 * ModelPropertyChangedArgs change as an ElementPropertyArgs with this adapter as the source. The
 * subscription lasts until Dispose removes it, after which model changes are no longer forwarded.
 */
using System;
using System.ComponentModel;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

// ReSharper disable CheckNamespace
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    // ReSharper restore CheckNamespace

    public class TemplateMeasureSystemObjectAdapter : ITemplateMeasureSystemAdapter, INotifyPropertyChanged, IDisposable
    {
        #region Fields

        private readonly ITemplateMeasureSystemModel measureSystemModel;
        private bool disposed;
        /// <summary>
        /// Backing delegate for PropertyChanged; it stays null until the first subscriber, so the
        /// handler checks it before raising.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateMeasureSystemObjectAdapter"/> class.
        /// </summary>
        /// <param name="measureSystem">The measure system.</param>
        public TemplateMeasureSystemObjectAdapter(ITemplateMeasureSystemModel measureSystem)
        {
            this.measureSystemModel = measureSystem;
            // Through this handler the model holds a reference to the adapter until Dispose(true)
            // runs.
            this.measureSystemModel.PropertyChanged += this.PropertyChangedOnMeasureSystemModel;
        }

        #endregion

        #region IMeasureSystem

        /// <inheritdoc/>
        public int Id
        {
            get { return this.measureSystemModel.Id; }
        }

        /// <inheritdoc/>
        public INumber RangeMin
        {
            get { return this.measureSystemModel.RangeMin; }
        }

        /// <inheritdoc/>
        public INumber RangeMax
        {
            get { return this.measureSystemModel.RangeMax; }
        }

        /// <inheritdoc/>
        public TraverseType TraverseType
        {
            // The value is converted by formatting the model's value to text and parsing it into
            // the presenter type, so both enums need matching names.
            get { return PTraverseTypeConverter.Parse(TraverseTypeParser.Format(this.measureSystemModel.TraverseType)); }
        }

        /// <inheritdoc/>
        public string Unit
        {
            get
            {
                return this.measureSystemModel.Unit;
            }
        }

        /// <inheritdoc/>
        public string Name
        {
            get { return this.measureSystemModel.Name; }
        }

        /// <inheritdoc/>
        public INumber ReferenceVelocity
        {
            get { return this.measureSystemModel.ReferenceVelocity; }
        }

        /// <inheritdoc/>
        public string UserDefinedUnit
        {
            get { return this.measureSystemModel.UserDefinedUnit; }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }

        #endregion        

        #region IDisposable Members

        /// <summary>
        /// Runs the managed cleanup through Dispose(true), then tells the garbage collector to skip
        /// finalization of this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing detaches from the model's change event and sets the flag, and later calls
        /// return at once; Dispose can be called any number of times.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Removes the handler, and with it the model's reference to this adapter.
                this.measureSystemModel.PropertyChanged -= this.PropertyChangedOnMeasureSystemModel;
            }

            this.disposed = true;
        }

        #endregion

        #region Event Handlers
        private void PropertyChangedOnMeasureSystemModel(object sender, PropertyChangedEventArgs e)
        {
            // Changes raised with plain PropertyChangedEventArgs are not forwarded; only
            // ModelPropertyChangedArgs pass, keeping the model's property name.
            ModelPropertyChangedArgs eventArgs = e as ModelPropertyChangedArgs;
            
            if (eventArgs != null && propertyChanged != null)
            {
                propertyChanged(this, new ElementPropertyArgs(eventArgs.PropertyName, this));
            }
        }

        #endregion
    }
}
