using System;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// This class is the base class used to identify a parameter. A parameter ID can be a <see cref="CodeId"/> or an <see cref="IndexId"/>.
    /// </summary>
    public abstract class ParameterId : IComparable
    {
        /// <summary>
        /// No parameter id: the value an address holds when it is not given (<c>null</c>).
        /// </summary>
        public static readonly ParameterId Empty = null;

        /// <summary>
        /// Gets the textual represantation of this id in the format "C06001:003" as code id or "0x2244:001" as an index id.
        /// </summary>
        public abstract string IdString { get; }

        /// <summary>
        /// Returns a parameter id object.
        /// </summary>
        /// <param name="idValue">The textual represantation of a parameter.</param>
        /// <returns>Either a code or an index id or <c>null</c> if the specified text can't be parsed.</returns>
        public static ParameterId FromIdString(string idValue)
        {
            if (idValue == null)
            {
                return null;
            }

            // The code format is tried first. Input that fails the anchored code pattern is then
            // searched for an unanchored index pattern anywhere in the text.
            var codeId = CodeId.FromIdString(idValue);
            if (codeId != null)
            {
                return codeId;
            }

            var indexId = IndexId.FromIdString(idValue);
            if (indexId != null)
            {
                return indexId;
            }

            return null;
        }

        /// <summary>
        /// Gets the textual represantation of this object.
        /// </summary>
        /// <returns>The same value as <see cref="IdString"/>.</returns>
        public override string ToString()
        {
            return IdString;
        }

        /// <summary>
        /// Determines whether two object instances are equal.
        /// </summary>
        /// <param name="obj">Object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality is based only on IdString, so a CodeId and an IndexId are equal only if
            // their texts match, which the two formats never produce.
            if (obj == null)
            {
                return false;
            }

            var id = obj as ParameterId;
            if (id == null)
            {
                return false;
            }

            // This is a case-sensitive ordinal match. The < and > operators ignore case, so two
            // ids can be unequal yet compare as neither less nor greater.
            return this.IdString.Equals(id.IdString);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from IdString, which is consistent with Equals. Ids used as
            // dictionary keys stay stable because IdString is readonly.
            return this.IdString.GetHashCode();
        }

        /// <summary>
        /// Checks both id objects for equality.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if the objects are equal otherwise <c>false</c>.
        /// </returns>
        public static bool operator ==(ParameterId left, ParameterId right)
        {
            // The casts to object avoid calling this operator again recursively. Two nulls count
            // as equal, and null never equals a non-null id.
            if ((object)left == null)
            {
                return (object)right == null;
            }

            if ((object)right == null)
            {
                return false;
            }

            return left.IdString == right.IdString;
        }

        /// <summary>
        /// Checks both id objects for inequality.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if the objects are not equal otherwise <c>false</c>.
        /// </returns>
        public static bool operator !=(ParameterId left, ParameterId right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Comparison operator.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if the left object is less than the right object, otherwise <c>false</c>.
        /// </returns>
        public static bool operator <(ParameterId left, ParameterId right)
        {
            // This uses the overloaded == with null, which is correct. Null operands throw here,
            // whereas == accepts null.
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // The comparison ignores case and is by text, not by number. For example "C10000:000"
            // sorts after "C09999:999" only because of the zero padding.
            return string.Compare(left.IdString, right.IdString, StringComparison.OrdinalIgnoreCase) < 0;
        }

        /// <summary>
        /// Comparison operator.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if the left object is greater than the right object, otherwise <c>false</c>.
        /// </returns>
        public static bool operator >(ParameterId left, ParameterId right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return string.Compare(left.IdString, right.IdString, StringComparison.OrdinalIgnoreCase) > 0;
        }

        /// <summary>
        /// Compares the textual representation of this id with the one of the specified id.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual int CompareTo(object obj)
        {
            // The direct cast throws InvalidCastException for non-id types. A null argument throws
            // NullReferenceException when its IdString is read.
            var id = (ParameterId)obj;
            return string.Compare(IdString, id.IdString, StringComparison.OrdinalIgnoreCase);
        }
    }
}
