/*
 * Supplies the type vocabulary and helpers used when device descriptions are converted: a factory
 * that hands out a GSDML converter, value-list string/int conversions, and a static Types class
 * that registers named struct types in an IBuilder2. Each Add* method checks ContainsTypeName
 * first and returns early, so repeated calls add a type only once, and AddSlaveParameterType
 * registers the types it depends on before it builds its own. Field labels come from the static
 * TextFactory, which starts as null and must be set before any Add* method runs. Type names are
 * built from BaseTypes names with the "std:" prefix of StdTypes, so PREFIX_STD must stay declared
 * above the fields that read it, or they would read null and lose the prefix.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject.GsdmlImport;
using PELTELOR.ElreVia.DeviceObject.PropertyPages;

namespace PELTELOR.ElreVia.ProfinetIO
{
	/// <summary>
	/// Exposes the GSDML converter to the device-description framework under a fixed type GUID,
	/// with a display name and an open-file filter taken from the Strings resources.
	/// </summary>
	[TypeGuid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}")]
	internal class GsdmlDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		#region IDeviceDescriptionConverterFactory Members

		public string Name
		{
			get { return Strings.GsdmlDeviceDescriptionConverter_Name; }
		}

		public IDeviceDescriptionConverter Create()
		{
			// Each call returns a fresh converter, so callers never share converter state.
			return new GsdmlDeviceDescriptionConverter();
		}

		public string FileFilter
		{
			get { return Strings.GsdmlDeviceDescriptionConverter_Filter; }
		}
		#endregion
	}

	internal class Helpers
	{
		/// <summary>
		/// Turns a space-separated value list into integers, expanding each "a..b" token
		/// inclusively; for example "1 3..5" becomes [1, 3, 4, 5]. A null input gives an empty
		/// list. A token where a is greater than b adds nothing. A doubled space yields an empty
		/// token, which int.Parse rejects with a FormatException.
		/// </summary>
		public static List<int> ValueListT_to_Int_List(string valueList)
		{
			List<int> result = new List<int>();
			if (valueList != null)
			{
				string[] values = valueList.Split(new char[] { ' ' });
				foreach (string str in values)
				{
					if (str.Contains(".."))
					{
						string[] s = { ".." };
						string[] minMax = str.Split(s, StringSplitOptions.None);
						// The upper bound is parsed again on every pass of the loop; both bounds
						// are inclusive.
						for (int i = int.Parse(minMax[0]); i <= int.Parse(minMax[1]); i++)
						{
							result.Add(i);
						}
					}
					else {
						result.Add(int.Parse(str));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Inverse of ValueListT_to_Int_List: it collapses runs of consecutive values into "a..b"
		/// and separates items with spaces, so it expects ascending, distinct values. Trace for [1,
		/// 2, 3, 5]: 1 starts an item (" 1"), 2 and 3 only extend last, 5 breaks the run so "..3"
		/// and then " 5" are appended, giving "1..3 5". A null list throws at Count.
		/// </summary>
		public static string Int_List_to_ValueListT(List<int> intList)
		{
			if (intList.Count == 0)
			{
				return string.Empty;
			}

			// Starting at -2 keeps last + 1 from matching a first value of 0, so the first element
			// always opens a new item.
			int last = -2;
			int lastMinMax = -2;
			string valueListStr = string.Empty;
			foreach (int i in intList)
			{
				// building range
				if (last + 1 == i)
				{
					last = i;
					// The run can end at the end of the list without a break to close it, so the
					// upper bound is written here; for [1, 2] this yields "1..2". The test
					// compares values, not positions.
					if (i == intList[intList.Count - 1])
					{
						valueListStr += ".." + i;
					}
				}
				else
				// range finished
				{
					// number + lastNumber different to lastMinMax
					if (lastMinMax != last)
					{
						// lastMinMax holds the value that opened the current item, so a different
						// last means the item covered a run and needs its "..last" end.
						valueListStr += ".." + last;
					}

					// add number
					valueListStr += " " + i;

					last = i;
					lastMinMax = last;
				}
			}

			// Trim drops the leading space that the first item always adds.
			return valueListStr.Trim();
		}

		/// <summary>
		/// Compares two lists as sets: order and repeat counts are ignored, so [1, 1, 2] and [2, 1]
		/// are equal. If either list is null the result is false, even when both are null. Each
		/// direction checks every element with Contains, so the cost grows with the product of the
		/// two lengths.
		/// </summary>
		public static bool CompareLists<T>(List<T> l1, List<T> l2)
		{
			if (l1 == null || l2 == null)
			{
				return false;
			}

			foreach (T value in l1)
			{
				if (!(l2.Contains(value)))
				{
					return false;
				}
			}

			foreach (T value in l2)
			{
				if (!(l1.Contains(value)))
				{
					return false;
				}
			}

			return true;
		}
	}

	internal static class Types
	{
		/// <summary>
		/// The transfer-sequence / flags text in these constants is used as a type name string,
		/// like the other names below.
		/// </summary>
		public const string TIOxS = "TIOxS";

		#region Tool Strings

		/// <summary>
		/// Shared static state: every string reference made by this class goes through this
		/// factory, so it has to be assigned before the first Add* call.
		/// </summary>
		internal static StringRefFactory TextFactory
		{
			get { return _textIDFactory; }
			set { _textIDFactory = value; }
		}

		/// <summary>
		/// Only the identifier and the default text reach the factory; the language argument is not
		/// passed on.
		/// </summary>
		private static IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textIDFactory.CreateStringRef(stIdentifier, stValue);
		}

		/// <summary>
		/// Same as CreateStringRef but uses the factory's GetStringRef, which the Add* methods
		/// below call for every component label.
		/// </summary>
		private static IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textIDFactory.GetStringRef(stIdentifier, stValue);
		}
		private static StringRefFactory _textIDFactory = null;

		#endregion


        #region Basic Communication Parameter Types

		public static readonly string TIdentificationParameter = "TIdentificationParameter";
		public static readonly string TSlaveParameter = "TSlaveParameter";
		public static readonly string TModuleParameter = "TModuleParameter";
		public static readonly string TParameterRecordData = "TParameterRecordData";

		/// <summary>
		/// Appends the record length to the base name, so 8 gives "TParameterRecordData8"; one
		/// struct name per data length.
		/// </summary>
		public static string BuildParameterRecordDataTypeName(int dataLength)
		{
			return TParameterRecordData+ dataLength.ToString();
		}
        
		public static readonly string TF_ParameterRecordData = "TF_ParameterRecordData";

		public static readonly string TVirtualSubmodule = "TVirtualSubmodule";

		public static readonly string TSubmoduleItem = "TSubmoduleItem";
		public static readonly string TInterfaceSubmodule = "TInterfaceSubmodule";
		public static readonly string TPortSubmodule = "TPortSubmodule";
		public static readonly string TDeviceAccessPointInfo = "TDeviceAccessPointInfo";
		public static readonly string TSystemRedundancyInfo = "TSystemRedundancyInfo";

		public static readonly string TIsochroneMode = "TIsochroneMode";
     
		public static readonly string TSubmodule = "TSubmodule";

		public static readonly string TSlaveDiag = "TSlaveDiag";

		public static readonly string TVitualSubModuleIOMapping = "TVitualSubModuleIOMapping";

		public static readonly string TMAUTypeEnum = "TMAUTypeEnum";
		public static readonly string TLinkStateDiagnosisEnum = "TLinkStateDiagnosisEnum";
		public static readonly string TSynchronisationMode = "TSynchronisationMode";
		public static readonly string TSyncRoleEnum = "TSyncRoleEnum";
		public static readonly string TApplicationRelations = "TApplicationRelations";
		public static readonly string TimingPropertiesT = "TimingPropertiesT";
		public static readonly string TMediaRedundancy = "TMediaRedundancy";
		public static readonly string TRTClassEnum = "TRTClassEnum";
		public static readonly string TGeneral = "TGeneral";
		public static readonly string TDiag = "TDiag";
		public static readonly string RT_Class3Properties = "RT_Class3Properties";

		public static readonly string TPDPortDataCheck_V1 = "TPDPortDataCheck_V1";
		public static readonly string TPDPortDataCheck_V3 = "TPDPortDataCheck_V3";

		public static readonly string MRP_Data = "MRP_Data";

		/// <summary>Adds type TIdentificationParameter</summary>
		public static void AddIdentificationParameterType(IBuilder2 builder)
		{
			// The early return keeps a second registration of the same name out of the builder;
			// the other Add* methods follow the same rule.
			if (builder.ContainsTypeName(TIdentificationParameter))
			{
				return;
			}

			IBuilderStringRef stringRefIPAddress = GetStringRef("", "IPAddress", "IP address");
			IBuilderStringRef stringRefSubnetMask = GetStringRef("", "SubnetMask", "Subnet mask");
			IBuilderStringRef stringRefDefaultGateway = GetStringRef("", "DefaultGateway", "Default gateway");
			IBuilderStringRef stringRefMACAddress = GetStringRef("", "MACAddress", "MAC address");
			IBuilderStringRef stringRefStationName = GetStringRef("", "StationName", "Station name");
			IBuilderStructType structTypeIdentificationParameter = builder.AddStructType(TIdentificationParameter);

			// BuildArrayType(Byte, 4) yields "std:ARRAY[0..3] OF BYTE", four bytes for an IPv4
			// address; the MAC address below uses six bytes.
			structTypeIdentificationParameter.AddComponent("IPAddress", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, stringRefIPAddress);
			structTypeIdentificationParameter.AddComponent("SubnetMask", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, stringRefSubnetMask);
			structTypeIdentificationParameter.AddComponent("DefaultGateway", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, stringRefDefaultGateway);
			structTypeIdentificationParameter.AddComponent("MACAddress", StdTypes.BuildArrayType(BaseTypes.Byte, 6), null, stringRefMACAddress);
			structTypeIdentificationParameter.AddComponent("StationName", StdTypes.String, null, stringRefStationName);
		}

		/// <summary>Adds type TSlaveDiag</summary>
		public static void AddSlaveDiagParameterType(IBuilder2 builder)
		{
			if (builder.ContainsTypeName(TSlaveDiag))
			{
				return;
			}

			IBuilderStringRef stringRefFlags = GetStringRef("", "Flags", "Flags");
			IBuilderStructType structTypeSlaveParameter = builder.AddStructType(TSlaveDiag);

			structTypeSlaveParameter.AddComponent("Flags", StdTypes.UDInt, null, stringRefFlags);
		}

		/// <summary>Adds type TSlaveParameter</summary>
		public static void AddSlaveParameterType(IBuilder2 builder)
		{
			if (builder.ContainsTypeName(TSlaveParameter))
			{
				return;
			}
			
			// The Identification component refers to TIdentificationParameter by name, so that
			// type, and TSlaveDiag, are registered before TSlaveParameter is built.
			if (!builder.ContainsTypeName(TSlaveDiag))
			{
				AddSlaveDiagParameterType(builder);
			}

			if (!builder.ContainsTypeName(TIdentificationParameter))
			{
				AddIdentificationParameterType(builder);
			}

			#region create string refs
			IBuilderStringRef stringRefDeviceId = GetStringRef("", "DeviceId", "DeviceId");
			IBuilderStringRef stringRefVendorId = GetStringRef("", "VendorId", "VendorId");
			IBuilderStringRef stringRefIdentification = GetStringRef("", "Identification", "Identification");
			IBuilderStringRef stringRefRTClass = GetStringRef("", "RTClass", "RT Class");
			IBuilderStringRef stringRefVLANID = GetStringRef("", "VLANID", "VLAN ID");
			IBuilderStringRef stringRefPhase = GetStringRef("", "Phase", "Phase");
			IBuilderStringRef stringRefSendClock = GetStringRef("", "SendClock", "Send clock");
			IBuilderStringRef stringRefReductionRatio = GetStringRef("", "ReductionRatio", "Reduction ratio");
			IBuilderStringRef stringRefWatchdogInterval = GetStringRef("", "WatchdogInterval", "Watchdog interval");
			IBuilderStringRef stringRefMultipleWriteSupported = GetStringRef("", "MultipleWriteSupported", "Multiple write supported");
			IBuilderStringRef stringRefIOXSRequired = GetStringRef("", "IOXSRequired", "IOXS required");
			IBuilderStringRef stringRefMaxInputLength = GetStringRef("", "MaxInputLength", "Maximum input length");
			IBuilderStringRef stringRefMaxOutputLength = GetStringRef("", "MaxOutputLength", "Maximum output length");
			IBuilderStringRef stringRefMaxDataLength = GetStringRef("", "MaxDataLength", "Maximum data length");
			IBuilderStringRef stringRefMinDeviceInterval = GetStringRef("", "MinDeviceInterval", "Minimum interval for sending cyclic IO data");
			IBuilderStringRef stringRefObjectUUID_LocalIndex = GetStringRef("", "ObjectUUID_LocalIndex", "Instance of the object UUID");			
			#endregion

			IBuilderStructType structTypeSlaveParameter = builder.AddStructType(TSlaveParameter);

			// The result of AddComponent is cast with as; if it did not implement
			// IBuilderComponent2 the cast would yield null and the next line would throw a
			// NullReferenceException.
			IBuilderComponent2 component = structTypeSlaveParameter.AddComponent("DeviceId", StdTypes.UInt, null, stringRefDeviceId) as IBuilderComponent2;
			// Device and vendor IDs get read offline access, as do the capability fields further
			// down; the communication settings in between keep the builder's default access.
			component.SetAttributeOfflineAccess(AccessRight.Read);

			component = structTypeSlaveParameter.AddComponent("VendorId", StdTypes.UInt, null, stringRefVendorId) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);

			// A nested struct component: its type is the type name registered above rather than a
			// std: type.
			structTypeSlaveParameter.AddComponent("Identification", TIdentificationParameter, null, stringRefIdentification);

			structTypeSlaveParameter.AddComponent("RTClass", StdTypes.UInt, null, stringRefRTClass);
			structTypeSlaveParameter.AddComponent("VLANID", StdTypes.UInt, null, stringRefVLANID);
			structTypeSlaveParameter.AddComponent("VLANPriority", StdTypes.UInt, null, stringRefPhase);
			structTypeSlaveParameter.AddComponent("SendClock", StdTypes.UInt, null, stringRefSendClock);
			structTypeSlaveParameter.AddComponent("ReductionRatio", StdTypes.UInt, null, stringRefReductionRatio);
			structTypeSlaveParameter.AddComponent("WatchdogInterval", StdTypes.UInt, null, stringRefWatchdogInterval);

			component = structTypeSlaveParameter.AddComponent("MultipleWriteSupported", StdTypes.Bool, null, stringRefMultipleWriteSupported) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);
			component = structTypeSlaveParameter.AddComponent("IOXSRequired", StdTypes.Bool, null, stringRefIOXSRequired) as IBuilderComponent2; //only read access => interface must be used with property IOXSRequired
			component.SetAttributeOfflineAccess(AccessRight.Read);

			component = structTypeSlaveParameter.AddComponent("MaxInputLength", StdTypes.UInt, null, stringRefMaxInputLength) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);
			component = structTypeSlaveParameter.AddComponent("MaxOutputLength", StdTypes.UInt, null, stringRefMaxOutputLength) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);
			component = structTypeSlaveParameter.AddComponent("MaxDataLength", StdTypes.UInt, null, stringRefMaxDataLength) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);

			component = structTypeSlaveParameter.AddComponent("MinDeviceInterval", StdTypes.UInt, null, stringRefMinDeviceInterval) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);

			component = structTypeSlaveParameter.AddComponent("ObjectUUID_LocalIndex", StdTypes.UInt, null, stringRefObjectUUID_LocalIndex) as IBuilderComponent2;
			component.SetAttributeOfflineAccess(AccessRight.Read);
		}

		public static void AddVitualSubModuleIOMappingType(IBuilder2 builder)
		{
			// Same idempotence as the other Add* methods, written as a guard around the body
			// instead of an early return.
			if (!builder.ContainsTypeName(TVitualSubModuleIOMapping))
			{
				// Here the struct is added before its string references are fetched, the reverse
				// of the other methods; each AddComponent only needs its own reference.
				IBuilderStructType structType = builder.AddStructType(TVitualSubModuleIOMapping);
                IBuilderStringRef nativeInputsStringRef = GetStringRef("", "numInputs", "numInputs");
				structType.AddComponent("numInputs", StdTypes.UInt, null, nativeInputsStringRef);

                IBuilderStringRef nativeOutputsStringRef = GetStringRef("", "numOutputs", "numOutputs");
				structType.AddComponent("numOutputs", StdTypes.UInt, null, nativeOutputsStringRef);
			}
		}

		public static void AddF_ParameterRecordDataType(IBuilder2 builder)
		{
			if (builder.ContainsTypeName(TF_ParameterRecordData))
			{
				return;
			}

			IBuilderStructType structType = builder.AddStructType(TF_ParameterRecordData);

			#region create string refs
			IBuilderStringRef stringRefIndex = GetStringRef("", "Index", "Index");
			IBuilderStringRef stringRefTransferSequence = GetStringRef("", "TransferSequence", "Transfer sequence");
			IBuilderStringRef stringRefFParamDescCRC = GetStringRef("", "FParamDescCRC", "FParamDescCRC");
			IBuilderStringRef stringRefFParameter = GetStringRef("", "FParameter", "FParameter");
			#endregion

			// Components are added in this order (CRC, Index, TransferSequence, FParameter), which
			// differs from the order in which the string references were created.
			structType.AddComponent("FParamDescCRC", StdTypes.UInt, null, stringRefFParamDescCRC);
			structType.AddComponent("Index", StdTypes.UInt, null, stringRefIndex);
			structType.AddComponent("TransferSequence", StdTypes.UInt, null, stringRefTransferSequence);

			// Gives "std:ARRAY[0..15] OF BYTE", a 16-byte block; unlike the other components it
			// gets its own value type from CreateValueType instead of null.
			string arrayType = StdTypes.BuildArrayType(BaseTypes.Byte, 16);
			IBuilderValueType valueTypeBuilder = builder.CreateValueType(arrayType);

			structType.AddComponent("FParameter", arrayType, valueTypeBuilder, stringRefFParameter);
		}

		public static void AddIsochroneModeType(IBuilder2 builder)
		{
			if (builder.ContainsTypeName(TIsochroneMode))
			{
				return;
			}

			#region create string refs
			IBuilderStringRef stringRefTBase = GetStringRef("", "T_DC_Base", "T_DC_Base");
			IBuilderStringRef stringRefTDCMin = GetStringRef("", "T_DC_Min", "T_DC_Min");
			IBuilderStringRef stringRefTDCMax = GetStringRef("", "T_DC_Max", "T_DC_Max");
			IBuilderStringRef stringRefTIOBase = GetStringRef("", "T_IO_Base", "T_IO_Base");
			IBuilderStringRef stringRefTIOInputMin = GetStringRef("", "T_IO_InputMin", "T_IO_InputMin");
			IBuilderStringRef stringRefTIOOutputMin = GetStringRef("", "T_IO_OutputMin", "T_IO_OutputMin");
			IBuilderStringRef stringRefIsochroneModeRequired = GetStringRef("", "IsochroneModeRequired", "Isochrone mode required");
			#endregion

			IBuilderStructType structType = builder.AddStructType(TIsochroneMode);

			// The T_DC fields use UINT while the T_IO fields use UDINT, so the IO times have a
			// 32-bit range.
			structType.AddComponent("T_DC_Base", StdTypes.UInt, null, stringRefTBase);
			structType.AddComponent("T_DC_Min", StdTypes.UInt, null, stringRefTDCMin);
			structType.AddComponent("T_DC_Max", StdTypes.UInt, null, stringRefTDCMax);
			structType.AddComponent("T_IO_Base", StdTypes.UDInt, null, stringRefTIOBase);
			structType.AddComponent("T_IO_InputMin", StdTypes.UDInt, null, stringRefTIOInputMin);
			structType.AddComponent("T_IO_OutputMin", StdTypes.UDInt, null, stringRefTIOOutputMin);

			#region Add component with default value
			// A value type carrying a default of "false" is attached, so IsochroneModeRequired
			// starts out false rather than without a value.
			IBuilderValueType trueDefaultSelectList = builder.CreateValueType(StdTypes.Bool);
			trueDefaultSelectList.SetDefaultValue("false");
			structType.AddComponent("IsochroneModeRequired", StdTypes.Bool, trueDefaultSelectList, stringRefIsochroneModeRequired);
			#endregion
		}
		#endregion
    }

	/// <summary>
	/// Plain data holder for one physical slot. The constructor sets SlotNumber, so the -1
	/// initializer is replaced at once; connectorInterfaceNumber stays 0 unless a caller sets it.
	/// </summary>
	internal class PhysicalSlot
	{
		public bool Fixed = false;
		public int connectorInterfaceNumber;
		public string DefaultModule = string.Empty;
		public int SlotNumber = -1;
		/// <summary>
		/// Starts empty rather than null, so callers can add entries without creating the list
		/// first.
		/// </summary>
		public List<string> AllowedModules = new List<string>();

		public PhysicalSlot(int number)
		{
			this.SlotNumber = number;
		}
	}

	/// <summary>Definition of build-in data types of the IEC61131-3 standard</summary>
	internal static class BaseTypes
	{
		/// <summary>
		/// Type bool
		/// </summary>
		public static readonly string Bool = "BOOL";

		/// <summary>
		/// Type byte
		/// </summary>
		public static readonly string Byte = "BYTE";

		/// <summary>
		/// Type word
		/// </summary>
		public static readonly string Word = "WORD";

		/// <summary>
		/// Type sint
		/// </summary>
		public static readonly string SInt = "SINT";

		/// <summary>
		/// Type usint
		/// </summary>
		public static readonly string USInt = "USINT";

		/// <summary>
		/// Type int
		/// </summary>
		public static readonly string Int = "INT";

		/// <summary>
		/// Type uint
		/// </summary>
		public static readonly string UInt = "UINT";

		/// <summary>
		/// Type dint
		/// </summary>
		public static readonly string DInt = "DINT";

		/// <summary>
		/// Type udint
		/// </summary>
		public static readonly string UDInt = "UDINT";

		///<summary>
		///Type lint
		///</summary>
		public static readonly string LInt = "LINT";

		///<summary>
		///Type ulint
		///</summary>
		public static readonly string ULInt = "ULINT";

		/// <summary>
		/// Type dword
		/// </summary>
		public static readonly string DWord = "DWORD";

		/// <summary>
		/// Type string
		/// </summary>
		public static readonly string String = "STRING";

		/// <summary>
		/// Type array
		/// </summary>
		public static readonly string Array = "ARRAY";
	}

	/// <summary>
	/// The set of predefined ElreVia data types
	/// </summary>
	internal static class StdTypes
	{
		///<summary>Prefix of the predefined data types</summary>
		private static readonly string PREFIX_STD = "std:";

		/// <summary>
		/// Type bool
		/// </summary>
		public static readonly string Bool = PREFIX_STD + BaseTypes.Bool;

		/// <summary>
		/// Type byte
		/// </summary>
		public static readonly string Byte = PREFIX_STD + BaseTypes.Byte;

		/// <summary>
		/// Type word
		/// </summary>
		public static readonly string Word = PREFIX_STD + BaseTypes.Word;

		/// <summary>
		/// Type sint
		/// </summary>
		public static readonly string SInt = PREFIX_STD + BaseTypes.SInt;

		/// <summary>
		/// Type usint
		/// </summary>
		public static readonly string USInt = PREFIX_STD + BaseTypes.USInt;

		/// <summary>
		/// Type int
		/// </summary>
		public static readonly string Int = PREFIX_STD + BaseTypes.Int;

		/// <summary>
		/// Type uint
		/// </summary>
		public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;

		/// <summary>
		/// Type dint
		/// </summary>
		public static readonly string DInt = PREFIX_STD + BaseTypes.DInt;

		/// <summary>
		/// Type udint
		/// </summary>
		public static readonly string UDInt = PREFIX_STD + BaseTypes.UDInt;

		///<summary>
		///Type lint
		///</summary>
		public static readonly string LInt = PREFIX_STD + BaseTypes.LInt;

		///<summary>
		///Type ulint
		///</summary>
		public static readonly string ULInt = PREFIX_STD + BaseTypes.ULInt;

		/// <summary>
		/// Type dword
		/// </summary>
		public static readonly string DWord = PREFIX_STD + BaseTypes.DWord;

		/// <summary>
		/// Type string
		/// </summary>
		public static readonly string String = PREFIX_STD + BaseTypes.String;

		/// <summary>
		/// Type array
		/// </summary>
		public static readonly string Array = PREFIX_STD + BaseTypes.Array;

		/// <summary>Type bit (a bit of a bit field, as TypeFactory's bit field components use it)</summary>
		public static readonly string XBit = PREFIX_STD + "BIT";

		/// <summary>Type real</summary>
		public static readonly string Real = PREFIX_STD + "REAL";

		/// <summary>Type lreal</summary>
		public static readonly string LReal = PREFIX_STD + "LREAL";

		#region Help Functions

		/// <summary>
		/// Builds a zero-based array type name with upper bound nLength - 1: (BYTE, 16) gives
		/// "std:ARRAY[0..15] OF BYTE". A length of 0 passes the check and gives "[0..-1]"; a
		/// negative length throws ArgumentOutOfRangeException.
		/// </summary>
		public static string BuildArrayType(string stBaseType, int nLength)
		{
			if (nLength < 0) throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");

			return string.Format("{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType);
		}

		/// <summary>
		/// Writes nLength - 1 into the parentheses, so 10 gives "std:STRING(9)" and 0 gives
		/// "std:STRING(-1)"; a negative length throws ArgumentOutOfRangeException.
		/// </summary>
		public static string BuildStringType(int nLength)
		{
			if (nLength < 0) throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");

			return string.Format("{0}({1})", String, nLength - 1);
		}

		#endregion
	}

    /// <summary>
    /// Thin wrapper that forwards default and element values to one IBuilderValueType; the property
    /// lets a caller swap the target after construction.
    /// </summary>
    internal class ValueBuilderHelper
    {
        private IBuilderValueType builderValueType;
        public IBuilderValueType BuilderValueType
        {
            get { return builderValueType; }
            set { builderValueType = value; }
        }

        public ValueBuilderHelper(IBuilderValueType valueTypeBuilder)
        {
            builderValueType = valueTypeBuilder;
        }

        /// <summary>
        /// The value text goes to the builder unchanged, so it has to be written in the builder's
        /// literal form, for example "false".
        /// </summary>
        public void SetDefaultValue(string stValue)
        {
            builderValueType.SetDefaultValue(stValue);
        }

        /// <summary>
        /// Wraps the text in single quotes, so ("Name", "abc") sends "'abc'". A string argument
        /// binds to this overload, not the IConvertible one, because it is the exact match; a null
        /// string becomes "''".
        /// </summary>
        public void AddElementValue(string name,string value)
        {
            builderValueType.AddElementValue(name, "'" + value + "'");
        }

        /// <summary>
        /// Numbers and other convertibles are sent unquoted via ToString(), which uses the current
        /// culture, so a double such as 1.5 can be written with a comma in some cultures. A null
        /// value throws a NullReferenceException.
        /// </summary>
        public void AddElementValue(string name,IConvertible value)
		{
			builderValueType.AddElementValue(name, value.ToString());
        }

        /// <summary>
        /// Passes a nested value type for a member that is itself a struct or an array, instead of
        /// a literal.
        /// </summary>
        public void AddElementValue(string name, IBuilderValueType valueType)
        {
            builderValueType.AddElementValue(name, valueType);
        }
    }
}
