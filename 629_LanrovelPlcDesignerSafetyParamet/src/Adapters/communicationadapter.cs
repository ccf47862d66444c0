using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using ConnectionState = Lanrovel.Safety.Integration.Adapters.ConnectionState;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Adapters
{
    /// <summary>
    /// Communication adapter for the safety editor.
    /// </summary>
    public class CommunicationAdapter : ICommunicationAdapter
    {
        #region Private fields
        /// <summary>
        /// Passed back unchanged in ConnectionStateChanged arguments, so listeners see the object
        /// they gave, not the resolved device.
        /// </summary>
        private readonly object engineeringDevice;

        private readonly int deviceProjectHandle;

        private readonly Guid deviceObjectGuid;

        /// <summary>
        /// May return null, for example when the device no longer exists; each public method copes
        /// with that in its own way.
        /// </summary>
        private readonly Func<int, Guid, IDevice> getDevice;

        private readonly IGciManager gciManager;

        private readonly IParameterManager parameterManager;

        private readonly IConnectionManager connectionManager;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationAdapter"/> class.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device.</param>
        /// <param name="deviceProjectHandle">Project handle of the device.</param>
        /// <param name="deviceObjectGuid">Object Guid of the device.</param>
        /// <param name="getDevice">Func to retrieve the object.</param>
        public CommunicationAdapter(
            object engineeringDevice,
            int deviceProjectHandle,
            Guid deviceObjectGuid,
            Func<int, Guid, IDevice> getDevice)
        {
            this.engineeringDevice = engineeringDevice;
            this.deviceProjectHandle = deviceProjectHandle;
            this.deviceObjectGuid = deviceObjectGuid;
            this.getDevice = getDevice;

            this.gciManager = APEnvironment.EngineeringSystemProvider.GciManager;
            this.parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
            this.connectionManager = APEnvironment.EngineeringSystemProvider.ConnectionManager;
            // Removed again in Dispose; until then the connection manager keeps this adapter
            // alive.
            this.connectionManager.ConnectionStateChanged += this.OnConnectionStateChanged;
        }
        #endregion

        #region Event Handler
        private void OnConnectionStateChanged(object sender, DeviceEventArgs e) 
        {
            // Events for other devices are ignored; the comparison is by reference against the
            // device resolved right now.
            if (e.Device != (IDevice)this.getDevice(this.deviceProjectHandle, this.deviceObjectGuid))
            {
                return;
            }

            // GetConnectionState ignores its argument and resolves the device again.
            var connectionState = GetConnectionState(e.Device);
            OnConnectionStateChanged(new ConnectionStateEventArgs(engineeringDevice, connectionState));
        }
        #endregion

        #region Public Methods
        #region Parameter
        /// <summary>
        /// Reads a parameter. Reading process can't be interrupted.
        /// </summary>
        /// <param name="deviceContext">Device context.</param>
        /// <param name="parameterAddress">Parameter address in decimal format.</param>
        /// <param name="parameterSubaddress">Parameter subAddress in decimal format.</param>
        /// <returns>True, if reading the parameter was successful, otherwise false</returns>
        public CommunicationResult ReadParameter(object deviceContext, int parameterAddress, int parameterSubaddress)
        {
            var device = getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            if (device == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            // Parameters are only read while online; Connecting counts as not online.
            if (GetConnectionState(device) != ConnectionState.Online)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            // The numbers are first tried as a code ID, then as an index ID; for example (5, 0) is
            // looked up as code 5/0 and only then as index 5/0.
            var parameter =
                this.parameterManager.GetParameter(device, new CodeId(parameterAddress, parameterSubaddress))
                ?? this.parameterManager.GetParameter(device, new IndexId(parameterAddress, parameterSubaddress));
            if (parameter == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            var result = this.parameterManager.Read(parameter);
            if (!result.HasError)
            {
                return new CommunicationResult(true, result.ParameterValue.Value, string.Empty);
            }
            else
            {
                // Formatting an empty format string gives an empty string, so a failed read has an
                // empty message.
                return new CommunicationResult(
                    false,
                    null,
                    String.Format(
                        CultureSettings.RegionalSettings,
                        string.Empty));
            }
        }

        /// <summary>
        /// Writes a parameter. Writing process can't be interrupted.
        /// </summary>
        /// <param name="deviceContext">Device context.</param>
        /// <param name="parameterAddress">Parameter address in decimal format.</param>
        /// <param name="parameterSubaddress">Parameter subAddress in decimal format.</param>
        /// <param name="val">Value that will be written.</param>
        /// <param name="type">Type of the parameter value that will be written.</param>
        /// <returns>True, if writing the parameter was successful, otherwise false</returns>
        public CommunicationResult WriteParameter(object deviceContext, int parameterAddress, int parameterSubaddress, object val, Type type)
        {
            var device = getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            if (device == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            if (GetConnectionState(device) != ConnectionState.Online)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            // Same code-then-index lookup as in ReadParameter.
            var parameter = this.parameterManager.GetParameter(device, new CodeId(parameterAddress, parameterSubaddress))
                 ?? this.parameterManager.GetParameter(device, new IndexId(parameterAddress, parameterSubaddress));
            if (parameter == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            // The parameter manager turns val into a parameter value; the type argument is not
            // used.
            var parameterValue = this.parameterManager.CreateParameterValue(parameter, val);
            var result = this.parameterManager.Write(parameterValue);
            if (!result.HasError)
            {
                // Returns the value reported by the write result, not the value passed in.
                return new CommunicationResult(true, result.ParameterValue.Value, string.Empty);
            }
            else
            {
                return new CommunicationResult(false, null, string.Empty);
            }
        }
        #endregion

        #region File
        /// <summary>
        /// Downloads a file. Downloading process can't be interrupted.
        /// </summary>
        /// <param name="deviceContext">Device context.</param>
        /// <param name="filePath">Full path to the file including the file itself.</param>
        /// <param name="reader">Binary reader for readonly access.</param>
        /// <param name="length">Length of the file in bytes.</param>
        /// <returns>True, if downloading the file was successful, otherwise false.</returns>
        public CommunicationResult DownloadFile(object deviceContext, string filePath, BinaryReader reader, int length)
        {
            // This method, UploadFile and DeleteFile neither check for a null device nor for the
            // online state.
            var device = this.getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            var gciConnection = this.gciManager.GetGciConnection(device);

            // A negative length wraps around in the unsigned cast; for example -1 becomes
            // 4294967295.
            var result = this.gciManager.WriteFile(gciConnection, filePath, reader, (uint)length);
            // Only a failed download gets a message; a failed upload or delete reports an empty
            // one.
            return new CommunicationResult(result, null, result ? string.Empty : "Failed to download file on device.");
        }

        /// <summary>
        /// Uploads a file. Uploading process can't be interrupted.
        /// </summary>
        /// <param name="deviceContext">Device context.</param>
        /// <param name="filePath">Full path to the file including the file itself.</param>
        /// <param name="writer">Binary writer for writing access.</param>
        /// <returns>True, if uploading the file was successful, otherwise false.</returns>
        public CommunicationResult UploadFile(object deviceContext, string filePath, BinaryWriter writer)
        {
            var device = this.getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            var gciConnection = this.gciManager.GetGciConnection(device);

            // ReadFile copies the device file into writer, so upload means moving data from the
            // device to the caller.
            var result = this.gciManager.ReadFile(gciConnection, filePath, writer);
            return new CommunicationResult(result, null, string.Empty);
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="deviceContext">Device context.</param>
        /// <param name="filePath">File path of the file, that will be deleted.</param>
        /// <returns>True, if the file was deleted successfully, otherwise false.</returns>
        public CommunicationResult DeleteFile(object deviceContext, string filePath)
        {
            var device = this.getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            var gciConnection = this.gciManager.GetGciConnection(device);

            var result = this.gciManager.DeleteFile(gciConnection, filePath);
            return new CommunicationResult(result, null, string.Empty);
        }
        #endregion

        #region Online
        /// <summary>
        /// Gets the current status of the online connection.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device (must be same as deviceContext in methods above).</param>
        /// <returns>Status of the online connection.</returns>
        public ConnectionState GetConnectionState(object engineeringDevice)
        {
            // The argument is ignored; the state always belongs to this adapter's own device.
            var device = this.getDevice(this.deviceProjectHandle, this.deviceObjectGuid);
            if (device == null)
            {
                // A device that cannot be resolved counts as Offline.
                return ConnectionState.Offline;
            }

            var engineeringConnectionState = this.connectionManager.GetConnectionState(device);
            // Online is the default, so every engineering state other than Offline and Connecting
            // is reported as Online.
            var connectionState = ConnectionState.Online;
            switch (engineeringConnectionState)
            {
                case Engineering.ConnectionManager.Contracts.Model.ConnectionState.Offline:
                    connectionState = ConnectionState.Offline;
                    break;
                case Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connecting:
                    connectionState = ConnectionState.Connecting;
                    break;
            }

            return connectionState;
        }
        #endregion

        #region Other
        /// <summary>
        /// Stop communication.
        /// </summary>
        /// <param name="deviceContext">The device.</param>
        /// <param name="client">Current opended safety editor.</param>
        /// <returns>True, if the communication could be stopped, otherwise false.</returns>
        public CommunicationResult StopBackgroundCommunication(object deviceContext, object client)
        {
            // Suspends data change for the whole engineering system, not just this device; the
            // result always reports success.
            APEnvironment.EngineeringSystemProvider.Communication.SuspendDataChange();
            return new CommunicationResult(true, null, null);
        }

        /// <summary>
        /// Tells the safety editor a state of the device that the PLC designer's online manager
        /// reports (application login and logout).
        /// </summary>
        internal void SetConnectionState(ConnectionState connectionState)
        {
            OnConnectionStateChanged(new ConnectionStateEventArgs(engineeringDevice, connectionState));
        }

        /// <summary>
        /// The PLC designer's devices offer no optical tracking through this adapter: refused.
        /// </summary>
        public CommunicationResult ActivateOpticalTracking(object engineeringDevice)
        {
            return new CommunicationResult(false, null, string.Empty);
        }

        public CommunicationResult DeactivateOpticalTracking(object engineeringDevice)
        {
            return new CommunicationResult(false, null, string.Empty);
        }

        /// <summary>
        /// Restart the communication.
        /// </summary>
        /// <param name="deviceContext">The device.</param>
        /// <param name="client">Current opended safety editor.</param>
        /// <returns>True, if the communication could be restarted, otherwise false.</returns>
        public CommunicationResult RestartBackgroundCommunication(object deviceContext, object client)
        {
            // Counterpart of StopBackgroundCommunication; calls should come in pairs, and the
            // result always reports success.
            APEnvironment.EngineeringSystemProvider.Communication.ResumeDataChange(forceResume: false);
            return new CommunicationResult(true, null, null);
        }
        #endregion
        #endregion

        #region Events       
        /// <summary>
        /// Occurs, when the connection state of the controller changes.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Protected wrapper to fire ConnectionStateChanged event.
        /// </summary>
        /// <param name="e">The changed connection state.</param>
        protected virtual void OnConnectionStateChanged(ConnectionStateEventArgs e)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null call.
            EventHandler<ConnectionStateEventArgs> handler = this.ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Method for disposing instance variable
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer has to run once the subscription has been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Free all resources
        /// </summary>
        /// <param name="disposing">indicator if resources should disposed</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without this the connection manager keeps calling this adapter after the editor
                // is gone.
                this.connectionManager.ConnectionStateChanged -= this.OnConnectionStateChanged;
            }
        }
        #endregion
    }

    public class CommunicationEventArgs : EventArgs
    {
        public CommunicationEventArgs(bool isOnline, object engineeringDevice)
        {
            this.IsOnline = isOnline;
            this.EngineeringDevice = engineeringDevice;
        }

        /// <summary>
        /// Gets information if the binding drives is online
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// Gets the engineering device on that the state of online changed
        /// </summary>
        public object EngineeringDevice { get; private set; }
    }
}
