/*
 * An immutable pair of the text shown to the user and the text stored as the property value,
 * compared by value.
 */
using System;

namespace Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations
{
	internal struct StringPropertyType : IEquatable<StringPropertyType>
	{
		public string ActualValue { get; }

		public string DisplayValue { get; }

		public StringPropertyType(string displayValue, string actualValue)
		{
			this.DisplayValue = displayValue;
			this.ActualValue = actualValue;
		}

		public bool Equals(StringPropertyType other)
		{
			// Both strings must match under ordinal comparison, so ("Yes","1") and ("Ja","1")
			// differ even though they store the same value.
			return string.Equals(this.ActualValue, other.ActualValue) && string.Equals(this.DisplayValue, other.DisplayValue);
		}

		public override int GetHashCode()
		{
			// Null strings hash as zero, and the two hashes are combined by XOR.
			var hashCode1 = this.ActualValue == null ? 0 : this.ActualValue.GetHashCode();
			var hashCode2 = this.DisplayValue == null ? 0 : this.DisplayValue.GetHashCode();
			return hashCode1 ^ hashCode2;
		}

		public static bool operator ==(StringPropertyType obj1, StringPropertyType obj2)
		{
			return obj1.Equals(obj2);
		}
		public static bool operator !=(StringPropertyType obj1, StringPropertyType obj2)
		{
			return !obj1.Equals(obj2);
		}
	}
}
