/*
 * Identifies one parameter on one connection by index, optional subindex and data type, all folded
 * into a single IdString that drives ToString, equality, hashing and ordering. The constructor is
 * private, so instances come only from the two static factories. FromCode maps a code to an index
 * by subtracting it from 0x5FFF, and the Code property applies the same subtraction back. Equality
 * and hash codes use IdString as it is, while ordering compares it ignoring case.
 */
using System;
using System.Globalization;

namespace Lanrovel.Adapters.Communication.GDD.Contracts
{
    public class ParameterId : IComparable
    {
        private ParameterId(string connectionId, int index, int subIndex, int dataType)
        {
            this.ConnectionId = connectionId;
            this.DataType = dataType;
            this.Index = index;
            this.SubIndex = subIndex;

            // A subindex of 0 is left out of the id string, so FromIndex("c1", 24475, 0, 3) gives
            // "c1_pari24475d3" while subindex 2 gives "c1_pari24475s2d3"; invariant culture keeps
            // the digit formatting independent of the current culture.
            if (subIndex == 0)
                this.IdString = string.Format(CultureInfo.InvariantCulture, "{0}_pari{1}d{2}", connectionId, index, dataType);
            else
                this.IdString = string.Format(CultureInfo.InvariantCulture, "{0}_pari{1}s{2}d{3}", connectionId, index, subIndex, dataType);
        }

        public static ParameterId FromCode(string connectionId, int code, int subCode, int dataType)
        {
            // Example: code 100 becomes index 0x5FFF - 100 = 24475, and Code on the result gives
            // 100 again.
            return ParameterId.FromIndex(connectionId, 0x5FFF - code, subCode, dataType);
        }

        public static ParameterId FromIndex(string connectionId, int index, int subIndex, int dataType)
        {
            return new ParameterId(connectionId, index, subIndex, dataType);
        }

        public string ConnectionId { get; private set; }

        public string IdString { get; private set; }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }

        public int Code => 0x5FFF - this.Index;

        public int SubCode => this.SubIndex;

        public int DataType { get; private set; }

        public override string ToString()
        {
            return this.IdString;
        }

        /// <summary>
        /// Uses the default ordinal, case-sensitive string equality, so two ids that differ only in
        /// letter case are unequal here yet compare as 0 under CompareTo.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ParameterId parameterId = obj as ParameterId;

            // This is the overloaded == below, acting as a null check on the result of the
            // as-cast.
            if (parameterId == default(ParameterId))
                return false;
            else
                return this.IdString.Equals(parameterId.IdString);
        }

        public override int GetHashCode()
        {
            return this.IdString.GetHashCode();
        }

        /// <summary>
        /// Casting to object bypasses this operator so the null checks do not recurse; two nulls
        /// are equal, and one null is never equal to an instance.
        /// </summary>
        public static bool operator ==(ParameterId left, ParameterId right)
        {
            if (((object)left) == null)
                return ((object)right) == null;
            else
            {
                if (((object)right) == null)
                    return false;

                return left.IdString == right.IdString;
            }
        }

        public static bool operator !=(ParameterId left, ParameterId right)
        {
            return !(left == right);
        }

        public static bool operator <(ParameterId left, ParameterId right)
        {
            // The overloaded == detects null, so a null operand throws here rather than being
            // ordered.
            if (left == default(ParameterId))
                throw new ArgumentNullException(nameof(left));
            if (right == default(ParameterId))
                throw new ArgumentNullException(nameof(right));

            return string.Compare(left.IdString, right.IdString, StringComparison.OrdinalIgnoreCase) < 0;
        }

        public static bool operator >(ParameterId left, ParameterId right)
        {
            if (left == default(ParameterId))
                throw new ArgumentNullException(nameof(left));
            if (right == default(ParameterId))
                throw new ArgumentNullException(nameof(right));

            return string.Compare(left.IdString, right.IdString, StringComparison.OrdinalIgnoreCase) > 0;
        }

        public virtual int CompareTo(object obj)
        {
            // The direct cast throws InvalidCastException when obj is another type.
            ParameterId pathFilterElement = (ParameterId)obj;

            return string.Compare(this.IdString, pathFilterElement.IdString, StringComparison.OrdinalIgnoreCase);
        }
    }
}
