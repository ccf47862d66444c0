/*
 * Builds the data types of a PROFINET IO device description through a builder, and takes display
 * texts from a string reference factory. Fixed-layout structs for modules, submodules, record
 * data, interface, port, access point, redundancy, RT class 3 and timing info are added on
 * request, and most of them are added without checking whether the name already exists. IO data
 * follows one path: CreateIOStructType, then GetIODataType, then CreateIODataType. That path
 * yields an IEC base type name, a shared named type built once, or a newly named type. Two caches
 * and a shared counter let structurally equal items and item lists reuse a type generated earlier
 * instead of adding another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// The caches and counter live as long as the instance, so a type generated by one call can be
	/// returned again by a later call on the same instance.
	/// </summary>
	internal class TypeFactory
	{
		/// <summary>
		/// Both collaborators are stored as given, with no null check, and every method below
		/// dereferences them.
		/// </summary>
		internal TypeFactory(IBuilder2 builder, StringRefFactory textFactory)
		{
			this.builder = builder;
			this.textFactory = textFactory;
		}
		/// <summary>
		/// Target of every type definition. Several methods cast it to IBuilder4 and store the
		/// result in a local of the same name, which shadows this field inside those methods.
		/// </summary>
		IBuilder2 builder;
		/// <summary>
		/// Source of all component and bit display texts, and of the IO component names derived
		/// from text IDs.
		/// </summary>
		StringRefFactory textFactory;

		/// <summary>
		/// Prefix of every counter-numbered type name, giving names such as IOType_0 and IOType_1.
		/// </summary>
		private const string Type_IO_ = "IOType_";
		/// <summary>
		/// These fixed names belong to types that CreateIODataType builds at most once per builder,
		/// because it tests ContainsTypeName before creating them.
		/// </summary>
		private const string Type_Item61131_STRING = "IOType_Item61131_STRING";
		private const string Type_Item61131_WSTRING = "IOType_Item61131_WSTRING";
		private const string Type_TimeStamp = "IOType_TimeStamp";
		/// <summary>
		/// Shared by CreateIOStructType and the bit-description branch of CreateIODataType. It is
		/// post-incremented on each use and never reset, so generated numbers keep rising across
		/// all calls on this instance.
		/// </summary>
		private int ioTypeCount;
		private const string Type_NetworkTimeDiff = "IOType_NetworkTimeDiff";
		private const string Type_NetworkTime = "IOType_NetworkTime";
		private const string Type_TimeDiff = "IOType_TimeDiff";
		private const string Type_TimeDiffDate = "IOType_TimeDiffDate";
		private const string Type_TimeOfDay = "IOType_TimeOfDay";
		private const string Type_TimeOfDayDate = "IOType_TimeOfDayDate";
		private const string Type_Date = "IOType_Date";
		private const string Type_Float32Unsigned8 = "IOType_Float32Unsigned8";
		private const string Type_Unsigned8Unsigned8 = "IOType_Unsigned8Unsigned8";
		/// <summary>
		/// Input variants of the safety message trailer, holding status and CRC. They are chosen
		/// when the output flag is false.
		/// </summary>
		private const string Type_F_MessageTrailer4Byte = "IOType_F_MessageTrailer4Byte";
		private const string Type_F_MessageTrailer5Byte = "IOType_F_MessageTrailer5Byte";
		/// <summary>
		/// CRC arrays shared by the input and control trailer types of the same size: 3 bytes for
		/// the 4-byte trailer and 4 bytes for the 5-byte trailer.
		/// </summary>
		private const string Type_F_Message3ByteCRC = "F_Message_3ByteCRC";
		private const string Type_F_Message4ByteCRC = "F_Message_4ByteCRC";
		/// <summary>
		/// Output variants of the trailer, holding a control byte instead of a status byte.
		/// </summary>
		private const string Type_F_MessageTrailer4Byte_Control = "IOType_F_MessageTrailer4ByteControl";
		private const string Type_F_MessageTrailer5Byte_Control = "IOType_F_MessageTrailer5ByteControl";
		/// <summary>
		/// Bitfield types for the first trailer byte, created the first time a trailer needs them.
		/// </summary>
		private const string Type_F_StatusByte = "F_StatusByte";
		private const string Type_F_ControlByte = "F_ControlByte";

		/// <summary>
		/// Cache of generated types for single IO items. Lookups go through FindIOType, which scans
		/// with CompareDataItem rather than using key equality, so an equivalent but distinct item
		/// object still finds the earlier type.
		/// </summary>
		private readonly Dictionary<IODataTDataItem, string> ioTypeNames = new Dictionary<IODataTDataItem, string>();
		/// <summary>
		/// Cache of generated struct types for multi-item lists. Arrays as dictionary keys compare
		/// by reference, so reuse depends on the structural scan in FindIOSuperType and not on the
		/// key itself.
		/// </summary>
		private readonly Dictionary<IODataTDataItem[], string> ioSuperTypeNames = new Dictionary<IODataTDataItem[], string>();

		/// <summary>
		/// Only the identifier and default text reach the text factory; the language argument is
		/// not passed on.
		/// </summary>
		IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return textFactory.CreateStringRef(stIdentifier, stValue);
		}

		/// <summary>
		/// Same forwarding as above through GetStringRef; the fixed labels of the module, submodule
		/// and record data structs come through here.
		/// </summary>
		IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return textFactory.GetStringRef(stIdentifier, stValue);
		}

		/// <summary>
		/// Adds a new module struct on every call, with no ContainsTypeName check.
		/// ModuleIdentNumber and NumberOfSubModules are marked read-only for offline access, while
		/// SlotNumber gets no access attribute.
		/// </summary>
		internal IBuilderStructType CreateModuleType(string typeName)
		{
			IBuilderStructType type = builder.AddStructType(typeName);

			IBuilderStringRef txtModuleIdentNumber	= GetStringRef("", "ModuleIdentNumber", "Module ident number");
			IBuilderStringRef txtSlotNumber			= GetStringRef("", "SlotNumber", "Slot number");
			IBuilderStringRef txtNumberOfSubModules	= GetStringRef("", "NumberOfSubModules", "Number of submodules");

			// The returned component is cast to IBuilderComponent2 to reach
			// SetAttributeOfflineAccess; the result is used without a null check.
			IBuilderComponent2 component = type.AddComponent("ModuleIdentNumber", StdTypes.UDInt, null, txtModuleIdentNumber) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.READ);
			type.AddComponent("SlotNumber", StdTypes.UInt, null, txtSlotNumber);
			component = type.AddComponent("NumberOfSubModules", StdTypes.UInt, null, txtNumberOfSubModules) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.READ);
			return type;
		}

		internal void CreateIOxSType()
		{
			// Registers the enum IOxS on std:BYTE with a single value, BAD, whose default is 0.
			// AddEnumType is called with no ContainsTypeName check.
			IBuilderEnumType type = builder.AddEnumType("IOxS", "std:BYTE");

			IBuilderValueType valueType = builder.CreateValueType("std:BYTE");
			valueType.SetDefaultValue("0");
			// The label is created directly through the text factory, with BAD as both identifier
			// and text.
			type.AddEnum("BAD", valueType, this.textFactory.CreateStringRef("BAD", "BAD"));
		}

        /// <summary>
        /// Adds a submodule struct holding identity, addressing, safety and isochrone fields,
        /// followed by counters and the IOPS and IOCS lengths. internalSubmodule decides only
        /// whether SubslotNumber is read-only; every other access attribute is the same for all
        /// submodules.
        /// </summary>
        internal IBuilderStructType CreateSubmoduleType(string typeName, bool internalSubmodule)
        {
            IBuilderStringRef txtSubmoduleIdentNumber =	GetStringRef("", "SubmoduleIdentNumber", "Submodule ident number");
            IBuilderStringRef txtSubslotNumber =		GetStringRef("", "SubslotNumber", "Subslot number");
            IBuilderStringRef txtAPI =					GetStringRef("", "API", "API");
            IBuilderStringRef txtProfisafeSupported =	GetStringRef("", "ProfisafeSupported", "PROFIsafe supported");
            IBuilderStringRef txtIsochroneMode =		GetStringRef("", "IsochroneMode", "Isochrone mode");

            IBuilderStructType type = builder.AddStructType(typeName);

            IBuilderComponent2 component = type.AddComponent("SubmoduleIdentNumber", StdTypes.UDInt, null, txtSubmoduleIdentNumber) as IBuilderComponent2;
            component.SetAttributeOfflineAccess(AccessRight.READ);
            IBuilderComponent2 component2 = type.AddComponent("SubslotNumber", StdTypes.UInt, null, txtSubslotNumber) as IBuilderComponent2;
            if (internalSubmodule)
            {
                component2.SetAttributeOfflineAccess(AccessRight.READ);
            }
            // API is the only field here with an explicit value type, whose default is 0; the
            // other components pass null.
            IBuilderValueType apiValueType = builder.CreateValueType(StdTypes.UDInt);
            apiValueType.SetDefaultValue("0");
            IBuilderComponent2 component3 = type.AddComponent("API", StdTypes.UDInt, apiValueType, txtAPI) as IBuilderComponent2;
            component3.SetAttributeOfflineAccess(AccessRight.READ);
            IBuilderComponent2 component4 = type.AddComponent("ProfisafeSupported", StdTypes.Bool, null, txtProfisafeSupported) as IBuilderComponent2;
            component4.SetAttributeOfflineAccess(AccessRight.READ);
            // The isochrone mode type is added on first use, before the component that refers to
            // it. Later calls find it and reuse it.
            if (!builder.ContainsTypeName(Types.TIsochroneMode))
            {
                Types.AddIsochroneModeType(builder);
            }
            // IsochroneMode gets no offline access attribute, unlike most neighbouring fields.
            type.AddComponent("IsochroneMode", Types.TIsochroneMode, null, txtIsochroneMode);

            // The remaining counters and the IOPS and IOCS lengths are all marked read-only for
            // offline access.
            IBuilderStringRef txtNumberOfRecordData =	GetStringRef("", "NumberOfRecordData", "Number of record data");
            IBuilderComponent2 num = type.AddComponent("NumberOfRecordData", StdTypes.UInt, null, txtNumberOfRecordData) as IBuilderComponent2;
            num.SetAttributeOfflineAccess(AccessRight.READ);

            IBuilderStringRef txtSubmoduleProperties =	GetStringRef("", "SubmoduleProperties", "Properties of submodule");
            IBuilderComponent2 subProps = type.AddComponent("SubmoduleProperties", StdTypes.UInt, null, txtSubmoduleProperties) as IBuilderComponent2;
            subProps.SetAttributeOfflineAccess(AccessRight.READ);

            IBuilderStringRef txtIOPS_Length =	GetStringRef("", "IOPS_Length", "IOPS Length");
            IBuilderComponent2 iopsLen = type.AddComponent("IOPS_Length", StdTypes.USInt, null, txtIOPS_Length) as IBuilderComponent2;
            iopsLen.SetAttributeOfflineAccess(AccessRight.READ);

            IBuilderStringRef txtIOCS_Length =	GetStringRef("", "IOCS_Length", "IOCS Length");
            IBuilderComponent2 iocsLen = type.AddComponent("IOCS_Length", StdTypes.USInt, null, txtIOCS_Length) as IBuilderComponent2;
            iocsLen.SetAttributeOfflineAccess(AccessRight.READ);

            return type;
        }

        /// <summary>
        /// Adds one parameter record struct per distinct length, named by the record-data prefix
        /// followed by the decimal length. Lengths 4 and 12 therefore give two types, and a second
        /// call with length 4 adds nothing. The struct holds read-only Index, TransferSequence and
        /// Length fields, plus a RecordData byte array built from recordDataLength.
        /// </summary>
        public void CreateRecordDataType(uint recordDataLength)
        {
            // The int value is used both in the type name and as the array size passed to
            // BuildArrayType.
            int iRecordDataLength = (int)recordDataLength;
            string arrayName = Types.TParameterRecordData+iRecordDataLength.ToString();

            if (!builder.ContainsTypeName(arrayName))
            {
                IBuilderStructType recDataStruct = builder.AddStructType(arrayName);

                IBuilderStringRef txtIndex					= GetStringRef("", "Index", "Index");
                IBuilderStringRef txtTransferSequence		= GetStringRef("", "TransferSequence", "Transfer sequence");
                IBuilderStringRef txtRecordDataLength		= GetStringRef("", "RecordDataLength", "Record data length");
                IBuilderStringRef txtRecordData				= GetStringRef("", "RecordData", "Record data");

                IBuilderComponent2 index = recDataStruct.AddComponent("Index", StdTypes.UInt, null, txtIndex) as IBuilderComponent2;
                index.SetAttributeOfflineAccess(AccessRight.READ);

                IBuilderComponent2 transSeq = recDataStruct.AddComponent("TransferSequence", StdTypes.UInt, null, txtTransferSequence) as IBuilderComponent2;
                transSeq.SetAttributeOfflineAccess(AccessRight.READ);

                IBuilderComponent2 lengthCpt = recDataStruct.AddComponent("Length", StdTypes.UDInt, null, txtRecordDataLength) as IBuilderComponent2;
                lengthCpt.SetAttributeOfflineAccess(AccessRight.READ);

                // RecordData is the only component left without an access attribute, and it gets a
                // value type created for its array type.
                string arrayType = StdTypes.BuildArrayType(BaseTypes.Byte, iRecordDataLength);
                IBuilderValueType arrayValueType = builder.CreateValueType(arrayType);
                recDataStruct.AddComponent("RecordData", arrayType, arrayValueType, txtRecordData);
            }
        }


		/// <summary>
		/// Returns the type name for one IO data block. A single item yields its own type with no
		/// wrapping struct. Several items yield a struct with one component per item, in order, and
		/// an earlier matching list is reused. The array must hold at least one item: an empty
		/// array takes the single-item branch, and indexing element 0 throws
		/// IndexOutOfRangeException. The output flag matters only for safety trailer items.
		/// </summary>
		internal string CreateIOStructType(IODataTDataItem[] dataItems, Boolean output)
		{
			// This local shadows the field with an IBuilder4 cast, and the AddStructType call
			// below goes through it.
			IBuilder4 builder = this.builder as IBuilder4;
			if(dataItems.Length > 1)
			{
				// The reuse check runs before the counter increments, so a matching list uses up
				// no new number.
				string stSuperType = FindIOSuperType(dataItems);

				if(!string.IsNullOrEmpty(stSuperType))
				{
					return stSuperType;
				}
				// With ioTypeCount at 2, the name becomes IOType_2 and the counter moves to 3.
				stSuperType = Type_IO_ + ioTypeCount++;
				IBuilderStructType superType = builder.AddStructType(stSuperType);
				int i = 0;
                List<string> namesList = new List<string>();
                foreach (IODataTDataItem dataItem in dataItems)
                {
                    // Component names come from the item's TextId. An item with no derivable name
                    // gets data_ plus its position, so the third item becomes data_2.
                    string stName = this.textFactory.CreateIOName(dataItem.TextId);
                    if (String.IsNullOrEmpty(stName))
                    {
                        stName = "data_" + i;
                    }
                    else
                    {
                        // A repeated name gets an increasing suffix, giving Speed, Speed1, Speed2.
                        // Only names derived from TextIds are recorded in namesList; data_ names
                        // are not checked against it.
                        string uniqueName = stName;
                        int indexName = 0;
                        while (namesList.Contains(uniqueName))
                        {
                            indexName++;
                            uniqueName = stName + indexName;
                        }
                        stName = uniqueName;
                        namesList.Add(stName);
                    }
                    // The element type is resolved per item, so one component may itself receive a
                    // cached or newly generated type.
                    string stIOType = GetIODataType(dataItem, output);
                    IBuilderStringRef txtName = this.textFactory.CreateStringRef(dataItem);
                    IBuilderComponent itemComponent = superType.AddComponent(stName, stIOType, null, txtName);

                    // When the item's PN data type has a unit text, that text is attached as both
                    // identifier and display text. The as-cast result is used without a null
                    // check.
                    PNDataType type = PNDataTypeConverter.GetDataType(dataItem.DataType);
                    string stUnitText = PNDataTypeConverter.GetIOTypeUnit(type);
                    if (!string.IsNullOrEmpty(stUnitText))
                    {
                        IBuilderStringRef txtUnit = this.textFactory.GetStringRef(stUnitText, stUnitText);
                        (itemComponent as IBuilderSetUnit).SetUnit(txtUnit);
                    }
                    // i counts every item, not only the unnamed ones, so a data_ suffix always
                    // equals the item's position.
                    i++;
                }
				// The list is cached only after all components exist, keyed by the caller's array
				// reference.
				ioSuperTypeNames[dataItems] = stSuperType;
				return stSuperType;
			}
			else
			{
				// A single item gets no struct wrapper; its own type name is returned directly.
				return GetIODataType(dataItems[0], output);
			}
		}

		/// <summary>
		/// Chooses one of three paths. An item whose data type maps to a type code other than
		/// Object, and which is not used as bits, gets the IEC type name directly and no type is
		/// created. Safety trailers always go to CreateIODataType and are never cached, because
		/// their name depends on output, which the cache comparison does not record. Every other
		/// item is looked up structurally in ioTypeNames, and on a miss it is created and cached.
		/// </summary>
		internal string GetIODataType(IODataTDataItem dataItem, Boolean output)
		{
			string stIODataType = null;

			PNDataType type = PNDataTypeConverter.GetDataType(dataItem.DataType);
			TypeCode code = PNDataTypeConverter.GetTypeCode(type);
			// Setting UseAsBits sends even integer types past the primitive path and into the
			// generated bitfield path.
			if((code != TypeCode.Object) && !dataItem.UseAsBits)
			{
				stIODataType = PNDataTypeConverter.GetIecType(code);
			}
			else if((dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte) || 
				 (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte))
			{
				stIODataType = CreateIODataType(dataItem, output);
			}
			else
			{
				stIODataType = FindIOType(dataItem);

				if(String.IsNullOrEmpty(stIODataType))
				{
					stIODataType = CreateIODataType(dataItem, output);
					// An empty result is stored as well. A later lookup that returns it still
					// counts as a miss, because of the IsNullOrEmpty test above.
					ioTypeNames[dataItem] = stIODataType;
				}
			}
			return stIODataType;
		}

		/// <summary>
		/// Creates or names the type for one item and returns its name, or an empty string for item
		/// types not handled here. Three kinds of result occur: fixed-name shared types created on
		/// first need; a new uniquely named array for each string or octet item; and bitfields
		/// named either by data type or by the counter.
		/// </summary>
		string CreateIODataType(IODataTDataItem dataItem, Boolean output)
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stArrayName = String.Empty;
			switch (dataItem.DataType)
			{
				// Integer types produce a type only when UseAsBits is set; otherwise the case
				// falls through to the empty-string return.
				case DataItemTypeEnumT.Integer8:
				case DataItemTypeEnumT.Integer16:
				case DataItemTypeEnumT.Integer32:
				case DataItemTypeEnumT.Integer64:
				case DataItemTypeEnumT.Unsigned8:
				case DataItemTypeEnumT.Unsigned16:
				case DataItemTypeEnumT.Unsigned32:
				case DataItemTypeEnumT.Unsigned64:
                    if (dataItem.UseAsBits)
                    {
                        PNDataType type = PNDataTypeConverter.GetDataType(dataItem.DataType);
                        TypeCode tc = PNDataTypeConverter.GetTypeCode(type);
                        string stBaseType = PNDataTypeConverter.GetIecType(tc);

                        // Without bit descriptions there is one shared bitfield per data type,
                        // named T plus the enum member name, for example TUnsigned16. Its bits are
                        // named Bit0 upward, and its width comes from GetDataTypeBitLength.
                        if (dataItem.BitDataItem == null)
                        {
                            String stTypeName = "T" + dataItem.DataType.ToString();
                            if (!builder.ContainsTypeName(stTypeName))
                            {
                                int iLength = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
                                IBuilderBitfieldType bitfield = CreateBitFieldType2(stTypeName, stBaseType, 0, iLength, null);
                            }
                            return stTypeName;
                        }
                        else
                        {
                            // With bit descriptions, each call gets a new counter name, since the
                            // bit names differ between items. GetIODataType caches the result, so
                            // structurally equal items reuse it.
                            String stTypeName = Type_IO_ + ioTypeCount++;
                            int iLength = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
                            IBuilderBitfieldType bitfield = CreateBitFieldType2(stTypeName, stBaseType, 0, iLength, dataItem.BitDataItem);
                            return stTypeName;
                        }
                    }
                    return String.Empty;

				case DataItemTypeEnumT.VisibleString:
					// Each visible string gets a new unique array of Length bytes with bounds
					// 0..Length-1, so Length 16 gives 0..15. Equal lengths are not shared here;
					// reuse comes only from the caller's cache.
					stArrayName = builder.GetNewUniqueTypeName("TARRAY_");
					builder.AddArrayType(stArrayName, StdTypes.Byte, 0, dataItem.Length - 1);
					break;
				case DataItemTypeEnumT.OctetString:
					stArrayName = builder.GetNewUniqueTypeName("TARRAY_");
                    if(dataItem.UseAsBits)
                    {
                        // For octets used as bits, a fresh 8-bit bitfield on BYTE with generic bit
                        // names is built first. The array is then declared over that bitfield,
                        // referenced with the local prefix.
                        string bitBaseType = builder.GetNewUniqueTypeName("TBITFIELD_");
                        IBuilderBitfieldType bitfield = CreateBitFieldType2(bitBaseType, StdTypes.Byte, 0, 8, null);

                        builder.AddArrayType(stArrayName, GsdmlDeviceDescriptionConverter.PREFIX_LOCAL+":"+bitBaseType, 0, dataItem.Length - 1);
                    }
                    else
                    {
					    builder.AddArrayType(stArrayName, StdTypes.Byte, 0, dataItem.Length - 1);
                    }
					break;
				 // The input direction takes the status trailer and the output direction takes the
				 // control trailer. Each name is built only once per builder.
				 case DataItemTypeEnumT.F_MessageTrailer4Byte:
					if(!output)
					{
                        stArrayName = Type_F_MessageTrailer4Byte;
						if(!builder.ContainsTypeName(stArrayName))
						{
                            CreateTypeFMessageTrailer(dataItem.DataType);
						}
					}
					else
					{
                        stArrayName = Type_F_MessageTrailer4Byte_Control;
						if(!builder.ContainsTypeName(stArrayName))
						{
                            CreateTypeFMessageTrailer_Control(dataItem.DataType);
						}
					}
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					if(!output)
					{
						stArrayName = Type_F_MessageTrailer5Byte;
						if(!builder.ContainsTypeName(stArrayName))
						{
							CreateTypeFMessageTrailer(dataItem.DataType);
						}
					}
					else
					{
						stArrayName = Type_F_MessageTrailer5Byte_Control;
						if(!builder.ContainsTypeName(stArrayName))
						{
							CreateTypeFMessageTrailer_Control(dataItem.DataType);
						}
					}
					break;
				// Value and Status, each one byte, in a single shared struct.
				case DataItemTypeEnumT.Unsigned8Unsigned8:
					stArrayName = Type_Unsigned8Unsigned8;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTypeUnsigned8Unsigned8();
					}
					break;
				// Float32Status8 and Float32Unsigned8 share one struct made of a REAL value and a
				// status byte.
				case DataItemTypeEnumT.Float32Status8:
				case DataItemTypeEnumT.Float32Unsigned8:
					stArrayName = Type_Float32Unsigned8;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTypeFloat32Unsigned8();
					}
					break;
				// Each date and time item kind maps to one fixed-name struct, built the first time
				// it is needed.
				case DataItemTypeEnumT.Date:
					stArrayName = Type_Date;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateDate();
					}
					break;
				case DataItemTypeEnumT.TimeOfDaywithdateindication:
					stArrayName = Type_TimeOfDayDate;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTimeOfDayWithDate();
					}
					break;
				case DataItemTypeEnumT.TimeOfDaywithoutdateindication:
					stArrayName = Type_TimeOfDay;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTimeOfDay();
					}
					break;
				case DataItemTypeEnumT.TimeDifferencewithdateindication:
					stArrayName = Type_TimeDiffDate;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTimeDiffWithDate();
					}
					break;
				case DataItemTypeEnumT.TimeDifferencewithoutdateindication:
					stArrayName = Type_TimeDiff;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateTimeDiff();
					}
					break;
				case DataItemTypeEnumT.NetworkTime:
					stArrayName = Type_NetworkTime;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateNetworkTime();
					}
					break;
				case DataItemTypeEnumT.NetworkTimeDifference:
					stArrayName = Type_NetworkTimeDiff;
					if(!builder.ContainsTypeName(stArrayName))
					{
						CreateNetworkTimeDiff();
					}
					break;
				// Handled like VisibleString: a new byte array of Length elements for each call.
				case DataItemTypeEnumT.UnicodeString8:
					stArrayName = builder.GetNewUniqueTypeName("TARRAY_");
					builder.AddArrayType(stArrayName, StdTypes.Byte, 0, dataItem.Length - 1);
					break;
				// For STRING, entries is Length minus 3, clamped at 0. It becomes both the
				// MaxLength default and the upper array bound, so the array holds entries+1 bytes;
				// Length 10 gives 7, making 1+1+8 = 10 bytes. The name is fixed, so the first item
				// that creates the type sets MaxLength and the array size for every later STRING
				// item in this builder.
				case DataItemTypeEnumT.Item61131_STRING:
					stArrayName = Type_Item61131_STRING;
					if(!builder.ContainsTypeName(stArrayName))
					{
						int entries = (int)dataItem.Length - 3;
						if(entries < 0)
						{
							entries = 0;
						}
						IBuilderStructType t = builder.AddStructType(Type_Item61131_STRING);
						DevdescStructBuilder strct = new DevdescStructBuilder(t, textFactory);
						IBuilderValueType maxLen = builder.CreateValueType(StdTypes.Byte);
						maxLen.SetDefaultValue(entries.ToString());
						strct.AddComponent("MaxLength", StdTypes.Byte, maxLen);
						strct.AddComponent("ActualLength", StdTypes.Byte, null);
						strct.AddComponent("SBCString", String.Format("std:ARRAY[0..{0}] OF BYTE", entries), null);
					}
					break;
				case DataItemTypeEnumT.Item61131_WSTRING:
					stArrayName = Type_Item61131_WSTRING;
					if(!builder.ContainsTypeName(stArrayName))
					{
						// For WSTRING, Length 20 gives (20-4)/2-1 = 7, an array 0..7 of 8 UINTs
						// behind two UINT header fields. Lengths 4 and 5 both compute -1 and are
						// clamped to 0. As with STRING, the fixed name keeps the first layout.
						int entries = ((int)dataItem.Length - 4) / 2 - 1;
						if(entries < 0)
						{
							entries = 0;
						}
						IBuilderStructType t = builder.AddStructType(Type_Item61131_WSTRING);
						DevdescStructBuilder strct = new DevdescStructBuilder(t, textFactory);
						IBuilderValueType maxLen = builder.CreateValueType(StdTypes.UInt);
						maxLen.SetDefaultValue(entries.ToString());
						strct.AddComponent("MaxLength", StdTypes.UInt, maxLen);
						strct.AddComponent("ActualLength", StdTypes.UInt, null);
						strct.AddComponent("DBCString", String.Format("std:ARRAY[0..{0}] OF UINT", entries), null);
					}
					break;
				// Both timestamp kinds share one struct: Status and SecondsHigh as UINT, then
				// SecondsLow and Nanoseconds as UDINT.
				case DataItemTypeEnumT.TimeStamp:
				case DataItemTypeEnumT.TimeStampDifference:
					stArrayName = Type_TimeStamp;
					if(!builder.ContainsTypeName(stArrayName))
					{
						IBuilderStructType type2 = builder.AddStructType(Type_TimeStamp);
						DevdescStructBuilder strct = new DevdescStructBuilder(type2, textFactory);
						strct.AddComponent("Status", "std:UINT", null);
						strct.AddComponent("SecondsHigh", "std:UINT", null);
						strct.AddComponent("SecondsLow", "std:UDINT", null);
						strct.AddComponent("Nanoseconds", "std:UDINT", null);
					}
					break;
                // Handled like VisibleString: a new byte array of Length elements for each call.
                case DataItemTypeEnumT.OctetString_S:
                    stArrayName = builder.GetNewUniqueTypeName("TARRAY_");
                    builder.AddArrayType(stArrayName, StdTypes.Byte, 0, dataItem.Length - 1);
                    break;
                // The name here is a literal rather than one of the class constants. The struct
                // holds a two-byte Value array followed by a Status byte.
                case DataItemTypeEnumT.OctetString2Unsigned8:
                    {
                        stArrayName = "IOType_OctetString2Unsigned8";
                        if (!builder.ContainsTypeName(stArrayName))
                        {
                            IBuilderStructType type2 = builder.AddStructType(stArrayName);
                            DevdescStructBuilder strct = new DevdescStructBuilder(type2, textFactory);
                            strct.AddComponent("Value", "std:ARRAY[0..1] OF BYTE", null);
                            strct.AddComponent("Status", "std:BYTE", null);
                        }
                    }
                    break;
                // Unhandled item types return an empty string. GetIODataType passes that empty
                // string back to its caller as the type name.
                default:
                    stArrayName = String.Empty;
                    break;
            }

            return stArrayName;
        }

		/// <summary>
		/// Returns the first structurally equal cached item's type, in dictionary enumeration
		/// order, or null when the cache holds no match. The cost is linear in the cache size.
		/// </summary>
		string FindIOType(IODataTDataItem dataItem)
		{
			foreach(KeyValuePair<IODataTDataItem, string> child in ioTypeNames)
			{
				if(CompareDataItem(dataItem, child.Key))
					return child.Value;
			}
			return null;
		}

		/// <summary>
		/// Same linear scan as FindIOType, but over cached item lists, returning null when none
		/// matches.
		/// </summary>
		string FindIOSuperType(IODataTDataItem[] dataItems)
		{
			foreach(KeyValuePair<IODataTDataItem[], string> child in ioSuperTypeNames)
			{
				if(CompareDataItems(dataItems, child.Key))
					return child.Value;
			}
			return null;
		}
		
		/// <summary>
		/// Two lists match only when they have equal length and, position by position, equal TextId
		/// and a passing CompareDataItem. The same items in a different order therefore count as
		/// different.
		/// </summary>
		bool CompareDataItems(IODataTDataItem[] items1, IODataTDataItem[] items2)
		{
			if(items1.Length == items2.Length)
			{
				for(int i = 0; i < items1.Length; ++i)
				{
					if(items1[i].TextId == items2[i].TextId)
					{
						if(!CompareDataItem(items1[i], items2[i]))
							return false;
					}
					else
						return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Items must share DataType, Length and UseAsBits. Past that check, items with no bit
		/// descriptions on either side are equal. A safety trailer with any bit descriptions is
		/// never equal. Two bit arrays of the same count are equal when each pair at the same index
		/// has the same BitOffset and TextId. In every other case, including one side null or
		/// counts that differ, the result is false.
		/// </summary>
		bool CompareDataItem(IODataTDataItem item1, IODataTDataItem item2)
		{
			if((item1.DataType == item2.DataType) && (item1.Length == item2.Length) && item1.UseAsBits == item2.UseAsBits)
			{
                if(item1.BitDataItem == null && item2.BitDataItem == null)
                {
				    return true;
                }
                else if((item1.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte) || 
                    (item1.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte))
                {
                    return false;
                }
                else if(item1.BitDataItem != null && 
                        item2.BitDataItem != null && 
                        item1.BitDataItem.Length == item2.BitDataItem.Length)
                {
                    // Bit descriptions are compared by index, so the same bits listed in a
                    // different order count as different.
                    for(int i = 0; i < item1.BitDataItem.Length; ++i)
                    {
                        if( (item1.BitDataItem[i].BitOffset != item2.BitDataItem[i].BitOffset) || 
                            (item1.BitDataItem[i].TextId != item2.BitDataItem[i].TextId))
                        {
                            return false;
                        }
                    }
                    return true;
                }
			}
			return false;
		}

        /// <summary>
        /// NetworkTimeDiff and NetworkTime have the same layout, sec and fraction as UDINT, and the
        /// same text IDs; only the type name differs. Neither checks for an existing name, and
        /// CreateIODataType performs that check before calling them.
        /// </summary>
        string CreateNetworkTimeDiff()
		{
			string stType = Type_NetworkTimeDiff;
			IBuilderStructType struct1 = builder.AddStructType(stType);

            IBuilderStringRef sec = textFactory.GetStringRef("NetworkTime_sec", "sec");
			struct1.AddComponent("sec", StdTypes.UDInt, null, sec);

            IBuilderStringRef frac = textFactory.GetStringRef("NetworkTime_fraction", "fraction");
			struct1.AddComponent("fraction", StdTypes.UDInt, null, frac);

			return stType;
		}

		string CreateNetworkTime()
		{
			string stType = Type_NetworkTime;
			IBuilderStructType struct1 = builder.AddStructType(stType);

            IBuilderStringRef sec = textFactory.GetStringRef("NetworkTime_sec", "sec");
            struct1.AddComponent("sec", StdTypes.UDInt, null, sec);

            IBuilderStringRef frac = textFactory.GetStringRef("NetworkTime_fraction", "fraction");
            struct1.AddComponent("fraction", StdTypes.UDInt, null, frac);

			return stType;
		}

		/// <summary>
		/// TimeDiff holds only ms as UDINT. Its date variant below adds days as UINT. The TimeOfDay
		/// pair has the same layouts under different names.
		/// </summary>
		string CreateTimeDiff()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_TimeDiff;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef ms = this.textFactory.GetStringRef("TimeOfDay_ms", "ms");
			struct1.AddComponent("ms", StdTypes.UDInt, null, ms);

			return stType;
		}

		string CreateTimeDiffWithDate()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_TimeDiffDate;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef ms = this.textFactory.GetStringRef("TimeOfDay_ms", "ms");
			struct1.AddComponent("ms", StdTypes.UDInt, null, ms);

			IBuilderStringRef days = this.textFactory.GetStringRef("TimeOfDay_days", "days");
			struct1.AddComponent("days", StdTypes.UInt, null, days);

			return stType;
		}

		string CreateTimeOfDay()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_TimeOfDay;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef ms = this.textFactory.GetStringRef("TimeOfDay_ms", "ms");
			struct1.AddComponent("ms",  StdTypes.UDInt, null, ms);

			return stType;
		}

		string CreateTimeOfDayWithDate()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_TimeOfDayDate;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef ms = this.textFactory.GetStringRef("TimeOfDay_ms", "ms");
			struct1.AddComponent("ms", StdTypes.UDInt, null, ms);

			IBuilderStringRef days = this.textFactory.GetStringRef("TimeOfDay_days", "days");
			struct1.AddComponent("days", StdTypes.UInt, null, days);

			return stType;
		}

		/// <summary>
		/// Milliseconds is UINT, followed by five USINT fields running from Minutes to Year, with
		/// texts keyed by Date_ identifiers.
		/// </summary>
		string CreateDate()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_Date;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef ms = this.textFactory.GetStringRef("Date_ms", "Milliseconds");
			struct1.AddComponent("Milliseconds", StdTypes.UInt, null, ms);

			IBuilderStringRef min = this.textFactory.GetStringRef("Date_min", "Minutes");
			struct1.AddComponent("Minutes", StdTypes.USInt, null, min);

			IBuilderStringRef hours = this.textFactory.GetStringRef("Date_hours", "Hours");
			struct1.AddComponent("Hours", StdTypes.USInt, null, hours);

			IBuilderStringRef days = this.textFactory.GetStringRef("Date_days", "Day");
			struct1.AddComponent("Day", StdTypes.USInt, null, days);

			IBuilderStringRef months = this.textFactory.GetStringRef("Date_months", "Month");
			struct1.AddComponent("Month", StdTypes.USInt, null, months);

			IBuilderStringRef years = this.textFactory.GetStringRef("Date_years", "Year");
			struct1.AddComponent("Year", StdTypes.USInt, null, years);

			return stType;
		}

		/// <summary>
		/// Value is REAL and Status is BYTE, with the same StructValue and StructStatus text IDs
		/// that the Unsigned8Unsigned8 struct uses.
		/// </summary>
		string CreateTypeFloat32Unsigned8()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_Float32Unsigned8;
			IBuilderStructType struct1 = builder.AddStructType(stType);

            IBuilderStringRef sVal = this.textFactory.GetStringRef("StructValue", "Value");
            struct1.AddComponent("Value", StdTypes.Real, null, sVal);

            IBuilderStringRef sStatus = this.textFactory.GetStringRef("StructStatus", "Status");
            struct1.AddComponent("Status", StdTypes.Byte, null, sStatus);

			return stType;
		}

		string CreateTypeUnsigned8Unsigned8()
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = Type_Unsigned8Unsigned8;
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef sVal = this.textFactory.GetStringRef("StructValue", "Value");
			struct1.AddComponent("Value", StdTypes.Byte, null, sVal);
			
			IBuilderStringRef sStatus = this.textFactory.GetStringRef("StructStatus", "Status");
			struct1.AddComponent("Status", StdTypes.Byte, null, sStatus);

			return stType;
		}

		/// <summary>
		/// Builds the input trailer struct: an F_StatusByte bitfield followed by a CRC array. The
		/// 4-byte trailer is 1 status byte plus CRC bytes 0..2. The 5-byte trailer is 1 plus CRC
		/// bytes 0..3. Any other type value leaves the name empty and adds no CRC component.
		/// </summary>
		internal string CreateTypeFMessageTrailer(DataItemTypeEnumT type)
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = String.Empty;
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					stType = Type_F_MessageTrailer4Byte;
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					stType = Type_F_MessageTrailer5Byte;
					break;
			}
			
			IBuilderStructType struct1 = builder.AddStructType(stType);
			IBuilderStringRef sStatus = this.textFactory.GetStringRef("f_message_status", "Status");

			// The status bitfield is created the first time any trailer needs it, before the
			// Status component refers to it.
			if(!builder.ContainsTypeName(Type_F_StatusByte))
			{
				CreateFStatusByte();
			}

			struct1.AddComponent("Status", Type_F_StatusByte, null, sStatus);

			IBuilderStringRef sCRC = this.textFactory.GetStringRef("f_message_crc", "CRC");
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					// The CRC arrays get their own existence check, because the input and control
					// trailer types of the same size use the same array names.
					if (!builder.ContainsTypeName(Type_F_Message3ByteCRC))
					{
						builder.AddArrayType(Type_F_Message3ByteCRC, StdTypes.Byte, 0, 2);
					}
					struct1.AddComponent("CRC", Type_F_Message3ByteCRC, null, sCRC);
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					if (!builder.ContainsTypeName(Type_F_Message4ByteCRC))
					{
						builder.AddArrayType(Type_F_Message4ByteCRC, StdTypes.Byte, 0, 3);
					}
					struct1.AddComponent("CRC", Type_F_Message4ByteCRC, null, sCRC);
					break;
			}

			return stType;
		}

		/// <summary>
		/// Output counterpart of CreateTypeFMessageTrailer, with the same sizing rules. Its first
		/// component is the F_ControlByte bitfield instead of the status byte.
		/// </summary>
		internal string CreateTypeFMessageTrailer_Control(DataItemTypeEnumT type)
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = String.Empty;
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					stType = Type_F_MessageTrailer4Byte_Control;
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					stType = Type_F_MessageTrailer5Byte_Control;
					break;
			}
			
			IBuilderStructType struct1 = builder.AddStructType(stType);
			IBuilderStringRef sControl = this.textFactory.GetStringRef("f_message_control", "Control");

			if(!builder.ContainsTypeName(Type_F_ControlByte))
			{
				CreateFControlByte();
			}

			struct1.AddComponent("Control", Type_F_ControlByte, null, sControl);

			IBuilderStringRef sCRC = this.textFactory.GetStringRef("f_message_crc", "CRC");
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					if (!builder.ContainsTypeName(Type_F_Message3ByteCRC))
					{
						builder.AddArrayType(Type_F_Message3ByteCRC, StdTypes.Byte, 0, 2);
					}
					struct1.AddComponent("CRC", Type_F_Message3ByteCRC, null, sCRC);
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					if (!builder.ContainsTypeName(Type_F_Message4ByteCRC))
					{
						builder.AddArrayType(Type_F_Message4ByteCRC, StdTypes.Byte, 0, 3);
					}
					struct1.AddComponent("CRC", Type_F_Message4ByteCRC, null, sCRC);
					break;
			}

			return stType;
		}

		/// <summary>
		/// Eight named bits on a BYTE base, added in the listed order. Each is added with null as
		/// its second argument.
		/// </summary>
		void CreateFStatusByte()
		{
			IBuilderBitfieldType bitfield = builder.AddBitfieldType(Type_F_StatusByte, StdTypes.Byte);
			DevdescBitfieldBuilder field = new DevdescBitfieldBuilder(bitfield, textFactory);
			field.AddBit("iPar_OK", null);
			field.AddBit("Device_Fault", null);
			field.AddBit("CE_CRC", null);
			field.AddBit("WD_timeout", null);
			field.AddBit("FV_activated", null);
			field.AddBit("Toggle_d", null);
			field.AddBit("cons_nr_R", null);
			field.AddBit("BaseID_Active_d", null);
		}

		/// <summary>
		/// Same form as F_StatusByte, with the eight control bit names.
		/// </summary>
		void CreateFControlByte()
		{
			IBuilderBitfieldType bitfield = builder.AddBitfieldType(Type_F_ControlByte, StdTypes.Byte);
			DevdescBitfieldBuilder field = new DevdescBitfieldBuilder(bitfield, textFactory);
			field.AddBit("iPar_EN", null);
			field.AddBit("OA_Req", null);
			field.AddBit("R_cons_nr", null);
			field.AddBit("Use_TO2", null);
			field.AddBit("activate_FV", null);
			field.AddBit("Toggle_h", null);
			field.AddBit("ChF_Ack", null);
			field.AddBit("Loopcheck", null);
		}

		/// <summary>
		/// Produces the same control trailer names as CreateTypeFMessageTrailer_Control. Its first
		/// component, however, is a plain BYTE named Status carrying the control text, instead of
		/// the F_ControlByte bitfield.
		/// </summary>
		internal string CreateTypeFMessageTrailerControl(DataItemTypeEnumT type)
		{
			IBuilder4 builder = this.builder as IBuilder4;
			string stType = String.Empty;
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					stType = Type_F_MessageTrailer4Byte_Control;
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					stType = Type_F_MessageTrailer5Byte_Control;
					break;
			}
			IBuilderStructType struct1 = builder.AddStructType(stType);

			IBuilderStringRef sStatus = this.textFactory.GetStringRef("f_message_control", "Control");
			struct1.AddComponent("Status", StdTypes.Byte, null, sStatus);

			IBuilderStringRef sCRC = this.textFactory.GetStringRef("f_message_crc", "CRC");
			switch (type)
			{
				case DataItemTypeEnumT.F_MessageTrailer4Byte:
					if (!builder.ContainsTypeName(Type_F_Message3ByteCRC))
					{
						builder.AddArrayType(Type_F_Message3ByteCRC, StdTypes.Byte, 0, 2);
					}
					struct1.AddComponent("CRC", Type_F_Message3ByteCRC, null, sCRC);
					break;
				case DataItemTypeEnumT.F_MessageTrailer5Byte:
					if (!builder.ContainsTypeName(Type_F_Message4ByteCRC))
					{
						builder.AddArrayType(Type_F_Message4ByteCRC, StdTypes.Byte, 0, 3);
					}
					struct1.AddComponent("CRC", Type_F_Message4ByteCRC, null, sCRC);
					break;
			}
			return stType;
		}

		/// <summary>
		/// Static mapping from the integer and float item types to IEC type names: Float32 to Real
		/// and Float64 to LReal. Every other type maps to an empty string, and no instance state is
		/// used.
		/// </summary>
		internal static string GetIecType(DataItemTypeEnumT type)
		{
			switch (type)
			{
				case DataItemTypeEnumT.Integer8:
					return StdTypes.SInt;
				case DataItemTypeEnumT.Integer16:
					return StdTypes.Int;
				case DataItemTypeEnumT.Integer32:
					return StdTypes.DInt;
				case DataItemTypeEnumT.Integer64:
					return StdTypes.LInt;
				case DataItemTypeEnumT.Unsigned8:
					return StdTypes.USInt;
				case DataItemTypeEnumT.Unsigned16:
					return StdTypes.UInt;
				case DataItemTypeEnumT.Unsigned32:
					return StdTypes.UDInt;
				case DataItemTypeEnumT.Unsigned64:
					return StdTypes.ULInt;
				case DataItemTypeEnumT.Float32:
					return StdTypes.Real;
				case DataItemTypeEnumT.Float64:
					return StdTypes.LReal;
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Adds a bitfield over baseType with one BOOL per position from start to start+length-1. A
		/// bit description with the matching BitOffset supplies the name, deduplicated with a
		/// numeric suffix, and the display text. Otherwise the bit is named Bit plus its index,
		/// with a text keyed by that name. When bitItems is given, undescribed positions are
		/// hidden; 8 bits described only at 0 and 3 leave Bit1, Bit2 and Bit4 to Bit7 hidden.
		/// </summary>
		IBuilderBitfieldType CreateBitFieldType2(string name, string baseType, int start, int length, IODataTDataItemBitDataItem[] bitItems)
		{
			IBuilderBitfieldType bitfield = builder.AddBitfieldType(name, baseType);
            List<String> nameList = new List<string>();
			for(int i = start; i < start + length; ++i)
			{
                string stName = null;
				IBuilderStringRef bitName = null;
                IODataTDataItemBitDataItem item = null;
                if (bitItems != null)
                {
                    // Array.Find returns the first match, so for a duplicated offset only the
                    // first description is used.
                    item = Array.Find(bitItems, match => match.BitOffset == i);
                    if (item != null)
                    {
                        // A description with no derivable name still supplies the display text,
                        // but the bit keeps its Bit-plus-index name.
                        string oriName = this.textFactory.CreateIOName(item.TextId);
                        if (!string.IsNullOrEmpty(oriName))
                        {
                            string uniqueName = oriName;
                            int indexName = 0;
                            while (nameList.Contains(uniqueName))
                            {
                                indexName++;
                                uniqueName = oriName + indexName;
                            }
                            stName = uniqueName;
                            nameList.Add(stName);
                        }
                        bitName = this.textFactory.CreateStringRef(item);
                    }
                }
                if (stName == null)
                {
                    stName = String.Format("Bit{0}", i);
                }
                if (bitName == null)
                {
                    bitName = this.textFactory.GetStringRef(stName, stName);
                }
                IBuilderComponent comp = bitfield.AddComponent(stName, StdTypes.Bool, null, bitName);
                // Hiding happens only when descriptions are supplied; a generic bitfield built
                // with null shows every bit.
                if (bitItems != null )
                {
                    if(item == null && comp is IBuilderComponent2)
                    {
                        IBuilderComponent2 comp2 = comp as IBuilderComponent2;
                        comp2.SetAttributeOfflineAccess(AccessRight.HIDDEN);
                    }
                }
			}
			return bitfield;
		}

		/// <summary>
		/// Simpler variant that always counts from 0 and always names bits Bit plus the index.
		/// Descriptions supply only display texts, and no bit is hidden.
		/// </summary>
		IBuilderBitfieldType CreateBitFieldType(string name, string baseType, int length, IODataTDataItemBitDataItem[] bitItems)
		{
			IBuilderBitfieldType bitfield = builder.AddBitfieldType(name, baseType);
			for(int i = 0; i < length; ++i)
			{
				string stName = String.Format("Bit{0}", i);
				IBuilderStringRef bitName = null;
                if(bitItems != null)
                {
                    IODataTDataItemBitDataItem item = Array.Find(bitItems, match => match.BitOffset == i);
                    if (item != null)
                    {
                        bitName = this.textFactory.CreateStringRef(item);
                    }
                }
                if (bitName == null)
                {
                    bitName = this.textFactory.GetStringRef(stName, stName);
                }
				IBuilderComponent comp = bitfield.AddComponent(stName, StdTypes.Bool, null, bitName);
			}
			return bitfield;
		}

		/// <summary>
		/// Adds the interface submodule info struct with structVersion defaulting to 3. It holds
		/// XBit capability flags, two UINT values, a nested MediaRedundancy struct and trailing
		/// byte fields. Both AddStructType calls are made without an existence check.
		/// </summary>
		internal IBuilderStructType CreateInterfaceSubmoduleType()
		{

            IBuilderStructType type = builder.AddStructType(Types.TInterfaceSubmodule);
            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
			IBuilderValueType structVersion = builder.CreateValueType(StdTypes.UDInt);
			structVersion.SetDefaultValue("3");
			strct.AddComponent("structVersion",						StdTypes.UDInt, structVersion);
            strct.AddComponent("NetworkComponentDiagnosisSupported", StdTypes.XBit, null);
			strct.AddComponent("DCP_HelloSupported", StdTypes.XBit, null);
			strct.AddComponent("PTP_BoundarySupported", StdTypes.XBit, null);
			strct.AddComponent("DCP_BoundarySupported", StdTypes.XBit, null);
            strct.AddComponent("MulticastBoundarySupported", StdTypes.XBit, null);
            strct.AddComponent("ParameterizationDisallowed", StdTypes.XBit, null);
            strct.AddComponent("DelayMeasurementSupported", StdTypes.XBit, null);
            strct.AddComponent("PDEV_CombinedObjectSupported", StdTypes.XBit, null);
            strct.AddComponent("StartupModeAdvanced_supp", StdTypes.XBit, null);
            strct.AddComponent("StartupModeLegacy_supp", StdTypes.XBit, null);
            strct.AddComponent("PullModuleAlarmSupported", StdTypes.XBit, null);
            strct.AddComponent("UsesStaticARP_CacheEntries", StdTypes.XBit, null);
            strct.AddComponent("IM5_Supported", StdTypes.XBit, null);
            strct.AddComponent("TimeSynchronisationSpecified", StdTypes.XBit, null);
            strct.AddComponent("MediaRedundancySpecified", StdTypes.XBit, null);
            strct.AddComponent("dummy5", StdTypes.XBit, null);
			strct.AddComponent("MaxFrameStartTime", StdTypes.UInt, null);
			strct.AddComponent("MinNRT_Gap", StdTypes.UInt, null);

            // The MediaRedundancy type is defined partway through the outer struct, before the
            // component below that refers to it.
            IBuilderStructType media = builder.AddStructType(Types.TMediaRedundancy);
            DevdescStructBuilder mediaStrct = new DevdescStructBuilder(media, this.textFactory);
            mediaStrct.AddComponent("SupportedRole", StdTypes.Byte, null);
            mediaStrct.AddComponent("SupportedMultipleRole", StdTypes.Byte, null);
            mediaStrct.AddComponent("MaxMRP_Instances", StdTypes.Byte, null);
            mediaStrct.AddComponent("MRPD_Supported", StdTypes.XBit, null);
            mediaStrct.AddComponent("MRT_Supported", StdTypes.XBit, null);
            mediaStrct.AddComponent("AdditionalProtocolsSupported", StdTypes.XBit, null);
            mediaStrct.AddComponent("dummy1", StdTypes.XBit, null);
            mediaStrct.AddComponent("dummy2", StdTypes.XBit, null);
            mediaStrct.AddComponent("dummy3", StdTypes.XBit, null);
            mediaStrct.AddComponent("dummy4", StdTypes.XBit, null);
            mediaStrct.AddComponent("dummy5", StdTypes.XBit, null);

            strct.AddComponent("MediaRedundancy", Types.TMediaRedundancy, null);
			strct.AddComponent("align1", StdTypes.Byte, null);
            strct.AddComponent("align2", StdTypes.Byte, null);
			strct.AddComponent("SupportedRT_Classes", StdTypes.Byte, null);
			strct.AddComponent("SupportedProtocols", StdTypes.Byte, null);
			strct.AddComponent("Writeable_IM_Records", StdTypes.Byte, null);

			return type;
        }

        /// <summary>
        /// The name ends in the count of send clock values, so 5 values give the TimingPropertiesT
        /// prefix plus _5. Each count gets one type, and the name is returned whether or not a type
        /// was created. The SendClock array is sized to that count.
        /// </summary>
        internal string CreateTimingPropertiesType(TimingProperties timing)
        {
            int nSize = timing.SendClockValues.Length;
            string name = Types.TimingPropertiesT + "_" + nSize;

            if (!builder.ContainsTypeName(name))
            {
                IBuilderStructType type = builder.AddStructType(name);

                DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
                IBuilderValueType structVersion = builder.CreateValueType(StdTypes.UDInt);
                structVersion.SetDefaultValue("1");

                strct.AddComponent("structVersion", StdTypes.UDInt, structVersion);
                strct.AddComponent("ReductionRatio", StdTypes.UInt, null);
                strct.AddComponent("ReductionRatioPow2", StdTypes.UInt, null);
                strct.AddComponent("ReductionRatioNonPow2", StdTypes.UInt, null);
                strct.AddComponent("PreferredSendClock", StdTypes.UInt, null);
                strct.AddComponent("SendClockCount", StdTypes.UInt, null);

                string arrayType = StdTypes.BuildArrayType(BaseTypes.UInt, nSize);
                IBuilderValueType arrayValueType = builder.CreateValueType(arrayType);
                // SendClock is added directly on the type with an explicit text, unlike the fields
                // above, which go through the struct builder.
                type.AddComponent("SendClock", arrayType, arrayValueType, this.textFactory.GetStringRef("SendClock", "SendClock"));
            }
            return name;
        }

		/// <summary>
		/// Adds the port submodule info struct, with structVersion defaulting to 1, two UINT delay
		/// fields, a capability byte and XBit flags.
		/// </summary>
		internal IBuilderStructType CreatePortSubmoduleType()
		{
            IBuilderStructType type = builder.AddStructType(Types.TPortSubmodule);
            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
			IBuilderValueType structVersion = builder.CreateValueType(StdTypes.UDInt);
			structVersion.SetDefaultValue("1");
			strct.AddComponent("structVersion",				StdTypes.UDInt, structVersion);
			strct.AddComponent("MaxPortTxDelay",			StdTypes.UInt, null);
			strct.AddComponent("MaxPortRxDelay",			StdTypes.UInt, null);
			strct.AddComponent("LinkStateDiagnosisCapability", StdTypes.Byte, null);
			strct.AddComponent("PortDeactivationSupported", StdTypes.XBit, null);
			strct.AddComponent("PowerBudgetControlSupported", StdTypes.XBit, null);
			strct.AddComponent("SupportsRingportConfig",	StdTypes.XBit, null);
			strct.AddComponent("IsDefaultRingport",			StdTypes.XBit, null);
            strct.AddComponent("ParameterizationDisallowed", StdTypes.XBit, null);
            strct.AddComponent("CheckMAUTypeSupported",		StdTypes.XBit, null);
            strct.AddComponent("ShortPreamble100MBitSupported", StdTypes.XBit, null);
			strct.AddComponent("dummy1",					StdTypes.XBit, null);

			return type;
		}

        /// <summary>
        /// Adds the access point info struct with structVersion defaulting to 3, followed by size
        /// and timing values, XBit capability flags and trailing UINT and byte fields.
        /// </summary>
        internal IBuilderStructType CreateDAPType()
        {
            IBuilderStructType type = builder.AddStructType(Types.TDeviceAccessPointInfo);
            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
			IBuilderValueType structVersion = builder.CreateValueType(StdTypes.Byte);
			structVersion.SetDefaultValue("3");

			strct.AddComponent("structVersion",				StdTypes.UDInt, structVersion);
			strct.AddComponent("MaxSupportedRecordSize",	StdTypes.UDInt, null);
			strct.AddComponent("PowerOnToCommReady",		StdTypes.UDInt, null);
			strct.AddComponent("RemoteApplicationTimeout",	StdTypes.UInt, null);
            strct.AddComponent("ParameterizationSpeedupSupported", StdTypes.XBit, null);
            strct.AddComponent("NameOfStationNotTransferable", StdTypes.XBit, null);
			strct.AddComponent("SharedDeviceSupported",		StdTypes.XBit, null);
			strct.AddComponent("SharedInputSupported",		StdTypes.XBit, null);
			strct.AddComponent("DeviceAccessSupported",		StdTypes.XBit, null);
			strct.AddComponent("AutoConfigurationSupported", StdTypes.XBit, null);
			strct.AddComponent("CIR_Supported",				StdTypes.XBit, null);
			strct.AddComponent("PrmBeginPrmEndSequenceSupported", StdTypes.XBit, null);
			strct.AddComponent("LLDP_NoD_Supported",		StdTypes.XBit, null);
			strct.AddComponent("IO_SupervisorSupported",	StdTypes.XBit, null);
			strct.AddComponent("CheckDeviceID_Allowed",		StdTypes.XBit, null);
			strct.AddComponent("IOXS_Required",				StdTypes.XBit, null);
            strct.AddComponent("PROFIenergyASE_Supported",	StdTypes.XBit, null);
			strct.AddComponent("AssetManagement",			StdTypes.XBit, null);
			strct.AddComponent("dummy3",					StdTypes.XBit, null);
			strct.AddComponent("dummy4",					StdTypes.XBit, null);
			strct.AddComponent("ResetToFactoryModes",		StdTypes.UInt, null);
			strct.AddComponent("AddressAssignment",			StdTypes.Byte, null);
			strct.AddComponent("PNIO_Version",				StdTypes.UInt, null);
			strct.AddComponent("NumberOfSubmodules",		StdTypes.UInt, null);
            return type;
        }

        /// <summary>
        /// Adds the system redundancy info struct with structVersion defaulting to 1, a DeviceTypes
        /// byte, eight XBit flags and the timing and count fields.
        /// </summary>
        internal IBuilderStructType CreateSRType()
        {
            IBuilderStructType type = builder.AddStructType(Types.TSystemRedundancyInfo);
            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
            IBuilderValueType structVersion = builder.CreateValueType(StdTypes.Byte);
            structVersion.SetDefaultValue("1");
            strct.AddComponent("structVersion", StdTypes.UDInt, structVersion);

            strct.AddComponent("DeviceTypes",						StdTypes.Byte, null);
            strct.AddComponent("PrimaryAR_OnBothNAPsSupported",		StdTypes.XBit, null);
            strct.AddComponent("RT_InputOnBackupAR_Supported",		StdTypes.XBit, null);
            strct.AddComponent("DataInvalidOnBackupAR_Supported",	StdTypes.XBit, null);
            strct.AddComponent("bit3",						StdTypes.XBit, null);
            strct.AddComponent("bit4",						StdTypes.XBit, null);
            strct.AddComponent("bit5",						StdTypes.XBit, null);
            strct.AddComponent("bit6",						StdTypes.XBit, null);
            strct.AddComponent("bit7",						StdTypes.XBit, null);
            strct.AddComponent("MaxSwitchOverTime",			StdTypes.UInt, null);
            strct.AddComponent("NumberOfAR_Sets",			StdTypes.Byte, null);
            strct.AddComponent("MindRDHT",					StdTypes.UInt, null);
            strct.AddComponent("S2MaxInputOnBackupDelay",	StdTypes.UInt, null);
            strct.AddComponent("R2MaxInputOnBackupDelay",	StdTypes.UInt, null);

            return type;
        }

        /// <summary>
        /// Adds the RT class 3 properties struct with structVersion defaulting to 1, eight XBit
        /// flags and the UINT, byte and UDINT limits that follow.
        /// </summary>
        internal IBuilderStructType CreateRTClass3Type()
        {
            IBuilderStructType type = builder.AddStructType(Types.RT_Class3Properties);
            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);
            IBuilderValueType structVersion = builder.CreateValueType(StdTypes.Byte);
            structVersion.SetDefaultValue("1");
            strct.AddComponent("structVersion", StdTypes.UDInt, structVersion);

            strct.AddComponent("StartupModeAdvanced_supp",		StdTypes.XBit, null);
            strct.AddComponent("StartupModeLegacy_supp",		StdTypes.XBit, null);
            strct.AddComponent("ForwardingModeAbsolute_supp",	StdTypes.XBit, null);
            strct.AddComponent("StartupModeRelative_supp",		StdTypes.XBit, null);
            strct.AddComponent("AlignDFP_Subframes",			StdTypes.XBit, null);
            strct.AddComponent("dummy1",						StdTypes.XBit, null);
            strct.AddComponent("dummy2",						StdTypes.XBit, null);
            strct.AddComponent("dummy3",						StdTypes.XBit, null);
            strct.AddComponent("MaxBridgeDelay",				StdTypes.UInt, null);
            strct.AddComponent("MaxBridgeDelayFFW",				StdTypes.UInt, null);
            strct.AddComponent("MaxDFP_Feed",					StdTypes.UInt, null);
            strct.AddComponent("MaxDFP_Frames",					StdTypes.UInt, null);
            strct.AddComponent("MaxNumberIR_FrameData",			StdTypes.UInt, null);
            strct.AddComponent("MaxRangeIR_FrameID",			StdTypes.UInt, null);
            strct.AddComponent("FragmentationType",				StdTypes.Byte, null);
            strct.AddComponent("MaxRedPeriodLength",			StdTypes.UInt, null);
            strct.AddComponent("MinFSO",						StdTypes.UInt, null);
            strct.AddComponent("MinRTC3_Gap",					StdTypes.UInt, null);
            strct.AddComponent("MinYellowTime",					StdTypes.UDInt, null);
            strct.AddComponent("YellowSafetyMargin",			StdTypes.UInt, null);


            return type;
        }

        /// <summary>
        /// Name of the struct built below; it is internal, so other code in the assembly can refer
        /// to the same type name.
        /// </summary>
        internal const string PNDeviceSubmoduleType2 = "PNDeviceSubmoduleType2";

        /// <summary>
        /// Adds a flat struct of slot, subslot, identity, data length and API fields, none with a
        /// default value. AddStructType is called without an existence check.
        /// </summary>
        internal IBuilderStructType CreatePNDeviceSubmoduleType()
        {
            IBuilderStructType type = builder.AddStructType(PNDeviceSubmoduleType2);

            DevdescStructBuilder strct = new DevdescStructBuilder(type, this.textFactory);

            strct.AddComponent("SlotNumber",		StdTypes.UInt, null);
            strct.AddComponent("SubslotNumber",		StdTypes.UInt, null);
            strct.AddComponent("ModuleId",			StdTypes.UDInt, null);
            strct.AddComponent("SubmoduleId",		StdTypes.UDInt, null);
            strct.AddComponent("ProvidedDataLen",	StdTypes.UDInt, null);
            strct.AddComponent("ConsumedDataLen",	StdTypes.UDInt, null);
            strct.AddComponent("API",				StdTypes.UDInt, null);

            return type;
        }
    }
}
