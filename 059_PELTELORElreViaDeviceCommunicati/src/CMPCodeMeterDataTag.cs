namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// All user data consists in tags. Tags are used for formal description. Further, tags are introduced for serializing and deserializing the complax data we use WIBU's RC and CC interfaces.
    /// The following sections list all tag values, global ids, masks, and the corresponding complex tags.
    /// All of the following constants are ushort values
    /// </summary>
    abstract class CMPCodeMeterDataTag
    {
        /// <summary>
        /// This defines the tag for the dongle handle where we serialize the dongle handle in the input parameter.
        /// </summary>
        public const ushort TAG_DONGLE_HANDLE = 0x0001;

        /// <summary>
        /// In respects to the id <see cref="CMPCodeMeterCommand.SRV_READ_CREATE_CONTEXT_FILE"/> the requested context file must be configured to always include the subsequently serialized firm codes.
        /// I return a list of all ElreVia firm codes. The license server must be configured to parse these tags and must eventually add a license for each firmcode to the dongle.
        /// </summary>
        public const ushort TAG_NUMBER_OF_FIRMCODES = 0x0002;

        /// <summary>
        /// The required number of subsequent firmcode tags are of type string: TAG_FIRMCODE. The number of subtags must be serialzed as tag TAG_NUMBER_OF_FIRMCODES.
        /// </summary>
        public const ushort TAG_FIRMCODE = 0x0003;

        /// <summary>
        /// The serialized data response contains a file name of the context file. This tag identifies the file name string tag.
        /// </summary>
        public const ushort TAG_FILE_NAME = 0x0001;

        /// <summary>
        /// Activating a context file requires sending the dongle handle as a tag with the body referring to this dongle handle identifier
        /// </summary>
        public const ushort TAG_DONGLE_HANDLE_ACTIVATE = 0x0002;
    }
}
