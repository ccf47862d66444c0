/*
 * Runs one device command by writing its argument strings and command code to device items, then
 * polling a state item until it reports success or error or 15 seconds pass. Execute gets the
 * device's connection from ConnectionManager, has Communication build and add the items to that
 * connection's channel, writes them, and reads the state every 100 ms. The outcome comes back as
 * the bool result plus ErrorObject, and progress steps fire ProgressChanged. Setting Abort while
 * Execute runs ends the poll at its next check.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC
{
    public class C18CommandIPC
    {
        #region constants

        /// <summary>
        /// State values compared with the state item in Execute; a value that matches none of the
        /// three keeps the loop polling until the deadline.
        /// </summary>
        private const ushort CommandStateBusy = 0x8502;
        private const ushort CommandStateOk = 0;
        private const ushort CommandStateError = 0x4005;

        #endregion

        #region IPC commands

        /// <summary>
        /// Copy log entries from memory to flash.
        /// </summary>
        public const ushort ExportLogFileCommand = 0x12d;

        /// <summary>
        /// Clear all log entries in memory.
        /// </summary>
        public const ushort ClearLogEntriesCommand = 0x12e;

        /// <summary>
        /// Delete the log file in flash.
        /// </summary>
        public const ushort DeleteLogFileCommand = 0x12f;

        #endregion

        #region properties

        private ICommunication communication;

        /// <summary>
        /// The communication services.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency()]
        public ICommunication Communication
        {
            // On first access with the field still null, SystemManager is asked to inject this
            // object's dependencies; later calls return the stored value.
            get
            {
                if (this.communication == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.communication;
            }
            set { this.communication = value; }
        }
        private IConnectionManager connectionManager;

        /// <summary>
        /// The connection manager.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency()]
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }
            set { this.connectionManager = value; }
        }

        /// <summary>
        /// View the progress of this execution
        /// </summary>
        public event EventHandler ProgressChanged;

        private int progress;

        /// <summary>
        /// Execute resets this to false before polling, so a request left over from an earlier run
        /// cannot cancel a new one.
        /// </summary>
        public bool Abort { get; set; }

        public int Progress
        {
            get { return this.progress; }
            // Each assignment raises ProgressChanged with this instance as sender, even when the
            // value is unchanged.
            private set
            {
                this.progress = value;
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The error message.
        /// </summary>
        public object ErrorObject { get; set; }

        #endregion

        #region public methods

        public bool Execute(IDevice device, ushort command, params string[] args)
        {
            IConnection connection = this.ConnectionManager.GetConnection(device);
            if (connection == null)
            {
                this.ErrorObject = StringResources.NoConnection;
                return false;
            }

            // Item order is relied on below: index 0 is the command (code 0x12, sub-index 0),
            // index 1 the state (0x13, 0), then one string item per argument at 0x12 with
            // sub-index 1+i.
            List<IItemDefinition> definitions = new List<IItemDefinition> {
                this.Communication.CreateItemDefinitionByCode(connection, 0x12, 0, ItemDataType.UInt16, 0).ResultObject,   // commands
                this.Communication.CreateItemDefinitionByCode(connection, 0x13, 0, ItemDataType.UInt16, 0).ResultObject
            };   // command state
            for (int i = 0; i < args.Length; i++)
            {
                // With two arguments, sub-indices 1 and 2 are added here and become items[2] and
                // items[3].
                definitions.Add(this.Communication.CreateItemDefinitionByCode(connection, 0x12, (1 + i), ItemDataType.String, 0).ResultObject);   // command arguments
            }
            var items = this.Communication.AddItems(connection.Channel, definitions);
            var commandItem = items[0].ResultObject;
            var commandStateItem = items[1].ResultObject;

            // Arguments are written before the command code so they are already in place when the
            // command is written.
            for (int i = 0; i < args.Length; i++)
            {
                this.Communication.Write(connection.Channel, items[2 + i].ResultObject, args[i]);
            }
            this.Communication.Write(connection.Channel, commandItem, command);

            // The deadline is local time; the loop then makes at most about 150 reads, one per 100
            // ms sleep.
            DateTime timeout = DateTime.Now.AddSeconds(15);
            this.Abort = false;

            try
            {
                while (DateTime.Now < timeout)
                {
                    // Sleeping before each read puts the first state read at least 100 ms after
                    // the command write.
                    System.Threading.Thread.Sleep(100);

                    // Is the abort requested?
                    if (this.Abort)
                    {
                        this.ErrorObject = "Abort";
                        return false;
                    }

                    var result = this.Communication.Read(connection.Channel, commandStateItem);
                    if (result.HasError)
                    {
                        this.ErrorObject = result.ErrorObject;
                        return false;
                    }
                    // Unboxing needs ResultObject to hold exactly a ushort, which matches the
                    // UInt16 definition of the state item.
                    ushort state = (ushort)result.ResultObject;

                    if (state == CommandStateBusy)
                    {
                        // Progress is set again on every busy read, so ProgressChanged fires once
                        // per poll while the device is busy.
                        this.Progress = 50;
                    }
                    else if (state == CommandStateError)
                    {
                        this.ErrorObject = "Failed";
                        return false;
                    }
                    else if (state == CommandStateOk)
                    {
                        this.Progress = 100;
                        this.ErrorObject = null;
                        return true;
                    }
                }
            }
            finally
            {
                // The finally block also runs on the early returns and on exceptions.
                var itemList = new List<IItem>();
                foreach (var result in items)
                {
                    itemList.Add(result.ResultObject);
                }
                // The items are removed from the channel on every path out of the polling loop.
                this.Communication.RemoveItems(connection.Channel, itemList);
            }
            // Reached only when the deadline passes with no OK or error state read.
            this.ErrorObject = "Timeout";
            return false;
        }

        #endregion
    }
}
