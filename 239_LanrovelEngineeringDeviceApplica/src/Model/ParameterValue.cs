/*
 * Holds one parameter value with its address, sub-address, runtime type and target. It is
 * identified only by a string Id built from address and sub-address.
 */
using System;
using System.Globalization;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    public class ParameterValue : IComparable
    {
        public ParameterValue(int address, int subAddress, object value, Type valueType, ParameterValueTarget target)
        {
            Address = address;
            SubAddress = subAddress;
            Value = value;
            ValueType = valueType;
            Target = target;
        }

        /// <summary>
        /// When no target is given, the value is aimed at Engineering.
        /// </summary>
        public ParameterValue(int address, int subAddress, object value, Type valueType) : this(address, subAddress, value, valueType, ParameterValueTarget.Engineering)
        { }

        public int Address { get; private set; }

        public int SubAddress { get; private set; }

        public object Value { get; private set; }

        public Type ValueType { get; private set; }

        public ParameterValueTarget Target { get; }

        public string Id
        {
            get { return CreateId(Address, SubAddress); }
        }

        public static string CreateId(int address, int subAddress)
        {
            // Pads to at least five and three digits, so address 1234 with sub-address 5 gives
            // "C01234:005". Wider numbers are not truncated.
            return String.Format(CultureInfo.InvariantCulture, "C{0:D5}:{1:D3}", address, subAddress);
        }

        public int CompareTo(object obj)
        {
            var parameterValue = obj as ParameterValue;
            if (parameterValue == null)
            {
                return -1;
            }
            // Ordinal order of the padded Id matches numeric order while addresses fit in five
            // digits. Any non-ParameterValue argument, including null, returns -1.
            return string.CompareOrdinal(Id, parameterValue.Id);
        }

        public override bool Equals(object obj)
        {
            var parameterValue = obj as ParameterValue;
            if (parameterValue == null)
            {
                return false;
            }
            // Equality and the hash code use only the Id, so two values at the same address with
            // different contents count as equal.
            return Id.Equals(parameterValue.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
