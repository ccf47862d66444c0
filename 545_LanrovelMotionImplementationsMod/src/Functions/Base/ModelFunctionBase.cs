using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Math;
using NLog;
using Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions;
using System.ComponentModel; // für INotifyPropertyChanged

namespace Lanrovel.Motion.Implementations.Model.Functions.Base
{
    /// <summary>
    ///  Model class that should be used for creating function objects with an internal state.
    /// </summary>
    public abstract class ModelFunctionBase : IModelFunction, ICloneable, INotifyPropertyChanged
    {
        #region Dependencies
        #region Events
        /// <summary>
        ///  Interface <see cref="INotifyPropertyChanged" /> for function properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #endregion

        #region Init
        /// <summary>
        ///     Standardconstructor of the model class <see cref="ModelFunctionBase" />.
        /// </summary>
        protected ModelFunctionBase()
        {
            // Notifications start out immediate; the counter starts at zero, so one pair of
            // false/true settings brings the function back to active.
            _isModelUpdateActive = true;
            _propertiesChangedList = new List<string>();
            // This stays -1 until Initialize assigns the real identifier.
            ComponentId = -1;
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Logger for logging informationen in test drives
        /// </summary>
        private static readonly Logger s_Logger = LogManager.GetCurrentClassLogger(typeof(Logger));

        /// <summary>
        /// Logger for logging informationen in test drives
        /// </summary>
        protected static Logger Log
        {
            get { return s_Logger; }
        }

        #region IFunction
        /// <summary>
        /// Unique identifier of the component.
        /// </summary>
        public int ComponentId { get; private set; }

        /// <summary>
        /// Key of the component type.
        /// </summary>
        public int ModelTypeKey { get; internal set; }

        /// <summary>
        /// The type of target specifies the drive parameter whose movement curve is shown by the curve function model object.
        /// </summary>
        public int TargetTypeKey { get; internal set; }

        /// <summary>
        /// Specifies the mode in which the actuating variable should be evaluated. 
        /// </summary>
        public virtual int TargetTypeMode { get; set; }

        /// <summary>
        /// Display layer in the graphical view of the function.
        /// </summary>
        public byte VisibilityLayer { get; private set; }

        /// <summary>
        /// Sets or gets a value if the function object can set active/inactive via the GUI.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Measure system of the horizontal position.
        /// </summary>
        public HorizontalMeasureSystem HorizontalDisplacementMeasureSystem { get; internal set; }

        /// <summary>
        /// Measure system of the vertical position.
        /// </summary>
        public IVerticalMeasureSystem VerticalDisplacementMeasureSystem
        {
            get { return _verticalDisplacementMeasureSystem; }
            internal set
            {
                // Unsubscribe from the old measure system first, so that changes to it no longer
                // reset this function's points.
                if (_verticalDisplacementMeasureSystem != null)
                {
                    ((INotifyPropertyChanged)_verticalDisplacementMeasureSystem).PropertyChanged -= VerticalMeasureSystemPropertyChanged;
                }
                
                _verticalDisplacementMeasureSystem = value;

                // The cast requires the measure system to implement INotifyPropertyChanged, or it
                // throws InvalidCastException.
                if (_verticalDisplacementMeasureSystem !=null)
                { 
                    ((INotifyPropertyChanged)_verticalDisplacementMeasureSystem).PropertyChanged += VerticalMeasureSystemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only changes to position formatting and scaling invalidate the computed points. Other
        /// measure-system properties are ignored.
        /// </summary>
        private void VerticalMeasureSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"PostionDecimalPlaces" || (e.PropertyName == @"PositionDecimalSign") ||
                (e.PropertyName == @"PositionFactorCounter") || (e.PropertyName == @"PositionFactorDenominator") ||
                (e.PropertyName == @"PositionUserUnit"))
            {
                ResetInternalPoints();
            }
        }

        /// <summary>
        /// The position from first point.
        /// </summary>
        public abstract ExtremumPoint Position { get; set; }

        /// <summary>
        /// Update the function
        /// </summary>
        public virtual void Update()
        {
            ResetInternalPoints();
        }

        /// <summary>
        /// Reset functions internal points
        /// </summary>
        protected abstract void ResetInternalPoints();
        #endregion

        /// <inheritdoc />
        public abstract object Clone();

        /// <summary>
        /// Copy data to clone instance.
        /// </summary>
        /// <param name="function">Clone instance of function</param>
        protected virtual void BuildClonedObject(ModelFunctionBase function)
        {
            // A clone gets the same measure-system instances. Assigning the vertical one through
            // its setter also subscribes the clone, so both objects reset when it changes.
            function.ComponentId = ComponentId;
            function.ModelTypeKey = ModelTypeKey;
            function.Enable = Enable;
            function.VisibilityLayer = VisibilityLayer;
            function.HorizontalDisplacementMeasureSystem = HorizontalDisplacementMeasureSystem;
            function.VerticalDisplacementMeasureSystem = VerticalDisplacementMeasureSystem;
        }

        /// <summary>
        /// Switch to cut the interaction between the user and the model.
        /// </summary>
        public bool IsModelUpdateActive
        {
            get { return _isModelUpdateActive; }
            set
            {
                // Every false increments the counter and every true decrements it. Notifications
                // resume only when the settings balance out. For example, false, false, true
                // leaves the counter at 1, so the function stays inactive.
                if (value)
                {
                    _isModelUpdateActivityCounter -= 1;
                }
                else
                {
                    _isModelUpdateActivityCounter += 1;
                }

                // When the state doesn't change, only the counter is adjusted.
                if (value == _isModelUpdateActive)
                {
                    return;
                }

                if (_isModelUpdateActivityCounter == 0)
                {
                    if (value && !_isModelUpdateActive)
                    {
                        // Set the flag before calling Update and flushing. Otherwise
                        // RaisePropertyChanged would add the flushed names back to the queue and
                        // the loop would never end. It also means changes raised during Update are
                        // sent straight away.
                        _isModelUpdateActive = true;
                        Update();

                        // This tracks names already raised in this flush, so each property is
                        // notified at most once.
                        var allreadyFiredEvents = new Hashtable(_propertiesChangedList.Count);
                        while (_propertiesChangedList.Count > 0)
                        {
                            var key = _propertiesChangedList[0];
                            _propertiesChangedList.RemoveAt(0);
                            // Except for interpolation functions, Position.X and Position.Y are
                            // merged, and only whichever comes first is raised. For example, the
                            // queue [Position.X, Position.X, Position.Y] raises only Position.X.
                            if ((this is InterpolationFunction) || (((key != @"Position.X") || !allreadyFiredEvents.ContainsKey(@"Position.Y")) &&
                                ((key != @"Position.Y") || !allreadyFiredEvents.ContainsKey(@"Position.X"))))
                            {
                                if (!allreadyFiredEvents.ContainsKey(key))
                                {
                                    allreadyFiredEvents.Add(key, key);
                                    RaisePropertyChanged(key);
                                }
                            }
                        }

                    }
                    else
                    {
                        _isModelUpdateActive = false;
                    }
                }
                else
                {
                    // Another consumer still holds the suspension, so the queued names stay
                    // pending.
                    _isModelUpdateActive = false;
                }
            }
        }

        /// <summary>
        /// Switch to activate bounds checking
        /// </summary>
        public bool IsBoundsCheckingActive { get; set; }

        /// <summary>
        /// Represents the use case of this function especially while gui editing
        /// </summary>
        public FunctionClassification Classification { get; protected set; }

        /// <summary>
        /// Notify changes or collect changes for notification later
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // While updates are suspended, names are queued in order with duplicates kept. Merging
            // happens when the queue is flushed.
            if (!_isModelUpdateActive)
            {
                _propertiesChangedList.Add(propertyName);
            }
            else
            {
                // If there are no subscribers, the notification is dropped. It is neither logged
                // nor queued.
                if (PropertyChanged != null)
                {
                    Log.Trace(string.Format(CultureInfo.InvariantCulture, @"PropertyChangedInfo->notify: ComponentId:  {0} Property {1}", ComponentId, propertyName));
                    PropertyChanged(this, new ModelPropertyChangedEventArgs(propertyName, this));
                }
            }
        }

        #endregion

        #region API
        /// <summary>
        /// The model of a motion controller basically creates function objects to perform the desired movement when the execution of the user program is triggered or to visualize a movement curve created in the command designer.  
        /// </summary>
        internal virtual void Initialize(int componentId, ExtremumPoint position)
        {
            // ComponentId is assigned before Position, so anything Position raises carries the
            // real identifier instead of -1.
            ComponentId = componentId;
            Position = position;

            Log.Trace(string.Format(CultureInfo.InvariantCulture, "InitializeInfo-> non-interactive component : " + ComponentId.ToString()));
        }
        #endregion

        #region Privates
        /// <summary>
        /// Indicates whether property change notifications are raised immediately.
        /// </summary>
        private bool _isModelUpdateActive;
        /// <summary>
        /// Nested Contructor call counter. Eenables to deactivate the model update firezs if there are more than one model consumer present.
        /// </summary>
        private int _isModelUpdateActivityCounter;
        private readonly List<string> _propertiesChangedList;
        private IVerticalMeasureSystem _verticalDisplacementMeasureSystem;
        #endregion
    }
}
