using System;
using System.Text;
using System.Globalization;

namespace Lanrovel.Implementations.Communication.Gci
{
	/// <summary>
	/// Represents a GCI service request message
	/// </summary>
	internal class GciService
	{
		internal const byte FileOpen = 142;
		internal const byte FileClose = 143;
		internal const byte FileRead = 144;
		internal const byte FileWrite = 145;
		internal const byte FileDelete = 146;
		internal const byte FileStart = 147;
		internal const byte FileGetSize = 154;
		internal const byte DirectoryRemove = 170;
		internal const byte DirectoryChange = 171;
		internal const byte DirectoryReadStart = 172;
		internal const byte DirectoryReadNext = 173;
		internal const byte DirectoryClose = 174;
		internal const byte DirectoryGetSize = 176;
		internal const byte GetSegmentSize = 209;

		private static byte tidCounter;
		private byte[] messageBytes;

		/// <summary>
		/// Initializes a new instance of the <see cref="GciService" /> class.
		/// </summary>
		/// <param name="serviceId">The service identifier.</param>
		public GciService(byte serviceId)
		{
			this.messageBytes = new byte[28];

			this.messageBytes[0] = 0x01; // request
			this.messageBytes[1] = serviceId; // service id
			this.messageBytes[2] = 0x00; // msg ok
			this.messageBytes[3] = GetTransactionId(); // transaction id
			this.Size = 20;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GciService" /> class.
		/// </summary>
		/// <param name="serviceId">The service identifier.</param>
		/// <param name="data">The data.</param>
		public GciService(byte serviceId, byte[] data)
		{
			this.messageBytes = new byte[28 + data.Length];

			this.messageBytes[0] = 0x01; // request
			this.messageBytes[1] = serviceId; // service id
			this.messageBytes[2] = 0x00; // msg ok
			this.messageBytes[3] = GetTransactionId(); // transaction id
			this.Size = Convert.ToUInt16(20 + data.Length);

			data.CopyTo(this.messageBytes, 28);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GciService" /> class.
		/// </summary>
		/// <param name="reply">The reply.</param>
		public GciService(byte[] reply)
		{
			this.messageBytes = reply;
		}

		#region methods

		/// <summary>
		/// Gets the transaction id by incrementing the last counter and cycling through the range
		/// </summary>
		/// <returns>The transaction id</returns>
		private static byte GetTransactionId()
		{
			// increment transaction id
			if (tidCounter == 255)
			{
				tidCounter = 0;
			}
			else
			{
				tidCounter++;
			}

			return tidCounter;
		}

		/// <summary>
		/// Gets the message bytes.
		/// </summary>
		/// <returns>the service message bytes</returns>
		public byte[] GetMessageBytes()
		{
			return this.messageBytes;
		}
		#endregion

		#region basic header properties

		/// <summary>
		/// Gets the General message type.
		/// </summary>
		/// <value>
		/// The General message type.
		/// </value>
		public byte Gmt
		{
			get { return this.messageBytes[0]; }
		}

		/// <summary>
		/// Gets the General service value.
		/// </summary>
		/// <value>
		/// The General service value.
		/// </value>
		public byte Gsv
		{
			get { return this.messageBytes[1]; }
		}

		/// <summary>
		/// Gets the General qualifier.
		/// </summary>
		/// <value>
		/// The General qualifier.
		/// </value>
		public byte Gmq
		{
			get { return this.messageBytes[2]; }
		}

		/// <summary>
		/// Gets the General transaction identifier.
		/// </summary>
		/// <value>
		/// The General transaction identifier.
		/// </value>
		public byte Gti
		{
			get { return this.messageBytes[3]; }
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <value>
		/// The size.
		/// </value>
		public ushort Size
		{
			get { return BitConverter.ToUInt16(this.messageBytes, 4); }
			set { BitConverter.GetBytes(value).CopyTo(this.messageBytes, 4); }
		}

		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>
		/// The state.
		/// </value>
		public ushort State
		{
			get { return BitConverter.ToUInt16(this.messageBytes, 8); }
		}
		#endregion

		#region parameters
		/// <summary>
		/// Get the parameter of the specified number.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>The parameter as uint</returns>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public uint GetParameter(int number)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			return BitConverter.ToUInt32(this.messageBytes, 8 + (4 * number));
		}

		/// <summary>
		/// Sets the specified parameter number.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public void SetParameter(int number, uint value)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			BitConverter.GetBytes(value).CopyTo(this.messageBytes, 8 + (4 * number));
		}

		/// <summary>
		/// Gets the parameter as short.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>The parameter as short</returns>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public ushort[] GetParameterAsShort(int number)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			ushort valueA = BitConverter.ToUInt16(this.messageBytes, 8 + (4 * number));
			ushort valueB = BitConverter.ToUInt16(this.messageBytes, 10 + (4 * number));
			return new ushort[] { valueA, valueB };
		}

		/// <summary>
		/// Sets the specified parameter as short.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="value0">The first ushort value.</param>
		/// <param name="value1">The second ushort value.</param>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public void SetParameter(int number, ushort value0, ushort value1)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			BitConverter.GetBytes(value0).CopyTo(this.messageBytes, 8 + (4 * number));
			BitConverter.GetBytes(value1).CopyTo(this.messageBytes, 10 + (4 * number));
		}

		/// <summary>
		/// Gets the parameter as byte.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>the parameter as byte</returns>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public byte[] GetParameterAsByte(int number)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			return new byte[] { this.messageBytes[8 + (4 * number)], this.messageBytes[9 + (4 * number)], this.messageBytes[10 + (4 * number)], this.messageBytes[11 + (4 * number)] };
		}

		/// <summary>
		/// Sets the specified parameter as byte.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="value0">The first byte value.</param>
		/// <param name="value1">The second byte value.</param>
		/// <param name="value2">The third byte value.</param>
		/// <param name="value3">The fourth byte value.</param>
		/// <exception cref="System.ArgumentException">Number out of range!</exception>
		public void SetParameter(int number, byte value0, byte value1, byte value2, byte value3)
		{
			if (number < 0 || number > 4)
			{
				throw new ArgumentException("Number out of range!");
			}

			this.messageBytes[8 + (4 * number)] = value0;
			this.messageBytes[9 + (4 * number)] = value1;
			this.messageBytes[10 + (4 * number)] = value2;
			this.messageBytes[11 + (4 * number)] = value3;
		}

		/// <summary>
		/// Gets or sets the Parameter[0].
		/// </summary>
		/// <value>
		/// The Parameter[0].
		/// </value>
		public uint P0
		{
			get { return this.GetParameter(0); }
			set { this.SetParameter(0, value); }
		}

		/// <summary>
		/// Gets or sets the Parameter[1].
		/// </summary>
		/// <value>
		/// The Parameter[1].
		/// </value>
		public uint P1
		{
			get { return this.GetParameter(1); }
			set { this.SetParameter(1, value); }
		}

		/// <summary>
		/// Gets or sets the Parameter[2].
		/// </summary>
		/// <value>
		/// The Parameter[2].
		/// </value>
		public uint P2
		{
			get { return this.GetParameter(2); }
			set { this.SetParameter(2, value); }
		}

		/// <summary>
		/// Gets or sets the Parameter[3].
		/// </summary>
		/// <value>
		/// The Parameter[3].
		/// </value>
		public uint P3
		{
			get { return this.GetParameter(3); }
			set { this.SetParameter(3, value); }
		}

		/// <summary>
		/// Gets or sets the Parameter[4].
		/// </summary>
		/// <value>
		/// The Parameter[4].
		/// </value>
		public uint P4
		{
			get { return this.GetParameter(4); }
			set { this.SetParameter(4, value); }
		}
		#endregion

		#region data

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns>Returns the data that is contained in this service request message buffer</returns>
		public byte[] GetData()
		{
			int len = this.Size - 20;
			byte[] data = new byte[len];
			for (int i = 0; i < len; i++)
			{
				if (i >= data.Length)
				{
					break;
				}

				data[i] = this.messageBytes[28 + i];
			}

			return data;
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="data">The data.</param>
		public void SetData(byte[] data)
		{
			byte[] messageBytes = new byte[28 + data.Length];
			for (int i = 0; i < 28; i++)
			{
				messageBytes[i] = this.messageBytes[i];
			}

			for (int i = 0; i < data.Length; i++)
			{
				if (i >= data.Length || 28 + i >= messageBytes.Length)
				{
					break;
				}

				messageBytes[28 + i] = data[i];
			}

			this.messageBytes = messageBytes;
			this.Size = Convert.ToUInt16(data.Length + 20);
		}

		#endregion

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "GCI Request {0:X2}", this.Gsv);
		}

		public string ToByteString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in this.messageBytes)
			{
				sb.AppendFormat("{0:X2} ", b);
			}

			return sb.ToString();
		}
	}
}
