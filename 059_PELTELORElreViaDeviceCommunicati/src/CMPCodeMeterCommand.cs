namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Ids here belong to CommandGroup.CMPCODEMETER; replies come back under CMPCODEMETERREPLAY.
    /// The numbers overlap with other service classes, so the group must always be sent with them.
    /// </summary>
    abstract class CMPCodeMeterCommand
    {
        /// <summary>
        /// Sends a read request to the license server for CmpCodeMeter to retrieve all correct dongles containing licenses created for the profile
        /// The required parameters for serialization are package Id, service Id and a string list containing the firmcode.
        /// The deserialization of the results will yield the number of dongles, the dongle handles, dongle information strings and license objects
        /// </summary>
        public const ushort SRV_READ_LIST_OF_DONGLES = 0x0001;

        /// <summary>
        /// Reaqd lincenses that are bound to a specif dongle.
        /// Similar to ReadListOfDongles, the package and service identifier are sent but we also serialize the firmcode and the dongle handle for the respective dongle.
        /// The result will yield a list of license objects for the given dongle handle.
        /// </summary>
        public const ushort SRV_READ_LICENSE_PER_DONGLE = 0x0002;

        /// <summary>
        /// Sends the ElreVia firmcodes to the license server to generate a context file to start the activation of the license.
        /// See overview documentation for struture of XML response context file.
        /// </summary>
        public const ushort SRV_READ_CREATE_CONTEXT_FILE = 0x0003;

        /// <summary>
        /// This command will contact the license server and sends a updated context file content. The context file is orginally queried using ReadCreateContextFile
        /// The updated content of the context file will be filled by the user by using WIBU codemeter license center. The licensed must be fully activated prior to calling this service.
        /// The license server will return a service result including information if the update context file could be successfully used to add licenses to the dongle tagged in the respective XML container.
        /// Error codes of the service result depends on the defined functions exposed by the interface of the RCC. Hence, the service result should be checked for each error code and a translated, generalized message should
        /// be displayed to the user / the central databank can be updated by contacting the server.
        /// </summary>
        public const ushort SRV_READ_ACTIVATE_UPDATED_CONTEXT_FILE = 0x0004;
    }
}
