namespace Lanrovel.SmartMotor.Model {
    using Lanrovel.Adapters.Communication.Rfid.Contracts;
    using Lanrovel.Adapters.Communication.Rfid.Elatec;
    using Lanrovel.Engineering;
    using System;
    
    
    /// <summary>
    /// Encapsulates the interface to the hardware.
    /// </summary>
    public static class CommunicationManager {
        
        private static readonly Lanrovel.Engineering.ITracing tracing = SystemManager.GetTracing(typeof(CommunicationManager));
        
        private static readonly IRfidMouseServices rfid = new RfidCommunication();
        
        /// <summary>
        /// Gets the the hardware interface.
        /// </summary>
        public static IRfidMouseServices Rfid {
            get {
                return rfid;
            }
        }
        
        /// <summary>
        /// Connect to the interface.
        /// </summary>
        public static bool Connect() {
            return rfid.Connect();
        }
        
        /// <summary>
        /// Disconnect from the hardware interface.
        /// </summary>
        public static void Disconnect() {
            rfid.Disconnect();
        }
        
        /// <summary>
        /// Gets a value indicating whether the communication manager has established a connection.
        /// </summary>
        public static bool IsConnected {
            get {
                return rfid.Connected;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the communication manager is waiting for a target.
        /// </summary>
        public static bool IsSearchingTag {
            get;
            set;
        }
        
        /// <summary>
        /// Gets if the RFID driver is installed.
        /// </summary>
        public static bool DriverInstalled {
            get {
                return rfid.DriverInstalled;
            }
        }
        
        /// <summary>
        /// Wait for a transponder, if any.
        /// </summary>
        public static string FindTag() {
            // Polls the reader until a non-empty ID arrives. Setting IsSearchingTag to false from
            // elsewhere ends the wait, and then null is returned. SignalWaiting is not cleared
            // here.
            IsSearchingTag = true;
            rfid.SignalWaiting = true;
            string id = null;
            while (string.IsNullOrEmpty(id)) {
                if (!IsSearchingTag) {
                    return null;
                }
                id = rfid.FindTransponder();
            }
            IsSearchingTag = false;
            return id;
        }
        
        /// <summary>
        /// Read data from the target.
        /// </summary>
        public static DataSet Read() {
            tracing.EnterMethod();
            try {
                rfid.SignalBusy = true;
                // The password is set before block 0 is read, and Write does the same. The value
                // is passed as it stands.
                rfid.SetPassword(((byte)(1)), 5590086);
                // Block 0 holds the data format in its first four bytes. A null buffer means the
                // reader failed, and it is reported as a read error.
                byte[] blockBuffer = rfid.ReadSingleBlock(0);
                // check return value
                if ((blockBuffer == null)) {
                    // RFID error occurred
                    throw new RfidException(RfidError.ReadError);
                }
                // decode parameter set format
                uint dataFormat = BitConverter.ToUInt32(blockBuffer, 0);
                // The format is read in the machine's byte order by BitConverter. Block 0 must
                // hold at least four bytes, or ToUInt32 throws.
                tracing.Debug("DataFormat = {0}", dataFormat);
                // create approriate storage instance and get parameter set from device
                DataSet dataSet = DataSet.Create(dataFormat);
                dataSet.Read(rfid);
                tracing.LeaveMethod(dataSet);
                return dataSet;
            }
            catch (Exception exception) {
                // On any failure the busy signal is cleared and the error signal is set. The same
                // exception is then rethrown. Both signals stay as they are until ResetState is
                // called.
                rfid.SignalBusy = false;
                rfid.SignalError = true;
                tracing.Exception(exception);
                throw;
            }
        }
        
        /// <summary>
        /// Writes the specified parameter set to the attached SmartMotor.
        /// </summary>
        /// 
        ///<param name="parameterSet">
        /// The ParameterSet object containing the specified parameter set.
        ///</param>
        ///<exception cref="RfidException">
        /// An error occured during communication with the SmartMotor.
        ///</exception>
        public static void Write(ParameterSet parameterSet) {
            try {
                rfid.SignalBusy = true;
                rfid.SetPassword(((byte)(1)), 5590086);
                byte[] blockBuffer = rfid.ReadSingleBlock(0);
                // check return value
                if ((blockBuffer == null)) {
                    // access error occurred
                    throw new RfidException(RfidError.ReadError);
                }
                // decode parameter set format
                DataSet dataSet = DataSet.Create(BitConverter.ToUInt32(blockBuffer, 0));
                dataSet.EncodeFrom(parameterSet);
                dataSet.Write(rfid);
            }
            catch (Exception exception) {
                rfid.SignalBusy = false;
                rfid.SignalError = true;
                tracing.Exception(exception);
                throw;
            }
        }
        
        /// <summary>
        /// Restores default settings.
        /// </summary>
        public static void RestoreDefaultSettings(DataSet dataSet) {
            try {
                rfid.SignalBusy = true;
                byte[] blockBuffer = rfid.ReadSingleBlock(0);
                if ((blockBuffer == null)) {
                    // access error occurred
                    throw new RfidException(RfidError.ReadError);
                }
                // The defaults are only written when the tag holds the same format as the given
                // data set. Any mismatch is reported as an unknown data format.
                if ((BitConverter.ToUInt32(blockBuffer, 0) != dataSet.Format)) {
                    throw new RfidException(RfidError.UnknownDataFormat);
                }
                dataSet.RestoreDefaultSettings(rfid);
            }
            catch (Exception exception) {
                rfid.SignalBusy = false;
                rfid.SignalError = true;
                tracing.Exception(exception);
                throw;
            }
        }
        
        /// <summary>
        /// Resets the communication manager states.
        /// </summary>
        public static void ResetState() {
            rfid.SignalError = false;
            rfid.SignalBusy = false;
        }
        
        /// <summary>
        /// If possible, indicate the presence of the target with an acoustic or optical signal.
        /// </summary>
        public static void Beep(bool success) {
            // Readers that cannot beep are skipped silently rather than raising an error.
            if (!rfid.BeepPossible) {
                return;
            }
            rfid.ActivateBeep(success);
        }
        
        /// <summary>
        /// Deactivate antenna, e.g. to reduce energy consumption during idle.
        /// </summary>
        public static void DeactivateAntenna() {
            rfid.DeactivateAntenna();
        }
    }
}
