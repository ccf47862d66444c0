/*
 * Builds the process data layout for one signal direction from parsed IODD data. The internal Read
 * resolves the item's data type, either inline or by reference, and hands it to the private Read,
 * which flattens it into signal descriptions keyed by bit offset. Arrays get consecutive offsets
 * computed from their element sizes, records use each item's declared offset, and any other type
 * becomes one signal at offset 0. ReadSimpleDataType turns a type tag into a signal carrying only
 * a data type and a bit length, and the caller fills in offset and name. GetSignalDescription
 * later finds a signal by its starting offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Iodd.Abstractions
{
    /// <summary>
    /// On IODD-Level a PDI (Process Data Input) or PDO (Process Data Output) description for an IO-Link Device
    /// </summary>
    public class PdiDescription
    {
        /// <summary>
        /// Signal direction
        /// </summary>
        public Direction SignalDirection { get; private set; }
        /// <summary>
        /// Enumeration for signal direction
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// Input signal, process data that are transmitted from the IO-Link Device to the IO-Link Master
            /// </summary>
            In,
            /// <summary>
            /// Output signal, process data that are transmitted from the IO-Link Master to the IO-Link Device
            /// </summary>
            Out,
            // The terminal configuration assistant's (502) names.
            Input = In,
            /// <summary>
            /// Input and Output share the underlying values of In and Out, so a value set through
            /// either name compares equal to the other.
            /// </summary>
            Output = Out,
        }
        /// <summary>
        /// Unique Id
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// Localized name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Bit length of total
        /// </summary>
        public int BitLength { get; private set; }
        /// <summary>
        /// Sorted collection of the individual process data signals.
        /// </summary>
        public SortedDictionary<int, PdiSignalDescription> SignalDescriptions { get; private set; }

        /// <summary>
        /// The description is created with an empty signal dictionary before the type is resolved,
        /// so callers get a non-null SignalDescriptions even when no data type can be found.
        /// </summary>
        internal static PdiDescription Read(IoLinkDeviceDescription ioLinkDeviceDescription, ProcessDataItemT processDataItem, Direction signalDirection, string languageId)
        {
            var pdiSignalData = new PdiDescription
            {
                SignalDirection = signalDirection,
                Id = processDataItem.Id,
                Name = ioLinkDeviceDescription.GetLocalizedText(processDataItem.Name, languageId),
                BitLength = processDataItem.BitLength,
                SignalDescriptions = new SortedDictionary<int, PdiSignalDescription>(),
            };

            // An inline Datatype takes precedence, and DatatypeRef is looked up only when it is
            // null. If neither yields a type, the description keeps its Id, Name and BitLength but
            // has no signals.
            var datatype = processDataItem.Datatype ?? ioLinkDeviceDescription.GetDataType(processDataItem.DatatypeRef);
            if (datatype != null)
            {
                // The item's own name reference is passed down, so array elements and a lone
                // simple signal are named after the process data item.
                Read(ioLinkDeviceDescription, pdiSignalData, processDataItem.Name, datatype, languageId);
            }
            return pdiSignalData;
        }

        private static void Read(IoLinkDeviceDescription ioLinkDeviceDescription, PdiDescription pdiSignalData, TextRefT name, DatatypeT datatype, string languageId)
        {
            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            // The XsiType comparisons are exact and case-sensitive. Only the tags tested here are
            // treated as composite, and anything else falls through to the single-signal branch.
            if (datatype.XsiType.Equals("ArrayT"))
            {
                // The element type is resolved like the item type, inline first and then by
                // reference. An unresolved element type leaves the array without signals.
                var arraySimpleDatatype = datatype.SimpleDatatype ?? ioLinkDeviceDescription.GetDataType(datatype.DatatypeRef);
                if (arraySimpleDatatype != null)
                {
                    // Offsets are accumulated from element sizes, starting at bit 0, rather than
                    // read from the IODD. Example: Count 3 of UIntegerT with BitLength 8 gives
                    // offsets 0, 8 and 16, named "<name> [1]" to "<name> [3]".
                    var currentBitOffset = 0;
                    for (int index = 0; index < datatype.Count; index++)
                    {
                        // A new element is created on each pass because every entry needs its own
                        // offset and name. A null result means ReadSimpleDataType does not know
                        // the element tag; that element is skipped, but the switch below still
                        // advances the offset.
                        var pdiSignalDataElement = ReadSimpleDataType(arraySimpleDatatype);
                        if (pdiSignalDataElement != null)
                        {
                            pdiSignalDataElement.BitOffset = currentBitOffset;
                            pdiSignalDataElement.Name = ioLinkDeviceDescription.GetLocalizedText(name, languageId) + $" [{index + 1}]";
                            // The key is the element's bit offset. SortedDictionary.Add throws
                            // ArgumentException if an offset repeats, which happens when a step
                            // adds zero bits.
                            pdiSignalData.SignalDescriptions.Add(pdiSignalDataElement.BitOffset, pdiSignalDataElement);
                        }
                        // Each step matches the BitLength that the corresponding
                        // ReadSimpleDataType branch assigns: 1 for booleans, 32 for Float32, 64
                        // for the time types, FixedLength * 8 for strings (FixedLength 4 gives
                        // 32), and the declared BitLength for integers and unrecognised tags.
                        switch (arraySimpleDatatype.XsiType)
                        {
                            case "BooleanT": currentBitOffset++; break;
                            case "IntegerT": currentBitOffset += arraySimpleDatatype.BitLength; break;
                            case "UIntegerT": currentBitOffset += arraySimpleDatatype.BitLength; break;
                            case "Float32T": currentBitOffset += 32; break;
                            case "StringT": currentBitOffset += arraySimpleDatatype.FixedLength * 8; break;
                            case "OctetStringT": currentBitOffset += arraySimpleDatatype.FixedLength * 8; break;
                            case "TimeT": currentBitOffset += 64; break;
                            case "TimeSpanT": currentBitOffset += 64; break;
                            default: currentBitOffset += arraySimpleDatatype.BitLength; break;
                        }
                    }
                }
            }
            else if (datatype.XsiType.Equals("RecordT"))
            {
                //Create sorted dictionary, sorted by BitOffset
                var sortedDictionaryOfRecordItems = new SortedDictionary<int, RecordItemT>();
                // Record items are first keyed by their declared BitOffset, so signals are added
                // in ascending offset order whatever their document order. Two items with the same
                // offset make Add throw.
                foreach (var recordItem in datatype.RecordItemItems)
                {
                    sortedDictionaryOfRecordItems.Add((int)recordItem.BitOffset, recordItem);
                }
                //Read signal data in sort order
                foreach (var recordItem in sortedDictionaryOfRecordItems.Values)
                {
                    // A record item carries either an inline simple type or a reference. A null
                    // result, meaning an unknown tag, drops that item.
                    var pdiSignalDataElement =
                        ReadSimpleDataType(recordItem.SimpleDatatype ?? ioLinkDeviceDescription.GetDataType(recordItem.DatatypeRef));
                    if (pdiSignalDataElement != null)
                    {
                        pdiSignalDataElement.BitOffset = recordItem.BitOffset;
                        // Only record items set SubIndex; array elements and single simple signals
                        // leave it null.
                        pdiSignalDataElement.SubIndex = recordItem.Subindex;
                        pdiSignalDataElement.Name = ioLinkDeviceDescription.GetLocalizedText(recordItem.Name, languageId);
                        if (recordItem.Description != null)
                        {
                            // TextualDescription stays null when the record item has no
                            // description.
                            pdiSignalDataElement.TextualDescription = ioLinkDeviceDescription.GetLocalizedText(recordItem.Description, languageId);
                        }
                        pdiSignalData.SignalDescriptions.Add(pdiSignalDataElement.BitOffset, pdiSignalDataElement);
                    }
                }
            }
            else if (datatype.XsiType.Equals("ProcessDataInUnionT"))
            {
                throw new NotImplementedException();
            }
            else if (datatype.XsiType.Equals("ProcessDataOutUnionT"))
            {
                throw new NotImplementedException();
            }
            else
            {
                // A non-composite type yields exactly one signal that starts at bit 0 and covers
                // the whole type.
                var pdiSignalDataElement = ReadSimpleDataType(datatype);
                if (pdiSignalDataElement != null)
                {
                    pdiSignalDataElement.BitOffset = 0;
                    pdiSignalDataElement.Name = ioLinkDeviceDescription.GetLocalizedText(name, languageId);
                    pdiSignalData.SignalDescriptions.Add(pdiSignalDataElement.BitOffset, pdiSignalDataElement);
                }
            }
        }

        /// <summary>
        /// Maps a simple type tag to a new signal with only DataType and BitLength set; BitOffset,
        /// Name and SubIndex keep their defaults for the caller to fill. It returns null for every
        /// other tag, including ArrayT and RecordT, so each caller checks for null.
        /// </summary>
        internal static PdiSignalDescription ReadSimpleDataType(DatatypeT datatype)
        {
            PdiSignalDescription pdiSignalDataElement;

            switch (datatype.XsiType)
            {
                case "BooleanT":
                    pdiSignalDataElement = ReadBooleanElement();
                    break;
                case "UIntegerT":
                    pdiSignalDataElement = ReadUIntegerElement(datatype);
                    break;
                case "IntegerT":
                    pdiSignalDataElement = ReadIntegerElement(datatype);
                    break;
                case "Float32T":
                    pdiSignalDataElement = ReadFloat32Element();
                    break;
                case "StringT":
                    pdiSignalDataElement = ReadStringElement(datatype);
                    break;
                case "OctetStringT":
                    pdiSignalDataElement = ReadOctetStringElement(datatype);
                    break;
                case "TimeT":
                    pdiSignalDataElement = ReadTimeElement();
                    break;
                case "TimeSpanT":
                    pdiSignalDataElement = ReadTimeSpanElement();
                    break;
                default:
                    pdiSignalDataElement = null;
                    break;
            }

            return pdiSignalDataElement;
        }

        private static PdiSignalDescription ReadBooleanElement()
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.Boolean,
                BitLength = 1,
            };
        }

        /// <summary>
        /// The bit length is taken from the declared BitLength of the integer type.
        /// </summary>
        private static PdiSignalDescription ReadUIntegerElement(DatatypeT datatype)
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.UInteger,
                BitLength = datatype.BitLength,
            };
        }

        private static PdiSignalDescription ReadIntegerElement(DatatypeT datatype)
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.Integer,
                BitLength = datatype.BitLength,
            };
        }

        private static PdiSignalDescription ReadFloat32Element()
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.Float32,
                BitLength = 32,
            };
        }

        /// <summary>
        /// The bit length is the fixed length in bytes times 8, for example FixedLength 10 gives 80
        /// bits.
        /// </summary>
        private static PdiSignalDescription ReadStringElement(DatatypeT datatype)
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.String,
                BitLength = datatype.FixedLength * 8,
            };
        }

        private static PdiSignalDescription ReadOctetStringElement(DatatypeT datatype)
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.OctetString,
                BitLength = datatype.FixedLength * 8,
            };
        }

        private static PdiSignalDescription ReadTimeElement()
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.Time,
                BitLength = 64,
            };
        }

        private static PdiSignalDescription ReadTimeSpanElement()
        {
            return new PdiSignalDescription
            {
                DataType = PdiSignalDescription.SignalDataType.TimeSpan,
                BitLength = 64,
            };
        }

        /// <summary>
        /// Find the full description of a process data signal for its bit offset in process data of an IO-Link Device.
        /// </summary>
        public PdiSignalDescription GetSignalDescription(int bitOffset)
        {
            // Returns null rather than throwing when there are no signals.
            if (SignalDescriptions == null || SignalDescriptions.Count == 0)
            {
                return null;
            }

            // Scans in ascending offset order and compares each stored signal's start offset.
            // Every Add uses that offset as the key, so a hit is the entry keyed by it. A bit
            // inside a signal that is not its first bit returns null, for example offset 4 within
            // a signal starting at 0 with length 8.
            foreach (var kvp in SignalDescriptions)
            {
                if (kvp.Value.BitOffset.Equals(bitOffset))
                {
                    return kvp.Value;
                }
            }

            return null;
        }
    }
}
