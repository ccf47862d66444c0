/*
 * Defines a trigger that fires on a variable's value. It holds the variable, an intern trigger
 * value and an edge, and raises TriggerSourcePropertiesChanged whenever the value or the edge
 * actually changes. The start value comes from ClampedStartValue. TriggerValueUser has no storage
 * of its own and reads and writes the same intern value through the variable's transforms, so its
 * writes get the same range check and event. ToString builds the multi-line summary of the trigger
 * settings.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Datalogger.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Trigger on a Variable.
    /// </summary>
    public class TriggerVariable : ITriggerSource
    {
        /// <summary>
        /// Given once in the constructor. SystemMappedDataType, the range check, the user
        /// transforms and ToString all read through it.
        /// </summary>
        private readonly IVariable variable;

        private double triggerValueIntern;

        /// <summary>
        /// A new trigger fires on the falling edge until TriggerEdge is set.
        /// </summary>
        private TriggerEdge triggerEdge = TriggerEdge.Falling;

        /// <summary>
        /// Initializes a new instance of TriggerVariable; the start value 0 is clamped into the user limits.
        /// </summary>
        /// <param name="variable">The trigger variable.</param>
        public TriggerVariable(IVariable variable)
        {
            this.variable = variable;
            // Stored straight into the field, so the start value skips the setter's range check
            // and raises no event. A null variable fails here at the first call on it.
            this.triggerValueIntern = ClampedStartValue(variable);
        }

        /// <summary>
        /// Raised synchronously by both setters, and only after a real change. With no subscribers
        /// the null-conditional call does nothing.
        /// </summary>
        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged;

        public IVariable Variable
        {
            get { return this.variable; }
        }

        public TriggerType TriggerType
        {
            get { return TriggerType.Variable; }
        }

        public int ChannelNumber
        {
            // No hardware channel: a variable trigger reports -1, like the forced trigger.
            get { return -1; }
        }

        public Type SystemMappedDataType
        {
            get { return this.variable.SystemMappedDataType; }
        }

        /// <summary>
        /// Gets or sets the trigger value; a value outside the data type's range is refused.
        /// </summary>
        public double TriggerValueIntern
        {
            get
            {
                return this.triggerValueIntern;
            }

            set
            {
                // Writing the current value again is a no-op: no check and no event.
                if (this.triggerValueIntern != value)
                {
                    // Checked against the data type's range. When the check fails, the exception
                    // leaves the stored value unchanged and no event is raised.
                    if (value > this.variable.DataTypeMaxValue || value < this.variable.DataTypeMinValue)
                    {
                        throw new StrategyException(string.Format(CultureInfo.InvariantCulture, Strings.TrigValLimits, this.variable.UserMinValue.ToString(CultureInfo.InvariantCulture), this.variable.UserMaxValue.ToString(CultureInfo.InvariantCulture)));
                    }

                    this.triggerValueIntern = value;
                    // Raised after the field is stored, so handlers that read TriggerValueIntern
                    // see the new value.
                    this.TriggerSourcePropertiesChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public double TriggerValueUser
        {
            // Recomputed from the intern value on every read.
            get { return this.variable.TransformInternInUser(this.TriggerValueIntern); }
            // Converted to intern units first, then passed through the intern setter, so the same
            // range check and change event apply.
            set { this.TriggerValueIntern = this.variable.TransformUserInIntern(value, true); }
        }

        public TriggerEdge TriggerEdge
        {
            get
            {
                return this.triggerEdge;
            }

            set
            {
                // Only a real change stores the edge and notifies.
                if (this.triggerEdge != value)
                {
                    this.triggerEdge = value;
                    this.TriggerSourcePropertiesChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The intern value of 0 clamped into [UserMinValue, UserMaxValue] of the variable.
        /// </summary>
        internal static double ClampedStartValue(IVariable variable)
        {
            // Example: if intern 0 maps to user 0 and the user limits are [10, 100], the user
            // value is clamped up to 10, and 10 is then converted back to intern units.
            double newUserValue = variable.TransformInternInUser(0);
            newUserValue = Math.Min(Math.Max(newUserValue, variable.UserMinValue), variable.UserMaxValue);
            return variable.TransformUserInIntern(newUserValue, true);
        }

        public override string ToString()
        {
            // The address parts print after C and S, so Address1 3 and Address2 7 give C3S7. These
            // numbers use the current culture.
            string text = Strings.TrigVariable + ": C" + this.variable.VariableAddress.Address1.ToString(CultureInfo.CurrentCulture) +
                          "S" + this.variable.VariableAddress.Address2.ToString(CultureInfo.CurrentCulture) + Environment.NewLine;
            // The device line is left out when the variable has no device name.
            if (!string.IsNullOrEmpty(this.variable.DeviceName))
            {
                text += Strings.TrigDevice + ": " + this.variable.DeviceName + Environment.NewLine;
            }

            // The edge prints by its enum name.
            return text + Strings.TrigLevel + ": " + this.TriggerEdge + ", " + Strings.TrigValueIntern + ": " + this.TriggerValueIntern.ToString(CultureInfo.CurrentCulture) + Environment.NewLine;
        }
    }
}
