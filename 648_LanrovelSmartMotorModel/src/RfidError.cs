/*
 * Defines error codes for RFID and NFC tag operations and an exception that carries one. The code
 * survives serialization: GetObjectData writes it as a uint under the key "Error", and the
 * serialization constructor reads that key back. Both sides must therefore keep the same key and
 * type.
 */
using System;
using System.Security.Permissions;

namespace Lanrovel.SmartMotor.Model {

    public enum RfidError {
        /// <summary>
        /// Zero, so exceptions built without a code report Unknown.
        /// </summary>
        Unknown = 0,
        NfcAdapterNotAvailable,
        InvalidCrcRead,
        InvalidCrcRestore,
        InvalidCrcWrite,
        UnknownDataFormat,
        WriteProtection,
        ReadError,
        WriteError,
        InvalidParameters,
        PinNotConfirmed
    }

    [Serializable]
    public class RfidException : Exception {

        /// <summary>
        /// Constructors that take no RfidError leave Error as Unknown.
        /// </summary>
        public RfidException() {
        }

        public RfidException(RfidError error)
            : base(error.ToString()) {
            this.Error = error;
        }

        public RfidException(RfidError error, string message)
            : base(message) {
            this.Error = error;
        }

        public RfidException(string message)
            : base(message) {
        }

        public RfidException(string message, Exception innerException)
            : base(message, innerException) {
        }

        protected RfidException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base (info, context) {
            // Data lacking an "Error" entry makes GetUInt32 throw SerializationException.
            this.Error = (RfidError)info.GetUInt32("Error");
        }

        public RfidError Error { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
           
            // Stored as uint to match the GetUInt32 read in the serialization constructor.
            info.AddValue("Error", (uint)this.Error);
        }
    }
}
