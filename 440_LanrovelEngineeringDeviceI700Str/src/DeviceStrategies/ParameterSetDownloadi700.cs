using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceI700.Strategies.Properties;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using BitConverter = System.BitConverter;
using IParameterManager = Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    /// <summary>
    /// This strategy writes a parameter file to the device.
    /// </summary>
    [StrategyComponent]
    public class ParameterSetDownloadi700 : IParameterSetDownload
    {
        /// <summary>
        /// Gets or sets the parameter communication.
        /// </summary>
        /// <value>The parameter communication.</value>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the error text manager.
        /// </summary>
        /// <value>The error text manager.</value>
        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

        /// <summary>
        /// Gets or sets the GCI manager.
        /// </summary>
        /// <value>The GCI manager.</value>
        [Dependency]
        public IGciManager GciManager { get; set; }

        /// <summary>
        /// Gets or sets the parameter communication.
        /// </summary>
        /// <value>The parameter communication.</value>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets a value indicating whether this strategy supports the download.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this strategy has support to download a parameter set; otherwise, <c>false</c>.
        /// </value>
        public bool HasParameterSetDownload
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the number of parameter sets.
        /// </summary>
        /// <value>The number of parameter sets.</value>
        public int NumberOfParameterSets
        {
            get { return 1; }
        }

        private const string ParameterFileName = "par001.i7psf";
        private const string ErrorFileName = "parErr.i7psf";

        private IParameterSetTransferNotification parameterSetTransferNotification;

        /// <summary>
        /// Downloads the parameter set
        /// </summary>
        /// <param name="parameterSetNumber">The parameter set number.</param>
        /// <param name="values">A dictionary of parameter sets (index 0 = the currently selected set).</param>
        /// <param name="notification">The notification.</param>
        /// <returns>
        /// False if download has errors.
        /// </returns>
        public bool DownloadParameterSet(
            int parameterSetNumber,
            Dictionary<int, ReadOnlyCollection<IParameterValue>> values,
            IParameterSetTransferNotification notification)
        {
            // Kept in a field because NotifyProgress is passed as a callback and reports through
            // it.
            this.parameterSetTransferNotification = notification;

            var result = true;
            var outputStream = new MemoryStream();
            var errorStream = new MemoryStream();
            // Stays null when a failure happens before PDOs are touched, so the finally block then
            // restores nothing.
            bool[] switchOff = null;

            try
            {
                /* 1) Check the controller-inhibit state of requested parameters
                 *    => Download is not allowed when at least one controller enabled. */
                bool[] inhibitRequired = CheckControllerInhibitRequired(values[parameterSetNumber]);
                // Runs before the PDO switch-off, so a rejected transfer leaves the process data
                // settings untouched.
                this.CheckControllerInhibited(inhibitRequired);

                /* 2) Switch off PDOs (if switched on) */
                switchOff = this.SwitchOffPdos(inhibitRequired);

                // Create the file and send it to the device
                WriteParametersetFilei700(outputStream, values[parameterSetNumber]);
                // The writer leaves the stream at its end; rewind so the device transfer reads
                // from the first byte.
                outputStream.Seek(0, SeekOrigin.Begin);

                // write Parameterfile to device
                IGciConnection gciConnection = this.GciManager.GetGciConnection(this.Device);
                if (!this.GciManager.WriteFile(
                    gciConnection,
                    ParameterFileName,
                    new BinaryReader(outputStream), 
                    (uint)outputStream.Length,
                    NotifyProgress))
                {
                    throw new CommunicationException("Could not write parameter file to device!");
                }

                // read Errorfile from device
                if (!this.GciManager.ReadFile(
                    gciConnection, 
                    ErrorFileName, 
                    new BinaryWriter(errorStream)))
                {
                    throw new CommunicationException("Could not read error file from device!");
                }
               
                // handle Errors
                if (!this.ReadErrorFile(notification, new BinaryReader(errorStream)))
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including communication and file-format errors, is reported as
                // its message text and turns the result false.
                notification.NotifyError(ex.Message);
                result = false;
            }
            finally
            {
                // Streams are closed before the PDOs are restored; a failing restore makes the
                // result false but sends no notification.
                outputStream.Close();
                errorStream.Close();

                /* 3) Switch on PDOs (if switched off) */
                try
                {
                    SwitchOnPdos(switchOff);
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// Writes a Parameterset file for the I700.
        /// </summary>
        /// <param name="outputStream">The output stream.</param>
        /// <param name="parameterValues">Contents of this par file.</param>
        private static void WriteParametersetFilei700(
            Stream outputStream,
            IEnumerable<IParameterValue> parameterValues)
        {
            // Built in a separate buffer because file size, block size and CRC are patched in by
            // seeking back after the entries are written.
            var memoryStream = new MemoryStream();

            try
            {
                var binaryWriter = new BinaryWriter(memoryStream);

                // file structure
                binaryWriter.Write(2u);                                             // FileType (4 Byte)
                binaryWriter.Write(1u);                                             // Version  (4 Byte)
                // Placeholders are written first and overwritten once the real values are known.
                long positionFileSize = binaryWriter.BaseStream.Position;
                uint fileSize = 0;
                binaryWriter.Write(fileSize);                                       // FileSize       (4 Byte)
                binaryWriter.Write(0x11018010u);                                    // Firmware name  (4 Byte)
                binaryWriter.Write(0x11018020u);                                    // Firmware design(4 Byte)
                binaryWriter.Write(0x11018030u);                                    // Firmware version(4 Byte)
                // Nine 4-byte fields precede this point, so the header ends at 36; the CRC field
                // then sits at offsets 32 to 35.
                binaryWriter.Write(36u);                                            // Header  end    (4 Byte)
                binaryWriter.Write(12u);                                            // Header block size (4 Byte)
                long positionCrc32FileChecksum = binaryWriter.BaseStream.Position;
                uint fileCrc32 = 0;
                binaryWriter.Write(fileCrc32);                                      // CRC32 (4 Byte)
                binaryWriter.Write(1u);                                             // Data header type (4 Byte)
                // The data header starts at 36, so its type is at 36, this pointer at 40, the
                // block size at 44, and entries begin at 40 + 8 = 48.
                uint blocksBegin = Convert.ToUInt32(binaryWriter.BaseStream.Position) + 8u;
                binaryWriter.Write(blocksBegin);                                    // begin of blocks(4 Byte)
                long positionBlockSizes = binaryWriter.BaseStream.Position;

                // block 0 data information
                uint block0Size = 0;
                binaryWriter.Write(block0Size);                                     // Size datablock (4 Byte)

                foreach (var parameterValue in parameterValues)
                {
                    // check and transform the index and subindex
                    var indexParameter = parameterValue.Parameter as IIndexParameter;
                    if (indexParameter == null)
                    {
                        continue;
                    }

                    // Index or subindex values outside the ushort range throw an
                    // OverflowException, which aborts the download.
                    var index = Convert.ToUInt16(indexParameter.Index);
                    var subIndex = Convert.ToUInt16(indexParameter.SubIndex);
                    byte[] bytes = GetByteArray(parameterValue.DeviceValue);
                    // Values of unsupported types are left out of the file without any report.
                    if (bytes == null)
                    {
                        continue;
                    }

                    // A value longer than 65535 bytes throws here; an empty value is written with
                    // size 0 but still one padding byte.
                    var size = Convert.ToUInt16(bytes.Length);
                    if (size == 0)
                    {
                        // one byte required, first byte is unused, always zero
                        bytes = new byte[] { 0x00 };
                    }

                    // write entry
                    binaryWriter.Write(size);
                    // Each entry is size (2), index (2), subindex (2), then the data bytes, hence
                    // 6 plus the data length per entry.
                    binaryWriter.Write(index);
                    binaryWriter.Write(subIndex);
                    binaryWriter.Write(bytes);

                    // internal block size
                    block0Size += Convert.ToUInt32(0x06 + bytes.Length);
                }

                // Taken after the last entry, so it is the total file length including the header.
                fileSize = Convert.ToUInt32(binaryWriter.BaseStream.Position);

                // -------------------------------------
                // write positions and sizes to file
                binaryWriter.BaseStream.Seek(positionFileSize, SeekOrigin.Begin);
                binaryWriter.Write(fileSize);

                binaryWriter.BaseStream.Seek(positionBlockSizes, SeekOrigin.Begin);
                binaryWriter.Write(block0Size);

                // -------------------------------------
                // modify crc32 checksum

                // 1) read entire stream
                fileCrc32 = 0xFFFFFFFF;
                memoryStream.Seek(0, SeekOrigin.Begin);
                var binaryReader = new BinaryReader(memoryStream);
                // Fed one byte at a time, continuing from the running value, starting at
                // 0xFFFFFFFF.
                for (var i = 0; i < memoryStream.Length; i++)
                {
                    fileCrc32 = Checksum.GetCRCChecksum(new[] { binaryReader.ReadByte() }, fileCrc32);
                }

                // 2) write crc32 checksum to stream
                binaryWriter.BaseStream.Seek(positionCrc32FileChecksum, SeekOrigin.Begin);
                binaryWriter.Write(fileCrc32);
                // WriteTo copies the whole buffer regardless of the current position, so the seek
                // above does not truncate the output.
                memoryStream.WriteTo(outputStream);
            }
            finally
            {
                memoryStream.Close();
            }
        }

        /// <summary>
        /// Gets the byte array of a value or null.
        /// </summary>
        /// <param name="value">The object value.</param>
        /// <returns>Return the value object as a byte array or null if value type is not supported.</returns>
        private static byte[] GetByteArray(object value)
        {
            // BitConverter uses the machine byte order, which is little-endian on the x86
            // platforms .NET Framework runs on.
            if (value is byte)
            {
                return new[] { (byte)value };
            }
            if (value is sbyte)
            {
                // Reinterprets the two's-complement bits, e.g. -1 becomes 0xFF.
                var i = (byte)(sbyte)value;

                return new[] { i };
            }
            if (value is short)
            {
                return BitConverter.GetBytes((short)value);
            }
            if (value is ushort)
            {
                return BitConverter.GetBytes((ushort)value);
            }
            if (value is int)
            {
                return BitConverter.GetBytes((int)value);
            }
            if (value is uint)
            {
                return BitConverter.GetBytes((uint)value);
            }
            if (value is long)
            {
                return BitConverter.GetBytes((long)value);
            }
            if (value is ulong)
            {
                return BitConverter.GetBytes((ulong)value);
            }
            if (value is float)
            {
                return BitConverter.GetBytes((float)value);
            }
            if (value is double)
            {
                return BitConverter.GetBytes((double)value);
            }

            var bytes = value as byte[];
            if (bytes != null)
            {
                return bytes;
            }

            var s = value as string;
            if (s != null)
            {
                // Characters outside ASCII are encoded as '?'.
                return System.Text.Encoding.ASCII.GetBytes(s);
            }

            return null;
        }

        private bool ReadErrorFile(IParameterSetTransferNotification notification, BinaryReader binaryReader)
        {
            try
            {
                // calculate crc32 checksum
                Stream stream = binaryReader.BaseStream;
                uint fileCrc32 = 0xFFFFFFFF;
                stream.Seek(0, SeekOrigin.Begin);
                // Bytes 32 to 35 are replaced by zero, the same layout as the written file, so the
                // stored CRC is left out of its own checksum.
                for (var i = 0; i < stream.Length; i++)
                {
                    byte value = binaryReader.ReadByte();

                    if (i >= 32 && i <= 35)
                    {
                        // don't use Bytes 32-35 (crc32 checksum), because this value is unknown
                        value = 0;
                    }

                    fileCrc32 = Checksum.GetCRCChecksum(new[] { value }, fileCrc32);
                }

                // Start read FileHeader
                stream.Seek(0, SeekOrigin.Begin);
                if (binaryReader.ReadUInt32() != 2u)
                {
                    throw new InvalidDataException("ErrorFile: Wrong file type!");
                }

                // Versions 0 and 1 are accepted; any higher version is rejected.
                if (binaryReader.ReadUInt32() > 1u)
                {
                    throw new InvalidDataException("ErrorFile: Unknown file version!");
                }

                binaryReader.ReadUInt32();   // file length
                binaryReader.ReadUInt32();   // firmware revision short
                binaryReader.ReadUInt32();   // firmware revision algorithm
                binaryReader.ReadUInt32();   // firmware revision version
                uint headerEndPointer = binaryReader.ReadUInt32();  // header end position
                binaryReader.ReadUInt32();   // count of blocks

                // read value from pointer
                // parameter block
                uint crc32 = binaryReader.ReadUInt32();
                // The CRC is checked only after the type and version checks, so a wrong type is
                // reported before a bad checksum.
                if (crc32 != fileCrc32)
                {
                    throw new InvalidDataException("ErrorFile: Wrong CRC!");
                }

                // Read information from header end pointer
                stream.Seek(headerEndPointer, SeekOrigin.Begin);
                if (binaryReader.ReadUInt32() != 2u)
                {
                    throw new InvalidDataException("ErrorFile: Wrong data header type!");
                }

                uint pointer = binaryReader.ReadUInt32();
                uint blockDataSize = binaryReader.ReadUInt32();

                stream.Seek(pointer, SeekOrigin.Begin);
                // Each error entry takes 8 bytes; a block size that is not a multiple of 8 makes
                // the last read run past the data and fail.
                while (stream.Position < pointer + blockDataSize)
                {
                    // structure of one block (8 Byte)
                    // ErrorId  (4 Byte) = Errortext id
                    // Index    (2 Byte) = index of object with appeared error
                    // SubIndex (2 Byte) = subindex of object with appeared error
                    uint errorId = binaryReader.ReadUInt32();
                    var index = binaryReader.ReadUInt16();
                    var subIndex = binaryReader.ReadUInt16();

                    // invalid parameter file
                    if (index == 0 && subIndex == 0 && errorId == 0x08000000)
                    {
                        string message = Resources.ErrorInvalidParameterFile;
                        throw new Exception(message);
                    }

                    // get error
                    var parameterId = new IndexId(index, subIndex);
                    var error = string.Format(
                        CultureInfo.InvariantCulture, 
                        "{0} - {1}", 
                        parameterId, 
                        this.ErrorTextManager.GetErrorText(4, errorId));
                    notification.NotifyError(error);
                }
            }
            catch (Exception ex)
            {
                // Errors already sent for earlier entries remain reported; the method still
                // returns false.
                notification.NotifyError(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Notify process status progress
        /// </summary>
        /// <param name="current">Current messages of all messages to pass.</param>
        /// <param name="max">Maximum count of messages to pass.</param>
        /// <param name="message">The message.</param>
        private void NotifyProgress(int current, int max, string message)
        {
            if (this.parameterSetTransferNotification != null)
            {
                this.parameterSetTransferNotification.NotifyProgress(current, max, message);
            }
        }

        /// <summary>
        /// Returns axis number for parameter 
        /// </summary>
        /// <returns> 0-Axis1, Axis2, 1-Axis1, 2-Axis2</returns>
        private static int GetAxisNumber(int index)
        {
            // Example: index 11330 lies in 10240..12287 and gives axis 1; an index outside every
            // range gives 0.
            if (index >= 5632 && index <= 5647)
            {
                return 1;
            }
            if (index >= 5648 && index <= 5663)
            {
                return 2;
            }
            if (index >= 6656 && index <= 6671)
            {
                return 1;
            }
            if (index >= 6672 && index <= 6687)
            {
                return 2;
            }
            if (index >= 10240 && index <= 12287)
            {
                return 1;
            }
            if (index >= 12288 && index <= 14335)
            {
                return 2;
            }
            if (index >= 24576 && index <= 26623)
            {
                return 1;
            }
            if (index >= 26624 && index <= 28671)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Determines for which axis the controller state must be checked.
        /// </summary>
        /// <param name="values">The parameter values to be downloaded.</param>
        /// <returns> 0-Axis1 and Axis2, 1-Axis1, 2-Axis2</returns>
        private static bool[] CheckControllerInhibitRequired(IEnumerable<IParameterValue> values)
        {
            // Slot 0 collects controller-inhibit-dependent parameters that match no axis range;
            // they require both axes to be checked.
            var inhibitRequired = new bool[3];
            foreach (var param in values)
            {
                var indexParam = param.Parameter as IIndexParameter;
                if (indexParam != null && indexParam.Attributes.IsCinhDependent())
                {
                    var axis = GetAxisNumber(indexParam.Index);
                    inhibitRequired[axis] = true;
                }
            }

            return inhibitRequired;
        }

        /// <summary>
        /// Checks that the controllers of the required axis are inhibited.
        /// </summary>
        /// <param name="inhibitRequired"> defines which controller state must be checked (find axis of index)</param>
        private void CheckControllerInhibited(bool[] inhibitRequired)
        {
            /* 1) Check the controller-inhibit state of requested parameters
            *    => Download is not allowed when at least one controller enabled. */
            if (inhibitRequired[0] || inhibitRequired[1])
            {
                // Axis 1 is read when an unassigned or an axis-1 parameter depends on controller
                // inhibit.
                IResult<ParameterId, ushort> status = this.ParameterCommunication.ReadUShort(
                    Device,
                    new IndexId(24641, 0));   // Axis1 => Controller status

                if (status.HasError)
                {
                    throw new CommunicationException("Could not read controller status from device.");
                }

                const ushort bitmaskControllerState = 0x006f;
                const ushort ctrlstsInHibit = 0x0027;
                // Only the bits in 0x006F are compared, e.g. a status 0x0427 masks to 0x0027 and
                // stops the transfer.
                if ((status.ResultObject & bitmaskControllerState) == ctrlstsInHibit)
                {
                    throw new CommunicationException(
                        "Transfer is currently not allowed, because the controller is enabled.");
                }
            }
            // Axis 2 is read when an unassigned or an axis-2 parameter depends on controller
            // inhibit.
            if (inhibitRequired[0] || inhibitRequired[2])
            {
                IResult<ParameterId, ushort> status = this.ParameterCommunication.ReadUShort(
                    Device,
                    new IndexId(26689, 0));   // Axis2 => Controller status

                if (status.HasError)
                {
                    throw new CommunicationException("Could not read controller status from device.");
                }

                const ushort bitmaskControllerState = 0x006f;
                const ushort ctrlstsInHibit = 0x0027;
                if ((status.ResultObject & bitmaskControllerState) == ctrlstsInHibit)
                {
                    throw new CommunicationException(
                        "Transfer is currently not allowed, because the controller is enabled.");
                }
            }
        }

        /// <summary>
        /// Switches off PDOs of all axis, controller state of all axis must be checked before
        /// </summary>
        /// <returns> saves which of PDOs (PDO1-axis1, PDO1-axis2) were switch off
        /// which then must be back at the end</returns>
        private bool[] SwitchOffPdos(bool[] inhibitRequired)
        {
            // Slot 0 is never set; slots 1 and 2 mirror the axis numbers used by GetAxisNumber.
            bool[] switchOff = { false, false, false };

            /* 2) Switch off PDOs (if switched on) */
            if (inhibitRequired[0] || inhibitRequired[1])
            {
                IResult<ParameterId, byte> isEnabled = this.ParameterCommunication.ReadByte(
                    Device,
                    new IndexId(10276, 0));  // Axis1 => Management=>I/O Process Data Reception=>PDO1 Active

                if (isEnabled.HasError)
                {
                    throw new CommunicationException("Device control via PDO could not be deactivated.");
                }

                // PDOs are switched off only when active, so SwitchOnPdos re-enables only those
                // that were switched off here.
                if (isEnabled.ResultObject != 0)
                {
                    if (this.ParameterCommunication.WriteByte(
                        Device,
                        new IndexId(10276, 0),   // Axis1 => Management=>I/O Process Data Reception=>PDO1 Active
                        0).HasError)
                    {
                        throw new CommunicationException("Device control via PDO could not be deactivated.");
                    }

                    switchOff[1] = true;
                }
            }
            if (inhibitRequired[0] || inhibitRequired[2])
            {
                IResult<ParameterId, byte> isEnabled = this.ParameterCommunication.ReadByte(
                    Device,
                    new IndexId(12324, 0));  // Axis2 => Management=>I/O Process Data Reception=>PDO1 Active

                if (isEnabled.HasError)
                {
                    throw new CommunicationException("Device control via PDO could not be deactivated.");
                }

                if (isEnabled.ResultObject != 0)
                {
                    if (this.ParameterCommunication.WriteByte(
                        Device,
                        new IndexId(12324, 0),   // Axis2 => Management=>I/O Process Data Reception=>PDO1 Active
                        0).HasError)
                    {
                        throw new CommunicationException("Device control via PDO could not be deactivated.");
                    }

                    switchOff[2] = true;
                }
            }

            return switchOff;
        }

        /// <summary>
        /// Switches on PDOs of all axis according to pdoSwitchedOff
        /// </summary>
        /// <param name="pdoSwitchedOff"> which PDOs (PDO1-axis1, PDO1-axis2) were switch off and must be back switch on</param>
        private void SwitchOnPdos(bool[] pdoSwitchedOff)
        {
            // check, if array is null
            if (pdoSwitchedOff == null)
            {
                return;
            }

            // Write results are not checked; only an exception in this method makes the download
            // result false.
            if (pdoSwitchedOff[1]) // axis 1
            {
                this.ParameterCommunication.WriteByte(
                    Device, 
                    new IndexId(10276, 0), // Axis1 => Management=>I/O Process Data Reception=>PDO1 Active
                    1);
            }
            if (pdoSwitchedOff[2]) // axis 2
            {
                this.ParameterCommunication.WriteByte(
                    Device,
                    new IndexId(12324, 0), // Axis2 => Management=>I/O Process Data Reception=>PDO1 Active
                    1);
            }
        }
    }
}
