/*
 * Reduces the input and output items of an IODataInternal to a fixed set of byte totals and
 * per-type channel counts, all computed once in the constructor and read-only afterwards.
 * IOStructureDescCRC hashes these counts in a fixed order, and the version copied from the I/O
 * data decides which of them are included. CheckCompatible reports whether a layout can be
 * described under version 1, which has no fields for the U8U8 and DInt counts. An item type
 * outside the handled set aborts construction with an internal-error exception.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class IOStructureDesc
    {
        /// <summary>
        /// VERSION2 selects the 32-bit CRC in IOStructureDescCRC; VERSION1 and VERSION_INVALID both
        /// lead to the 16-bit CRC.
        /// </summary>
        public static readonly byte VERSION_INVALID = 0;
        public static readonly byte VERSION1 = 1;
        public static readonly byte VERSION2 = 2;

        /// <summary>
        /// Bits per byte, used to turn a boolean item's byte length into a default channel count.
        /// </summary>
        private const int BITS = 8;

        public byte Version
        {
            get
            {
                return this._version;
            }
        }

        /// <summary>
        /// Sum of the byte lengths of every input item, including subordinate ones and plain
        /// NonSafeU8 bytes.
        /// </summary>
        public UInt16 InAddressRange
        {
            get
            {
                return this._inAddressRange;
            }
        }

        /// <summary>
        /// Grows by a fixed 5 per non-subordinate composite input item, whatever that item's own
        /// byte length is.
        /// </summary>
        public UInt16 CountInputBytesComposite
        {
            get
            {
                return this._countInputBytesComposite;
            }
        }

        /// <summary>
        /// Grows by a fixed 2 per non-subordinate F_Check_iPar_OK input item.
        /// </summary>
        public UInt16 CountInputBytesU8U8
        {
            get
            {
                return this._countInputBytesU8U8;
            }
        }

        /// <summary>
        /// Boolean channel count: a boolean item contributes its number of bit items, or its byte
        /// length times 8 when it has none.
        /// </summary>
        public UInt16 CountInputChannelsBoolMax
        {
            get
            {
                return this._countInputChannelsBoolMax;
            }
        }

        public UInt16 CountInputBytesBoolMax
        {
            get
            {
                return this._countInputBytesBoolMax;
            }
        }

        public UInt16 CountInputChannelsInt
        {
            get
            {
                return this._countInputChannelsInt;
            }
        }

        public UInt16 CountInputChannelsDInt
        {
            get
            {
                return this._countInputChannelsDInt;
            }
        }

        public UInt16 CountInputChannelsReal
        {
            get
            {
                return this._countInputChannelsReal;
            }
        }

        public UInt16 OutAddressRange
        {
            get
            {
                return this._outAddressRange;
            }
        }

        public UInt16 CountOutputBytesComposite
        {
            get
            {
                return this._countOutputBytesComposite;
            }
        }

        public UInt16 CountOutputBytesU8U8
        {
            get
            {
                return this._countOutputBytesU8U8;
            }
        }

        public UInt16 CountOutputChannelsBool
        {
            get
            {
                return this._countOutputChannelsBool;
            }
        }

        public UInt16 CountOutputBytesBool
        {
            get
            {
                return this._countOutputBytesBool;
            }
        }

        public UInt16 CountOutputChannelsInt
        {
            get
            {
                return this._countOutputChannelsInt;
            }
        }

        public UInt16 CountOutputChannelsDInt
        {
            get
            {
                return this._countOutputChannelsDInt;
            }
        }

        public UInt16 CountOutputChannelsReal
        {
            get
            {
                return this._countOutputChannelsReal;
            }
        }

        /// <summary>
        /// All counters start at zero and are only added to inside the constructor.
        /// </summary>
        readonly UInt16 _inAddressRange = 0;

        readonly UInt16 _countInputBytesComposite = 0;

        readonly UInt16 _countInputBytesU8U8 = 0;

        readonly UInt16 _countInputChannelsBoolMax = 0;

        readonly UInt16 _countInputBytesBoolMax = 0;

        readonly UInt16 _countInputChannelsInt = 0;

        readonly UInt16 _countInputChannelsDInt = 0;

        readonly UInt16 _countInputChannelsReal = 0;

        readonly UInt16 _outAddressRange = 0;

        readonly UInt16 _countOutputBytesComposite = 0;

        readonly UInt16 _countOutputBytesU8U8 = 0;

        readonly UInt16 _countOutputChannelsBool = 0;

        readonly UInt16 _countOutputBytesBool = 0;

        readonly UInt16 _countOutputChannelsInt = 0;

        readonly UInt16 _countOutputChannelsDInt = 0;

        readonly UInt16 _countOutputChannelsReal = 0;

        private readonly byte _version = IOStructureDesc.VERSION_INVALID;

        internal IOStructureDesc(IODataInternal ioData)
        {
            // The version is taken from the I/O data and is not derived from the counts.
            this._version = ioData.IoStructureDescVersion;

            foreach (IDataItem2 iDataItem in ioData.Inputs)
            {
                // Each item must be an IODataItem, because its type, subordinate flag and bit
                // items are read from the cast result.
                IODataItem iODataItem = iDataItem as IODataItem;

                UInt16 byteLength = IODataItem.GetByteLength(iODataItem);

                // Added before the subordinate check, so subordinate inputs still widen the input
                // address range.
                this._inAddressRange += byteLength;

                // Subordinate inputs contribute only to the address range and to none of the
                // per-type counts.
                if (iODataItem.Subordinate == false)
                {
                    TestHelper.DoNothingButRespectCodingRules();

                    switch (iODataItem.DataType)
                    {
                        case IoDataType.NonSafeU8:
                        // Unstructured bytes are covered by the address range alone and have no
                        // count of their own.
                        case IoDataType.NonSafeU8Array:
                            {
                                break;
                            }
                        case IoDataType.CompositeSafetyTypeCoded:
                            {
                                this._countInputBytesComposite += (UInt16)5;
                                break;
                            }
                        case IoDataType.F_Check_iPar_OK_TypeCoded:
                            {
                                this._countInputBytesU8U8 += 2;
                                break;
                            }
                        case IoDataType.SafeBool:
                        case IoDataType.SafeBoolArray:
                        case IoDataType.SafeChannel:
                            {
                                // Default is one channel per bit, for example a 2-byte item gives
                                // 16 channels; when bit items exist their count replaces this, so
                                // 3 bit items give 3 channels even in 2 bytes.
                                UInt16 channels = (UInt16)(byteLength * BITS);

                                if (iODataItem.BitItems.Count > 0)
                                {
                                    // Guards the narrowing cast below, so a bit item count above
                                    // UInt16.MaxValue is rejected instead of being truncated.
                                    ExceptionFactory.Assert(iODataItem.BitItems.Count <= System.UInt16.MaxValue);

                                    channels = (UInt16)iODataItem.BitItems.Count;
                                }
                                else
                                {
                                    TestHelper.DoNothingButRespectCodingRules();
                                }

                                this._countInputChannelsBoolMax += channels;
                                // The boolean byte total grows by the item's full byte length,
                                // whichever channel count was used.
                                this._countInputBytesBoolMax += byteLength;
                                break;
                            }
                        case IoDataType.NonSafeS16:
                            {
                                this._countInputChannelsInt++;
                                break;
                            }
                        case IoDataType.NonSafeS32:
                            {
                                this._countInputChannelsDInt++;
                                break;
                            }
                        case IoDataType.NonSafeF32:
                            {
                                this._countInputChannelsReal++;
                                break;
                            }
                        default:
                            {
                                // Any input type not listed above is treated as an internal
                                // converter error.
                                throw new GSDMLConverterInternalErrorException();
                            }
                    }
                }
            }

            // Outputs have no subordinate check, so every output item is counted by type as well
            // as by address range.
            foreach (IDataItem2 iDataItem in ioData.Outputs)
            {
                IODataItem iODataItem = iDataItem as IODataItem;

                UInt16 byteLength = IODataItem.GetByteLength(iODataItem);

                this._outAddressRange += byteLength;

                // Same mapping as for inputs: fixed 5 and 2 bytes for the composite and iPar
                // types, one count per numeric channel, and bits or bit items for boolean types.
                switch (iODataItem.DataType)
                {
                    case IoDataType.CompositeSafetyTypeCoded:
                        {
                            this._countOutputBytesComposite += 5;
                            break;
                        }
                    case IoDataType.F_Check_iPar_OK_TypeCoded:
                        {
                            this._countOutputBytesU8U8 += 2;
                            break;
                        }
                    case IoDataType.SafeBool:
                    case IoDataType.SafeBoolArray:
                    case IoDataType.SafeChannel:
                        {
                            UInt16 channels = (UInt16)(byteLength * BITS);

                            if (iODataItem.BitItems.Count > 0)
                            {
                                ExceptionFactory.Assert(iODataItem.BitItems.Count <= System.UInt16.MaxValue);

                                channels = (UInt16)iODataItem.BitItems.Count;
                            }
                            else
                            {
                                TestHelper.DoNothingButRespectCodingRules();
                            }

                            this._countOutputChannelsBool += channels;
                            this._countOutputBytesBool += byteLength;
                            break;
                        }
                    case IoDataType.NonSafeS16:
                        {
                            this._countOutputChannelsInt++;
                            break;
                        }
                    case IoDataType.NonSafeS32:
                        {
                            this._countOutputChannelsDInt++;
                            break;
                        }
                    case IoDataType.NonSafeF32:
                        {
                            this._countOutputChannelsReal++;
                            break;
                        }
                    case IoDataType.NonSafeU8:
                    case IoDataType.NonSafeU8Array:
                        {
                            break;
                        }
                    default:
                        {
                            // Any output type not listed is an internal converter error, just as
                            // for inputs.
                            throw new GSDMLConverterInternalErrorException();
                        }
                }
            }
        }

        /// <summary>
        /// Version 1 is compatible only when all U8U8 and DInt counts are zero, since the 16-bit
        /// CRC leaves those fields out; any other version value, VERSION_INVALID included, is
        /// reported compatible.
        /// </summary>
        internal bool CheckCompatible(byte version)
        {
            if (version == VERSION1)
            {
                return !(this.CountInputBytesU8U8 > 0 || this.CountOutputBytesU8U8 > 0 ||
                this.CountInputChannelsDInt > 0 || this.CountOutputChannelsDInt > 0);
            }
            else
            {
                return true;
            }
        }
    }
}
