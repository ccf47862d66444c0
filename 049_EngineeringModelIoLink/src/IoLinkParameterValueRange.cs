using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Engineering.Model.IoLink
{
	/// <summary>
	/// Represents a value range addressed by a single subindex.
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Region for properties.")]
	public class IoLinkParameterValueRange
	{
		/// <summary>
		/// Gets the parameter of this value range
		/// </summary>
		public IoLinkParameter IoLinkParameter { get; private set; }

		/// <summary>
		/// Gets the Lower Value of the value range as <see cref="IoLinkParameterValue"/>.
		/// </summary>
		public IoLinkParameterValue LowerValue { get; }

		/// <summary>
		/// Gets the numeric range value.
		/// </summary>
		public object NumericLowerValue { get; }

		/// <summary>
		/// Gets the Upper Value of the value range as <see cref="IoLinkParameterValue"/>.
		/// </summary>
		public IoLinkParameterValue UpperValue { get; }

		/// <summary>
		/// Gets the numeric range value.
		/// </summary>
		public object NumericUpperValue { get; }

		/// <summary>
		/// Gets the Name of the value range as defined by the Iodd.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the value range is derived because of the limits of the data type.
		/// </summary>
		/// <remarks>
		/// This is not necessarily correct as many device vendors are using the internal data types to 'simulate'
		/// Not-a-Number or overflow/underflow as target values.
		/// </remarks>
		public bool IsDerivedFromDataTypeOnly { get; private set; }

		/// <summary>
		/// This overload does not set IoLinkParameter before reading the limits; Initialize sets it
		/// afterwards.
		/// </summary>
		internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, ulong lowerValue, ulong upperValue, bool isDerivedFromDataTypeOnly = false)
		{
			this.LowerValue = ioLinkParameter.ReadULong(lowerValue);
			// Numeric limits are kept boxed in their own type, which IsValidValue unboxes by the
			// same type.
			this.NumericLowerValue = lowerValue;
			this.UpperValue = ioLinkParameter.ReadULong(upperValue);
			this.NumericUpperValue = upperValue;
			this.Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
		}

		internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, long lowerValue, long upperValue, bool isDerivedFromDataTypeOnly = false)
		{
			this.IoLinkParameter = ioLinkParameter;
			this.LowerValue = ioLinkParameter.ReadLong(lowerValue);
			this.NumericLowerValue = lowerValue;
			this.UpperValue = ioLinkParameter.ReadLong(upperValue);
			this.NumericUpperValue = upperValue;
			this.Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
		}

		internal IoLinkParameterValueRange(IoLinkParameter ioLinkParameter, string name, float lowerValue, float upperValue, bool isDerivedFromDataTypeOnly = false)
		{
			this.IoLinkParameter = ioLinkParameter;
			// Float limits are turned into their four IEEE bytes, in the machine's byte order, for
			// display.
			this.LowerValue = ioLinkParameter.Read(new BitArray(BitConverter.GetBytes(lowerValue)));
			this.NumericLowerValue = lowerValue;
			this.UpperValue = ioLinkParameter.Read(new BitArray(BitConverter.GetBytes(upperValue)));
			this.NumericUpperValue = upperValue;
			this.Initialize(ioLinkParameter, name, isDerivedFromDataTypeOnly);
		}

		private void Initialize(IoLinkParameter ioLinkParameter, string name, bool isDerivedFromDataTypeOnly)
		{
			this.IoLinkParameter = ioLinkParameter;
			this.Name = name;
			this.IsDerivedFromDataTypeOnly = isDerivedFromDataTypeOnly;
		}

		/// <summary>
		/// Determines whether the specified value is within the limits of this range.
		/// </summary>
		/// <param name="numericValue">Numeric value to be used for check.</param>
		/// <returns>
		/// Specified value is within the limits of this range.
		/// </returns>
		public bool IsValidValue(object numericValue)
		{
			try
			{
				// Each case unboxes to an exact type; a value boxed as another type throws and the
				// catch turns it into false.
				switch (this.IoLinkParameter.DataType)
				{
					case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.UnsignedInteger:
						var unsignedValue = (ulong)numericValue;
						var unsignedLowerLimit = (ulong)this.NumericLowerValue;
						var unsignedUpperLimit = (ulong)this.NumericUpperValue;
						return unsignedLowerLimit <= unsignedValue && unsignedValue <= unsignedUpperLimit;

					case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.Integer:
						var integerValue = (long)numericValue;
						var integerLowerLimit = (long)this.NumericLowerValue;
						var integerUpperLimit = (long)this.NumericUpperValue;
						return integerLowerLimit <= integerValue && integerValue <= integerUpperLimit;

					case Iodd.Abstractions.VariableItemDescription.VariableItemDataType.Float32:
						var floatValue = (float)numericValue;
						var floatLowerLimit = (float)this.NumericLowerValue;
						var floatUpperLimit = (float)this.NumericUpperValue;
						// NaN fails both comparisons, so it is never inside a float range.
						return floatLowerLimit <= floatValue && floatValue <= floatUpperLimit;
				}
			}
			catch
			{
				// Errors considered non-relevant
			}

			// Other data types are never in range.
			return false;
		}
	}
}
