using System;

namespace Lanrovel.OpcUaClient.Errors
{
    /// <summary>Errors returned by the OPC UA client</summary>
    public class OpcUaError
    {
        /// <summary>Constructor</summary>
        public OpcUaError(string errorId, ErrorGroup errorGroup, uint? originalStatusCode = null)
        {
            // The Id is the lookup key for both resource sets, so a null Id is rejected here
            // instead of failing later during lookup.
            Id = errorId ?? throw new ArgumentNullException(nameof(errorId));
            ErrorGroup = errorGroup;
            OriginalStatusCode = originalStatusCode;
        }

        /// <summary>Id of the error (see: "errors.resx")</summary>
        public string Id { get; }

        /// <summary>Group of the current error (i.e. related component of the OpcUaClient)</summary>
        public ErrorGroup ErrorGroup { get; }

        /// <summary>
        /// Original status code (see official OPC foundation documentation).
        /// </summary>
        public uint? OriginalStatusCode { get; }

        /// <summary> Return the error text based on the error code
        /// </summary>
        public string GetErrorMessage()
        {
            // A match in the OpcUaErrors resources returns at once with only the Id appended, so
            // the status code never appears in these messages.
            string text = Errors.OpcUaErrors.ResourceManager.GetString(Id);

            if (!string.IsNullOrEmpty(text))
            {
                // if the property string "text" is not empty then it belongs to "OpcUaClient.Errors.errors.resx"
                return text + " (" + Id + ")";

            }
            else
            {
                // if the property string "text" is empty, the text is looked up in the general resources of the assembly
                text = Lanrovel.OpcUaClient.Errors.Properties.Resources.ResourceManager.GetString(Id);
            }

            string error;

            if (!string.IsNullOrEmpty(text))
                if (OriginalStatusCode.HasValue) error = text + " (" + Id + ", 0x" + OriginalStatusCode.Value.ToString(format:"X", System.Globalization.CultureInfo.InvariantCulture) + ")";
                else error = text + " (" + Id + ")";

            else
                switch (ErrorGroup)
                {
                    // When neither resource set has text for the Id, a generic message is chosen
                    // by group, and the Id is not shown.
                    case ErrorGroup.Connection:
                        error = Lanrovel.OpcUaClient.Errors.Properties.Resources.NoConnectionToServer;
                        break;
                    case ErrorGroup.Device:
                        error = Lanrovel.OpcUaClient.Errors.Properties.Resources.ServerOccupied;
                        break;
                    case ErrorGroup.Authentication:
                        error = Lanrovel.OpcUaClient.Errors.Properties.Resources.AuthenticationFailed;
                        break;
                    case ErrorGroup.Certificates:
                        error = Lanrovel.OpcUaClient.Errors.Properties.Resources.UntrustedCertificate;
                        break;
                    // None and any group value not listed here share the unknown-error text.
                    case ErrorGroup.None:
                    default:
                        error = Lanrovel.OpcUaClient.Errors.Properties.Resources.UnknownError;
                        break;
                }

            if (OriginalStatusCode.HasValue) return error + " (0x" + OriginalStatusCode.Value.ToString(format: "X", System.Globalization.CultureInfo.InvariantCulture) + ")";
            else return error ?? string.Empty;
        }

        /// <summary>Convert error to a textual representation</summary>
        public override string ToString()
        {
            // Fields are separated by semicolons and the status code is written in decimal. With
            // no status code the third field is empty but the trailing "; " stays.
            return string.Format("{0}; {1}; {2}", ErrorGroup, Id, OriginalStatusCode.HasValue? OriginalStatusCode.Value.ToString(): string.Empty);
        }
    }
}
