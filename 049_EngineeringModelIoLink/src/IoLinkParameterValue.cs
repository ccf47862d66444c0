using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace Engineering.Model.IoLink
{
	using System.Linq;

	using Iodd.Abstractions;

	/// <summary>
	/// Value of a parameter in different representations.
	/// </summary>
	/// <remarks>
	/// Represents a value read from device or to be written to device.
	/// </remarks>
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Region for properties.")]
	public class IoLinkParameterValue
	{
		/// <summary>
		/// Raw value (bit array or byte array).
		/// </summary>
		private readonly object rawValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterValue"/> class.
		/// </summary>
		/// <param name="parameter">Parameter of this value.</param>
		/// <param name="data">Value as bit array.</param>
		internal IoLinkParameterValue(IoLinkParameter parameter, BitArray data)
		{
			this.rawValue = data;
			this.Parameter = parameter ?? throw new ArgumentNullException("parameter");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterValue"/> class.
		/// </summary>
		/// <param name="parameter">Parameter of this value.</param>
		/// <param name="data">Value as byte array.</param>
		internal IoLinkParameterValue(IoLinkParameter parameter, byte[] data)
		{
			this.rawValue = data;
			this.Parameter = parameter ?? throw new ArgumentNullException("parameter");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterValue"/> class for cloning
		/// </summary>
		/// <param name="original">The original to copy values from.</param>
		internal IoLinkParameterValue(IoLinkParameterValue original)
		{
			this.Parameter = original.Parameter;

			// The raw value is either a BitArray or a byte array, never both, so only one of these
			// branches copies anything.
			if (original.RawValueAsBitArray != null)
			{
				this.rawValue = original.RawValueAsBitArray.Clone();
			}

			if (original.RawValueAsByteArray != null)
			{
				this.rawValue = original.RawValueAsByteArray.Clone();
			}

			// Name is copied so a clone still matches the original's allowed-value label.
			this.Name = original.Name;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>Value with appropriate representation as CS/.NET type.</returns>
		public object GetValue()
		{
			// A bit array takes precedence; with neither form present the value is null.
			if (this.RawValueAsBitArray != null)
			{
				return this.Parameter.GetValue(this.RawValueAsBitArray);
			}
			else
            if (this.RawValueAsByteArray != null)
			{
				return this.Parameter.GetValue(this.RawValueAsByteArray);
			}

			return null;
		}

		/// <summary>
		/// Gets the value as text.
		/// </summary>
		/// <returns>Value with appropriate representation as text.</returns>
		public string GetValueText()
		{
			var value = this.GetValue();

			switch (this.Parameter.DataType)
			{
				case VariableItemDescription.VariableItemDataType.Binary:
					{
						if (value is byte[] binaryValue)
						{
							var builder = new StringBuilder();
							var first = true;
							// Bytes are shown from the last index down to the first, so the
							// highest-addressed byte appears first. Example: {0x01,0x02} gives
							// "0x02,0x01".
							for (var idx = binaryValue.Length - 1; idx >= 0; idx--)
							{
								if (first)
								{
									first = false;
								}
								else
								{
									builder.Append(",");
								}

								builder.Append($"0x{binaryValue[idx]:X2}");
							}

							return builder.ToString();
						}

						if (value == null)
						{
							return null;
						}

						return value.ToString();
					}

				case VariableItemDescription.VariableItemDataType.Float32:
					{
						float floatValue;
						if (value is float f)
						{
							floatValue = f;
						}
						else if (value == null)
						{
							return null;
						}
						else
						{
							return value.ToString();
						}

						// Infinities get fixed "INF" and "-INF" texts because invariant "G"
						// formatting would give other strings.
						if (floatValue.Equals(float.NegativeInfinity))
						{
							return "-INF";
						}

						if (floatValue.Equals(float.PositiveInfinity))
						{
							return "INF";
						}

						// Invariant culture keeps the decimal point independent of the user's
						// locale.
						return floatValue.ToString("G", CultureInfo.InvariantCulture);
					}

				case VariableItemDescription.VariableItemDataType.Time:
					{
						DateTime dateTime;
						if (value is DateTime dT)
						{
							dateTime = dT;
						}
						else
						{
							return null;
						}

						// The format has no time-zone marker, so the value is shown as is.
						return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff");
					}

				case VariableItemDescription.VariableItemDataType.TimeSpan:
					{
						TimeSpan timeSpan;
						if (value is TimeSpan value2)
						{
							timeSpan = value2;
						}
						else
						{
							return null;
						}

						string negative = string.Empty;
						// The sign is written ahead of "PT" and the magnitude after it, with three
						// decimals. Example: -1.5 s gives "-PT1.500S".
						if (timeSpan.TotalSeconds < 0)
						{
							negative = "-";
						}

						double duration = Math.Abs(timeSpan.TotalSeconds);
						return string.Format("{0}PT{1:F3}S", negative, duration);
					}

				default:
					var ret = string.Empty;
					if (value != null)
					{
						// A Name already attached to this value takes precedence over a lookup in
						// the allowed-value list.
						if (this.Name != null)
						{
							ret = ret + this.Name + " [" + (value != null ? value.ToString() : null) + "]";
						}
						else
						{
							ret = this.AddValueName(value.ToString());
						}
					}

					return ret;
			}
		}

		/// <summary>
		/// Gets the raw (bit) value as text.
		/// </summary>
		/// <returns>Value with appropriate representation as text.</returns>
		public string GetRawValueText()
		{
			var result = string.Empty;
			byte[] inBytes = null;

			if (this.RawValueAsBitArray != null)
			{
				// Zero means the bit count is a whole number of bytes, allowing a hex display.
				int fillTo = this.RawValueAsBitArray.Length % 8;

				if (this.RawValueAsBitArray.Length == 1)
				{
					// A single bit is shown as "1b" or "0b".
					result = this.RawValueAsBitArray[0] ? "1b" : "0b";
				}
				else if (fillTo == 0)
				{
					inBytes = new byte[this.RawValueAsBitArray.Length / 8];
					this.RawValueAsBitArray.CopyTo(inBytes, 0);
				}
				else
				{
					// Bit counts that are not byte multiples are shown as a binary string, highest
					// bit first, ending in "b". Example: bits 1,0,1 (index 0 first) give "101b".
					for (var idx = this.RawValueAsBitArray.Length - 1; idx >= 0; idx--)
					{
						result += this.RawValueAsBitArray[idx] ? "1" : "0";
					}

					result += "b";
				}
			}
			else if (this.RawValueAsByteArray != null)
			{
				inBytes = this.RawValueAsByteArray;
			}

			if (inBytes != null && inBytes.Length > 0)
			{
				// String bytes are shown in stored order; other types are shown last byte first,
				// as a number.
				if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.String)
				{
					for (var idx = 0; idx <= inBytes.Length - 1; idx++)
					{
						result += inBytes[idx].ToString("X2");
					}
				}
				else
				{
					for (var idx = inBytes.Length - 1; idx >= 0; idx--)
					{
						result += inBytes[idx].ToString("X2");
					}
				}

				// The "h" suffix marks hexadecimal; empty data yields an empty string with no
				// suffix.
				result += "h";
			}

			return result;
		}

		/// <summary>
		/// Gets the value as byte array.
		/// </summary>
		/// <returns>
		/// The value as byte array.
		/// </returns>
		/// <param name="doNotFillStrings">
		/// The value needs to fit but strings need to be as long as possible. No filling will be done.
		/// </param>
		public byte[] GetByteArray(bool doNotFillStrings = false)
		{
			if (this.RawValueAsBitArray != null)
			{
				// The strings flag is passed only for byte-array values; bit-array values ignore
				// it.
				return this.Parameter.GetValueAsFilledByteArray(this.RawValueAsBitArray);
			}
			else
            if (this.RawValueAsByteArray != null)
			{
				return this.Parameter.GetValueAsFilledByteArray(this.RawValueAsByteArray, doNotFillStrings);
			}

			return null;
		}

		/// <summary>
		/// Writes the value to the given bit array.
		/// </summary>
		/// <param name="bitArray">
		/// The bit Array.
		/// </param>
		public void WriteToBitArray(BitArray bitArray)
		{
			var rawValueAsBitArray = this.RawValueAsBitArray;
			if (rawValueAsBitArray == null)
			{
				var dataBytes = this.GetByteArray();
				if (dataBytes != null)
				{
					// Bytes are turned into bits least significant bit of byte 0 first, the order
					// BitArray(byte[]) uses.
					rawValueAsBitArray = new BitArray(dataBytes);
				}
			}

			if (rawValueAsBitArray == null || rawValueAsBitArray.Length == 0)
			{
				return;
			}

			// Copies only BitLength bits starting at the parameter's BitOffset; the target array
			// must be long enough or the indexer throws.
			for (var i = this.Parameter.BitOffset; i < this.Parameter.BitOffset + this.Parameter.BitLength; i++)
			{
				bitArray[i] = rawValueAsBitArray[i - this.Parameter.BitOffset];
			}
		}

		/// <summary>
		/// Determines whether the raw value of this instance is identical to the raw value of the given parameter value.
		/// </summary>
		/// <param name="other">Other parameter value.</param>
		/// <returns>Raw values are identical.</returns>
		public bool Identical(IoLinkParameterValue other)
		{
			if (other == null)
			{
				return false;
			}

			if (other.rawValue != null && this.rawValue == null)
			{
				return false;
			}

			if (other.rawValue == null && this.rawValue != null)
			{
				return false;
			}

			// Two values without raw data count as not identical.
			if (other.rawValue == null && this.rawValue == null)
			{
				return false;
			}

			if (other.RawValueAsByteArray != null && this.RawValueAsByteArray != null)
			{
				if (other.RawValueAsByteArray.Length != this.RawValueAsByteArray.Length)
				{
					return false;
				}

				for (var i = 0; i < this.RawValueAsByteArray.Length; i++)
				{
					if (other.RawValueAsByteArray[i] != this.RawValueAsByteArray[i])
					{
						return false;
					}
				}

				return true;
			}

			if (other.RawValueAsBitArray != null && this.RawValueAsBitArray != null)
			{
				if (other.RawValueAsBitArray.Length != this.RawValueAsBitArray.Length)
				{
					return false;
				}

				for (var i = 0; i < this.RawValueAsBitArray.Length; i++)
				{
					if (other.RawValueAsBitArray[i] != this.RawValueAsBitArray[i])
					{
						return false;
					}
				}

				return true;
			}

			// A byte-array value and a bit-array value are never identical, even when they encode
			// the same bits.
			return false;
		}

		/// <summary>
		/// Appends the matching allowed-value name, as "Name [value]", when one exists; otherwise
		/// returns the text unchanged.
		/// </summary>
		private string AddValueName(string pureValueText)
		{
			if (this.Parameter.AllowedValueList == null || this.Parameter.AllowedValueList.Count == 0)
			{
				return pureValueText;
			}

			foreach (var alowedValueList in this.Parameter.AllowedValueList.Values)
			{
				if (alowedValueList.Identical(this))
				{
					if (!string.IsNullOrEmpty(alowedValueList.Name))
					{
						return alowedValueList.Name + " [" + pureValueText + "]";
					}

					// Stops at the first match even when it has no name, so later entries are
					// never consulted.
					break;
				}
			}

			return pureValueText;
		}

		/// <summary>
		/// Gets the parameter.
		/// </summary>
		public IoLinkParameter Parameter { get; }

		/// <summary>
		/// Gets or sets the Name of the Value
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this instance has a valid value according to its data type and filter ranges.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid
		{
			get
			{
				var value = this.GetValue();
				if (value == null)
				{
					return false;
				}

				if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.String)
				{
					if (this.RawValueAsByteArray == null)
					{
						return false;
					}

					// The byte count stands for the character count here; a string may be shorter
					// than BitLength / 8 bytes but not longer.
					var maxChars = this.Parameter.BitLength / 8;
					if (this.RawValueAsByteArray.Length > maxChars)
					{
						return false;
					}
				}

				if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.Binary)
				{
					if (this.RawValueAsByteArray == null)
					{
						return false;
					}

					// Binary values must fill the parameter width exactly. Example: BitLength 32
					// needs exactly 4 bytes.
					var charsRequired = this.Parameter.BitLength / 8;
					if (this.RawValueAsByteArray.Length != charsRequired)
					{
						return false;
					}
				}

				if (this.Parameter.ValueRanges != null)
				{
					// The value is widened to the type IsValidValue casts to; a mismatched boxed
					// type would fail the unbox there and count as outside.
					if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.UnsignedInteger)
					{
						value = Convert.ToUInt64(value);
					}

					if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.Integer)
					{
						value = Convert.ToInt64(value);
					}

					if (this.Parameter.DataType == VariableItemDescription.VariableItemDataType.Float32)
					{
						value = Convert.ToSingle(value);
					}

					// Falling inside any one range is enough.
					foreach (var valueRange in this.Parameter.ValueRanges)
					{
						if (valueRange.IsValidValue(value))
						{
							return true;
						}
					}
				}

				// A value outside every range can still pass by matching an allowed value.
				if (this.Parameter.AllowedValueList != null)
				{
					foreach (var alowedValueList in this.Parameter.AllowedValueList.Values)
					{
						if (alowedValueList.Identical(this))
						{
							return true;
						}
					}
				}

				// When ranges or an allowed list exist and nothing matched, the value fails; with
				// neither present, any non-null value passes.
				if (this.Parameter.ValueRanges != null)
				{
					return false;
				}

				if (this.Parameter.AllowedValueList != null)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets the raw value as <see cref="BitArray"/>.
		/// </summary>
		/// <value>The raw value as <see cref="BitArray"/> or null if the raw value is not a <see cref="BitArray"/></value>
		private BitArray RawValueAsBitArray => this.rawValue as BitArray;

		/// <summary>
		/// Gets the raw value as byte[].
		/// </summary>
		/// <value>The raw value as byte[] or null if the raw value is not a byte[].</value>
		private byte[] RawValueAsByteArray => this.rawValue as byte[];

		/// <summary>
		/// Gets the text to be displayed in the debugger for this instance.
		/// </summary>
		/// <value>The text to be displayed in the debugger for this instance.</value>
		[SuppressMessage("Microsoft.Usage", "CA1822:MarkMembersAsStatic", Justification = "Debug variable generated automatically by debugger plug-in.")]
		internal string DebugValueText => this.GetValueText();
	}
}
