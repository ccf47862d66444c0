/*
 * Data contracts for the server's JSON replies, filled by JavaScriptSerializer, which matches
 * public fields by name. Each reply type extends JsonMessage, whose ReturnMessage carries the code
 * that Communication and JsonCall classify. Each type adds a Result holding the payload of its
 * call. A member absent from the JSON leaves its field at the default: null for strings, arrays
 * and nested objects, zero or false for numbers and flags.
 */
using System;


namespace WibuLcGatewayApi
{
    public class JsonMessage
    {
        public class JsonReturnMessage
        {
            /// <summary>
            /// Callers treat 0 as success, map 403046401 to ServerError and any other value to
            /// ClientError.
            /// </summary>
            public int ReturnCode;
            public string ErrorText;
            public string Application;
            public string Function;
            public string Version;
        }

        /// <summary>
        /// A reply without this member is classified as ServerFormatError by doWebRequest.
        /// </summary>
        public JsonReturnMessage ReturnMessage;
    }

    public class JsonGetTicketInformation : JsonMessage
    {
        /// <summary>
        /// Ticket payload: a ticket holds ticket licenses. Each lists the licensing systems it may
        /// be activated with and the activations made so far.
        /// </summary>
        public class JsonGetTicketInformationResult
        {
            public class JsonTicketLicense
            {
                /// <summary>
                /// JsonHelper.getFirmCodes reads firmCode here, and cmActId from activationScheme
                /// when exactly one scheme is present.
                /// </summary>
                public class JsonLicensingSystem
                {
                    public class JsonActivationScheme
                    {
                        public string name;
                        public string cmActId;
                        public string activationMethod;
                        public string[] operatingSystem;
                    }

                    public int id;
                    public string name;
                    public UInt32 firmCode;
                    public int activationCountMax;
                    public string telephoneId;
                    public int activationCountCurrent;
                    public JsonActivationScheme[] activationScheme;
                    public string canBeActivated;
                }

                /// <summary>
                /// One recorded activation of a ticket license, with the box serial it went to and
                /// its status.
                /// </summary>
                public class JsonActivation
                {
                    public int activationId;
                    public string activationStatus;
                    public string cmBoxSerial;
                    public string comment;
                    public Int64 firmCode;
                    public string activationDate;
                    public string kind;
                } 

                public int ticketLicenseId;
                public string ticketIdentificationExt;
                public string url;
                public string name;
                public string itemIdentification ;
                public bool returnAllowed;
                public string returnType;
                public bool splitAllowed;
                public string activationType;
                public int activationCountCurrent;
                public string nextActivation;
                public JsonLicensingSystem[] licensingSystem;
                public JsonActivation[] activation;
                public int splitLicenseQuantity;
                public bool licensingSystemSwitchAllowed;
                public bool canBeActivated;
            }

            public string ticketIdentification;
            public string customerIdentification;
            public string clientIdentification;
            public string creationDate;
            public bool tempBlocked;
            public string orderIdentification;
            public Int64 orderId;
            public JsonTicketLicense[] ticketLicense;
            public int ticketLicenseCount;
        }
       
        public JsonGetTicketInformationResult Result;
    }

    /// <summary>
    /// GetLicenses, ReturnLicenses and GetLicenseUpdateAgain replies share one shape: an update
    /// context plus md5 and length fields.
    /// </summary>
    public class JsonGetLicenses : JsonMessage
    {
        public class JsonGetLicensesResult
        {
            public string updateContext;
            public string md5;
            public UInt32 length;
        }

        public JsonGetLicensesResult Result;
    }

    public class JsonReturnLicenses : JsonMessage
    {
        public class JsonReturnLicensesResult
        {
            public string updateContext;
            public string md5;
            public UInt32 length;
        }

        public JsonReturnLicensesResult Result;
    }

    /// <summary>
    /// The confirmation reply carries only a Status flag.
    /// </summary>
    public class JsonConfirmLicenseUpdate : JsonMessage
    {
        public class JsonConfirmLicenseUpdateResult
        {
            public bool Status;
        }

        public JsonConfirmLicenseUpdateResult Result;
    }

    /// <summary>
    /// licenseInformationFile carries the file content as text, with md5 and length fields
    /// alongside.
    /// </summary>
    public class JsonGetLicenseInformationFile : JsonMessage
    {
        public class JsonGetLicenseInformationFileResult
        {
            public string licenseInformationFile;
            public string md5;
            public UInt32 length;
        }

        public JsonGetLicenseInformationFileResult Result;
    }

    public class JsonGetLicenseUpdateAgain : JsonMessage
    {
        public class JsonGetLicenseUpdateAgainResult
        {
            public string updateContext;
            public string md5;
            public UInt32 length;
        }

        public JsonGetLicenseUpdateAgainResult Result;
    }

}
