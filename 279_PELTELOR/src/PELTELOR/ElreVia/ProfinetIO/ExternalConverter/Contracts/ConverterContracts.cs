/*
 * Contracts between the PROFINET device editor and a converter plug-in: the factory hands out a
 * submodule converter and a safe one, a converter collects language texts and IO data items and
 * then generates the device files, and the safe converter adds the F-parameter record. Each
 * interface with a number suffix inherits the previous one and only adds members, so a caller
 * holding the base interface can test for the newer one with a type check before using them. The
 * enums give the numeric codes of IO data types and F-parameter choices.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>A plug-in that hands the PROFINET device editor its submodule converters.</summary>
    public interface IConverterFactory
    {
        ISubmoduleConverter GetSubmoduleConverter();

        ISafeSubmoduleConverter GetSafeSubmoduleConverter();
    }

    /// <summary>Turns a submodule of a GSDML file into the files of its device description.</summary>
    public interface ISubmoduleConverter
    {
        IIoData IoData { get; }

        void AddLangResource(string langKey, string textID, string txt);

        /// <summary>Writes the files for the submodule; fileRefs names them by their file reference keys.</summary>
        string GenerateDevice(string nativeDesc, string deviceName, string submoduleID, out Dictionary<string, string> fileRefs);

        void CleanUp();
    }

    /// <summary>
    /// A safe converter is also an ISubmoduleConverter, so it carries IoData, the language
    /// resources, GenerateDevice and CleanUp; only the F-parameter record is added here.
    /// </summary>
    public interface ISafeSubmoduleConverter : ISubmoduleConverter
    {
        IFParameterRecordData FParamRecordData { get; }
    }

    /// <summary>
    /// Versions 2 and 3 each add one member over their base; a converter that implements only the
    /// base interface simply fails the cast to them.
    /// </summary>
    public interface ISafeSubmoduleConverter2 : ISafeSubmoduleConverter
    {
        bool WdTime2Supported { get; }
    }

    public interface ISafeSubmoduleConverter3 : ISafeSubmoduleConverter2
    {
        bool CalcV26FParCRC { get; set; }
    }

    /// <summary>The IO data of a submodule and its structure description.</summary>
    public interface IIoData
    {
        uint IoStructureDescCRC { get; set; }

        byte IoStructureDescVersion { get; set; }

        IDataItemList Inputs { get; }

        IDataItemList Outputs { get; }
    }

    public interface IDataItemList : IEnumerable<IDataItem>
    {
        IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID);

        IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID, ushort length);
    }

    /// <summary>
    /// Adds overloads with a subordinate flag that return IDataItem2; the base overloads keep
    /// returning IDataItem.
    /// </summary>
    public interface IDataItemList2 : IDataItemList
    {
        IDataItem2 AddDataItem(IoDataType dataType, bool useAsBits, string textID, bool subordinate);

        IDataItem2 AddDataItem(IoDataType dataType, bool useAsBits, string textID, ushort length, bool subordinate);
    }

    public interface IDataItem
    {
        IoDataType DataType { get; }

        bool UseAsBits { get; }

        string TextID { get; }

        bool LengthSpecified { get; }

        ushort Length { get; }

        void AddBitDataItem(byte bitOffset, string textID);
    }

    public interface IDataItem2 : IDataItem
    {
        bool Subordinate { get; }
    }

    /// <summary>
    /// The data types of GSDML IO data items, numbered as the GSDML data types (the DtypeN names); the
    /// PROFIsafe IO structure names are the same values seen as safe or non-safe channels.
    /// </summary>
    public enum IoDataType
    {
        /// <summary>
        /// Values are the GSDML numeric codes and are not consecutive: OctetString is 10,
        /// TimeOfDayWithDate 12, Date 50, and 101 to 104 are the composite and trailer types.
        /// </summary>
        Integer8 = 2, Integer16 = 3, Integer32 = 4,
        Unsigned8 = 5, Unsigned16 = 6, Unsigned32 = 7,
        Float32 = 8, VisibleString = 9, OctetString = 10,
        TimeOfDayWithDate = 12, Float64 = 15, Date = 50,
        TimeOfDayWithoutDate = 52, TimeDifferenceWithDate = 53, TimeDifferenceWithoutDate = 54,
        Integer64 = 55, Unsigned64 = 56, NetworkTime = 58, NetworkTimeDifference = 59,
        Float32Unsigned8 = 101, Unsigned8Unsigned8 = 102,
        FMessageTrailer4Byte = 103, FMessageTrailer5Byte = 104,

        /// <summary>
        /// Each DtypeN name is an alias with the same value as a member above (Dtype5 equals
        /// Unsigned8, 5), so ToString on such a value may return either name and comparisons cannot
        /// tell them apart.
        /// </summary>
        Dtype2 = Integer8, Dtype3 = Integer16, Dtype4 = Integer32,
        Dtype5 = Unsigned8, Dtype6 = Unsigned16, Dtype7 = Unsigned32,
        Dtype8 = Float32, Dtype9 = VisibleString, Dtype10 = OctetString,
        Dtype12 = TimeOfDayWithDate, Dtype15 = Float64, Dtype50 = Date,
        Dtype52 = TimeOfDayWithoutDate, Dtype53 = TimeDifferenceWithDate, Dtype54 = TimeDifferenceWithoutDate,
        Dtype55 = Integer64, Dtype56 = Unsigned64, Dtype58 = NetworkTime, Dtype59 = NetworkTimeDifference,
        Dtype101 = Float32Unsigned8, Dtype102 = Unsigned8Unsigned8,

        /// <summary>
        /// The PROFIsafe names are further aliases: SafeBool, Unsigned8 and Dtype5 are all 5, so a
        /// switch over IoDataType can hold only one case label per value, and the compiler rejects
        /// a second.
        /// </summary>
        SafeBool = Unsigned8, SafeBoolArray = Unsigned16, SafeChannel = Unsigned32,
        NonSafeS16 = Integer16, NonSafeS32 = Integer32, NonSafeF32 = Float32,
        CompositeSafetyTypeCoded = Float32Unsigned8, F_Check_iPar_OK_TypeCoded = Unsigned8Unsigned8,
        NonSafeU8Array = FMessageTrailer4Byte, NonSafeU8 = FMessageTrailer5Byte
    }

    /// <summary>An F-parameter of a safe submodule as the GSDML file gives it.</summary>
    public interface IFParameter<T>
    {
        string Name { get; }

        T DefaultValue { get; set; }

        bool Changeable { get; set; }

        bool Visible { get; set; }
    }

    /// <summary>
    /// IRangeParameter adds settable bounds and IEnumParameter lists allowed values instead; both
    /// keep the default, changeable and visible settings of IFParameter.
    /// </summary>
    public interface IRangeParameter<T> : IFParameter<T>
    {
        T Min { get; set; }

        T Max { get; set; }
    }

    public interface IEnumParameter<T> : IFParameter<T>
    {
        IList<T> AllowedValues { get; }
    }

    public enum FCheckiParValue { NoCheck, Check }

    /// <summary>
    /// Members are numbered from 0 in declaration order (SIL1 is 0, NoSIL 3); NO_SIL is an alias of
    /// NoSIL, as are the Item names of FCRCLengthValue (0 and 1) and Value1 of FCrcSeedValue (1).
    /// </summary>
    public enum FSILValue { SIL1, SIL2, SIL3, NoSIL, NO_SIL = NoSIL }

    public enum FCRCLengthValue { Use3ByteCrc, Use4ByteCrc, Item3ByteCRC = Use3ByteCrc, Item4ByteCRC = Use4ByteCrc }

    public enum FCrcSeedValue { Crc16, Crc24_32, Value1 = Crc24_32 }

    public enum FPassivationValue { DeviceModule, Channel }

    /// <summary>The F-parameter record of a safe submodule.</summary>
    public interface IFParameterRecordData
    {
        ushort ParamDescCRC { get; set; }

        IEnumParameter<FCheckiParValue> CheckiPar { get; }

        IEnumParameter<FSILValue> Sil { get; }

        IEnumParameter<FCRCLengthValue> CrcLength { get; }

        IRangeParameter<ushort> BlockID { get; }

        IRangeParameter<ushort> SourceAdd { get; }

        IRangeParameter<ushort> DestAdd { get; }

        IRangeParameter<ushort> WdTime { get; }

        IRangeParameter<ushort> ParCRC { get; }

        IRangeParameter<ushort> ParVersion { get; }

        bool iParCRCSpecified { get; set; }

        IRangeParameter<uint> iParCRC { get; }
    }

    /// <summary>
    /// Record versions 2 and 3 add passivation, CRC seed, the list of supported parameter names and
    /// a second watchdog time; the single-value items each come with a settable Specified flag.
    /// </summary>
    public interface IFParameterRecordData2 : IFParameterRecordData
    {
        bool PassivationSpecified { get; set; }

        IEnumParameter<FPassivationValue> Passivation { get; }

        bool CrcSeedSpecified { get; set; }

        IEnumParameter<FCrcSeedValue> CrcSeed { get; }

        IList<string> SupportedParameters { get; }
    }

    public interface IFParameterRecordData3 : IFParameterRecordData2
    {
        bool WdTime2Specified { get; set; }

        IRangeParameter<ushort> WdTime2 { get; }
    }
}
