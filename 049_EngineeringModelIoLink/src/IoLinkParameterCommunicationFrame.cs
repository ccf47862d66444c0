using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Engineering.Model.IoLink
{
	/// <summary>
	/// Class to analyze IoLink Parameter Communication Frames
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Region for property naming.")]
	public class IoLinkParameterCommunicationFrame
	{
		/// <summary>
		/// The frame
		/// </summary>
		internal byte[] Bytes { get; private set; }

		/// <summary>
		/// Gets the raw bytes of the packet (used for send).
		/// </summary>
		/// <returns>Raw bytes.</returns>
		public byte[] GetAllBytes()
		{
			// Returns a copy so callers cannot alter the frame's own buffer; null when no bytes
			// are held.
			byte[] res = null;

			var tmp = this.Bytes;
			if (tmp != null)
			{
				res = (byte[])tmp.Clone();
			}

			return res;
		}

		/// <summary>
		/// The packet type
		/// </summary>
		public enum RequestResponse
		{
			/// <summary>
			/// The unknown request response
			/// </summary>
			Unknown = 0,

			/// <summary>
			/// The read request
			/// </summary>
			ReadRequest = 1,

			/// <summary>
			/// The write request
			/// </summary>
			WriteRequest = 2,

			/// <summary>
			/// The positive read response
			/// </summary>
			PositiveReadResponse = 3,

			/// <summary>
			/// The positive write response
			/// </summary>
			PositiveWriteResponse = 4,

			/// <summary>
			/// The negative response
			/// </summary>
			NegativeResponse = 5
		}

		#region Frame Structure

		/// <summary>
		/// Gets the type of the request response.
		/// </summary>
		/// <value>The type of the request response.</value>
		public RequestResponse ReqRes
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 1))
				{
					throw new InvalidOperationException("Invalid access to ReqRes");
				}

				// Only these five header bytes are recognised; any other leading byte reads as
				// Unknown rather than throwing.
				switch (this.Bytes[0])
				{

					case 0x01:
						return RequestResponse.ReadRequest;

					case 0x02:
						return RequestResponse.WriteRequest;

					case 0x11:
						return RequestResponse.PositiveReadResponse;

					case 0x12:
						return RequestResponse.PositiveWriteResponse;

					case 0x80:
						return RequestResponse.NegativeResponse;
				}

				return RequestResponse.Unknown;
			}
		}

		/// <summary>
		/// Gets the request byte.
		/// </summary>
		/// <value>The request byte.</value>
		public byte ReqResByte
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 1))
				{
					throw new InvalidOperationException("Invalid access to ReqResByte");
				}

				return this.Bytes[0];
			}
		}

		/// <summary>
		/// Gets the port number.
		/// </summary>
		/// <value>The port.</value>
		public byte Port
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 2))
				{
					throw new InvalidOperationException("Invalid access to Port");
				}

				return this.Bytes[1];
			}
		}

		/// <summary>
		/// Gets the length of the data.
		/// </summary>
		/// <value>The length of the data.</value>
		public ushort DataLength
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 4))
				{
					throw new InvalidOperationException("Invalid access to DataLength");
				}

				// Multi-byte header fields are stored high byte first, so the two bytes are
				// reversed before BitConverter reads them on a little-endian machine. Example:
				// bytes 0x00,0x07 give 7.
				return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(this.Bytes, 2, 2)), 0);
			}
		}

		/// <summary>
		/// Gets the argblock identifier.
		/// </summary>
		/// <value>The argblock identifier.</value>
		public ushort ArgBlockID
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 6))
				{
					throw new InvalidOperationException("Invalid access to ArgBlockID");
				}

				return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(this.Bytes, 4, 2)), 0);
			}
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>The index.</value>
		public ushort Index
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 8))
				{
					throw new InvalidOperationException("Invalid access to Index");
				}

				// Index and ExpArgBlockId read the same two bytes at offset 6; which name applies
				// depends on the frame type.
				return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(this.Bytes, 6, 2)), 0);
			}
		}

		/// <summary>
		/// Gets the expected argblock identifier.
		/// </summary>
		/// <value>The expected argblock identifier.</value>
		public ushort ExpArgBlockId
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 8))
				{
					throw new InvalidOperationException("Invalid access to ExpArgBlockId");
				}

				return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(this.Bytes, 6, 2)), 0);
			}
		}

		/// <summary>
		/// Gets the index of the sub.
		/// </summary>
		/// <value>The index of the sub.</value>
		public byte SubIndex
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 9))
				{
					throw new InvalidOperationException("Invalid access to SubIndex");
				}

				// SubIndex and ErrorCode share offset 8; a negative response carries its error
				// code where other frames carry the subindex.
				return GetBytes(this.Bytes, 8, 1)[0];
			}
		}

		/// <summary>
		/// Gets the error code.
		/// </summary>
		/// <value>The error code.</value>
		public byte ErrorCode
		{
			get
			{
				if ((this.Bytes == null) || (this.Bytes.Length < 9))
				{
					throw new InvalidOperationException("Invalid access to ErrorCode");
				}

				return GetBytes(this.Bytes, 8, 1)[0];
			}
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <value>The data.</value>
		public byte[] Data
		{
			get
			{
				// A frame of nine bytes or fewer has no payload, so null is returned instead of
				// throwing.
				if ((this.Bytes == null) || (this.Bytes.Length < 10))
				{
					return null;
				}

				// Payload bytes are reversed on read, matching the reversal applied when the frame
				// is encoded.
				return ChangeByteOrder(GetBytes(this.Bytes, 9, this.Bytes.Length - 9));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="IoLinkParameterCommunicationFrame"/> is valid.
		/// </summary>
		/// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
		public bool Valid
		{
			get
			{
				// Nine bytes is the fixed header size; a shorter buffer cannot hold every header
				// field.
				if ((this.Bytes == null) || (this.Bytes.Length < 9))
				{
					return false;
				}

				return true;
			}
		}
		#endregion Frame Structure

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterCommunicationFrame"/> class.
		/// This constructor is intended for encoding frames.
		/// </summary>
		/// <param name="requestResponse">The request reponse.</param>
		/// <param name="port">The port.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub index.</param>
		/// <param name="data">The data.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">requestResponse.</exception>
		public IoLinkParameterCommunicationFrame(RequestResponse requestResponse, byte port, ushort index, byte subIndex, byte[] data)
		{
			// determine frame length
			int frameLength = 1 + 1 + 2 + 2 + 2 + 1; // ReqRes field + Port field + data length + Target Argblock Identifier + Index + Subindex
			// The nine header bytes are always present; a null or empty payload adds nothing.
			if ((data != null) && (data.Length > 0))
			{
				frameLength += data.Length;
			}

			this.Bytes = new byte[frameLength];

			// flag bytes for read request
			if (requestResponse == RequestResponse.ReadRequest)
			{
				Bytes[0] = 0x01;
				// Bytes 4 and 5 hold the argblock identifier, fixed per frame type; with an
				// unknown type the constructor throws after allocating.
				Bytes[4] = 0x30;
				Bytes[5] = 0x01;
			}

			// flag bytes for write request
			else if (requestResponse == RequestResponse.WriteRequest)
			{
				Bytes[0] = 0x02;
				Bytes[4] = 0x30;
				Bytes[5] = 0x00;
			}

			// flag bytes for positive read response
			else if (requestResponse == RequestResponse.PositiveReadResponse)
			{
				Bytes[0] = 0x11;
				Bytes[4] = 0x30;
				Bytes[5] = 0x00;
			}

			// flag bytes for positive write response
			else if (requestResponse == RequestResponse.PositiveWriteResponse)
			{
				Bytes[0] = 0x12;
				Bytes[4] = 0xFF;
				Bytes[5] = 0xF0;
			}

			// flag bytes for negative response
			else if (requestResponse == RequestResponse.NegativeResponse)
			{
				Bytes[0] = 0x80;
				Bytes[4] = 0xFF;
				Bytes[5] = 0xFF;
			}
			else
			{
				throw new ArgumentOutOfRangeException("requestResponse");
			}

			// set port
			Bytes[1] = port;

			// set data length
			var dataLengthBytes = BitConverter.GetBytes(Convert.ToUInt16(5 + (data != null ? data.Length : 0)));
			// BitConverter yields little-endian bytes on common platforms, so writing them swapped
			// stores the high byte first.
			Bytes[2] = dataLengthBytes[1];
			Bytes[3] = dataLengthBytes[0];

			// set index
			var indexBytes = BitConverter.GetBytes(index);
			Bytes[6] = indexBytes[1];
			Bytes[7] = indexBytes[0];

			// set subindex
			Bytes[8] = subIndex;

			if ((data != null) && (data.Length > 0))
			{
				// The payload is stored in reversed byte order, mirroring the reversal in Data.
				var dataBytes = ChangeByteOrder(data);
				for (var i = 0; i < dataBytes.Length; i++)
				{
					Bytes[9 + i] = dataBytes[i];
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkParameterCommunicationFrame"/> class.
		/// This constructor is intended for decoding frames.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		public IoLinkParameterCommunicationFrame(byte[] bytes)
		{
			// Copies the input so later changes by the caller do not affect the frame; a null
			// argument throws.
			this.Bytes = (byte[])bytes.Clone();
		}

		/// <summary>
		/// Gets a subset of the given bytes.
		/// </summary>
		/// <param name="data">The array to get a subset.</param>
		/// <param name="startIndex">The start index.</param>
		/// <param name="length">The length of the subset.</param>
		/// <returns>Subset of the given array.</returns>
		private static byte[] GetBytes(byte[] data, int startIndex, int length)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			else if (data.Length == 0)
			{
				throw new ArgumentOutOfRangeException("data");
			}
			else if (startIndex < 0 || startIndex > data.Length - 1)
			{
				throw new ArgumentOutOfRangeException("startIndex");
			}
			else if (length < 0 || ((startIndex + length - 1) > data.Length - 1))
			{
				throw new ArgumentOutOfRangeException("length");
			}

			var result = new byte[length];

			for (var j = startIndex; j < (startIndex + length); j++)
			{
				result[j - startIndex] = data[j];
			}

			return result;
		}

		/// <summary>
		/// Changes the byte order (little endian to big endian and vice versa).
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns>Data with changed byte order.</returns>
		public static byte[] ChangeByteOrder(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			else if (data.Length == 0)
			{
				// An empty array is rejected rather than returned, so callers must not pass
				// zero-length data.
				throw new ArgumentOutOfRangeException("data");
			}

			var result = new byte[data.Length];
			for (var i = 0; i < data.Length; i++)
			{
				result[data.Length - 1 - i] = data[i];
			}

			return result;
		}

		/// <summary>
		/// Gets the data field as readable text. Currently always an empty string is returned.
		/// </summary>
		/// <returns>Readable text for the data.</returns>
		public string GetDataText()
		{
			return string.Empty;
		}

		/// <summary>
		/// Gets the error from the frame.
		/// </summary>
		/// <returns>Error that is contained in frame (or null if no error exists).</returns>
		public IoLinkError GetError()
		{
			if (this.ReqRes != RequestResponse.NegativeResponse)
			{
				return null;
			}

			// A negative response needs a tenth byte for the additional code; with fewer bytes no
			// error object is built.
			if ((Bytes == null) || (this.Bytes.Length < 10))
			{
				return null;
			}

			// Byte 8 is read here as the error code and byte 9 as additional detail.
			return new IoLinkError(this.ErrorCode, this.Bytes[9]);
		}

		/// <summary>
		/// Gets the additional error information.
		/// </summary>
		/// <returns>Returns additional error information if available (or null if none is available).</returns>
		public string GetErrorInformation()
		{
			return this.GetError()?.GetText();
		}

		/// <summary>
		/// Trims the bytes to the correct length (based on the DataLength).
		/// </summary>
		public void Trim()
		{
			if ((this.Data == null) || (this.Data.Length == 0))
			{
				return;
			}

			// DataLength excludes the four leading bytes, so the full frame length is DataLength +
			// 4. Example: DataLength 8 gives 12 bytes.
			var expected = this.DataLength + 4;
			// A buffer shorter than the declared length is left unchanged rather than padded.
			if (expected > this.Bytes.Length)
			{
				return;
			}

			var tmp = new byte[expected];
			for (var i = 0; i < expected; i++)
			{
				tmp[i] = this.Bytes[i];
			}

			this.Bytes = tmp;
		}
	}

}
