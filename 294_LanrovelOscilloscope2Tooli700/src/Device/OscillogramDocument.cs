/*
 * Parses a binary oscillogram image into header fields, per-channel scale factors and data types,
 * and per-channel lists of recorded values. The constructor checks the CRC and the four-byte
 * signature, reads the version, and hands the shared stream and reader to ReadV3 or ReadV4. The
 * two methods differ only in that version 4 reads one extra status byte after the header. Both
 * seek to the scale-factor and data offsets taken from the header and use EnsureAvailable to check
 * that enough bytes remain. Each raw sample is turned into a number through Convert and the tool
 * base. Exceptions raised inside the parsing blocks are caught and reported through HasError
 * rather than thrown.
 */
namespace Lanrovel.Oscilloscope2.Tool.i700.Device
{
    #region Usings

    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using Lanrovel.Oscilloscope2.Common;
    using Math = System.Math;

    #endregion

    /// <summary>
    /// All parsed state is filled once, in the constructor, through read-only or privately set
    /// members. Members not reached before a failure keep their defaults, so RecordedValues can
    /// stay null when HasError is true.
    /// </summary>
    public class OscillogramDocument
    {
        #region Fields

        /// <summary>
        /// Factory for the INumber instances that Convert wraps in each RecordedValue; it is used
        /// only while the constructor parses.
        /// </summary>
        private readonly IToolBase _toolBase;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OscillogramDocument"/> class. 
        /// </summary>
        /// <param name="toolBase">
        /// The tool base.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        public OscillogramDocument(IToolBase toolBase, byte[] data)
        {
            this._toolBase = toolBase;
            // A failed CRC check marks the document as erroneous, but parsing still continues, so
            // callers must look at HasError rather than at whether data was filled.
            this.HasError |= !Tools.ValidateCrc32(data);
            // The last four bytes of the image are taken as the stored checksum. This line and the
            // CRC check run before the try blocks, so an exception from them reaches the caller
            // instead of setting HasError; an image shorter than four bytes is one such case.
            this.CheckSum = BitConverter.ToUInt32(data, data.Length - 4);
            var stream = new MemoryStream(data);
            try
            {
                // The reader and the direct ReadByte calls in ReadV3 and ReadV4 share this one
                // stream, so setting its Position also moves where the reader continues.
                var reader = new BinaryReader(stream);

                try
                {
                    // ReadStr always consumes four bytes and stops collecting at a zero byte, so a
                    // signature padded with zeros compares as a shorter string and is rejected.
                    var signature = ReadStr(reader, 4);

                    if (signature != "LOSC" && signature != "INVL")
                    {
                        throw new InvalidDataException("Wrong file format.");
                    }
                    // Both signatures are accepted and parsed the same way, but only LOSC marks
                    // the oscillogram as valid. An INVL image therefore yields IsOscillogramValid
                    // false while HasError may still be false.
                    this.IsOscillogramValid = signature == "LOSC";

                    this.Version = reader.ReadUInt32();

                    // The version selects the header layout; any other value throws and ends in
                    // HasError through the catch below.
                    switch (this.Version)
                    {
                        case 3:
                            ReadV3(stream, reader);
                            break;
                        case 4:
                            ReadV4(stream, reader);
                            break;
                        default:
                            throw new InvalidDataException("File version not supported.");
                    }
                }
                catch (Exception)
                {
                    // Catches the format exceptions thrown above as well as truncation and read
                    // errors from ReadV3, ReadV4 and EnsureAvailable; fields already assigned
                    // before the failure keep their values.
                    this.HasError = true;
                }
                finally
                {
                    // Closing the reader also closes the memory stream it wraps.
                    reader.Close();
                }
            }
            catch (Exception)
            {
                // Handles exceptions raised outside the inner block, such as from the BinaryReader
                // constructor or from Close.
                this.HasError = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>The recorded values.</summary>
        public ReadOnlyCollection<IRecordedValue>[] RecordedValues;

        /// <summary>The version.</summary>
        public uint Version { get; }

        /// <summary>The length.</summary>
        public uint Length { get; private set; }

        /// <summary> Gets a value indicating whether this instance is oscillogram valid.</summary>
        public bool IsOscillogramValid { get; } = false;

        /// <summary>Gets or sets the index of the Trigger.</summary>
        public uint TriggerIndex { get; private set; }

        /// <summary>Gets or sets the post trigger.</summary>
        public uint PostTrigger { get; private set; }

        /// <summary>Gets or sets the Timestamp.</summary>
        public ulong Timestamp { get; private set; }

        /// <summary>Gets or sets the number of measured values.</summary>
        public uint NumberOfMeasuredValues { get; private set; }

        /// <summary>Gets or sets the number of Channels.</summary>
        public uint NumberOfChannels { get; private set; }

        /// <summary>Gets or sets the offset scale factors.</summary>
        public uint OffsetScaleFactors { get; private set; }

        /// <summary>Gets or sets the offset data.</summary>
        public uint OffsetData { get; private set; }

        /// <summary>Gets or sets the index of the start.</summary>
        public uint StartIndex { get; private set; }

        /// <summary>Gets or sets the config counter.</summary>
        public ushort ConfigCounter { get; private set; }

        /// <summary>Gets or sets the status flags.</summary>
        public byte StatusFlags { get; private set; }

        /// <summary>Gets or sets the scale factor.</summary>
        public float[] ScaleFactor { get; private set; }

        /// <summary>Gets or sets the channel data types.</summary>
        public ushort[] ChannelDataTypes { get; private set; }

        /// <summary>Gets or sets the data filename.</summary>
        public string DataFilename { get; private set; }

        /// <summary>Gets a value indicating whether this instance has error.</summary>
        public bool HasError { get; } = false;

        /// <summary>Gets the check sum.</summary>
        public uint CheckSum { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads a version 3 image, whose header follows the eight bytes of signature and version.
        /// The header is 42 bytes in the order of the assignments below; Timestamp is the only
        /// eight-byte field and ConfigCounter the only two-byte one.
        /// </summary>
        private void ReadV3(Stream fStream, BinaryReader reader)
        {
            this.Length = reader.ReadUInt32();
            this.TriggerIndex = reader.ReadUInt32();
            this.Timestamp = reader.ReadUInt64();
            this.PostTrigger = reader.ReadUInt32();
            this.NumberOfMeasuredValues = reader.ReadUInt32();
            this.NumberOfChannels = reader.ReadUInt32();
            this.StartIndex = reader.ReadUInt32();
            this.OffsetScaleFactors = reader.ReadUInt32();
            this.OffsetData = reader.ReadUInt32();
            this.ConfigCounter = reader.ReadUInt16();

            // Scale factors are located by absolute offset rather than by following the header, so
            // any bytes between the header and this offset are skipped.
            fStream.Position = this.OffsetScaleFactors;

            // Scale factors and data types lie back to back, four plus two bytes per channel. For
            // 3 channels, 18 bytes must remain after the offset, or the image is rejected as
            // truncated.
            EnsureAvailable(fStream, this.NumberOfChannels, sizeof(float) + sizeof(ushort));

            this.ScaleFactor = new float[this.NumberOfChannels];

            for (uint i = 0; i < this.NumberOfChannels; i++)
            {
                this.ScaleFactor[i] = reader.ReadSingle();
            }

            this.ChannelDataTypes = new ushort[this.NumberOfChannels];

            for (uint i = 0; i < this.NumberOfChannels; i++)
            {
                this.ChannelDataTypes[i] = reader.ReadUInt16();
            }

            this.RecordedValues = new ReadOnlyCollection<IRecordedValue>[this.NumberOfChannels];

            // Channel samples also start at an absolute offset and are stored one channel after
            // another.
            fStream.Position = this.OffsetData;

            for (var i = 0; i < this.ChannelDataTypes.Length; i++)
            {
                var channelBefore = new List<IRecordedValue>();
                var channelAfter = new List<IRecordedValue>();

                var channelDataType = this.ChannelDataTypes[i];
                // The low four bits give the sample width in bytes (0 to 15) and bit 8 marks
                // signed samples; for 0x0102 the width is 2 and the samples are signed.
                var valueSize = channelDataType & 0x0F;
                var valueSigned = (channelDataType & 0x100) != 0;
                var bytes = new byte[valueSize];

                // The check is made per channel from the current position. It uses the larger of
                // StartIndex and the sample count because the first loop runs StartIndex times
                // even when StartIndex exceeds the count, and it treats width 0 as one byte.
                // Passing this check also keeps ReadByte from returning -1 inside the loops below.
                EnsureAvailable(fStream, Math.Max(this.StartIndex, this.NumberOfMeasuredValues), Math.Max(valueSize, 1));

                // Samples stored before StartIndex are collected separately so they can be moved
                // to the end of the channel.
                for (uint j = 0; j < this.StartIndex; j++)
                {
                    for (var k = 0; k < valueSize; k++)
                    {
                        bytes[k] = (byte)fStream.ReadByte();
                    }

                    // The bytes buffer is reused for every sample, and Convert turns it into a
                    // number before the next sample overwrites it; every value gets quality 1.
                    channelBefore.Add(
                        new RecordedValue
                            {
                                Value = Convert(bytes, valueSigned),
                                Quality = 1
                            });
                }

                for (var j = this.StartIndex; j < this.NumberOfMeasuredValues; j++)
                {
                    for (var k = 0; k < valueSize; k++)
                    {
                        bytes[k] = (byte)fStream.ReadByte();
                    }
                    channelAfter.Add(
                        new RecordedValue
                            {
                                Value = Convert(bytes, valueSigned),
                                Quality = 1
                            });
                }


                // Rotates the channel so that sample StartIndex comes first. With 5 stored samples
                // s0 to s4 and StartIndex 2, the result is s2, s3, s4, s0, s1.
                channelAfter.AddRange(channelBefore);

                // Nullbytes am Datenblockende auf 4bytige Grenze auffüllen
                var nonSeparateBytes = this.NumberOfMeasuredValues * valueSize % 4;
                // With 5 two-byte samples the block takes 10 bytes, and 10 % 4 is 2, so 2 padding
                // bytes follow. A 12-byte block gets none, because the outer % 4 turns 4 into 0.
                var nullByteEnd = (4 - nonSeparateBytes) % 4;

                // Padding is skipped only between channels; bytes after the last channel are not
                // read.
                if (i < this.ChannelDataTypes.Length - 1)
                {
                    for (var j = 0; j < nullByteEnd; j++)
                    {
                        fStream.ReadByte();
                    }
                }

                // Each slot holds the rotated list of one channel, in the same order as
                // ChannelDataTypes.
                this.RecordedValues[i] = channelAfter.AsReadOnly();
            }
        }

        /// <summary>
        /// Reads a version 4 image. It matches ReadV3 except for the StatusFlags byte after
        /// ConfigCounter, which makes the header 43 bytes, so a change to the shared layout belongs
        /// in both methods.
        /// </summary>
        private void ReadV4(Stream fStream, BinaryReader reader)
        {
            this.Length = reader.ReadUInt32();
            this.TriggerIndex = reader.ReadUInt32();
            this.Timestamp = reader.ReadUInt64();
            this.PostTrigger = reader.ReadUInt32();
            this.NumberOfMeasuredValues = reader.ReadUInt32();
            this.NumberOfChannels = reader.ReadUInt32();
            this.StartIndex = reader.ReadUInt32();
            this.OffsetScaleFactors = reader.ReadUInt32();
            this.OffsetData = reader.ReadUInt32();
            this.ConfigCounter = reader.ReadUInt16();
            // This is the only field version 3 lacks, and it shifts nothing else because the
            // following reads seek to absolute offsets.
            this.StatusFlags = reader.ReadByte();

            fStream.Position = this.OffsetScaleFactors;

            EnsureAvailable(fStream, this.NumberOfChannels, sizeof(float) + sizeof(ushort));

            this.ScaleFactor = new float[this.NumberOfChannels];

            for (uint i = 0; i < this.NumberOfChannels; i++)
            {
                this.ScaleFactor[i] = reader.ReadSingle();
            }

            this.ChannelDataTypes = new ushort[this.NumberOfChannels];

            for (uint i = 0; i < this.NumberOfChannels; i++)
            {
                this.ChannelDataTypes[i] = reader.ReadUInt16();
            }

            this.RecordedValues = new ReadOnlyCollection<IRecordedValue>[this.NumberOfChannels];

            fStream.Position = this.OffsetData;

            for (var i = 0; i < this.ChannelDataTypes.Length; i++)
            {
                var channelBefore = new List<IRecordedValue>();
                var channelAfter = new List<IRecordedValue>();

                var channelDataType = this.ChannelDataTypes[i];
                var valueSize = channelDataType & 0x0F;
                var valueSigned = (channelDataType & 0x100) != 0;
                var bytes = new byte[valueSize];

                // Same truncation check as in ReadV3, made per channel from the current position.
                EnsureAvailable(fStream, Math.Max(this.StartIndex, this.NumberOfMeasuredValues), Math.Max(valueSize, 1));

                for (uint j = 0; j < this.StartIndex; j++)
                {
                    for (var k = 0; k < valueSize; k++)
                    {
                        bytes[k] = (byte)fStream.ReadByte();
                    }
                    channelBefore.Add(
                        new RecordedValue
                            {
                                Value = Convert(bytes, valueSigned),
                                Quality = 1
                            });
                }

                for (var j = this.StartIndex; j < this.NumberOfMeasuredValues; j++)
                {
                    for (var k = 0; k < valueSize; k++)
                    {
                        bytes[k] = (byte)fStream.ReadByte();
                    }
                    channelAfter.Add(
                        new RecordedValue
                            {
                                Value = Convert(bytes, valueSigned),
                                Quality = 1
                            });
                }


                // Same rotation as in ReadV3, putting sample StartIndex first.
                channelAfter.AddRange(channelBefore);

                // Nullbytes am Datenblockende auf 4bytige Grenze auffüllen
                var nonSeparateBytes = this.NumberOfMeasuredValues * valueSize % 4;
                var nullByteEnd = (4 - nonSeparateBytes) % 4;

                if (i < this.ChannelDataTypes.Length - 1)
                {
                    for (var j = 0; j < nullByteEnd; j++)
                    {
                        fStream.ReadByte();
                    }
                }

                this.RecordedValues[i] = channelAfter.AsReadOnly();
            }
        }

        /// <summary>
        /// Turns one sample into an INumber through the tool base, choosing the integer type from
        /// the buffer length and the sign flag. BitConverter reads in the machine's byte order.
        /// Widths other than 1, 2, 4 or 8, including 0, leave the result null, so such samples
        /// carry a null Value.
        /// </summary>
        private INumber Convert(byte[] data, bool signed)
        {
            INumber result = null;
            if (signed)
            {
                switch (data.Length)
                {
                    case 1:
                        // The unchecked cast keeps the byte's bit pattern, so 0xFF becomes -1
                        // rather than 255.
                        result = this._toolBase.CreateNumber(unchecked((sbyte)data[0]));
                        break;
                    case 2:
                        result = this._toolBase.CreateNumber(BitConverter.ToInt16(data, 0));
                        break;
                    case 4:
                        result = this._toolBase.CreateNumber(BitConverter.ToInt32(data, 0));
                        break;
                    case 8:
                        result = this._toolBase.CreateNumber(BitConverter.ToInt64(data, 0));
                        break;
                }
            }
            else
            {
                switch (data.Length)
                {
                    case 1:
                        result = this._toolBase.CreateNumber(data[0]);
                        break;
                    case 2:
                        result = this._toolBase.CreateNumber(BitConverter.ToUInt16(data, 0));
                        break;
                    case 4:
                        result = this._toolBase.CreateNumber(BitConverter.ToUInt32(data, 0));
                        break;
                    case 8:
                        result = this._toolBase.CreateNumber(BitConverter.ToUInt64(data, 0));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws InvalidDataException unless at least count elements of size bytes remain after
        /// the current position. The product is formed in ulong, so the counts and sizes passed
        /// here cannot wrap. Remaining is negative when Position was set past the end of the
        /// stream, which a MemoryStream allows, and that case throws as well.
        /// </summary>
        private static void EnsureAvailable(Stream stream, ulong count, int size)
        {
            var remaining = stream.Length - stream.Position;

            if (remaining < 0 || count * (ulong)size > (ulong)remaining)
            {
                throw new InvalidDataException("File content is truncated.");
            }
        }

        /// <summary>
        /// Reads exactly count bytes so the reader stays on the fixed field boundary, but returns
        /// only the characters before the first zero byte. Each byte becomes the char with the same
        /// code, so bytes 0x41, 0x42, 0x00, 0x43 give "AB".
        /// </summary>
        private static string ReadStr(BinaryReader reader, int count)
        {
            var result = string.Empty;

            // Set at the first zero byte; later bytes are still read but ignored.
            var greater = false;

            for (var i = 0; i < count; i++)
            {
                var currentChar = (char)reader.ReadByte();

                if (!greater)
                {
                    if (currentChar == 0)
                    {
                        greater = true;
                    }
                    else
                    {
                        result += currentChar;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
