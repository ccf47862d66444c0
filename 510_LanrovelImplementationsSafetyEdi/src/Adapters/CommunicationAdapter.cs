/*
 * Connects the safety integration's communication contract to the engineering platform services.
 * Parameter reads and writes go through the parameter manager, file transfers go through the
 * device's GCI connection, and connection state comes from the connection manager. The constructor
 * resolves the services and subscribes to connection-manager state changes; Dispose removes that
 * subscription. Incoming state changes are filtered to DeviceContext, mapped to the adapter's own
 * ConnectionState, and raised again as ConnectionStateChanged. Parameter access requires the
 * Online state, and every outcome is wrapped in a CommunicationResult holding a success flag, a
 * value and a message.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Safety.Integration.Adapters;
using System;
using System.IO;

namespace Lanrovel.Implementations.SafetyEditorController.Adapters
{
    public class CommunicationAdapter : ICommunicationAdapter
    {
        /// <summary>
        /// All four services are fetched once in the constructor and kept for the adapter's
        /// lifetime.
        /// </summary>
        private readonly IGciManager gciManager;
        private readonly IParameterManager parameterManager;
        private readonly IConnectionManager connectionManager;
        private readonly ITracing tracing;

        public CommunicationAdapter(IDevice deviceContext)
        {
            this.DeviceContext = deviceContext;
            this.gciManager = SystemManager.GetService<IGciManager>();
            this.parameterManager = SystemManager.GetService<IParameterManager>();
            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            // This subscription makes the connection manager hold a reference to the adapter until
            // Dispose(true) removes it, so an undisposed adapter keeps receiving events.
            this.connectionManager.ConnectionStateChanged += this.OnConnectionStateChanged;
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// OnConnectionStateChanged compares against the current value on every event, so setting
        /// this property changes which device's state changes are passed on.
        /// </summary>
        public IDevice DeviceContext { get; set; }

        private void OnConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            // This is a reference comparison, so events for every other device are dropped here.
            if (e.Device != this.DeviceContext)
            {
                return;
            }

            // The state is queried again through GetConnectionState rather than taken from the
            // event, so subscribers receive the mapped Offline, OnlineLocal or Online value.
            var connectionState = this.GetConnectionState(e.Device);
            this.FireConnectionStateChanged(new ConnectionStateEventArgs(e.Device, connectionState));
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Checks that the argument is an IDevice and is Online, resolves the parameter, reads it,
        /// and returns the read value with success true; any failed step returns success false with
        /// a null value.
        /// </summary>
        public CommunicationResult ReadParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress)
        {
            this.tracing.EnterMethod(engineeringDevice, parameterAddress, parameterSubaddress);
            var device = engineeringDevice as IDevice;
            if (device == null)
            {
                var voidResult = new CommunicationResult(false, null, string.Empty);
                this.tracing.LeaveMethod(voidResult);
                return voidResult;
            }

            // Only the plain Online state allows the read, so a device that maps to OnlineLocal is
            // refused here as well.
            if (this.GetConnectionState(device) != ConnectionState.Online)
            {
                this.tracing.Warn("ReadParameter: Device is not online");
                var noConnResult = new CommunicationResult(false, null, string.Empty);
                this.tracing.LeaveMethod(noConnResult);
                return noConnResult;
            }

            this.tracing.Debug($"Reading parameter {parameterAddress}:{parameterSubaddress}");
            // The pair is first tried as a CodeId and then as an IndexId; for example, address 100
            // and subaddress 2 look up CodeId(100,2) and, only if that returns null,
            // IndexId(100,2).
            var parameterInstance = this.parameterManager.GetParameter(device, new CodeId(parameterAddress, parameterSubaddress))
                ?? this.parameterManager.GetParameter(device, new IndexId(parameterAddress, parameterSubaddress));
            if (parameterInstance == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            var result = this.parameterManager.Read(parameterInstance);
            // A read error gives success false and a null value, so callers cannot tell a read
            // failure apart from an offline device by the value alone.
            if (result.HasError)
            {
                this.tracing.Error($"Parameter read failed ({parameterAddress}:{parameterSubaddress}");
                var errReadResult = new CommunicationResult(false, null, string.Format(CultureSettings.RegionalSettings, string.Empty));
                this.tracing.LeaveMethod(errReadResult);
                return errReadResult;
            }

            this.tracing.Debug($"Parameter value: {result.ParameterValue.Value}");
            var parameterValue = new CommunicationResult(true, result.ParameterValue.Value, string.Empty);
            this.tracing.LeaveMethod(parameterValue);
            return parameterValue;
        }

        /// <summary>
        /// Uses the same device, Online and parameter-lookup guards as ReadParameter, then builds a
        /// parameter value from the caller's object and writes it.
        /// </summary>
        public CommunicationResult WriteParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress, object value, Type type)
        {
            this.tracing.EnterMethod(engineeringDevice, parameterAddress, parameterSubaddress, value, type);
            var device = engineeringDevice as IDevice;
            if (device == null)
            {
                var voidResult = new CommunicationResult(false, null, string.Empty);
                this.tracing.LeaveMethod(voidResult);
                return voidResult;
            }

            if (this.GetConnectionState(device) != ConnectionState.Online)
            {
                var noConnResult = new CommunicationResult(false, null, string.Empty);
                this.tracing.LeaveMethod(noConnResult);
                return noConnResult;
            }

            var parameterInstance = this.parameterManager.GetParameter(device, new CodeId(parameterAddress, parameterSubaddress))
                ?? this.parameterManager.GetParameter(device, new IndexId(parameterAddress, parameterSubaddress));
            if (parameterInstance == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            this.tracing.Debug($"Writing parameter {parameterAddress}:{parameterSubaddress} value: {value}");
            // The caller's object is handed to the parameter manager to build the value; the type
            // argument of this method takes no part in the conversion.
            var parameterValue = this.parameterManager.CreateParameterValue(parameterInstance, value, null);
            var result = this.parameterManager.Write(parameterValue);

            CommunicationResult resultValue;
            if (!result.HasError)
            {
                // The result carries the value reported by the write result, not the object the
                // caller passed in.
                resultValue = new CommunicationResult(true, result.ParameterValue.Value, string.Empty);
                this.tracing.Debug("Parameter wrote successfully");
            }
            else
            {
                resultValue = new CommunicationResult(false, null, string.Empty);
            }

            this.tracing.LeaveMethod(resultValue);
            return resultValue;
        }

        /// <summary>
        /// No connection-state check is made before the transfer; the length is cast to uint, so a
        /// length of -1 becomes 4294967295.
        /// </summary>
        public CommunicationResult DownloadFile(object engineeringDevice, string filePath, BinaryReader reader, int length)
        {
            this.tracing.EnterMethod(engineeringDevice, filePath, reader, length);
            var gciConnection = this.gciManager.GetGciConnection(engineeringDevice as IDevice);
            bool succeeded = this.gciManager.WriteFile(gciConnection, filePath, reader, (uint)length);
            // Only the download sets a failure message; upload and delete always return an empty
            // message.
            CommunicationResult writeResult = new CommunicationResult(succeeded, null, succeeded ? string.Empty : "Failed to download file on device.");
            this.tracing.LeaveMethod(writeResult);
            return writeResult;
        }

        public CommunicationResult UploadFile(object engineeringDevice, string filePath, BinaryWriter writer)
        {
            this.tracing.EnterMethod(engineeringDevice, filePath, writer);
            var gciConnection = this.gciManager.GetGciConnection(engineeringDevice as IDevice);
            // The success flag is the boolean returned by ReadFile, which writes the file contents
            // into the supplied writer.
            var result = new CommunicationResult(this.gciManager.ReadFile(gciConnection, filePath, writer), null, string.Empty);
            this.tracing.LeaveMethod(result);
            return result;
        }

        public CommunicationResult DeleteFile(object engineeringDevice, string filePath)
        {
            this.tracing.EnterMethod(engineeringDevice, filePath);
            var gciConnection = this.gciManager.GetGciConnection(engineeringDevice as IDevice);
            var result = new CommunicationResult(this.gciManager.DeleteFile(gciConnection, filePath), null, string.Empty);
            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Maps the platform connection state onto the adapter's enum: Offline becomes Offline,
        /// OnlineInLocalDatabase becomes OnlineLocal, and every other platform state becomes
        /// Online.
        /// </summary>
        public ConnectionState GetConnectionState(object engineeringDevice)
        {
            this.tracing.EnterMethod(engineeringDevice);
            var device = engineeringDevice as IDevice;
            if (device == null)
            {
                return ConnectionState.Offline;
            }

            var deviceState = this.connectionManager.GetConnectionState(device);
            // Online is the default, so any platform state not listed in the switch is reported as
            // Online.
            var connectionStateEnum = ConnectionState.Online;
            switch (deviceState)
            {
                case Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Offline:
                    connectionStateEnum = ConnectionState.Offline;
                    break;

                case Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.OnlineInLocalDatabase:
                    connectionStateEnum = ConnectionState.OnlineLocal;
                    break;
            }

            this.tracing.LeaveMethod(connectionStateEnum);
            return connectionStateEnum;
        }

        /// <summary>
        /// Three guards each return failure: no optical-tracking service, an argument that is not
        /// an IDevice, or a device without optical tracking. Success carries a null message rather
        /// than an empty one.
        /// </summary>
        public CommunicationResult ActivateOpticalTracking(object engineeringDevice)
        {
            var service = SystemManager.GetService<IOpticalTracking>();
            if (service == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            var device = engineeringDevice as IDevice;
            if (device == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            if (!service.HasOpticalTracking(device))
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            service.StartOpticalTracking(device, 60);
            return new CommunicationResult(true, null, null);
        }

        public CommunicationResult DeactivateOpticalTracking(object engineeringDevice)
        {
            var service = SystemManager.GetService<IOpticalTracking>();
            if (service == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            var device = engineeringDevice as IDevice;
            if (device == null)
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            if (!service.HasOpticalTracking(device))
            {
                return new CommunicationResult(false, null, string.Empty);
            }

            service.StopOpticalTracking(device);
            return new CommunicationResult(true, null, null);
        }

        /// <summary>
        /// Both arguments are ignored; data change is suspended through the ICommunication service,
        /// and the method always reports success.
        /// </summary>
        public CommunicationResult StopBackgroundCommunication(object engineeringDevice, object client)
        {
            var communication = SystemManager.GetService<ICommunication>();
            communication.SuspendDataChange();
            return new CommunicationResult(true, null, null);
        }

        /// <summary>
        /// Both arguments are ignored, and the method always reports success once data change is
        /// resumed.
        /// </summary>
        public CommunicationResult RestartBackgroundCommunication(object engineeringDevice, object client)
        {
            var communication = SystemManager.GetService<ICommunication>();
            communication.ResumeDataChange(false);
            return new CommunicationResult(true, null, null);
        }

        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Copying the delegate into a local first means a handler removed on another thread
        /// between the null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void FireConnectionStateChanged(ConnectionStateEventArgs e)
        {
            var handler = this.ConnectionStateChanged;
            handler?.Invoke(this, e);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work, which is removing the handler registered in the
        /// constructor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.connectionManager.ConnectionStateChanged -= this.OnConnectionStateChanged;
            }
        }
    }
}
