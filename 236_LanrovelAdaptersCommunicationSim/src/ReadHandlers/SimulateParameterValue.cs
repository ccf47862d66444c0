/*
 * Read handler that answers one configured parameter with a constant from its XML configuration,
 * converted to the type named by a DataType attribute; every other id gets null. Initialize only
 * stores the raw Value and DataType strings. Each HandleRead converts them again, so a bad value
 * shows up only when the parameter is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{

	class SimulateParameterValue : ReadHandler
	{
		private const string Code = nameof(Code);
		private const string SubCode = nameof(SubCode);
		private const string Index = nameof(Index);
		private const string SubIndex = nameof(SubIndex);

		private string parameterValue;
		private string dataType;

		public ParameterId ParameterId { get; private set; }


		public override void Initialize(XmlElement xmlElement)
		{
			// Id precedence matches the other handlers: Code/SubCode, then a hexadecimal Index
			// with a decimal SubIndex, otherwise IndexId(0, 0).
			if (xmlElement.HasAttribute(Code) && xmlElement.HasAttribute(SubCode))
			{
				this.ParameterId = new CodeId(int.Parse(xmlElement.GetAttribute(Code), CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute(SubCode), CultureInfo.InvariantCulture));
			}
			else if (xmlElement.HasAttribute(Index) && xmlElement.HasAttribute(SubIndex))
			{
				this.ParameterId = new IndexId(int.Parse(xmlElement.GetAttribute(Index), NumberStyles.HexNumber, CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute(SubIndex), CultureInfo.InvariantCulture));
			}
			else
			{
				this.ParameterId = new IndexId(0, 0);
			}

			// Missing Value or DataType attributes read as empty strings. With an empty DataType,
			// HandleRead returns null.
			this.parameterValue = xmlElement.GetAttribute("Value");
			this.dataType = xmlElement.GetAttribute("DataType");
		}

		public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
		{
			if (parameterId != this.ParameterId)
			{
				return null;
			}

			// Numeric cases use the current culture and throw FormatException or OverflowException
			// on malformed or out-of-range text, for example UNSIGNED_8 with "300". The BITFIELD
			// names map to the same unsigned widths as UNSIGNED. Any unrecognised name yields
			// null.
			switch (this.dataType)
			{
				case "UNSIGNED_8": return System.Convert.ToByte(this.parameterValue);
				case "UNSIGNED_16": return System.Convert.ToUInt16(this.parameterValue);
				case "UNSIGNED_32": return System.Convert.ToUInt32(this.parameterValue);
				case "UNSIGNED_64": return System.Convert.ToUInt64(this.parameterValue);
				case "INTEGER_8": return System.Convert.ToSByte(this.parameterValue);
				case "INTEGER_16": return System.Convert.ToInt16(this.parameterValue);
				case "INTEGER_32": return System.Convert.ToInt32(this.parameterValue);
				case "INTEGER_64": return System.Convert.ToInt64(this.parameterValue);
				case "BITFIELD_8": return System.Convert.ToByte(this.parameterValue);
				case "BITFIELD_16": return System.Convert.ToUInt16(this.parameterValue);
				case "BITFIELD_32": return System.Convert.ToUInt32(this.parameterValue);
				case "BITFIELD_64": return System.Convert.ToUInt64(this.parameterValue);
				case "VISIBLE_STRING": return this.parameterValue;
				case "OCTET_STRING": return GetOctetString(this.parameterValue);
				default: return null;
			}
		}

		/// <summary>
		/// Reads the text two characters at a time as hexadecimal bytes. For "0A1BZZ3" the result
		/// is 0x0A, 0x1B: the unparsable pair "ZZ" is skipped and the odd trailing "3" is dropped.
		/// Any exception yields null rather than a partial array.
		/// </summary>
		private static byte[] GetOctetString(string parValue)
		{
			try
			{
				var resultList = new List<byte>();
				for (int i = 0; i < parValue.Length - 1; i += 2)
				{
					byte arrayValue;
					if (Byte.TryParse(parValue.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out arrayValue))
					{
						resultList.Add(arrayValue);
					}
				}
				return resultList.ToArray();
			}
			catch
			{
				return null;
			}
		}
	}
}
