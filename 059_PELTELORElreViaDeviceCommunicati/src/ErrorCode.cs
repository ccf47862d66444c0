namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The ElreVia implementation will not execute any settings unless the package is compatible to the latest available list version.
    /// The following value list contains all error codes that might be returned by the communication driver or the layer7 server part.
    /// </summary>
    abstract class ErrorCode
    {
        /// <summary>
        /// The operation was executed correctly
        /// </summary>
        public const ushort ERR_OK = ((ushort)0x0000);

        /// <summary>
        /// A general error occured which is unspecified
        /// </summary>
        public const ushort ERR_FAILED = ((ushort)0x0001);

        /// <summary>
        /// A command indicates failure due to incorrect parameters.
        /// </summary>
        public const ushort ERR_PARAMETER = ((ushort)0x0002);

        /// <summary>
        /// This error code indicates that the object wasn't properly initialized.
        /// </summary>
        public const ushort ERR_NOTINITIALIZED = ((ushort)0x0003);

        /// <summary>
        /// The corresponding driver did not match the min and max driver version requirement.
        /// </summary>
        public const ushort ERR_VERSION = ((ushort)0x0004);

        /// <summary>
        /// A timeout occured.
        /// </summary>
        public const ushort ERR_TIMEOUT = ((ushort)0x0005);

        /// <summary>
        /// The command contains a buffer overflow.
        /// </summary>
        public const ushort ERR_NOBUFFER = ((ushort)0x0006);

        /// <summary>
        /// A previous service request was not yet confirmed.
        /// </summary>
        public const ushort ERR_PENDING = ((ushort)0x000a);

        /// <summary>
        /// The maximum number of pending operations was exhausted.
        /// </summary>
        public const ushort ERR_NUMPENDING = ((ushort)0x000b);

        /// <summary>
        /// A requested command was not yet implemented.
        /// </summary>
        public const ushort ERR_NOTIMPLEMENTED = ((ushort)0x000c);

        /// <summary>
        /// The command contains a requested setting identifier which is unknown.
        /// </summary>
        public const ushort ERR_INVALIDID = ((ushort)0x000d);

        /// <summary>
        /// An invalid number of tags was transmitted with the package. For example, a getSettings command might specify two tags where the first tag is the component identifier and the second tag is the key identifier definig the setting uniquelly. Sending more or less tags should indiciate an overflow error.
        /// </summary>
        public const ushort ERR_OVERFLOW = ((ushort)0x000e);

        /// <summary>
        /// The response does not fit in the buffer allocated on call.
        /// </summary>
        public const ushort ERR_BUFFERSIZE = ((ushort)0x000f);

        /// <summary>
        /// Specified object not found.
        /// </summary>
        public const ushort ERR_NO_OBJECT = ((ushort)0x0010);

        /// <summary>
        /// No memory available.
        /// </summary>
        public const ushort ERR_NOMEMORY = ((ushort)0x0011);

        /// <summary>
        /// Specified object already exists.
        /// </summary>
        public const ushort ERR_DUPLICATE = ((ushort)0x0012);

        /// <summary>
        /// Destroyed memory detected.
        /// </summary>
        public const ushort ERR_MEMORY_OVERWRITE = ((ushort)0x0013);

        /// <summary>
        /// Passed argument value is not a valid handle.
        /// </summary>
        public const ushort ERR_INVALID_HANDLE = ((ushort)0x0014);

        /// <summary>
        /// End of object reached (function succeeded)
        /// </summary>
        public const ushort ERR_END_OF_OBJECT = ((ushort)0x0015);

        /// <summary>
        /// Function succeeded, but did not change anything.
        /// </summary>
        public const ushort ERR_NO_CHANGE = ((ushort)0x0016);

        /// <summary>
        /// A a specific tag is missing for a given operation.
        /// </summary>
        public const ushort ERR_L7_TAG_MISSING = ((ushort)0x300);

        /// <summary>
        /// A requested package to be sent contains a unknown command group id. E.g. when requesting version 1.0 of the list, the package is serialized with an unknown obsolete id even though the payload is encoded to reflect the list structure of version 1.0
        /// </summary>
        public const ushort ERR_L7_UNKNOWNCMDGROUP = ((ushort)0x0301);

        /// <summary>
        /// A defined command group has defined a obsolete command id which is not recognized by the requester.
        /// </summary>
        public const ushort ERR_L7_UNKNOWNCMD = ((ushort)0x0302);

        /// <summary>
        /// A general error code that is just propagated by the requesting client , if the communication layer returns an invalid error code (which may not happen)
        /// </summary>
        public const ushort ERR_GENERIC = ((ushort)0xff7f);
    }
}
