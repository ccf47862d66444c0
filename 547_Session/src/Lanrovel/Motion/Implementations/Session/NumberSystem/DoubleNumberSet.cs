/*
 * Builds DoubleNumber values from numbers, other INumber values, parsed strings and NumberSymbol
 * names, and returns each one boxed as INumber. It also publishes the digit budget, the format
 * strings and the tolerance offset that DoubleNumber's formatting and its callers read. The class
 * holds no state, so one shared instance serves every DoubleNumber.
 */
using System;
using System.Globalization;
using Lanrovel.Motion.Contracts.Math;
using IFormatProvider = System.IFormatProvider;

namespace Lanrovel.Motion.Implementations.Session.NumberSystem
{
    public class DoubleNumberSet : INumberSet
    {
        public INumber CreateNumber(INumber number)
        {
            return new DoubleNumber(number.ToDouble());
        }

        public INumber CreateNumber(float number)
        {
            return new DoubleNumber(Convert.ToDouble(number));
        }

        public INumber CreateNumber(double number)
        {
            return new DoubleNumber(number);
        }
        public INumber CreateNumber(int number)
        {
            return new DoubleNumber(Convert.ToDouble(number));
        }

        /// <summary>
        /// Longs above 2^53 in magnitude may round to the nearest representable double.
        /// </summary>
        public INumber CreateNumber(long number)
        {
            return new DoubleNumber(Convert.ToDouble(number));
        }

        /// <summary>
        /// Parses with the current culture, so decimal and group separators follow the running
        /// thread's settings.
        /// </summary>
        public INumber CreateNumber(string number)
        {
            return CreateNumber(number, CultureInfo.CurrentCulture);
        }

        public INumber CreateNumber(string number, IFormatProvider formatProvider)
        {
            double parsedValue;
            // TryParse means malformed, empty or null input does not throw; the number styles come
            // from a constant.
            if (double.TryParse(number, (NumberStyles)NumberConstants.GetInt32(7), formatProvider, out parsedValue))
            {
                return new DoubleNumber(parsedValue);
            }
            // Parse failure returns null instead of a number, so callers must check the result
            // before using it.
            return null;
        }

        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            DoubleNumber number;
            // This check runs before the switch, so a symbol whose integer value matches this
            // constant returns here even if a case below also names it.
            if ((int)numberSymbol == NumberConstants.GetInt32(8))
            {
                return new DoubleNumber(NumberConstants.GetDouble(8));
            }
            switch (numberSymbol)
            {
                case NumberSymbol.NaN:
                    number = new DoubleNumber(NumberConstants.GetDouble(12));
                    break;
                case NumberSymbol.Compute:
                    number = new DoubleNumber(NumberConstants.GetDouble(11));
                    break;
                case NumberSymbol.MinValue:
                    number = new DoubleNumber(NumberConstants.GetDouble(7));
                    break;
                case NumberSymbol.MaxValue:
                    number = new DoubleNumber(NumberConstants.GetDouble(10));
                    break;
                case NumberSymbol.ZeroValue:
                    number = new DoubleNumber(NumberConstants.GetDouble(6));
                    break;
                case NumberSymbol.DefaultValue:
                    number = new DoubleNumber(NumberConstants.GetDouble(9));
                    break;
                case NumberSymbol.SmallestPositiveValue:
                    number = new DoubleNumber(NumberConstants.GetDouble(0));
                    break;
                default:
                    // Unrecognised symbols become a default DoubleNumber, which holds 0.0.
                    number = new DoubleNumber();
                    break;
            }
            return number;
        }

        /// <summary>
        /// DoubleNumber's significant-digit formatting reads this as its digit budget.
        /// </summary>
        public int SignificantDecimalDigitsMaximumCount
        {
            get { return NumberConstants.GetInt32(9); }
        }

        public string NumberDisplayFormatString
        {
            get { return StringTable.GetString(33302); }
        }

        public string NumberSerializationFormatString
        {
            get { return StringTable.GetString(33395); }
        }

        public override string ToString()
        {
            return StringTable.GetString(33407);
        }

        public INumber ToleranceOffsetValue
        {
            // Each read creates a new instance holding the same constant.
            get { return CreateNumber(NumberConstants.GetDouble(13)); }
        }
    }
}
