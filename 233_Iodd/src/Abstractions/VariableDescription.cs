using System;
using System.Collections.Generic;

namespace Iodd.Abstractions
{
    /// <summary>
    /// Class for IO-Link variable descriptions. These descriptions are used for variables stored on an IO-Link device, as
    /// well as for process data and reports.
    /// </summary>
    public class VariableDescription
    {
        #region "Construction"

        /// <summary>
        /// Private constructor for class instantiation
        /// </summary>
        private VariableDescription()
        {
            // The list exists from construction on, so readers can enumerate items without a null
            // check even when the data type could not be evaluated.
            VariableItemDescriptionList = new List<VariableItemDescription>();
        }

        /// <summary>
        /// Internal constructor for copying another variable description
        /// </summary>
        /// <param name="original">variable description to be copied</param>
        internal VariableDescription(VariableDescription original)
            : this()
        {
            // Copies every scalar field; items are rebuilt below rather than shared so that each
            // copied item points back at this new instance.
            Access = original.Access;
            DefaultValue = original.DefaultValue;
            Description = original.Description;
            Dynamic = original.Dynamic;
            ExcludedFromDataStorage = original.ExcludedFromDataStorage;
            Id = original.Id;
            Index = original.Index;
            ModifiesOtherVariables = original.ModifiesOtherVariables;
            Name = original.Name;
            BitLength = original.BitLength;
            Count = original.Count;
            StructureType = original.StructureType;
            SubIndexAccessSupported = original.SubIndexAccessSupported;

            // Each item reads Access, Name, DefaultValue and similar values through its enclosing
            // description, so sharing the original items would tie the copy's answers to the
            // original variable.
            foreach (VariableItemDescription originalVariableItemDescription in original.VariableItemDescriptionList)
            {
                // The copy keeps each item's stored SubIndex, BitOffset and ValueConstraints, so
                // lookups by subindex give the same results as on the original.
                var variableItemDescription = new VariableItemDescription(this, originalVariableItemDescription);
                VariableItemDescriptionList.Add(variableItemDescription);
            }
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Gets access to definition for access rights to variable.
        /// </summary>
        public AccessRights Access { get; private set; }

        /// <summary>
        /// Gets bit length of variable. Dynamic variables, e.g., process data or diagnosis entries, have a bit length of
        /// null.
        /// </summary>
        public int? BitLength { get; internal set; }

        /// <summary>
        /// Gets number of structures. This property is null for simple variables (not structures).
        /// </summary>
        public byte? Count { get; internal set; }

        /// <summary>
        /// Gets default value of variable as string.
        /// </summary>
        public string DefaultValue { get; internal set; }

        /// <summary>
        /// Gets description of the variable. This description is optional.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets value of dynamic flag that indicates if value of variable may change outside of write-access from master.
        /// </summary>
        public bool Dynamic { get; private set; }

        /// <summary>
        /// Gets value of flag that indicates if variable has to be excluded from the configuration storage (data storage).
        /// </summary>
        public bool ExcludedFromDataStorage { get; internal set; }

        /// <summary>
        /// Gets ID of variable.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets index of variable on IO-Link device.
        /// </summary>
        public ushort Index { get; private set; }

        /// <summary>
        /// Gets collection of variable item descriptions.
        /// </summary>
        public List<VariableItemDescription> VariableItemDescriptionList { get; }

        /// <summary>
        /// Gets value of flag that indicates if variable may affect other variables.
        /// </summary>
        public bool ModifiesOtherVariables { get; private set; }

        /// <summary>
        /// Gets name of variable.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets indicator if distinct variable items may be accessed via their subindex (sub indexes 1 to Count).
        /// </summary>
        public bool SubIndexAccessSupported { get; private set; } = true;

        /// <summary>
        /// Gets structure type of the variable that can either be a simple variable or a structure.
        /// </summary>
        public VariableStructureType StructureType { get; private set; }

        #endregion

        #region "Methods"

        /// <summary>
        /// Gets variable item descriptions via sub-index.
        /// </summary>
        /// <param name="subIndex">sub-index to get description of</param>
        /// <returns>variable item description corresponding to sub-index or null when requested sub-index is unknown</returns>
        public VariableItemDescription GetItemDescription(byte subIndex)
        {
            // Lookup is a linear scan in list order; if two items share a subindex, the first one
            // added wins.
            if ((VariableItemDescriptionList == null) ||
                (VariableItemDescriptionList.Count == 0))
            {
                return null;
            }

            foreach (VariableItemDescription variableItemDescription in VariableItemDescriptionList)
            {
                if (variableItemDescription.SubIndex == subIndex)
                {
                    return variableItemDescription;
                }
            }

            // Also reached for subindex 0 on arrays and records, whose items start at 1, and for
            // any subindex the IODD never declared.
            return null;
        }

        /// <summary>
        /// Reads data from IODD of distinct variable from "aspect" for parameter or observation storage.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="variable">variable from IO-Link device description</param>
        /// <param name="index">index of variable</param>
        /// <param name="defaultValue">default value of variable (null = none)</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link process data description</returns>
        internal static VariableDescription Read(IoLinkDescriptionBase ioLinkDescriptionBase,
            AbstractVariableT variable, UInt16 index, string defaultValue, string languageId)
        {
            AccessRights accessRights;
            // Any access value other than the three known ones, including an absent attribute
            // mapped by the XML layer, becomes Undefined instead of failing.
            switch (variable.AccessRights)
            {
                case AbstractVariableT.Access.ReadOnly:
                    accessRights = AccessRights.ReadOnly;
                    break;
                case AbstractVariableT.Access.ReadWrite:
                    accessRights = AccessRights.ReadWrite;
                    break;
                case AbstractVariableT.Access.WriteOnly:
                    accessRights = AccessRights.WriteOnly;
                    break;
                default:
                    accessRights = AccessRights.Undefined;
                    break;
            }

            string description = null;
            // Description is optional in the IODD, so it stays null when the element is missing;
            // Name is required and is localized unconditionally.
            if (variable.Description != null)
            {
                description = ioLinkDescriptionBase.GetLocalizedText(variable.Description, languageId);
            }

            string name = ioLinkDescriptionBase.GetLocalizedText(variable.Name, languageId);

            // Only the fields known before the data type is evaluated are set here; BitLength,
            // Count, StructureType and the item list are filled in by ReadAndEvaluateDataType.
            var variableDescription = new VariableDescription
            {
                Access = accessRights,
                DefaultValue = defaultValue,
                Description = description,
                Dynamic = variable.Dynamic,
                ExcludedFromDataStorage = variable.ExcludedFromDataStorage,
                Id = variable.Id,
                Index = index,
                ModifiesOtherVariables = variable.ModifiesOtherVariables,
                Name = name
            };

            // An inline data type takes precedence over a reference; only when neither yields a
            // type is the whole variable dropped by returning null.
            var datatype = variable.Datatype ?? ioLinkDescriptionBase.GetDataType(variable.DatatypeRef);
            if (datatype == null)
            {
                return null;
            }

            // Record item info entries are only applied for records; for other structure types
            // they are passed along and ignored.
            ReadAndEvaluateDataType(ioLinkDescriptionBase, variableDescription, variable.RecordItemInfoItems, datatype, languageId);

            return variableDescription;
        }

        /// <summary>
        /// Reads data from IODD of process data item. This process data item may be input data, output data or diagnosis
        /// entries.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">IODD IO-Link description base</param>
        /// <param name="processDataItem">IODD description of process data item</param>
        /// <param name="index">value of index (dynamic identifier)</param>
        /// <param name="accessRights">IODD access rights, usually read-only</param>
        /// <param name="languageId">language ID to be used to localized elements like names, descriptions and measurement units</param>
        /// <returns>process data description</returns>
        internal static VariableDescription ReadFromProcessDataItem(IoLinkDescriptionBase ioLinkDescriptionBase,
            ProcessDataItemT processDataItem, ushort index, AccessRights accessRights, string languageId)
        {
            string name = ioLinkDescriptionBase.GetLocalizedText(processDataItem.Name, languageId);

            // Process data is always treated as dynamic, excluded from data storage, without
            // default or description, whatever the IODD says, since these values are produced by
            // the device at run time.
            var variableDescription = new VariableDescription
            {
                Access = accessRights,
                DefaultValue = null,
                Description = null,
                Dynamic = true,
                ExcludedFromDataStorage = true,
                Id = processDataItem.Id,
                Index = index,
                ModifiesOtherVariables = false,
                Name = name
            };

            // Same precedence as for parameter variables: inline type first, then the referenced
            // one, else the caller gets null.
            var datatype = processDataItem.Datatype ?? ioLinkDescriptionBase.GetDataType(processDataItem.DatatypeRef);
            if (datatype == null)
            {
                return null;
            }

            // No record item info is passed because process data carries no per-item defaults or
            // storage flags.
            ReadAndEvaluateDataType(ioLinkDescriptionBase, variableDescription, null, datatype, languageId);

            return variableDescription;
        }

        /// <summary>
        /// Reads and evaluates the data type of a variable from IODD.
        /// </summary>
        /// <param name="ioLinkDeviceDescriptionBase">IO-Link device description aggregator class</param>
        /// <param name="variableDescription">variable description that is completed in process</param>
        /// <param name="recordItemInfoItems">item information entries within IODD matching aspect</param>
        /// <param name="datatype">IODD data type</param>
        /// <param name="languageId">value of language ID</param>
        private static void ReadAndEvaluateDataType(IoLinkDescriptionBase ioLinkDeviceDescriptionBase,
            VariableDescription variableDescription, IEnumerable<RecordItemInfoT> recordItemInfoItems,
            DatatypeT datatype, string languageId)
        {
            // Arrays and records expand into several items with subindexes from 1; the union types
            // and all simple types produce exactly one item with subindex 0.
            switch (datatype.XsiType)
            {
                case "ArrayT":
                {
                    // Every array element shares one element type; failing to resolve it throws
                    // rather than returning null, unlike the outer Read methods.
                    var arrayElementDatatype = datatype.SimpleDatatype ?? ioLinkDeviceDescriptionBase.GetDataType(datatype.DatatypeRef);
                    if (arrayElementDatatype == null)
                    {
                        throw new ApplicationException($"Determination of data type failed for variable {variableDescription.Id} (0x{variableDescription.Index})");
                    }

                    // Kept as an int so it can exceed 255 and stop the loop before a byte subindex
                    // would wrap to 0.
                    var subIndex = 0;

                    // read array item:
                    for (byte iterator = 1; iterator <= datatype.Count; iterator++)
                    {
                        // "sub index "0" is not allowed for any sub-element of a variable" (IO-Link Interface and System 1.1.3
                        // Table B.1 – IODD extensions to xmlSchema, "xs:unsignedByte subIndex")
                        subIndex++;
                        // Guards against more than 255 elements; items past 255 are silently not
                        // added although BitLength below still covers the full Count.
                        if (subIndex > 255)
                        {
                            break;
                        }

                        // variable item data type:
                        VariableItemDescription variableItemDescription =
                            ReadSimpleDataType(ioLinkDeviceDescriptionBase, arrayElementDatatype, variableDescription, languageId);
                        if (variableItemDescription == null)
                        {
                            throw new ApplicationException($"Evaluation of data type information failed for variable {variableDescription.Id} (0x{variableDescription.Index})");
                        }

                        // Elements are packed back to back. Example: a 16-bit element at subindex
                        // 3 gets offset (3 - 1) * 16 = 32.
                        variableItemDescription.BitOffset = (iterator - 1) * variableItemDescription.BitLength;
                        variableItemDescription.SubIndex = iterator;

                        variableDescription.VariableItemDescriptionList.Add(variableItemDescription);
                    }

                    // Total length is element length times count, e.g. 4 elements of 16 bits give
                    // 64 bits; no padding is assumed.
                    variableDescription.BitLength = (variableDescription.VariableItemDescriptionList.Count > 0
                        ? variableDescription.VariableItemDescriptionList[0].BitLength
                        : arrayElementDatatype.BitLength) * datatype.Count;
                    variableDescription.Count = datatype.Count;

                    variableDescription.StructureType = VariableStructureType.Array;

                    // Overrides the default of true with the value the IODD declares for this
                    // array.
                    variableDescription.SubIndexAccessSupported = datatype.SubIndexAccessSupported;

                    break;
                }

                case "RecordT":
                {
                    // Record items keep the subindex and bit offset written in the IODD; nothing
                    // here checks them for order, gaps or overlap.
                    foreach (RecordItemT recordItem in datatype.RecordItemItems)
                    {
                        DatatypeT recordItemDatatype = recordItem.SimpleDatatype ?? ioLinkDeviceDescriptionBase.GetDataType(recordItem.DatatypeRef);
                        if (recordItemDatatype == null)
                        {
                            throw new ApplicationException($"Determination of data type failed for variable {variableDescription.Id} (0x{variableDescription.Index}:{recordItem.Subindex})");
                        }

                        // variable item data type:
                        VariableItemDescription variableItemDescription = ReadSimpleDataType(
                            ioLinkDeviceDescriptionBase, recordItemDatatype, variableDescription, languageId);
                        if (variableItemDescription == null)
                        {
                            throw new ApplicationException($"Evaluation of data type information failed for variable {variableDescription.Id} (0x{variableDescription.Index}:{recordItem.Subindex})");
                        }

                        // An unrecognized restriction leaves the item without its own access
                        // value, so it falls back to the variable's access.
                        if (!string.IsNullOrEmpty(recordItem.AccessRightRestriction))
                        {
                            if (recordItem.AccessRightRestriction == "ro")
                            {
                                variableItemDescription.Access = AccessRights.ReadOnly;
                            }
                            else if (recordItem.AccessRightRestriction == "rw")
                            {
                                variableItemDescription.Access = AccessRights.ReadWrite;
                            }
                            else if (recordItem.AccessRightRestriction == "wo")
                            {
                                variableItemDescription.Access = AccessRights.WriteOnly;
                            }
                        }
                        // Unlike arrays, offsets are taken verbatim from the IODD instead of
                        // computed from item lengths.
                        variableItemDescription.BitOffset = recordItem.BitOffset;
                        if (recordItem.Description != null)
                        {
                            variableItemDescription.Description = ioLinkDeviceDescriptionBase.GetLocalizedText(recordItem.Description, languageId);
                        }
                        // A null localized name makes the Name getter fall back to "VariableName
                        // [subindex]".
                        variableItemDescription.Name = ioLinkDeviceDescriptionBase.GetLocalizedText(recordItem.Name, languageId);

                        variableItemDescription.SubIndex = recordItem.Subindex;

                        variableDescription.VariableItemDescriptionList.Add(variableItemDescription);
                    }

                    // Item info entries are applied after all items exist, since they are matched
                    // to items by subindex.
                    if (recordItemInfoItems != null)
                    {
                        foreach (RecordItemInfoT recordItem in recordItemInfoItems)
                        {
                            VariableItemDescription variableItemDescription = variableDescription.GetItemDescription(recordItem.SubIndex);
                            // Info entries for subindexes without a record item are skipped
                            // without error.
                            if (variableItemDescription != null)
                            {
                                variableItemDescription.DefaultValue = recordItem.DefaultValue;
                                variableItemDescription.ExcludedFromDataStorage = recordItem.ExcludedFromDataStorage;
                                variableItemDescription.ModifiesOtherVariables = recordItem.ModifiesOtherVariables;
                            }
                        }
                    }

                    // The record length comes from the declared data type, not from summing item
                    // lengths, so unused gaps between items are included.
                    variableDescription.BitLength = datatype.BitLength;

                    variableDescription.StructureType = VariableStructureType.Record;

                    variableDescription.SubIndexAccessSupported = datatype.SubIndexAccessSupported;

                    break;
                }

                case "ProcessDataInUnionT":
                {
                    // Only index 40 is accepted for the input union; any other index throws
                    // NotSupportedException.
                    if (variableDescription.Index != 40)
                    {
                        throw new NotSupportedException($"ProcessDataInUnionT is not supported for variable {variableDescription.Id} (0x{variableDescription.Index})");
                    }

                    // The union is modelled as a single one-byte octet string at subindex 0 rather
                    // than by its member layout.
                    var variableItemDescription = new VariableItemDescription(variableDescription)
                    {
                        BitLength = 8,
                        BitOffset = 0,
                        DataType = VariableItemDescription.VariableItemDataType.OctetString,
                        FixedLength = 1,
                        SubIndex = 0
                    };

                    variableDescription.VariableItemDescriptionList.Add(variableItemDescription);

                    variableDescription.BitLength = variableItemDescription.BitLength;
                    variableDescription.StructureType = VariableStructureType.Simple;

                    break;
                }

                case "ProcessDataOutUnionT":
                {
                    // Only index 41 is accepted for the output union; any other index throws
                    // NotSupportedException.
                    if (variableDescription.Index != 41)
                    {
                        throw new NotSupportedException($"ProcessDataOutUnionT is not supported for variable {variableDescription.Id} (0x{variableDescription.Index})");
                    }

                    var variableItemDescription = new VariableItemDescription(variableDescription)
                    {
                        BitLength = 8,
                        BitOffset = 0,
                        DataType = VariableItemDescription.VariableItemDataType.OctetString,
                        FixedLength = 1,
                        SubIndex = 0
                    };

                    variableDescription.VariableItemDescriptionList.Add(variableItemDescription);

                    variableDescription.BitLength = variableItemDescription.BitLength;
                    variableDescription.StructureType = VariableStructureType.Simple;

                    break;
                }

                default:
                {
                    VariableItemDescription variableItemDescription =
                        ReadSimpleDataType(ioLinkDeviceDescriptionBase, datatype, variableDescription, languageId);
                    // Reached for any XsiType not handled above; an unknown type throws instead of
                    // yielding an empty variable.
                    if (variableItemDescription == null)
                    {
                        throw new ApplicationException($"Evaluation of data type information failed for variable {variableDescription.Id} (0x{variableDescription.Index}:0)");
                    }

                    variableItemDescription.BitOffset = 0;
                    variableItemDescription.SubIndex = 0;

                    variableDescription.VariableItemDescriptionList.Add(variableItemDescription);

                    // A simple variable's length is exactly the length of its one item, set by the
                    // element reader.
                    variableDescription.BitLength = variableItemDescription.BitLength;
                    variableDescription.StructureType = VariableStructureType.Simple;

                    break;
                }
            }
        }

        /// <summary>
        /// Reads variable item description of BooleanT element data type from IODD.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadBooleanElement(IoLinkDescriptionBase ioLinkDescriptionBase,
            DatatypeT datatype, VariableDescription variableDescription, string languageId)
        {
            // Booleans are always one bit long, whatever BitLength the IODD data type carries.
            var variableItemDescription = new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.Boolean,
                BitLength = 1
            };

            var valueConstraints = new ValueConstraints();
            // Constraints are attached only when Read reports that it found any; otherwise
            // ValueConstraints stays null.
            if (valueConstraints.Read<bool>(ioLinkDescriptionBase, datatype, IoddVariableValueParsing.ParseBoolean, languageId))
            {
                variableItemDescription.ValueConstraints = valueConstraints;
            }

            return variableItemDescription;
        }

        /// <summary>
        /// Reads variable item description of UIntegerT element data type from IODD.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadUIntegerElement(IoLinkDescriptionBase ioLinkDescriptionBase,
            DatatypeT datatype, VariableDescription variableDescription, string languageId)
        {
            // Integer widths come from the IODD data type as they stand, unlike the fixed widths
            // used for booleans, floats and time values.
            var variableItemDescription = new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.UInteger,
                BitLength = datatype.BitLength
            };

            var valueConstraints = new ValueConstraints();
            if (valueConstraints.Read<ulong>(ioLinkDescriptionBase, datatype, IoddVariableValueParsing.ParseUnsignedInteger, languageId))
            {
                variableItemDescription.ValueConstraints = valueConstraints;
            }

            return variableItemDescription;
        }

        /// <summary>
        /// Reads variable item description of IntegerT element data type from IODD.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadIntegerElement(IoLinkDescriptionBase ioLinkDescriptionBase,
            DatatypeT datatype, VariableDescription variableDescription, string languageId)
        {
            var variableItemDescription = new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.Integer,
                BitLength = datatype.BitLength
            };

            var valueConstraints = new ValueConstraints();
            if (valueConstraints.Read<long>(ioLinkDescriptionBase, datatype, IoddVariableValueParsing.ParseInteger, languageId))
            {
                variableItemDescription.ValueConstraints = valueConstraints;
            }

            return variableItemDescription;
        }

        /// <summary>
        /// Reads variable item description of Float32T element data type from IODD.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadFloat32Element(IoLinkDescriptionBase ioLinkDescriptionBase,
            DatatypeT datatype, VariableDescription variableDescription, string languageId)
        {
            // Float32 is always 32 bits, independent of the data type's declared BitLength.
            var variableItemDescription = new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.Float32,
                BitLength = 32
            };

            var valueConstraints = new ValueConstraints();
            if (valueConstraints.Read<float>(ioLinkDescriptionBase, datatype, IoddVariableValueParsing.ParseFloat32, languageId))
            {
                variableItemDescription.ValueConstraints = valueConstraints;
            }

            return variableItemDescription;
        }

        /// <summary>
        /// Reads variable item description of StringT element data type from IODD.
        /// </summary>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadStringElement(DatatypeT datatype,
            VariableDescription variableDescription)
        {
            // Length is declared in bytes; for example a FixedLength of 10 gives 80 bits.
            var variableItemDescription = new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.String,
                FixedLength = (int)datatype.FixedLength,
                BitLength = datatype.FixedLength * 8
            };

            // Comparison is case-sensitive; any other spelling leaves Encoding unset, so the
            // Encoding getter returns null.
            if (datatype.Encoding.Equals("UTF-8"))
            {
                variableItemDescription.Encoding = VariableItemDescription.StringEncoding.Utf8;
            }
            else if (datatype.Encoding.Equals("US-ASCII"))
            {
                variableItemDescription.Encoding = VariableItemDescription.StringEncoding.UsAscii;
            }

            return variableItemDescription;
        }

        /// <summary>
        /// Reads variable item description of OctetStringT element data type from IODD.
        /// </summary>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadOctetStringElement(DatatypeT datatype,
            VariableDescription variableDescription)
        {
            // Same byte-to-bit conversion as strings, e.g. FixedLength 4 gives 32 bits, but
            // without an encoding.
            return new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.OctetString,
                FixedLength = (int)datatype.FixedLength,
                BitLength = datatype.FixedLength * 8
            };
        }

        /// <summary>
        /// Reads variable item description of TimeT element data type from IODD.
        /// </summary>
        /// <param name="variableDescription">parent variable description</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadTimeElement(VariableDescription variableDescription)
        {
            // supposed length deducted from IO-Link Interface and System 1.1.3 Section B.3.11 DatatypeT time element [OctetString8]
            return new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.Time,
                BitLength = 64
            };
        }

        /// <summary>
        /// Reads variable item description of TimeSpanT element data type from IODD.
        /// </summary>
        /// <param name="variableDescription">parent variable description</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadTimeSpanElement(VariableDescription variableDescription)
        {
            // supposed length deducted from IO-Link Interface and System 1.1.3 Section B.3.11 DatatypeT time element [OctetString8]
            return new VariableItemDescription(variableDescription)
            {
                DataType = VariableItemDescription.VariableItemDataType.TimeSpan,
                BitLength = 64
            };
        }

        /// <summary>
        /// Reads variable item description of supposed data type from IODD.
        /// </summary>
        /// <param name="ioLinkDescriptionBase">description base of IO-Link device</param>
        /// <param name="datatype">data type to be read</param>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="languageId">language ID to be used for reading localized data</param>
        /// <returns>IO-Link variable item description</returns>
        private static VariableItemDescription ReadSimpleDataType(IoLinkDescriptionBase ioLinkDescriptionBase,
            DatatypeT datatype, VariableDescription variableDescription, string languageId)
        {
            // Returns null for any type not listed, including nested arrays or records; callers
            // turn that null into an exception.
            switch (datatype.XsiType)
            {
                case "BooleanT":
                    return ReadBooleanElement(ioLinkDescriptionBase, datatype, variableDescription, languageId);

                case "UIntegerT":
                    return ReadUIntegerElement(ioLinkDescriptionBase, datatype, variableDescription, languageId);

                case "IntegerT":
                    return ReadIntegerElement(ioLinkDescriptionBase, datatype, variableDescription, languageId);

                case "Float32T":
                    return ReadFloat32Element(ioLinkDescriptionBase, datatype, variableDescription, languageId);

                case "StringT":
                    return ReadStringElement(datatype, variableDescription);

                case "OctetStringT":
                    return ReadOctetStringElement(datatype, variableDescription);

                case "TimeT":
                    return ReadTimeElement(variableDescription);

                case "TimeSpanT":
                    return ReadTimeSpanElement(variableDescription);
            }

            return null;
        }

        #endregion

        #region "Enumerations"

        /// <summary>
        /// Access Rights
        /// </summary>
        public enum AccessRights
        {
            /// <summary>
            /// Undefined (none)
            /// </summary>
            Undefined = 0,

            /// <summary>
            /// ReadOnly
            /// </summary>
            ReadOnly = 1,

            /// <summary>
            /// ReadWrite
            /// </summary>
            ReadWrite = 2,

            /// <summary>
            /// ReadWrite, under the name 307's i500 device application upload reads
            /// </summary>
            Read_and_Write = ReadWrite,

            /// <summary>
            /// WriteOnly
            /// </summary>
            WriteOnly = 3,

            /// <summary>
            /// WriteRead
            /// </summary>
            WriteRead = 4,

            /// <summary>
            /// ReadWrite, written as part of a control flow
            /// </summary>
            ReadWriteControlFlow = 5
        }

        /// <summary>
        /// Variable Structure Type
        /// </summary>
        public enum VariableStructureType
        {
            /// <summary>
            /// Simple variable with single value
            /// </summary>
            Simple = 0,

            /// <summary>
            /// Record
            /// </summary>
            Record = 1,

            /// <summary>
            /// Array
            /// </summary>
            Array = 2,

            /// <summary>
            /// Record whose items are arrays
            /// </summary>
            StructureOfArrays = 3
        }
        #endregion
    }
}
