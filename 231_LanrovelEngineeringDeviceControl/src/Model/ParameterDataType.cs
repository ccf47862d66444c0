namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// The parameter's data type.
    /// </summary>
    public enum ParameterDataType
    {
        /// <summary>
        /// No data type.
        /// </summary>
        None,

        /// <summary>
        /// Bool
        /// </summary>
        Bool,

        /// <summary>
        /// 8bit signed
        /// </summary>
        Signed8,

        /// <summary>
        /// 16bit signed
        /// </summary>
        Signed16,

        /// <summary>
        /// 32bit signed
        /// </summary>
        Signed32,

        /// <summary>
        /// 8bit unsigned
        /// </summary>
        Unsigned8,

        /// <summary>
        /// 16bit unsigned
        /// </summary>
        Unsigned16,

        /// <summary>
        /// 32bit unsigned
        /// </summary>
        Unsigned32,

        /// <summary>
        /// Unicode string
        /// </summary>
        UnicodeString,

        /// <summary>
        /// ASCII string
        /// </summary>
        AsciiString,

        /// <summary>
        /// Byte array
        /// </summary>
        ByteArray,

        /// <summary>
        /// 64bit signed
        /// </summary>
        Signed64,

        /// <summary>
        /// 64bit unsigned
        /// </summary>
        Unsigned64,

        /// <summary>
        /// 32bit float
        /// </summary>
        Float32,

        /// <summary>
        /// 64bit float
        /// </summary>
        Float64,

        /// <summary>
        /// Text id, refers to a device event number
        /// </summary>
        TextRefId,

        /// <summary>
        /// Text list id, refers to a list of device events
        /// </summary>
        TextListId,

        /// <summary>
        /// Instance type id of the device component or subsystem
        /// </summary>
        InstanceTypeId,

        /// <summary>
        /// Instance path
        /// </summary>
        InstancePath,

        // The names the i900 add-in's event texts use for the types above (decoded as 129's
        // logbook resolver decodes them).
        Boolean = Bool,
        Byte = Signed8,
        Int16 = Signed16,
        Int32 = Signed32,
        Int64 = Signed64,
        UByte = Unsigned8,
        UInt16 = Unsigned16,
        UInt32 = Unsigned32,
        UInt64 = Unsigned64,
        String = UnicodeString,
        UTF16String = AsciiString,
        UIntegerB_HDetails_LLetter = TextListId,
        UIntegerW_HDetails_LLetter = TextRefId
    }
}
