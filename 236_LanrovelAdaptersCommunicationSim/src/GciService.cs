/*
 * Builds and reads a GCI message held in one byte array: a 28-byte header followed by a data
 * payload. The header holds Gmt, Gsv, Gmq and Gti in bytes 0 to 3, a 16-bit Size at offset 4, and
 * five 32-bit parameters from offset 8. Request constructors fill the header and draw a wrapping
 * transaction id. The reply constructor wraps received bytes, and CreateReply copies the header
 * and sets byte 2 to 128. Size counts the 20 bytes from offset 8 plus the payload, so GetData and
 * SetData work from Size - 20. Multi-byte fields use BitConverter, so they follow the machine's
 * byte order.
 */
using System;
using System.Globalization;
using System.Text;

namespace Lanrovel.Adapters.Communication.Simulation
{
	public class GciService
	{
		internal const byte GSV_FileOpen = 142;

		internal const byte GSV_FileClose = 143;

		internal const byte GSV_FileRead = 144;

		internal const byte GSV_FileWrite = 145;

		internal const byte GSV_FileDelete = 146;

		internal const byte GSV_FileStart = 147;

		internal const byte GSV_FileGetSize = 154;

		internal const byte GSV_GetLogText = 159;

		internal const byte GSV_GetLogLineByIndex = 160;

		internal const byte GSV_FileMakeDir = 169;

		internal const byte GSV_FileRemoveDir = 170;

		internal const byte GSV_FileChangeDir = 171;

		internal const byte GSV_FileReadDirStart = 172;

		internal const byte GSV_FileReadDirNext = 173;

		internal const byte GSV_FileCloseDir = 174;

		internal const byte GSV_GetSizeDir = 176;

		internal const byte GSV_GetSegmentSize = 209;

		private static byte tidCounter;

		internal const uint DEFAULT_SEGMENT_SIZE = 1024;

		internal const uint HEADER_SIZE = 28u;

		internal const uint MAX_BLOCK_SIZE = 6144u;

		internal const int MAX_FILE_READ_RETRIES = 3;

		internal const int MAX_FILE_WRITE_RETRIES = 3;

		internal const uint GCI_NON_BLOCK_MODE = 2147483648u;

		internal const int GCI_NON_BLOCK_MODE_INT = -2147483648;

		internal const int E_ERROR = -1;

		internal const uint E_OK = 0u;

		internal const uint LONG_FILE_NAME = 128u;

		private byte[] messageBytes;

		public GciService(byte serviceId)
		{
			// With no data, Size is 20, which covers exactly the parameter area from offset 8 to
			// 27.
			messageBytes = new byte[28];
			messageBytes[0] = 1;
			messageBytes[1] = serviceId;
			messageBytes[2] = 0;
			messageBytes[3] = GetTransactionId();
			Size = 20;
		}

		public GciService(byte serviceId, byte[] data)
		{
			messageBytes = new byte[28 + data.Length];
			messageBytes[0] = 1;
			messageBytes[1] = serviceId;
			messageBytes[2] = 0;
			messageBytes[3] = GetTransactionId();
			// Convert.ToUInt16 throws OverflowException when data is longer than 65515 bytes.
			Size = Convert.ToUInt16(20 + data.Length);
			data.CopyTo(messageBytes, 28);
		}

		public GciService(byte[] reply)
		{
			// Uses the given array as is without copying, so later setters write into the caller's
			// array.
			messageBytes = reply;
		}

		/// <summary>
		/// Returns 1 on the first call and counts up to 255, then wraps to 0. The counter is static
		/// and shared by all instances.
		/// </summary>
		private static byte GetTransactionId()
		{
			if (tidCounter == 255) {
				tidCounter = 0;
			} else {
				tidCounter++;
			}
			return tidCounter;
		}

		public byte[] GetMessageBytes()
		{
			return messageBytes;
		}

		public byte Gmt => messageBytes[0];

		public byte Gsv => messageBytes[1];

		public byte Gmq => messageBytes[2];

		public byte Gti => messageBytes[3];

		public ushort Size {
			get {
				return BitConverter.ToUInt16(messageBytes, 4);
			}
			set {
				BitConverter.GetBytes(value).CopyTo(messageBytes, 4);
			}
		}

		/// <summary>
		/// State occupies the first two bytes of parameter 0, so writing State changes P0 and the
		/// other way round.
		/// </summary>
		public ushort State {
			get {
				return BitConverter.ToUInt16(messageBytes, 8);
			}
			set {
				BitConverter.GetBytes(value).CopyTo(messageBytes, 8);
			}
		}

		public uint GetParameter(int number)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			// Parameter n sits at offset 8 + 4n; for example, P4 is at offset 24, the last four
			// header bytes.
			return BitConverter.ToUInt32(messageBytes, 8 + 4 * number);
		}

		public void SetParameter(int number, uint value)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			BitConverter.GetBytes(value).CopyTo(messageBytes, 8 + 4 * number);
		}

		public ushort[] GetParameterAsShort(int number)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			return new ushort[2]
			{
				BitConverter.ToUInt16(messageBytes, 8 + 4 * number),
				BitConverter.ToUInt16(messageBytes, 10 + 4 * number)
			};
		}

		public void SetParameter(int number, ushort value0, ushort value1)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			BitConverter.GetBytes(value0).CopyTo(messageBytes, 8 + 4 * number);
			BitConverter.GetBytes(value1).CopyTo(messageBytes, 10 + 4 * number);
		}

		public byte[] GetParameterAsByte(int number)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			return new byte[4]
			{
				messageBytes[8 + 4 * number],
				messageBytes[9 + 4 * number],
				messageBytes[10 + 4 * number],
				messageBytes[11 + 4 * number]
			};
		}

		public void SetParameter(int number, byte value0, byte value1, byte value2, byte value3)
		{
			if (number < 0 || number > 4) {
				throw new ArgumentException("Number out of range!");
			}
			messageBytes[8 + 4 * number] = value0;
			messageBytes[9 + 4 * number] = value1;
			messageBytes[10 + 4 * number] = value2;
			messageBytes[11 + 4 * number] = value3;
		}

		public uint P0 {
			get {
				return GetParameter(0);
			}
			set {
				SetParameter(0, value);
			}
		}

		public uint P1 {
			get {
				return GetParameter(1);
			}
			set {
				SetParameter(1, value);
			}
		}

		public uint P2 {
			get {
				return GetParameter(2);
			}
			set {
				SetParameter(2, value);
			}
		}

		public uint P3 {
			get {
				return GetParameter(3);
			}
			set {
				SetParameter(3, value);
			}
		}

		public uint P4 {
			get {
				return GetParameter(4);
			}
			set {
				SetParameter(4, value);
			}
		}

		public byte[] GetData()
		{
			// Payload length is Size - 20; for example, Size 26 gives 6 bytes read from offset 28
			// onward.
			int num = Size - 20;
			byte[] array = new byte[num];
			for (int i = 0; i < num; i++) {
				if (i >= array.Length) {
					break;
				}
				array[i] = messageBytes[28 + i];
			}
			return array;
		}

		public void SetData(byte[] data)
		{
			// Rebuilds the array so the payload can change length. The 28 header bytes are copied
			// first, then Size is set to the payload length plus 20.
			byte[] array = new byte[28 + data.Length];
			for (int i = 0; i < 28; i++) {
				array[i] = messageBytes[i];
			}

			for (int j = 0; j < data.Length; j++) {
				if (j >= data.Length || 28 + j >= array.Length) {
					break;
				}
				array[28 + j] = data[j];
			}
			messageBytes = array;
			Size = Convert.ToUInt16(data.Length + 20);
		}

		public string GetStringFromData()
		{
			// Decodes as UTF-7 and strips NUL characters from both ends.
			return Encoding.UTF7.GetString(GetData()).Trim('\0');
		}

		public void SetDataFromString(string setDataValue)
		{
			SetData(Encoding.UTF7.GetBytes(setDataValue));
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "GCI Request {0:X2}", Gsv);
		}

		public GciService CreateReply()
		{
			byte[] array = new byte[28];
			for (int i = 0; i < 28; i++) {
				array[i] = messageBytes[i];
			}
			// Copies only the 28 header bytes, so no payload carries over; the service id,
			// transaction id and parameters stay the same.
			array[2] = 128;
			return new GciService(array);
		}
	}
}
