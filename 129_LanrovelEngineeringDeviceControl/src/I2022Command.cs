/*
 * Runs a device command by writing 1 to a UInt8 item at parameter index 0x2022, using the
 * DeviceCommand value as the subindex. It then reads that same item every 100 ms until it reports
 * 0, an error status, a read error, an abort or a timeout. The connection comes from the
 * connection manager for the stored device, and reads and writes go through the communication
 * service on that connection's channel. Both services are fetched lazily on first use. Execute
 * waits up to 15 seconds. ExecuteWithProgressObservation waits up to 30 seconds and forwards
 * status values as Progress. The outcome is a bool plus ErrorObject, which is cleared on success
 * and set on each failure path.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations {
    using System;
    using System.Threading;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Implementations.Properties;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// This is an implementation of IDeviceCommand for I2022 device command execution.
    /// </summary>
    public class I2022Command : IDeviceCommand {
        private readonly IDevice device;

        private readonly DeviceCommand deviceCommand;

        /// <summary>
        /// Parameter index of the command item; the subindex is chosen per command when the item
        /// definition is created.
        /// </summary>
        private const int CommandParameterNumber = 0x2022;

        private ICommunication communication;

        private IConnectionManager connectionManager;

        private int progress;

        /// <summary>
        /// constructor for a IDeviceCommand/I2022Command object
        /// </summary>
        /// <param name="device">instance of IDevice</param>
        /// <param name="deviceCommand">command to be executed</param>
        public I2022Command(IDevice device, DeviceCommand deviceCommand) {
            this.device = device;

            this.deviceCommand = deviceCommand;
        }

        public event EventHandler ProgressChanged;

        /// <summary>
        /// Checked once per polling iteration. Both execute methods reset it to false after the
        /// write, so it takes effect only if another thread sets it after that reset, while a loop
        /// runs.
        /// </summary>
        public bool Abort { get; set; }

        [Dependency]
        public ICommunication Communication {
            // If the field is still null, SystemManager.InjectServices is called on this instance
            // before the field is returned; a value assigned through the setter skips that call.
            // ConnectionManager works the same way.
            get {
                if (this.communication == null) {
                    SystemManager.InjectServices(this);
                }

                return this.communication;
            }

            set { this.communication = value; }
        }

        [Dependency]
        public IConnectionManager ConnectionManager {
            get {
                if (this.connectionManager == null) {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }

            set {
                this.connectionManager = value;
            }
        }

        public object ErrorObject { get; set; }

        public int Progress {
            get {
                return this.progress;
            }
            private set {
                this.progress = value;

                // Raised synchronously on the thread that sets Progress, which is the thread
                // running the polling loop.
                this.ProgressChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Status 0 succeeds, 1 or 2 keeps polling, and anything above 2 fails. For example, reads
        /// of 2, 2, 0 end after about 300 ms with Progress 100.
        /// </summary>
        public bool Execute() {
            IConnection connection = this.ConnectionManager.GetConnection(this.device);
            if (connection == null) {
                this.ErrorObject = Resources.NoConnection;
                return false;
            }

            // The DeviceCommand value becomes the subindex, so each command has its own item under
            // index 0x2022.
            IItemDefinition parameter = this.Communication.CreateItemDefinitionByIndex(connection, CommandParameterNumber, (int)this.deviceCommand, ItemDataType.UInt8).ResultObject;
            IResult writeResult = this.Communication.Write(connection.Channel, parameter, (byte)1);
            if (writeResult.HasError) {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // With 100 ms sleeps, the 15-second window allows about 150 status reads.
            DateTime endTime = DateTime.Now.AddSeconds(15);
            this.Abort = false;
            while (DateTime.Now < endTime) {
                Thread.Sleep(100);
                if (this.Abort) {
                    this.ErrorObject = "Abort";
                    return false;
                }

                IResult<object> statusParameterResult = this.Communication.Read(connection.Channel, parameter);
                if (statusParameterResult.HasError) {
                    this.ErrorObject = statusParameterResult.ErrorObject;
                    return false;
                }

                // This unboxes to byte, so the read must return a boxed byte or the cast throws.
                byte status = (byte)statusParameterResult.ResultObject;
                if (status == 0) {
                    this.Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }

                if (status > 2) {
                    this.ErrorObject = "Failure";
                    return false;
                }
            }

            this.ErrorObject = "Timeout";
            return false;
        }

        /// <summary>
        /// Unlike Execute, status 2 and values from 20 to 100 are reported as Progress and polling
        /// continues. Values 3 to 19 and above 100 fail with "Error" plus the value. Status 1
        /// matches no branch and keeps polling without touching Progress.
        /// </summary>
        public bool ExecuteWithProgressObservation() {
            IConnection connection = this.ConnectionManager.GetConnection(this.device);
            if (connection == null) {
                this.ErrorObject = Resources.NoConnection;
                return false;
            }

            IItemDefinition parameter = this.Communication.CreateItemDefinitionByIndex(connection, CommandParameterNumber, (int)this.deviceCommand, ItemDataType.UInt8).ResultObject;
            IResult writeResult = this.Communication.Write(connection.Channel, parameter, 1);
            if (writeResult.HasError) {
                this.ErrorObject = writeResult.ErrorObject;
                return false;
            }

            // This is twice the Execute window, about 300 reads.
            DateTime endTime = DateTime.Now.AddSeconds(30);
            this.Abort = false;
            while (DateTime.Now < endTime) {
                Thread.Sleep(100);
                if (this.Abort) {
                    this.ErrorObject = "Abort";
                    return false;
                }

                IResult<object> statusParameterResult = this.Communication.Read(connection.Channel, parameter);
                if (statusParameterResult.HasError) {
                    this.ErrorObject = statusParameterResult.ErrorObject;
                    return false;
                }

                byte status = (byte)statusParameterResult.ResultObject;
                if (status == 0) {
                    this.Progress = 100;
                    this.ErrorObject = null;
                    return true;
                }

                if (status == 2) {
                    this.Progress = status;
                    continue;
                }

                // For example, a read of 45 sets Progress to 45 and raises ProgressChanged; a
                // later 0 jumps it to 100.
                if (status >= 20 && status <= 100) {
                    this.Progress = status;
                    continue;
                }

                if ((status > 2 && status < 20) || status > 100) {
                    this.ErrorObject = "Error " + status;
                    return false;
                }
            }

            this.ErrorObject = "Timeout";
            return false;
        }
    }
}
