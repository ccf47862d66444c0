namespace PELTELOR.ElreVia.SafetyNWLEditor.Test {

    using System;

    ///<summary>
    /// Event arguments holder for object notifications
    /// ATTENTION: This code snippet is for testing purposes only and must not be used in any other context!
    /// </summary>
    public class IncomingObjectEventArgs : EventArgs {

        /// <summary>
        /// Private data member holding the object data sent by the notification provider
        /// </summary>
        private object _objectData = null;

        /// <summary>
        /// This holds whatever the caller passed, which may be null. Only the field's initial value
        /// is empty.
        /// </summary>
        private string _stDataIdentifier = String.Empty;

        /// <summary>
        /// Initializes a new instance of the IncomingObjectEventArgs class
        /// </summary>
        /// <param name="objectData">Object data referenced by the the event aware object</param>
        public IncomingObjectEventArgs(object objectData, string stDataIdentifier) {
            // The reference is stored without copying, so handlers see and may change the caller's
            // object.
            this._objectData = objectData;
            this._stDataIdentifier = stDataIdentifier;
        }

        /// <summary>
        /// Gets the data identifier
        /// </summary>
        /// <value>Data identifier as string</value>
        public string DataIdentifier {
            get {
                return _stDataIdentifier;
            }
        }

        /// <summary>
        /// Gets or sets a reference to object data
        /// </summary>
        /// <value>Reference to object data</value>
        public object ObjectData {
            get {
                return this._objectData;
            }
            set {
                // The setter lets a handler swap the object. ManipulateIncomingObject returns the
                // swapped value.
                this._objectData = value;
            }
        }
    }
}
