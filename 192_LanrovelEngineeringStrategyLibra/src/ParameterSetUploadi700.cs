/*
 * Uploads a device's parameter set by reading one file over its GCI connection and turning the
 * file's records into parameter values. The file is buffered in memory. Its CRC32 is recomputed
 * with the stored checksum bytes set to zero and compared with the header. The header then leads
 * to a data header, which gives the position and size of the record block. Each record's bytes are
 * converted using the data type of the parameter that ParameterManager finds for its index and
 * subindex. A bad record is reported and skipped; any other failure is reported and makes the
 * upload return null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Managers;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Lxd;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Parameter set upload strategy for the ECAT server.
    /// </summary>
    [StrategyComponent]
    public class ParameterSetUploadi700 : IParameterSetUpload
    {
        /// <summary>
        /// Name of the file requested from the device over GCI.
        /// </summary>
        private const string ParameterFileName = "par000.i7psf";

		/// <summary>
		/// Notification of the current upload, kept so the NotifyProgress callback can forward
		/// transfer progress. Each call replaces it.
		/// </summary>
		private IParameterSetTransferNotification parameterSetTransferNotification;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

		[Dependency]
    	public IGciManager GciManager { get; set; }

		#region IParameterSetUpload implementation

		/// <summary>
		/// Gets the device.
		/// </summary>
		/// <value>The device.</value>
        public IDevice Device { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance has parameter set upload.
		/// </summary>
		/// <value><c>true</c> if this instance has parameter set upload; otherwise, <c>false</c>.</value>
        public bool HasParameterSetUpload { get { return true; } }

		/// <summary>
		/// Uploads the parameter set.
		/// </summary>
		/// <param name="notification">Param</param>
		/// <returns>The uploaded parameter values, or null if the upload failed.</returns>
	    public ReadOnlyCollection<IParameterValue> UploadParameterSet(IParameterSetTransferNotification notification)
		{
			// Set before the file read starts, so progress callbacks from ReadFile already have a
			// target.
			parameterSetTransferNotification = notification;
			List<IParameterValue> parameterValues = new List<IParameterValue>();

			// The whole file is held in memory; the finally block closes the stream on every path.
			MemoryStream stream = new MemoryStream();

	        try
	        {
	            IGciConnection connection = GciManager.GetGciConnection(Device);

                // A false result becomes an exception, which the outer catch reports before
                // returning null.
                if (!GciManager.ReadFile(connection, ParameterFileName, new BinaryWriter(stream), NotifyProgress))
				{
					throw new CommunicationException("Could not read parameter file from device!");
				}

				// After the write the stream position is at the end, which is why every read below
				// starts with a Seek.
				BinaryReader reader = new BinaryReader(stream);

                // Compute CRC32, replacing value of checksum with 0

                const UInt32 crc32Initval = 0xFFFFFFFF;
                // The CRC starts at all ones, and each byte's result is passed back into
                // Checksum.GetCRCChecksum for the next byte.
                UInt32 crc32 = crc32Initval;

                stream.Seek(0, SeekOrigin.Begin);
                // Bytes 32 to 35 hold the stored CRC field, so they are hashed as zero; otherwise
                // the checksum would have to include itself.
                const UInt32 startAddressChecksum = 32;
                const UInt32 endAddressChecksum = 35;

                // Every byte of the file is hashed, including the data after the header.
                for (int i = 0; i < stream.Length; i++)
                {
                    byte data = reader.ReadByte();
                    if (i >= startAddressChecksum && i <= endAddressChecksum)
                        data = 0;

                    crc32 = Checksum.GetCRCChecksum(new[] { data }, crc32);
                }

                stream.Seek(0, SeekOrigin.Begin);

                //                  FileHeader
                // Offset  Type       Description
                // 0       DWORD      FileType (must be 3)
                // 4       DWORD      FileVersion (at most 1)
                // 8       DWORD      FileOffsPSW
                // 12      DWORD      Path1Type
                // 16      DWORD      Path2Type
                // 20      DWORD      PswLength
                // 24      DWORD      PswOffsStart
                // 28      DWORD      (not evaluated)
                // 32      DWORD      CRC (CRC32 checksum)

                if (reader.ReadUInt32() != 3)
                {
                    throw new InvalidDataException("Wrong file type!");
                }
                // Versions 0 and 1 are both accepted.
                if (reader.ReadUInt32() > 1)
                {
                    throw new InvalidDataException("Unknown file version!");
                }
                // These four reads skip FileOffsPSW, Path1Type, Path2Type and PswLength; only
                // PswOffsStart, read next, is used.
                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();
                reader.ReadUInt32();
                uint dataOffset = reader.ReadUInt32();
                // Skips the field at offset 28, so the next read is the stored CRC at offset 32.
                reader.ReadUInt32();
                uint checksum = reader.ReadUInt32();
                if (checksum != crc32)
                {
                    throw new InvalidDataException("Wrong CRC!");
                }

                // Offsets are counted from the start of the file. The data header holds a type
                // that must be 1, then the start position and the byte size of the record block.
                stream.Seek(dataOffset, SeekOrigin.Begin);
                if (reader.ReadUInt32() != 1)
                {
                    throw new InvalidDataException("Wrong data header type!");
                }
                uint parameterDataStartByte = reader.ReadUInt32();
                uint parameterDataSize = reader.ReadUInt32();

                stream.Seek(parameterDataStartByte, SeekOrigin.Begin);
                // Records are read until the position reaches the end of the block, and a record
                // that crosses the end is still read in full. A record is 6 header bytes plus its
                // value: size 4 takes 10 bytes, and size 0 takes 7 because of one padding byte.
                while (stream.Position < parameterDataStartByte + parameterDataSize)
                {
                    // Reading past the end of the stream throws EndOfStreamException, which the
                    // outer catch turns into a null result.
                    ushort size = reader.ReadUInt16();
                    ushort index = reader.ReadUInt16();
                    ushort subIndex = reader.ReadUInt16();
                    byte[] valueBytes;

                    if (size == 0)
                    {
                        reader.ReadBytes(1);
                        valueBytes = new byte[0];
                    }
                    else
                    {
                        valueBytes = reader.ReadBytes(size);
                    }

                    // Errors inside one record are reported here and the loop moves on to the next
                    // record, so the result can be partial.
                    try
                    {
                        IndexId indexId = new IndexId(index, subIndex);
                        IParameter parameter = ParameterManager.GetParameter(Device, indexId);

                        if (parameter == null)
                        {
                            // An index and subindex the device model does not know is reported by
                            // name and its record is left out.
                            throw new InvalidDataException("Unknown device parameter found: " + indexId);
                        }

						IParameterValue parameterValue = ParameterManager.CreateParameterValue(parameter, null, GetValueObject(parameter, valueBytes));
						parameterValues.Add(parameterValue);
                    }
                    catch (Exception exception)
                    {
                        notification.NotifyError(exception.Message);
                    }
                }
            }
	        catch (Exception exception)
	        {
		        notification.NotifyError(exception.Message);
				return null;
	        }
	        finally
	        {
		        // The stream is closed even when the method returns null from the catch above.
		        stream.Close();
	        }

			// The list holds only the records that converted without error.
			return new ReadOnlyCollection<IParameterValue>(parameterValues);
        }

	    public void Abort()
		{
		}

		/// <summary>
		/// Gets the value object.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="valueBytes">The value bytes.</param>
		/// <returns></returns>
		private static object GetValueObject(IParameter parameter, byte[] valueBytes)
		{
			// Values are read from offset 0 of the record's bytes in the machine's byte order. Too
			// few bytes make BitConverter throw ArgumentException, and an empty array fails on
			// valueBytes[0]. Both errors are caught by the per-record handler.
			switch (parameter.ItemDataType)
			{
				case ItemDataType.VisibleString:
					// VisibleString values are handed on as the raw byte array, not decoded to
					// text.
					return valueBytes;
				case ItemDataType.Byte:
					return valueBytes[0];
				case ItemDataType.Real64:
					return BitConverter.ToDouble(valueBytes, 0);
				case ItemDataType.Real32:
					return BitConverter.ToSingle(valueBytes, 0);
				case ItemDataType.Integer16:
					return BitConverter.ToInt16(valueBytes, 0);
				case ItemDataType.Integer32:
					return BitConverter.ToInt32(valueBytes, 0);
				case ItemDataType.Integer64:
					return BitConverter.ToInt64(valueBytes, 0);
				case ItemDataType.Integer8:
					return (SByte)valueBytes[0];
				case ItemDataType.VisibleString8:
					{
						// The text is decoded as ASCII and cut at the first NUL, so the bytes
						// "AB\0C" give "AB".
						string valueString = Encoding.ASCII.GetString(valueBytes);
						int indexOfZero = valueString.IndexOf('\0');
						if (indexOfZero >= 0)
						{
							return valueString.Substring(0, indexOfZero);
						}
						return valueString;
					}
				case ItemDataType.Unsigned16:
					return BitConverter.ToUInt16(valueBytes, 0);
				case ItemDataType.Unsigned32:
					return BitConverter.ToUInt32(valueBytes, 0);
				case ItemDataType.Unsigned64:
					return BitConverter.ToUInt64(valueBytes, 0);
				case ItemDataType.Boolean:
					// The first byte decides the value: any nonzero byte gives true.
					return BitConverter.ToBoolean(valueBytes, 0);
				default:
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Cannot convert value bytes of parameter {0}",
						parameter));
			}
		}

		/// <summary>
		/// Notifies the progress.
		/// </summary>
		/// <param name="current">The current.</param>
		/// <param name="max">The max.</param>
		/// <param name="message">The message.</param>
		private void NotifyProgress(int current, int max, string message)
		{
			// The notification passed in may be null, so the callback does nothing in that case.
			if (parameterSetTransferNotification != null)
			{
				parameterSetTransferNotification.NotifyProgress(current, max, message);
			}
		}
        #endregion
    }
}
