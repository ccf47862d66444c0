using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The result tags serialize the number of dongles but also are a complex list that can be arbitrarily specified by the server and does not correspond to the order of the parameters.
    /// Thus, to derserialize the results from the server, we first have to read the number of dongles and then invoke a function that matches the tags.
    /// We read the list of dongle handles, list of machine bindings and dongle informaton strings and construct a List of ResultObjects.
    /// </summary>
    abstract class CMPCodeMeterResultTags
    {
        /// <summary>
        /// This tag is always of type UShort defining the nunm	
        /// err number of licenses returned by the server.
        /// </summary>
        public const ushort TAG_NUMBER_OF_LICENSES = (ushort)1;

        /// <summary>
        /// This tag is always of type UShort defining the num	
        /// err number of dongles returned by the server.
        /// </summary>
        public const ushort TAG_NUMBER_OF_DONGLES = (ushort)1;

        /// <summary>
        /// The complex tag providing the number of dongles also has a list of tags defining the properties of each donge.
        /// The number of subtags vary depending on the available corrsponding firmcode info. The server only provides execution errors, ie if information is not available on the server, these string are empty.
        /// The dongle handle is first mandatory tag
        /// </summary>
        public const ushort TAG_DONGLE_HANDLE = (ushort)1;

        /// <summary>
        /// The second tag is the human readable string describing the dongle in a readable form.
        /// </summary>
        public const ushort TAG_DONGLE_INFO_STRING = (ushort)2;

        /// <summary>
        /// This is the tag for the license names
        /// </summary>
        public const ushort TAG_LICENSE_NAME = (ushort)1;

        /// <summary>
        /// This is the tag for the company names storing the dongle 
        /// </summary>
        public const ushort TAG_LICENSE_COMPANY = (ushort)2;

        /// <summary>
        /// This is the tag for the firmocde of the license
        /// </summary>
        public const ushort TAG_LICENSE_FIRMCODE = (ushort)3;

        // list specific definition of product codes parsable by the application, these are selected in the context file by the license server
        /// <summary>
        /// Unique product code
        /// </summary>
        public const ushort TAG_LICENSE_PRODUCTCODE = (ushort)4;

        /// <summary>
        /// Application-specific feature map
        /// </summary>
        public const ushort TAG_LICENSE_FEATUREMAP = (ushort)5;

        /// <summary>
        /// the state of the license, ie CmDongleStateOk, CmDongleStateFaulty, CmDongleStateMissing
        /// </summary>
        public const ushort TAG_LICENSE_STATE = (ushort)6;

        /// <summary>
        /// The server contains a preconfigured URL to finish the license activation which is shown to the user so that he can open the site and activate the license
        /// </summary>
        public const ushort TAG_LICENSE_ACTIVATION_URL = (ushort)7;

        /// <summary>
        /// The description of the license defined by the license sales or distributor
        /// </summary>
        public const ushort TAG_LICENSE_DESCRIPTION = (ushort)8;

        /// <summary>
        /// When requeting a context file for a random generated usage count code, the body of the service result will return a null terminated string defining the name of the context file.
        /// Note: The context files are located on the server and are dependent on the default XML context template stored by the license server. I.e. the client does not know the name of the file in order to download it. Calling this function requests a new file name on the server which will be random generated.
        /// </summary>
        public const ushort TAG_CONTEXT_FILE_NAME = (ushort)1;

        /// <summary>
        /// activated context file queries also return an error code for the update response and thus the body returns a single unsigned 16 bit integer value defining the WIBULogger_rc error codes.
        /// we differentiate the semantic of the service result head error code and the error code returned in the body.
        /// </summary>
        public const ushort TAG_UPDATE_RTS_ERRORCODE = (ushort)1;

        /// <summary>
        /// After reading the context file update for the RTS, the result tags also deserialzie the status of the Wibu services 
        /// </summary>
        public const ushort TAG_UPDATE_CM_ERRORCODE = (ushort)2;

        /// <summary>
        /// The error code contains a error code string which will be displayed to the user conditional setting
        /// </summary>
        public const ushort TAG_UPDATE_CM_ERRORTEXT = (ushort)3;

        /// <summary>
        /// The next tag is a unsgined 32bit integer containing the number of days since the epoch time. #
        /// The number defines the start time of use counts by the dongle
        /// </summary>
        public const ushort TAG_USAGEPERIOD_STARTTIME = (ushort)9;

        /// <summary>
        /// The subsequent tag indicates the duration in days of the use period for the license. 
        /// </summary>
        public const ushort TAG_USAGEPERIOD_LIFETIME = (ushort)10;

        /// <summary>
        /// This tag is an unsigned 32bit int defining the start date of the maintenance period in number of days since the epoch time.
        /// </summary>
        public const ushort TAG_MAINTENANCEPERIOD_START = (ushort)11;

        /// <summary>
        /// This tag is an unsigned 32bit int defining the end date of the maintenance period in number of days since the epoch time.
        /// </summary>
        public const ushort TAG_MAINTENANCEPERIOD_END = (ushort)12;

        /// <summary>
        /// Defines the epoch time 
        /// </summary>
        public const ushort TAG_EXPIRATIONTIME_ACTIVATION = (ushort)13;

        /// <summary>
        /// This tag is an unsigned 32 bit int defining the end date of the demo period in number of days since epoch time.
        /// </summary>
        public const ushort TAG_EXPIRATIONTIME_END = (ushort)14;

        /// <summary>
        /// For each license, we deserialze at most 14 parameters
        /// </summary>
        public const ushort MAX_TAGS_LICENSE = (ushort)14;

        /// <summary>
        /// For each dongle, we deserialize at most two tags
        /// </summary>
        public const ushort MAX_TAGS_DONGLE = (ushort)2;
    }
}
