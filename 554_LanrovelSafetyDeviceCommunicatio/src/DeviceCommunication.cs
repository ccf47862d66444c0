using System;
using System.Globalization;
using System.IO;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Services;
using Prism.Events;

namespace Lanrovel.Safety.DeviceCommunication
{
    /// <summary>
    /// Routes every device operation through one communication adapter. A null device argument
    /// throws ArgumentNullException. Every other failure, such as a missing adapter, an offline
    /// device or an adapter exception, comes back as a failed CommunicationResult.
    /// </summary>
    public class DeviceCommunication : IDeviceCommunication, IAdapterService, IDisposable
    {
        #region private members

        private ICommunicationAdapter communicationAdapter;

        #endregion

        #region internal members

        internal ICommonSettings CommonSettings { get; set; }

        internal IEventAggregator EventAggregator { get; set; }

        #endregion

        #region public members


        /// <summary>
        ///   initializes a new instance of the <see cref="DeviceCommunication" /> class.
        /// </summary>
        public DeviceCommunication(IAdapterController adapterController, ICommonSettings commonsettings, IEventAggregator eventaggregator)
        {
            EventAggregator = eventaggregator;
            CommonSettings = commonsettings;
            AdapterController = adapterController;

            // Adapters registered before this instance exists are not announced here. They are
            // picked up lazily through the CommunicationAdapter property instead.
            adapterController.AdapterRegistered += AdapterControllerOnAdapterRegistered;
            
        }

        void AdapterControllerOnAdapterRegistered(object sender, AdapterRegisteredEventArgs adapterRegisteredEventArgs)
        {
            var communicationAdapter = adapterRegisteredEventArgs.RegisteredAdapter as ICommunicationAdapter;

            if (communicationAdapter != null)
            {
                // A later registration replaces the adapter used by all operations. Only adapters
                // that implement ICommunicationAdapter are taken; any other registered adapter is
                // ignored.
                this.communicationAdapter = communicationAdapter;
                this.communicationAdapter.ConnectionStateChanged += this.CommunicationAdapterOnConnectionStateChanged;
            }
        }


        /// <summary>
        ///   Writes a datapoint value via set network and connection.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device information with set network (and connection).</param>
        /// <param name="parameterAddress">Datapoint address.</param>
        /// <param name="parameterSubaddress">Datapoint subaddress.</param>
        /// <param name="val">Value.</param>
        /// <param name="type">Type.</param>
        /// <returns>Object containing the result of the write operation.</returns>
        public CommunicationResult WriteParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress, object val, Type type)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            //Checks the prerequisites for communication.
            var result = CheckPrerequisites(engineeringDevice);

            // A null result means the adapter exists and the device is online. Only then is the
            // adapter called; otherwise the prerequisite failure is returned unchanged.
            if (result == null)
            {
                try
                {
                    result = CommunicationAdapter.WriteParameter(engineeringDevice, parameterAddress, parameterSubaddress, val, type);
                }
                catch (Exception ex)
                {
                    // Adapter exceptions never reach the caller. They become a failed result with
                    // no data and the exception message, formatted invariantly so the text does
                    // not depend on the UI culture.
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        ///   Downloads a firmware package to target device.
        /// </summary>
        /// <param name="filePath">Location for the firmware package.</param>
        /// <param name="reader">Stream of bytes to be send.</param>
        /// <param name="length">Length of bytes to be send.</param>
        public CommunicationResult DownloadFile(string filePath, BinaryReader reader, int length)
        {
            // CommonSettings.DeviceInformation must be set before this call. It is read outside
            // the try block, so a failure there reaches the caller instead of becoming a failed
            // result.
            var result = CheckPrerequisites(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result == null)
            {
                try
                {
                    result = CommunicationAdapter.DownloadFile(CommonSettings.DeviceInformation.EngineeringDevice, filePath, reader, length);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }
        /// <summary>
        ///   Uploads a firmware package from the device.
        /// </summary>
        /// <param name="filePath">Path to the firmware on the device.</param>
        /// <param name="writer">Stream the firmware shall be written to.</param>
        public CommunicationResult UploadFile(string filePath, BinaryWriter writer)
        {
            var result = CheckPrerequisites(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result == null)
            {
                try
                {
                    result = CommunicationAdapter.UploadFile(CommonSettings.DeviceInformation.EngineeringDevice, filePath, writer);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }
        /// <summary>
        ///   Gets the actual connection state.
        /// </summary>
        /// <value>Actual connection state.</value>
        public ConnectionState ConnectionState
        {
            get
            {
                // A missing DeviceInformation reads as offline without asking the adapter. A
                // present DeviceInformation with a null EngineeringDevice still throws
                // ArgumentNullException from GetConnectionState.
                return this.CommonSettings.DeviceInformation == null ? ConnectionState.ConnectedOffline : GetConnectionState(this.CommonSettings.DeviceInformation.EngineeringDevice);
            }
        }

        /// <summary>
        ///   Gets the actual connection state.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device.</param>
        /// <value>Actual connection state.</value>
        public ConnectionState GetConnectionState(object engineeringDevice)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            // With no adapter, the device counts as offline instead of throwing, so the
            // ConnectionState property can be read at any time.
            if (CommunicationAdapter == null)
            {
                return ConnectionState.ConnectedOffline;
            }

            try
            {
                return CommunicationAdapter.GetConnectionState(engineeringDevice);
            }
            catch
            {
                return ConnectionState.ConnectedOffline;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        ///   Reads a datapoint value
        /// </summary>
        /// <param name="parameterAddress">Address of the datapoint.</param>
        /// <param name="parameterSubaddress">Sub address of the datapoint.</param>
        /// <returns>Object containing the read values.</returns>
        public CommunicationResult ReadParameter(int parameterAddress, int parameterSubaddress)
        {
            // Uses the device currently selected in CommonSettings. If DeviceInformation is null,
            // this line fails before any check runs.
            return ReadParameter(this.CommonSettings.DeviceInformation.EngineeringDevice, parameterAddress, parameterSubaddress);
        }

        /// <summary>
        ///   Writes a datapoint value via set network and connection.
        /// </summary>
        /// <param name="parameterAddress">Datapoint address.</param>
        /// <param name="parameterSubaddress">Datapoint subaddress.</param>
        /// <param name="val">Value.</param>
        /// <param name="type">Type.</param>
        /// <returns>Object containing the result of the write operation.</returns>
        public CommunicationResult WriteParameter(int parameterAddress, int parameterSubaddress, object val, Type type)
        {
            var deviceInformation = CommonSettings.DeviceInformation;
            return WriteParameter(deviceInformation.EngineeringDevice, parameterAddress, parameterSubaddress, val, type);
        }

        /// <summary>
        ///   Reads a datapoint value
        /// </summary>
        /// <param name="engineeringDevice">Engineering device.</param>
        /// <param name="parameterAddress">Address of the datapoint.</param>
        /// <param name="parameterSubaddress">Sub address of the datapoint.</param>
        /// <returns>Object containing the read values.</returns>
        public CommunicationResult ReadParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress)
        {
            if (engineeringDevice == null)
            {
                throw new ArgumentNullException("engineeringDevice");
            }

            //Checks the prerequisites for communication.
            var result = this.CheckPrerequisites(engineeringDevice);

            if (result == null)
            {
                try
                {
                    // Reached only after the prerequisite check, so the adapter is asked only for
                    // a device it has just reported as ConnectedOnline.
                    result = this.CommunicationAdapter.ReadParameter(engineeringDevice, parameterAddress, parameterSubaddress);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="filePath">Path to file which should be deleted on the device.</param>
        /// <returns>object containing result</returns>
        public CommunicationResult DeleteFile(string filePath)
        {
            var result = CheckPrerequisites(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result == null)
            {
                // DeviceInformation is read again here. It must still refer to the device that
                // passed the check above.
                var deviceInformation = CommonSettings.DeviceInformation;

                try
                {
                    result = CommunicationAdapter.DeleteFile(deviceInformation.EngineeringDevice, filePath);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        ///   Stops the cyclic communication.
        /// </summary>
        /// <param name="client">Object that stops the background communication</param>
        /// <returns>object containing result</returns>
        public CommunicationResult StopBackgroundCommunication(object client)
        {
            var result = CheckPrerequisites(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result == null)
            {
                var deviceInformation = CommonSettings.DeviceInformation;

                try
                {
                    result = CommunicationAdapter.StopBackgroundCommunication(deviceInformation.EngineeringDevice, client);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }

        /// <summary>
        ///   Restarts the cyclic communication.
        /// </summary>
        /// <param name="client">Object that restarts the background communication</param>
        /// <returns>object containing result</returns>
        public CommunicationResult RestartBackgroundCommunication(object client)
        {
            var result = CheckPrerequisites(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result == null)
            {
                var deviceInformation = CommonSettings.DeviceInformation;

                try
                {
                    result = CommunicationAdapter.RestartBackgroundCommunication(deviceInformation.EngineeringDevice, client);
                }
                catch (Exception ex)
                {
                    result = new CommunicationResult(false, null, string.Format(CultureInfo.InvariantCulture, "Error at communication adapter: {0}", ex.Message));
                }
            }

            return result;
        }

       
        #endregion

        #region protected and private methods

        /// <summary>
        ///   Called when the connection state changed.
        /// </summary>
        /// <param name="connectionState">State of the connection.</param>
        protected virtual void OnConnectionStateChanged(ConnectionState connectionState)
        {
            var connectionStateChangedEvent = this.EventAggregator.GetEvent<ConnectionStateChangedEvent>();
            // GetEvent is guarded so a missing event does not stop the adapter's notification from
            // completing.
            if (connectionStateChangedEvent != null)
            {
                connectionStateChangedEvent.Publish(connectionState);
            }
        }

        /// <summary>
        ///   Checks the prerequisites for communication.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device.</param>
        /// <returns>Not <c>null</c> if their is something to note about communication. Otherwise it is <c>null</c>.</returns>
        private CommunicationResult CheckPrerequisites(object engineeringDevice)
        {
            // Check the prerequisites.
            CommunicationResult result = null;
            // The adapter check must come first. GetConnectionState reports offline when no
            // adapter exists, so reversing the order would hide AdapterNotRegistered behind
            // ErrorDeviceOffline.
            if (this.CommunicationAdapter == null)
            {
                result = new CommunicationResult(false, null, Properties.Resources.AdapterNotRegistered);
            }
            else if (this.GetConnectionState(engineeringDevice) != ConnectionState.ConnectedOnline)
            {
                result = new CommunicationResult(false, null, Properties.Resources.ErrorDeviceOffline);
            }

            return result;
        }

        #endregion

        #region IDisposable-implementation

        public IAdapterController AdapterController { get; set; }

        private ICommunicationAdapter CommunicationAdapter
        {
            // The first non-null adapter returned by the controller is cached and used for every
            // later call. A null result is not cached, so the controller is asked again on the
            // next access. After Dispose clears the field, the next access fetches afresh.
            get
            {
                if (communicationAdapter == null)
                {
                    communicationAdapter = this.AdapterController.GetAdapter<ICommunicationAdapter>();
                    if (communicationAdapter != null)
                    {
                        communicationAdapter.ConnectionStateChanged += this.CommunicationAdapterOnConnectionStateChanged;
                    }
                }

                return communicationAdapter;
            }
        }

        /// <summary>
        ///   Called when the connection state changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="connectionStateArgs">Connection state event args.</param>
        private void CommunicationAdapterOnConnectionStateChanged(object sender, ConnectionStateEventArgs connectionStateArgs)
        {
            // Only changes for the device currently held in CommonSettings are published; events
            // for any other device are dropped. While DeviceInformation is null, every change is
            // dropped.
            if (this.CommonSettings.DeviceInformation != null && this.CommonSettings.DeviceInformation.EngineeringDevice == connectionStateArgs.EngineeringDevice)
            {
                this.OnConnectionStateChanged(connectionStateArgs.ConnectionState);
            }
        }

        /// <summary>
        ///   Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared here. The call follows the dispose pattern so derived
            // classes that add one are not finalized twice.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///   Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing keeps the controller from calling back into a disposed instance
                // and from holding a reference to it.
                this.AdapterController.AdapterRegistered -= this.AdapterControllerOnAdapterRegistered;

                // dispose managed resources
                if (communicationAdapter != null)
                {
                    // Detaches only from the adapter currently held in the field.
                    communicationAdapter.ConnectionStateChanged -= this.CommunicationAdapterOnConnectionStateChanged;
                }

                // Clearing the field means any later use re-fetches the adapter through the
                // controller.
                communicationAdapter = null;
            }
        }

        #endregion
    }
}
