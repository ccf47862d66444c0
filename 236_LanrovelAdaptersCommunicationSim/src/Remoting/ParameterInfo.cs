/*
 * Carries one parameter value across the service boundary as a TypeCode plus raw bytes, so several
 * primitive types share one serializable shape. SetValue picks the code from the runtime type and
 * encodes with BitConverter or UTF-8, and GetValue decodes using DataType. ParseValue turns text
 * into the type DataType already names, so DataType must be set before calling it. GetValueString
 * renders the decoded value for display.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Lanrovel.Adapters.Communication.Simulation.Remoting
{
	[DataContract]
	public class ParameterInfo
	{
		/// <summary>
		/// The id in string form. The server converts it with ParameterId.FromIdString and
		/// IdString.
		/// </summary>
		[DataMember]
		public string ParameterId { get; set; }
		[DataMember]
		public TypeCode DataType { get; set; }
		[DataMember]
		public byte[] ValueBytes { get; set; }

		public void SetValue(object value)
		{
			// Null is encoded as TypeCode.Empty with no bytes, which GetValue turns back into
			// null.
			if (value is null)
			{
				this.DataType = TypeCode.Empty;
				this.ValueBytes = null;
				return;
			}

			// Numbers are encoded in the machine's byte order by BitConverter. Byte and SByte have
			// no overload of their own, so they are widened and two bytes are stored, while
			// GetValue reads only the first.
			this.DataType = Type.GetTypeCode(value.GetType());
			if (this.DataType == TypeCode.Boolean)
			{
				this.ValueBytes = BitConverter.GetBytes((bool)value);
			}
			else if (this.DataType == TypeCode.Byte)
			{
				this.ValueBytes = BitConverter.GetBytes((byte)value);
			}
			else if (this.DataType == TypeCode.SByte)
			{
				this.ValueBytes = BitConverter.GetBytes((sbyte)value);
			}
			else if (this.DataType == TypeCode.Int16)
			{
				this.ValueBytes = BitConverter.GetBytes((short)value);
			}
			else if (this.DataType == TypeCode.UInt16)
			{
				this.ValueBytes = BitConverter.GetBytes((ushort)value);
			}
			else if (this.DataType == TypeCode.Int32)
			{
				this.ValueBytes = BitConverter.GetBytes((int)value);
			}
			else if (this.DataType == TypeCode.UInt32)
			{
				this.ValueBytes = BitConverter.GetBytes((uint)value);
			}
			else if (this.DataType == TypeCode.Int64)
			{
				this.ValueBytes = BitConverter.GetBytes((long)value);
			}
			else if (this.DataType == TypeCode.UInt64)
			{
				this.ValueBytes = BitConverter.GetBytes((ulong)value);
			}
			else if (this.DataType == TypeCode.Single)
			{
				this.ValueBytes = BitConverter.GetBytes((float)value);
			}
			else if (this.DataType == TypeCode.Double)
			{
				this.ValueBytes = BitConverter.GetBytes((double)value);
			}
			else if (this.DataType == TypeCode.DateTime)
			{
				// A DateTime travels as its 64-bit ToBinary form, which keeps its Kind; GetValue
				// restores it with FromBinary.
				this.ValueBytes = BitConverter.GetBytes(((DateTime)value).ToBinary());
			}
			else if (value is string)
			{
				// Strings keep TypeCode.String and are stored as UTF-8.
				this.ValueBytes = Encoding.UTF8.GetBytes((string)value);
			}
			else if (value is byte[])
			{
				// Byte arrays are stored by reference under TypeCode.Object, without conversion.
				this.DataType = TypeCode.Object;
				this.ValueBytes = (byte[])value;
			}
			else
			{
				// Any other type, such as char, decimal or an arbitrary object, throws.
				throw new NotImplementedException("DataType not implemented!");
			}
		}

		/// <summary>
		/// Parsing uses the current culture's rules for the type already in DataType. Empty ignores
		/// the text and stores null. There is no Object branch, so a byte-array value cannot be set
		/// from text and throws.
		/// </summary>
		public void ParseValue(string text)
		{
			if (this.DataType is TypeCode.Empty)
			{
				this.SetValue(null);
			}
			else if (this.DataType is TypeCode.Boolean)
			{
				this.SetValue(bool.Parse(text));
			}
			else if (this.DataType is TypeCode.Byte)
			{
				this.SetValue(byte.Parse(text));
			}
			else if (this.DataType is TypeCode.SByte)
			{
				this.SetValue(sbyte.Parse(text));
			}
			else if (this.DataType is TypeCode.Int16)
			{
				this.SetValue(short.Parse(text));
			}
			else if (this.DataType is TypeCode.UInt16)
			{
				this.SetValue(ushort.Parse(text));
			}
			else if (this.DataType is TypeCode.Int32)
			{
				this.SetValue(int.Parse(text));
			}
			else if (this.DataType is TypeCode.UInt32)
			{
				this.SetValue(uint.Parse(text));
			}
			else if (this.DataType is TypeCode.Int64)
			{
				this.SetValue(long.Parse(text));
			}
			else if (this.DataType is TypeCode.UInt64)
			{
				this.SetValue(ulong.Parse(text));
			}
			else if (this.DataType is TypeCode.Single)
			{
				this.SetValue(float.Parse(text));
			}
			else if (this.DataType is TypeCode.Double)
			{
				this.SetValue(double.Parse(text));
			}
			else if (this.DataType is TypeCode.DateTime)
			{
				this.SetValue(DateTime.Parse(text));
			}
			else if (this.DataType is TypeCode.String)
			{
				this.SetValue(text);
			}
			else
			{
				throw new NotImplementedException("DataType not implemented!");
			}
		}

		public object GetValue()
		{
			if (this.DataType is TypeCode.Empty)
			{
				return null;
			}
			if (this.DataType is TypeCode.Boolean)
			{
				return BitConverter.ToBoolean(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.Byte)
			{
				return this.ValueBytes[0];
			}
			if (this.DataType is TypeCode.SByte)
			{
				return (sbyte)this.ValueBytes[0];
			}
			if (this.DataType is TypeCode.Int16)
			{
				return BitConverter.ToInt16(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.UInt16)
			{
				return BitConverter.ToUInt16(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.Int32)
			{
				return BitConverter.ToInt32(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.UInt32)
			{
				return BitConverter.ToUInt32(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.Int64)
			{
				return BitConverter.ToInt64(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.UInt64)
			{
				return BitConverter.ToUInt64(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.Single)
			{
				return BitConverter.ToSingle(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.Double)
			{
				return BitConverter.ToDouble(this.ValueBytes, 0);
			}
			if (this.DataType is TypeCode.DateTime)
			{
				return DateTime.FromBinary(BitConverter.ToInt64(this.ValueBytes, 0));
			}
			if (this.DataType is TypeCode.String)
			{
				return Encoding.UTF8.GetString(this.ValueBytes);
			}
			// Object is produced only by SetValue for byte arrays, so the stored array itself is
			// returned.
			if (this.DataType is TypeCode.Object)
			{
				return this.ValueBytes;
			}
			// Codes outside the handled set, for example Char or Decimal assigned directly to
			// DataType, throw.
			throw new NotImplementedException("DataType not implemented!");
		}

		public string GetValueString()
		{
			return GetValueString(this.GetValue());
		}

		/// <summary>
		/// Null prints as "(null)". A byte array prints each byte as a space-prefixed two-digit hex
		/// value, so {0x0A, 0xFF} gives " 0A FF" and an empty array gives an empty string. Anything
		/// else uses its ToString.
		/// </summary>
		public static string GetValueString(object value)
		{
			if (value is null)
			{
				return "(null)";
			}
			if (value is byte[] bytes)
			{
				string hexString = "";
				foreach (byte b in bytes)
				{
					hexString += String.Format(" {0:X2}", b);
				}
				return hexString;
			}
			return value.ToString();
		}
	}
}
