/*
 * Holds one parameter's value in two forms, an engineering value and a device value, and fills in
 * whichever is missing on first read by converting the other through the parameter's ParameterBase
 * methods. Display text, validation, comparison and equality all go through the Value or
 * DeviceValue getters, so any of them may trigger that conversion. Validation runs on the first
 * read of IsValid or ValidationMessage, using the parameter's option, and its result is then
 * cached. An unverified value shows "?" when the parameter has write access and empty text
 * otherwise.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections;
using Lanrovel.Implementations.Parameter.ParameterOptions;

namespace Lanrovel.Implementations.Parameter
{
    public class ParameterValue : IParameterValue
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Either of value and deviceValue may start as null; a null one is filled in from the
        /// other on first read and kept from then on.
        /// </summary>
        private object value;
        private object deviceValue;
        private string validationMessage;
        /// <summary>
        /// Set only by Validate and never cleared, so the first validation result holds for the
        /// life of the object.
        /// </summary>
        private bool isValidated;

        public ParameterValue(IParameter parameter, object value, object deviceValue)
        {
            this.tracing = SystemManager.GetTracing(this);
            this.Parameter = parameter;
            this.value = value;
            this.deviceValue = deviceValue;
            // Values built without an explicit flag count as verified, so their text is rendered
            // rather than replaced by a placeholder.
            this.IsVerified = true;
        }

        /// <summary>
        /// A value given by its engineering value alone; the device value is converted from it.
        /// </summary>
        public ParameterValue(IParameter parameter, object value)
            : this(parameter, value, null)
        {
        }

        /// <summary>
        /// Passing false for isVerified makes ValueText and both formatted-text methods return "?"
        /// or empty text instead of the value.
        /// </summary>
        public ParameterValue(IParameter parameter, object value, object deviceValue, bool isVerified)
        {
            this.tracing = SystemManager.GetTracing(this);
            this.Parameter = parameter;
            this.value = value;
            this.deviceValue = deviceValue;
            this.IsVerified = isVerified;
        }

        #region IParameterValue Members
        public IParameter Parameter { get; }

        public object Value
        {
            get
            {
                try
                {
                    // The cast to ParameterBase sits inside the try, so a parameter of another
                    // type is traced like a conversion error. After any failure value stays null
                    // and conversion is tried again on the next read.
                    if (this.value == null && this.deviceValue != null)
                        this.value = ((ParameterBase)this.Parameter).ConvertToValue(this.deviceValue);
                }
                catch (Exception ex)
                {
                    this.tracing.Exception("Error calculating engineering value!", ex);
                }

                return this.value;
            }
        }

        public object DeviceValue
        {
            get
            {
                try
                {
                    // Same pattern as Value: convert only when the device value is missing and an
                    // engineering value exists, otherwise return the stored field, which may be
                    // null.
                    if (this.deviceValue == null && this.value != null)
                        this.deviceValue = ((ParameterBase)this.Parameter).ConvertToDeviceValue(this.value);
                }
                catch (Exception ex)
                {
                    this.tracing.Exception("Error calculating device value!", ex);
                }

                return this.deviceValue;
            }
        }

        public string ValueText
        {
            get
            {
                // Reading text of an unverified value never triggers conversion; the placeholder
                // depends only on write access.
                if (!IsVerified)
                {
                    if (this.Parameter.Attributes.HasWriteAccess())
                        return "?";
                    else
                        return string.Empty;
                }

                return ((ParameterBase)this.Parameter).GetValueText(this.Value);
            }
        }

        public bool IsValid
        {
            get
            {
                if (!this.isValidated)
                    this.Validate();

                // Valid exactly when the option's ValidateValue returned null rather than a
                // message.
                return this.ValidationMessage == null;
            }
        }

        public string ValidationMessage
        {
            get
            {
                if (!this.isValidated)
                    this.Validate();

                return this.validationMessage;
            }

            private set
            {
                this.validationMessage = value;
            }
        }

        public string GetFormattedValueText(NumberFormat numberFormat)
        {
            if (!IsVerified)
            {
                if (this.Parameter.Attributes.HasWriteAccess())
                    return "?";
                else
                    return string.Empty;
            }

            return ((ParameterBase)this.Parameter).GetValueText(Value, numberFormat);
        }

        public string GetFormattedDeviceValueText(NumberFormat numberFormat)
        {
            if (!IsVerified)
            {
                if (this.Parameter.Attributes.HasWriteAccess())
                    return "?";
                else
                    return string.Empty;
            }

            return ParameterBase.GetValueString(this.DeviceValue, numberFormat);
        }

        public int Compare(IParameterValue parameterValue)
        {
            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            // Only this side decides the array branch; the other value is cast to Array as well.
            // In the scalar branch, identical text plus equal device values count as equal.
            // Otherwise the engineering values decide, and the device values break ties:
            // engineering 5 and 5 with device 10 and 12 gives 0 from the engineering comparison,
            // so the device comparison's -1 is returned.
            if (this.Value is Array)
                return Compare((Array)this.Value, (Array)parameterValue.Value);
            else
            {
                int compareDeviceValue = this.CompareDeviceValue(parameterValue);

                if (this.ValueText.Equals(parameterValue.ValueText) && compareDeviceValue == 0)
                    return 0;
                else
                {
                    int compare = Comparer.Default.Compare(this.Value, parameterValue.Value);

                    if (compare != 0)
                        return compare;
                    else
                        return compareDeviceValue;
                }
            }
        }

        public int CompareDeviceValue(IParameterValue parameterValue)
        {
            if (parameterValue == null)
                throw new ArgumentNullException("parameterValue");

            // Scalars fall to Comparer.Default, which orders null before any non-null value.
            if (this.DeviceValue is Array)
                return Compare((Array)this.DeviceValue, (Array)parameterValue.DeviceValue);
            else
                return Comparer.Default.Compare(this.DeviceValue, parameterValue.DeviceValue);
        }

        public bool IsVerified { get; }

        private static int Compare(Array array1, Array array2)
        {
            // Length decides before contents, so {9} sorts before {1, 2}. For equal lengths the
            // first unequal element pair decides, and two empty arrays compare as 0.
            if (array1.Length < array2.Length)
                return -1;
            else if (array1.Length > array2.Length)
                return 1;
            else
            {
                for (int i = 0; i < array1.Length; i++)
                {
                    int compare = Comparer.Default.Compare(array1.GetValue(i), array2.GetValue(i));

                    if (compare != 0)
                        return compare;
                }
            }

            return 0;
        }
        #endregion

        private void Validate()
        {
            var option = (ParameterOptionBase)Parameter.Option;
            // Reading Value here means a value given only as a device value is converted before
            // the option checks it.
            this.ValidationMessage = option.ValidateValue(this.Value);
            this.isValidated = true;
        }

        public override string ToString()
        {
            return this.ValueText;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (object.ReferenceEquals(this, obj))
                return true;

            ParameterValue paraValue = obj as ParameterValue;

            if (paraValue == null)
                return false;

            // Equality and the hash code look only at the engineering value, so values of
            // different parameters, or with different device values, are equal when their
            // engineering values are equal.
            if (this.Value == null)
                return paraValue.Value == null;

            return this.Value.Equals(paraValue.Value);
        }

        public override int GetHashCode()
        {
            return this.Value == null ? 0 : this.Value.GetHashCode();
        }

        public static bool operator ==(ParameterValue left, ParameterValue right)
        {
            // The casts to object keep these null checks from calling this operator again.
            if ((object)left == null)
                return (object)right == null;
            if ((object)right == null)
                return false;

            if (left.Value == null)
                return right.Value == null;

            return left.Value.Equals(right.Value);
        }

        public static bool operator !=(ParameterValue left, ParameterValue right)
        {
            return !(left == right);
        }
    }
}
