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
        InstancePath
    }
}
