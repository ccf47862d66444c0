/*
 * Represents a trigger on a single variable rather than on a logged channel, holding a level in
 * internal units and a trigger edge that starts as Falling. The constructor clamps the default
 * level into the variable's user range, user-unit reads and writes convert through the variable,
 * and writes to the level are checked against the variable's data type limits before being stored.
 * TriggerSourcePropertiesChanged fires after a level or edge setter stores a differing value.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System.Globalization;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Variable Trigger.
    /// </summary>
    public class TriggerVariable : ITriggerSource
    {
        /// <summary>
        /// The event to be raised during value changes.
        /// </summary>
        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of TriggerVariable.
        /// </summary>
        /// <param name="variable">IVariable instance.</param>
        public TriggerVariable(IVariable variable)
        {
            // Assigned first because the clamping below reads it through the Variable property.
            this.variable = variable;

            // The field still holds its default 0, so the starting level is internal 0 taken into
            // user units, clamped to UserMinValue..UserMaxValue and converted back.
            double newUserValue = Variable.TransformInternInUser(this.triggerValueIntern);
            if (newUserValue < this.Variable.UserMinValue)
            {
                newUserValue = this.Variable.UserMinValue;
            }

            if (newUserValue > this.Variable.UserMaxValue)
            {
                newUserValue = this.Variable.UserMaxValue;
            }

            // Stored directly, bypassing the checked setter, so neither the data type limit test
            // nor the change event runs during construction.
            this.triggerValueIntern = Variable.TransformUserInIntern(newUserValue, true);
        }

        #endregion Constructor

        #region Local Variable

        /// <summary>
        /// Local instance of IVariable.
        /// </summary>
        private IVariable variable;
        
        /// <summary>
        /// Local instance of triggerValueIntern.
        /// </summary>
        private double triggerValueIntern;
        
        /// <summary>
        /// Local instance of TriggerEdge.
        /// </summary>
        private TriggerEdge triggerEdge = TriggerEdge.Falling;

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Gets Variable.
        /// </summary>
        public IVariable Variable
        {
            get
            {
                return this.variable;
            }
        }
        
        /// <summary>
        /// Gets Trigger Type.
        /// </summary>
        public TriggerType TriggerType
        {
            get { return TriggerType.Variable; }
        }

        /// <summary>
        /// Gets Channel Number.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                // There is no channel behind a variable trigger, so -1 is returned, the same value
                // TriggerForced uses.
                return -1;
            }
        }

        public Type SystemMappedDataType
        {
            get
            {
                return this.variable.SystemMappedDataType;
            }
        }

        /// <summary>
        /// Gets or sets the value of the trigger (invariant culture).
        /// </summary>
        public double TriggerValueIntern
        {
            get
            {
                return this.triggerValueIntern;
            }

            set
            {
                // An identical value returns early without any range check or event.
                if (this.triggerValueIntern != value)
                {
                    // Limits are the variable's data type bounds in internal units; for example,
                    // with DataTypeMaxValue 255, setting 300 throws and the old level is kept with
                    // no event raised. The message reports the user limits in invariant culture.
                    if (value > variable.DataTypeMaxValue || value < variable.DataTypeMinValue)
                    {
                        throw new StrategyException(
                                                        string.Format(
                                                                      CultureInfo.InvariantCulture,
                                                                      Strings.TrigValLimits,
                                                                      this.variable.UserMinValue.ToString(CultureInfo.InvariantCulture),
                                                                      this.variable.UserMaxValue.ToString(CultureInfo.InvariantCulture)));
                    }

                    // Stored only after the check passes, and the event fires only after the
                    // store, so listeners always see the new value.
                    this.triggerValueIntern = value;
                    if (this.TriggerSourcePropertiesChanged != null)
                    {
                        this.TriggerSourcePropertiesChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the trigger value.
        /// </summary>
        public double TriggerValueUser
        {
            get
            {
                return this.Variable.TransformInternInUser(TriggerValueIntern);
            }

            set
            {
                // User input is converted to internal units and sent through the checked setter,
                // so a user value whose internal form falls outside the data type bounds throws a
                // StrategyException.
                this.TriggerValueIntern = this.Variable.TransformUserInIntern(value, true);
            }
        }

        /// <summary>
        /// Gets or sets the edge of the trigger.
        /// </summary>
        public TriggerEdge TriggerEdge
        {
            get
            {
                return this.triggerEdge;
            }

            set
            {
                // Edge changes are not range checked; setting the current edge again raises
                // nothing.
                if (this.triggerEdge != value)
                {
                    this.triggerEdge = value;
                    if (this.TriggerSourcePropertiesChanged != null)
                    {
                        this.TriggerSourcePropertiesChanged(this, new EventArgs());
                    }
                }
            }
        }
        #endregion Public Properties

        /// <summary>
        /// To String definition.
        /// </summary>
        /// <returns>Returns the Index, name, Device and Value.</returns>
        public override string ToString()
        {
            // Builds the address as C plus Address1 and S plus Address2; Address1 12 and Address2
            // 3 give C12S3.
            string strTriggerVariable = Strings.TrigVariable + ": C" + this.Variable.VariableAddress.Address1.ToString(CultureInfo.CurrentCulture) +
                                        "S" + this.Variable.VariableAddress.Address2.ToString(CultureInfo.CurrentCulture) + Environment.NewLine;

            // The device line is added only when a device name is present.
            if (!string.IsNullOrEmpty(this.Variable.DeviceName))
            {
                strTriggerVariable += Strings.TrigDevice + ": " + this.Variable.DeviceName + Environment.NewLine;
            }

            strTriggerVariable += Strings.TrigLevel + ": " + this.TriggerEdge.ToString() + ", " +
                                        Strings.TrigValueIntern + ": " + this.TriggerValueIntern.ToString(CultureInfo.CurrentCulture) + Environment.NewLine;

            return strTriggerVariable;
        }
    }
}
