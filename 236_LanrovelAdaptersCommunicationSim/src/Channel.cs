/*
 * Simulates a communication channel: it holds connections and a pool of items keyed by item id,
 * reads and writes item values through devices that the simulation adapter looks up by connection
 * id, and sleeps for the adapter's configured delays to mimic latency. While open, a background
 * thread polls every pooled item once per DataChangeDelay and reports the items whose data changed
 * to the adapter in one batch. Open starts that thread, and Close or ShutDown clears the pool and
 * sets IsOpen to false, which ends its loop. Every access to the pool locks on the dictionary
 * itself.
 */
namespace Lanrovel.Adapters.Communication.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;

    internal class Channel : IChannel2, IChannel, IDisposable
    {
        private readonly ITracing tracing;

        private readonly List<Connection> connections = new List<Connection>();

        /// <summary>
        /// Keyed by item id, so AddItem with an id already in the pool throws ArgumentException
        /// from Dictionary.Add.
        /// </summary>
        private readonly Dictionary<string, Item> itemPool = new Dictionary<string, Item>();

        /// <summary>
        /// While true, the polling thread still wakes on schedule but skips reading items and sends
        /// no notifications.
        /// </summary>
        private bool dataChangedSuspended;

        /// <summary>
        /// The polling loop compares its own thread with this field, so starting a new thread makes
        /// the previous one stop at its next check.
        /// </summary>
        private volatile Thread dataChangeCheckThread;

        public Channel(ICommunicationAdapter communicationAdapter, string id)
        {
            this.tracing = SystemManager.GetTracing(this);

            this.CommunicationAdapter = communicationAdapter;
            this.Id = id;
            this.Name = "Simulation";
            this.IsOpen = false;
        }

        public ICommunicationAdapter CommunicationAdapter { get; private set; }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// The getter returns a constant and the setter discards the value, so nothing set here is
        /// kept.
        /// </summary>
        public string ScanPath
        {
            get
            {
                return string.Empty;
            }

            set
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Indicates whether the channel can be used for communication.
        /// </summary>
        public bool IsOperational
        {
            get
            {
                return true;
            }
        }

        public bool RequiresAuthentication
        {
            get
            {
                return false;
            }
        }

        public UserIdentity UserIdentity { get; set; }
        public Credentials DefaultCredentials => null;

        public event EventHandler<CertificateArgs> CertificateValidating;

        public LoginMode SupportedLoginModes
        {
            get
            {
                return LoginMode.None;
            }
        }

        public void Dispose()
        {
            this.Close();
        }

        public CommunicationAdapterSimulation SimulationAdapter
        {
            get
            {
                // The cast throws InvalidCastException unless the adapter given to the constructor
                // is a CommunicationAdapterSimulation; every delay and device lookup in this class
                // goes through it.
                return (CommunicationAdapterSimulation)this.CommunicationAdapter;
            }
        }

        public IEnumerable<Connection> Connections
        {
            get
            {
                return this.connections;
            }
        }

        /// <summary>
        /// Connections are appended without a duplicate check or a lock.
        /// </summary>
        public void InsertConnection(Connection connection)
        {
            this.connections.Add(connection);
        }

        internal void Open()
        {
            this.tracing.EnterMethod();

            // A second Open on an open channel returns without starting another polling thread.
            if (this.IsOpen)
            {
                return;
            }

            this.IsOpen = true;

            // A background thread does not keep the process alive after the foreground threads
            // end.
            this.dataChangeCheckThread = new Thread(this.CheckDataChange) { IsBackground = true, Name = "CheckDataChange" };
            this.dataChangeCheckThread.Start();

            this.tracing.LeaveMethod();
        }

        internal void Close()
        {
            this.tracing.EnterMethod();

            // Close on a channel that is not open does nothing, unlike ShutDown.
            if (!this.IsOpen)
            {
                return;
            }

            foreach (var connection in this.Connections)
            {
                connection.Close();
            }

            // Clearing under the lock keeps the polling thread from taking its snapshot while the
            // pool is half cleared.
            lock (this.itemPool)
            {
                this.itemPool.Clear();
            }

            this.IsOpen = false;

            this.tracing.LeaveMethod();
        }

        internal IResult<IItemDefinition, IItem> AddItem(ItemDefinition itemDefinition)
        {
            this.tracing.EnterMethod(itemDefinition);

            // The caller's thread is blocked for ItemManagementDelay milliseconds before the item
            // is created.
            if (this.SimulationAdapter.ItemManagementDelay > 0)
            {
                Thread.Sleep(this.SimulationAdapter.ItemManagementDelay);
            }

            // From its next cycle the polling thread also reads the newly pooled item.
            var item = new Item(itemDefinition);
            lock (this.itemPool)
            {
                this.itemPool.Add(item.Id, item);
            }

            var result = new Result<IItemDefinition, IItem>(itemDefinition, item);
            this.tracing.LeaveMethod(result);
            return result;
        }

        internal IResult<IItem, object> ReadItem(Item item)
        {
            this.tracing.EnterMethod(item);

            if (this.SimulationAdapter.ItemAccessDelay > 0)
            {
                Thread.Sleep(this.SimulationAdapter.ItemAccessDelay);
            }

            Result<IItem, object> result;
            // Both a missing device and a missing parameter are thrown here and caught below, so
            // ReadItem returns a failed result with a null value and the exception message and
            // never throws to its caller.
            try
            {
                var device = this.SimulationAdapter.GetDevice(item.Connection.Id);

                if (device == null)
                {
                    throw new InvalidOperationException("Device not found.");
                }

                var data = device.ReadParameter(item.ParameterId);

                // A null from ReadParameter counts as "parameter not found", so a parameter whose
                // value is null never reads successfully.
                if (data == null)
                {
                    throw new InvalidOperationException("Parameter not found.");
                }

                result = new Result<IItem, object>(item, data);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Read item failed.", ex);
                result = new Result<IItem, object>(item, null, ex.Message);
            }

            return result;
        }

        internal IResult<IItem, bool> WriteItem(Item item, object value)
        {
            this.tracing.EnterMethod(item, value);

            if (this.SimulationAdapter.ItemAccessDelay > 0)
            {
                Thread.Sleep(this.SimulationAdapter.ItemAccessDelay);
            }

            Result<IItem, bool> result;
            try
            {
                var device = this.SimulationAdapter.GetDevice(item.Connection.Id);

                if (device == null)
                {
                    // A missing device is returned as a failed result directly, with the same
                    // message text that ReadItem produces through its catch block.
                    return new Result<IItem, bool>(item, false, "Device not found.");
                }

                // Any exception from the device write becomes a false result that carries the
                // exception message.
                device.WriteParameter(item.ParameterId, value);

                result = new Result<IItem, bool>(item, true);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Write item failed.", ex);
                result = new Result<IItem, bool>(item, false, ex.Message);
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        internal void RemoveItem(Item item)
        {
            this.tracing.EnterMethod(item);

            if (this.SimulationAdapter.ItemManagementDelay > 0)
            {
                Thread.Sleep(this.SimulationAdapter.ItemManagementDelay);
            }

            lock (this.itemPool)
            {
                // Dictionary.Remove returns false for an unknown id, so removing the same item
                // twice is harmless.
                this.itemPool.Remove(item.Id);
            }

            this.tracing.LeaveMethod();
        }

        internal void SuspendDataChange()
        {
            this.tracing.EnterMethod();

            this.dataChangedSuspended = true;

            this.tracing.LeaveMethod();
        }

        public void ResumeDataChange()
        {
            this.tracing.EnterMethod();

            this.dataChangedSuspended = false;

            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Unlike Close, ShutDown does not check IsOpen, so it closes the connections and clears
        /// the pool even on a closed channel.
        /// </summary>
        internal void ShutDown()
        {
            this.tracing.EnterMethod();

            foreach (var connection in this.Connections)
            {
                connection.Close();
            }

            lock (this.itemPool)
            {
                this.itemPool.Clear();
            }

            this.IsOpen = false;

            this.tracing.LeaveMethod();
        }

        private void CheckDataChange()
        {
            // The first poll is due one DataChangeDelay after the thread starts; with a 500 ms
            // delay it comes about 500 ms after Open.
            var timeToWait = DateTime.Now + TimeSpan.FromMilliseconds(this.SimulationAdapter.DataChangeDelay);

            // The loop ends when IsOpen turns false or a later Open has started another thread,
            // checked once per cycle, so after Close the thread may run one more cycle.
            while (this.IsOpen && Thread.CurrentThread == this.dataChangeCheckThread)
            {
                var waitTime = timeToWait - DateTime.Now;
                // If the previous cycle ran past the deadline, the wait is zero or negative and
                // the cycle starts at once.
                if (waitTime > TimeSpan.Zero)
                {
                    Thread.Sleep(waitTime);
                }

                // The next deadline is measured from here, before the reads, so read time counts
                // toward the interval: with a 500 ms delay and 200 ms of reads, the next sleep is
                // about 300 ms.
                timeToWait = DateTime.Now + TimeSpan.FromMilliseconds(this.SimulationAdapter.DataChangeDelay);

                if (this.dataChangedSuspended)
                {
                    continue;
                }

                // Items are copied under the lock and read after it is released, so AddItem and
                // RemoveItem are not blocked by slow reads; an item removed meanwhile may still be
                // read in this cycle.
                List<Item> items = new List<Item>();
                lock (this.itemPool)
                {
                    items.AddRange(this.itemPool.Values);
                }

                List<IResult<IItem, object>> changedItems = new List<IResult<IItem, object>>(items.Count);

                foreach (var item in items)
                {
                    // Each read sleeps ItemAccessDelay, so a cycle over n items takes at least n
                    // times that delay.
                    var readResult = this.ReadItem(item);
                    // Only results for which UpdateItemData returns true go into the batch.
                    if (item.UpdateItemData(readResult))
                    {
                        changedItems.Add(readResult);
                    }
                }

                // The adapter is notified only when the batch is not empty, once per cycle, with
                // this channel as the sender.
                if (changedItems.Count > 0)
                {
                    this.SimulationAdapter.NotifyDataChange(this, changedItems);
                }
            }
        }
    }
}
