namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// These data types are analogous to the VARTYPE in the Microsoft COM standard.
  /// When variables are transferred via the OPC interface these data types are used in order to
  /// specify the nature of the data so that it is transferred in the correct format.
  /// </summary>
  public enum ItemDataType
  {
    /// <summary>
    /// EMPTY - no value.
    /// </summary>
    Empty = 0,

    /// <summary>
    /// INT16 - 16-bit signed integer.
    /// </summary>
    Int16 = 2,

    /// <summary>
    /// The device pages' name for <see cref="Int16"/>.
    /// </summary>
    Signed16 = Int16,

    /// <summary>
    /// The i900 pages' name for <see cref="SByte"/>.
    /// </summary>
    Signed8 = SByte,

    /// <summary>
    /// INT32 - 32-bit signed integer.
    /// </summary>
    Int32 = 3,

    /// <summary>
    /// FLOAT32 - 32-bit floating point (IEEE754-Format).
    /// </summary>
    Float = 4,

    /// <summary>
    /// FLOAT64 - 64-bit floating point (IEEE754-Format).
    /// </summary>
    Double = 5,

    /// <summary>
    /// DATE - Date value.
    /// </summary>
    Date = 7,

    /// <summary>
    /// STRING - A null terminated string.
    /// </summary>
    String = 8,

    /// <summary>
    /// BOOLEAN - Boolean (TRUE/FALSE).
    /// </summary>
    Bool = 11,

    /// <summary>
    /// INT8 - 8-bit signed integer.
    /// </summary>
    SByte = 16,

    /// <summary>
    /// UINT8 - 8-bit unsigned integer.
    /// </summary>
    Byte = 17,

    /// <summary>
    /// UINT16 - 16-bit unsigned integer.
    /// </summary>
    UInt16 = 18,

    /// <summary>
    /// UINT32 - 32-bit unsigned integer.
    /// </summary>
    UInt32 = 19,

    /// <summary>
    /// INT64 - 64-bit signed integer.
    /// </summary>
    Int64 = 101,

    /// <summary>
    /// UINT64 - 64-bit unsigned integer.
    /// </summary>
    UInt64 = 102,

    /// <summary>
    /// BYTE ARRAY - C# Byte Array.
    /// </summary>
    Array = 8209,

    Undefined = Empty,
    Short = Int16,
    Int = Int32,
    Dint = Int32,
    Long = Int64,
    Ushort = UInt16,
    Uint = UInt32,
    Ulong = UInt64,
    Sbyte = SByte,
    ArrayOfByte = Array,
    // The raw GCI frames (068) travel as byte arrays.
    Raw = Array,
    DateTime = Date,
    Boolean = Bool,
    AsciiText = String,
    // 8-byte integers (the SOLTANO adapter sends them as VT_I8 / VT_UI8).
    Int8 = Int64,
    UInt8 = UInt64,

    // Protocol-coded names; the hex number is the type code they stand for.
    I32_0x02 = Int16,
    I64_0x03 = Int32,
    LI8_0x10 = SByte,
    LU8_0x11 = Byte,
    LU32_0x12 = UInt16,
    LU64_0x13 = UInt32,
    UTF_8_String_UTF16_0x65 = Int64,
    UTF_8_String_0x66 = UInt64,

    // Names of the device object dictionary types.
    VisibleString = String,
    OpenconfiguratorUnsigned8 = Byte,
    OpenconfiguratorUnsigned16 = UInt16,
    OpenconfiguratorUnsigned32 = UInt32,
    OpenconfiguratorSigned32 = Int32,

    /// <summary>
    /// OFFSET8 - a signed byte that the OPC adapter sends as one raw byte (no VARIANT type of its own).
    /// </summary>
    Offset8 = 1000,

    /// <summary>
    /// A signed 24-bit integer (the CAN plug-in's EDS data type 0x0010); no adapter sends it.
    /// </summary>
    SignedInteger24bit = 1001,

    // Names of the CAN plug-in's EDS generator.
    SignedInteger8bit = SByte,
    SignedInteger16bit = Int16,
    SignedInteger32bit = Int32,
    UnsignedInteger8bit = Byte,
    UnsignedInteger16bit = UInt16,
    UnsignedInteger32bit = UInt32,
    Real32bit = Float,
    Real64bit = Double,

    // Names of the device object dictionary types as the parameter file formats write them.
    Integer8 = SByte,
    Integer16 = Int16,
    Integer32 = Int32,
    Integer64 = Int64,
    Unsigned8 = Byte,
    Unsigned16 = UInt16,
    Unsigned32 = UInt32,
    Unsigned64 = UInt64,
    Float32 = Float,
    Float64 = Double,
    Real32 = Float,
    Real64 = Double,
    Single = Float,
    OctetString = Array,
    UTF8 = String,
    DS301ErrorRegister = Byte,

    // Names the parameter implementations (509) use; Sint..Lreal are the IEC 61131 names.
    Int8U = Byte,
    IntegerIeee8 = SByte,
    UnsignedInteger8 = Byte,
    UnsignedInteger16 = UInt16,
    UnsignedInteger32 = UInt32,
    VisableString = String,
    T_VisibleString = String,
    Char = String,
    ByteStringSizeUnlimited = Array,
    Sint = SByte,
    Lint = Int64,
    Udint = UInt32,
    Ulint = UInt64,
    Real = Float,
    Lreal = Double,

    // Names the i700 parameter set upload (440) reads the parameters' types under.
    BitSequence = Array,
    SinglePrecisionFloatingPoint = Float,
    DoublePrecisionFloatingPoint = Double,
    AsciiString = String,

    // Names the oscilloscope device adapter (262) maps to number sets: INT8 unsigned and INT9
    // signed bytes, INTn signed and INTn+1 unsigned words of n bits.
    BOOL = Bool,
    INT8 = Byte,
    INT9 = SByte,
    INT16 = Int16,
    INT17 = UInt16,
    INT32 = Int32,
    INT33 = UInt32,
    INT64 = Int64,
    INT65 = UInt64,
    REAL = Float,
    LREAL = Double,
    // Names the firmware provider (508) reads codes under: a string of up to 50 characters, a wide string.
    String50 = String,
    WString = String,
    // Names the EtherCAT plug-in's ESI generator (619) reads: an unsigned byte, a single bit, a byte of eight bits.
    Usint = Byte,
    Binary = Bool,
    BitString8 = Byte,
    // Names the LES adapter's monitoring service (623) reads and writes values under: no value,
    // a byte array, the IEC 61131 types, and a numbered table with parameter set (a byte array).
    None = Empty,
    ByteArray = Array,
    ST_BOOL = Bool,
    ST_SINT = SByte,
    ST_USINT = Byte,
    ST_INT = Int16,
    ST_UINT = UInt16,
    ST_DINT = Int32,
    ST_UDINT = UInt32,
    ST_LINT = Int64,
    ST_ULINT = UInt64,
    ST_REAL = Float,
    ST_LREAL = Double,
    ST_STRING = String,
    VartypeNumTabWithParset = Array,
  }

  /// <summary>
  /// Extension methods for the <see cref="ItemDataType"/>.
  /// </summary>
  public static class ItemDataTypeExtensions
  {
    /// <summary>
    /// Returns the native data type for the given <see cref="ItemDataType"/>.
    /// </summary>
    /// <param name="itemDataType">The item data type to return the native data type of.</param>
    /// <returns>The native data type of the given item data type.</returns>
    public static Type GetDataType(this ItemDataType itemDataType)
    {
      // Each supported enum value maps to its CLR type. Empty and any undefined value fall
      // through to the exception.
      if (itemDataType == ItemDataType.Array)
      {
        return typeof(byte[]);
      }

      if (itemDataType == ItemDataType.Bool)
      {
        return typeof(bool);
      }

      if (itemDataType == ItemDataType.Date)
      {
        return typeof(DateTime);
      }

      if (itemDataType == ItemDataType.Byte)
      {
        return typeof(byte);
      }

      if (itemDataType == ItemDataType.Double)
      {
        return typeof(double);
      }

      if (itemDataType == ItemDataType.Float)
      {
        return typeof(float);
      }

      if (itemDataType == ItemDataType.Int16)
      {
        return typeof(short);
      }

      if (itemDataType == ItemDataType.Int32)
      {
        return typeof(int);
      }

      if (itemDataType == ItemDataType.Int64)
      {
        return typeof(long);
      }

      if (itemDataType == ItemDataType.SByte)
      {
        return typeof(sbyte);
      }

      if (itemDataType == ItemDataType.String)
      {
        return typeof(string);
      }

      if (itemDataType == ItemDataType.UInt16)
      {
        return typeof(ushort);
      }

      if (itemDataType == ItemDataType.UInt32)
      {
        return typeof(uint);
      }

      if (itemDataType == ItemDataType.UInt64)
      {
        return typeof(ulong);
      }

      // Reached for Empty and any value outside the enum, so callers must not pass
      // those.
      throw new ArgumentException("Unknown item data type!");
    }

    /// <summary>
    /// Returns the maximum length of the data type.
    /// </summary>
    /// <param name="itemDataType">The item data type.</param>
    /// <returns>The maximum length of the data type. If no length could be determined, null will be returned.</returns>
    /// <remarks>Types of variable size (e.g. strings) will be unspecified (null).</remarks>
    public static int? GetItemDataTypeLength(this ItemDataType itemDataType)
    {
      // The length is in bits, not bytes: Byte gives 8 and Double gives 64. Bool counts as a
      // single bit.
      switch (itemDataType)
      {
        case ItemDataType.Bool:
          return 1;
        case ItemDataType.Byte:
        case ItemDataType.SByte:
          return 8;
        case ItemDataType.Int16:
        case ItemDataType.UInt16:
          return 16;
        case ItemDataType.Int32:
        case ItemDataType.Float:
        case ItemDataType.UInt32:
          return 32;
        case ItemDataType.Int64:
        case ItemDataType.Double:
        case ItemDataType.UInt64:
          return 64;
        // String, Array, Date, Empty and unknown values have no fixed width here and return null.
        default:
          return null;
      }
    }
  }
}
