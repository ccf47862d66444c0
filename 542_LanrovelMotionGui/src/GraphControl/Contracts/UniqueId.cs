/*
 * Identifies an item by an int Id and a byte SubId, with value equality. Two instances are equal
 * only when both numbers match and their runtime types are identical. The == and != operators
 * route through Equals, so they compare values rather than references and handle null on either
 * side.
 */
using System;
using System.Globalization;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
	public class UniqueId
    {
        public UniqueId(int id, byte subId)
        {
            Id = id;
            SubId = subId;
        }

        public int Id { get; private set; }

        public byte SubId { get; private set; }

        public override bool Equals(object obj)
        {
            UniqueId uid = obj as UniqueId;
            // Casting to object compares references and avoids calling the overloaded ==, which
            // would call back into Equals.
            if ((object)uid == null)
                    return false;

            return Equals(uid);
        }

        public bool Equals(UniqueId extUniqueId)
        {
            if ((object)extUniqueId == null)
                return false;

            if (extUniqueId.Id == Id && extUniqueId.SubId == SubId)
            {
                // Requiring identical runtime types means a subclass instance with the same
                // numbers is not equal to a base instance.
                return extUniqueId.GetType().Equals(this.GetType());
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash comes from the concatenated decimal strings; Id 12 with SubId 3 and Id 1
            // with SubId 23 both give "123" and the same hash, but Equals still tells them apart.
            return (Id.ToString(CultureInfo.InvariantCulture) +
                    SubId.ToString(CultureInfo.InvariantCulture)).GetHashCode();
        }

        public override string ToString()
        {
            return String.Format(
                CultureInfo.CurrentCulture, "Id: {0}, SubId: {1}", Id, SubId);
        }

        public static bool operator ==(UniqueId firstUniqueId, UniqueId secondUniqueId)
        {
            // Two nulls are equal; one null is never equal to an instance.
            if ((object)firstUniqueId == null)
                return (object)secondUniqueId == null;

            return firstUniqueId.Equals(secondUniqueId);
        }

        public static bool operator !=(UniqueId firstUniqueId, UniqueId secondUniqueId)
        {
            return !(firstUniqueId == secondUniqueId);
        }
    }
}
