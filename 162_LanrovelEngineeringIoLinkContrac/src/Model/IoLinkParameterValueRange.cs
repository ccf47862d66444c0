using Iodd.Abstractions;
using System.Collections;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    ///     Represents a range between a lower and an upper value for an IO-Link parameter.
    /// </summary>
    public class IoLinkParameterValueRange
    {
        /// <summary>Read- and Set-accessor for the IoLinkParameter property.</summary>
        public IoLinkParameter IoLinkParameter { get; private set; }

        /// <summary>Read-Accessor for the LowerValue property.</summary>
        public IoLinkParameterValue LowerValue { get; }

        /// <summary>
        /// This holds the bound as ulong, long or float, depending on the constructor used.
        /// IsValidValue casts it back to that type.
        /// </summary>
        public object NumericLowerValue { get; }

        /// <summary>Read-Accessor for the UpperValue property.</summary>
        public IoLinkParameterValue UpperValue { get; }

        public object NumericUpperValue { get; }


        /// <summary>Read- and Set-accessor for Name.</summary>
        public string Name { get; private set; }

        /// <summary>Read- and Set-accessor for the IsDerivedFromDataTypeOnly property.</summary>
        public bool IsDerivedFromDataTypeOnly { get; private set; }

        /// <summary>
        ///     Constructor: Initialize the upper and lower parameter value with an ulong value and set the name.
        /// </summary>
        /// <param name="ioLinkParameter">
        ///     Parameter which has this range.
        /// </param>
        /// <param name="name">Name</param>
        /// <param name="lowerValue">The lower bound to be cased into the IoLinkParameterValue class.</param>
        /// <param name="upperValue">The upper bound to be cased into the IoLinkParameterValue class.</param>
        /// <param name="isDerivedFromDataTypeOnly"></param>
        internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, ulong lowerValue,
                                           ulong upperValue, bool isDerivedFromDataTypeOnly = false)
        {
            // IoLinkParameter is assigned in Initialize, after the bounds are read.
            LowerValue = ioLinkParameter.ReadULong(lowerValue);
            NumericLowerValue = lowerValue;
            UpperValue = ioLinkParameter.ReadULong(upperValue);
            NumericUpperValue = upperValue;
            Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
        }

        /// <summary>
        ///     Constructor: Initialize the upper and lower parameter value with a long value and set the name.
        /// </summary>
        /// <param name="ioLinkParameter">
        ///     Parameter which has this range.
        /// </param>
        /// <param name="name">Name</param>
        /// <param name="lowerValue">The lower bound to be cased into the IoLinkParameterValue class.</param>
        /// <param name="upperValue">The upper bound to be cased into the IoLinkParameterValue class.</param>
        /// <param name="isDerivedFromDataTypeOnly"></param>
        internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, long lowerValue,
                                           long upperValue, bool isDerivedFromDataTypeOnly = false)
        {
            IoLinkParameter = ioLinkParameter;
            LowerValue = ioLinkParameter.ReadLong(lowerValue);
            NumericLowerValue = lowerValue;
            UpperValue = ioLinkParameter.ReadLong(upperValue);
            NumericUpperValue = upperValue;
            Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
        }

        /// <summary>
        ///     Constructor: Initialize the upper and lower parameter value with a float value and set the name.
        /// </summary>
        /// <param name="ioLinkParameter">
        ///     Parameter which has this range.
        /// </param>
        /// <param name="name">Name</param>
        /// <param name="lowerValue">The lower bound.</param>
        /// <param name="upperValue">The upper bound.</param>
        /// <param name="isDerivedFromDataTypeOnly"></param>
        internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, float lowerValue, float upperValue, bool isDerivedFromDataTypeOnly = false)
        {
            IoLinkParameter = ioLinkParameter;
            // The float bounds are turned into bits from their native byte order before the
            // parameter reads them.
            var bitArray = new BitArray(System.BitConverter.GetBytes(lowerValue));
            LowerValue = ioLinkParameter.Read(bitArray);
            NumericLowerValue = lowerValue;
            var bitArray2 = new BitArray(System.BitConverter.GetBytes(upperValue));
            UpperValue = ioLinkParameter.Read(bitArray2);
            NumericUpperValue = upperValue;
            Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
        }

        /// <summary>
        /// All constructors end here, so IoLinkParameter, Name and the flag are always set.
        /// </summary>
        private void Initialize(IoLinkParameter ioLinkParameter, string name, bool isDerivedFromDataTypeOnly)
        {
            IoLinkParameter = ioLinkParameter;
            Name = name;
            IsDerivedFromDataTypeOnly = isDerivedFromDataTypeOnly;
        }

        /// <summary>
        ///     test if the value is in this range, the parameter value MUST MATCH PARAMETER DATATYPE!!!!!!
        /// </summary>
        /// <param name="numericValue">Value to be tested, MUST MATCH PARAMETER DATATYPE!!!!!. Else always returns false.</param>
        /// <returns>True iff this value is in this range, else false</returns>
        public bool IsValidValue(object numericValue)
        {
            // A value or bound of the wrong boxed type makes a cast throw, and this turns it into
            // false.
            try
            {
                switch (IoLinkParameter.DataType)
                {
                    // unsigned integer
                    case VariableItemDescription.VariableItemDataType.UnsignedInteger:
                    {
                        var myvalue = (ulong) numericValue;
                        var start = (ulong) NumericLowerValue;
                        var end = (ulong) NumericUpperValue;
                        // Both bounds are inclusive, so the range 0 to 10 accepts 0 and 10.
                        return start <= myvalue && myvalue <= end;
                    }

                    // integer
                    case VariableItemDescription.VariableItemDataType.Integer:
                    {
                        var myvalue = (long) numericValue;
                        var start = (long) NumericLowerValue;
                        var end = (long) NumericUpperValue;
                        return start <= myvalue && end >= myvalue;
                    }

                    case VariableItemDescription.VariableItemDataType.Float32:
                    {
                        var myvalue = (float) numericValue;
                        var start = (float) NumericLowerValue;
                        var end = (float) NumericUpperValue;
                        return start <= myvalue && myvalue <= end;
                    }
                    default:
                        // Only unsigned integer, integer and float ranges can be checked. Every
                        // other type is outside any range.
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
