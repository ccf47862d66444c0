namespace PELTELOR.ElreVia.SafetyNWLEditor.Test {

    using System;

    /// <summary>
    /// Management class for incoming objects.
    /// ATTENTION: This code snippet is for testing purposes only and must not be used in any other context!
    /// </summary>
    public class DataManipulationMgr {

        /// <summary>
        /// Event to notify any consumers about incoming objects
        /// </summary>
        public event IncomingObjectEventHandler IncomingObject;

        /// <summary>
        /// Initializes a new instance of the DataManipulationMgr class
        /// </summary>
        public DataManipulationMgr() {
            // Only the first manager created registers itself. Later instances still work but are
            // never stored in TestHelper.
            if (TestHelper.DataManipulationManager == null) {
                TestHelper.DataManipulationManager = this; // Store reference to the first data manipulation manager instance created
            }
            else {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Issue a notification event
        /// </summary>
        /// <param name="objectData">Object data of the event</param>
        public object ManipulateIncomingObject(object objectData, string stDataIdentifier) {
            // The check runs before any data is exposed. A failed check ends the process, so this
            // method never returns to such a caller.
            TestHelper.VerifyCallingPlugin();

            // If anybody listens, raise event
            if (this.IncomingObject != null) {
                IncomingObjectEventArgs args = new IncomingObjectEventArgs(objectData, stDataIdentifier);

                // Handlers may replace ObjectData. The value after all handlers have run is
                // returned in place of the input.
                this.IncomingObject(this, args);

                return args.ObjectData;
            }
            else {
                TestHelper.DoNothingButRespectCodingRules();
                // With no subscribers, the object passes through unchanged.
                return objectData;
            }
        }

        /// <summary>
        /// Triggers an incoming object event
        /// </summary>
        /// <param name="e">Event args</param>
        protected virtual void OnIncomingObject(IncomingObjectEventArgs e) {
            // The same caller check guards the protected raise path.
            TestHelper.VerifyCallingPlugin();

            // If anybody listens, raise event
            if (this.IncomingObject != null) {
                this.IncomingObject(this, e);
            }
            else {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }
    }
}
