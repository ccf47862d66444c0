/*
 * Manages one monitoring channel to an online device and keeps the device connections opened on it
 * and a pool of monitored items. Open gets a channel handle from LanrovelMonitoringService and
 * starts a one-shot 500 ms timer. Each tick runs CheckDataChangeRequest, which sends a keep-alive
 * and a changed-data request while items are pooled, and hands this channel to that request.
 * SendCheckDataChangeResult matches per-item runtime results to pooled items by runtime ID,
 * forwards them to the adapter's data-change handler and re-arms the timer. Reads, writes and
 * change requests use either the direct service calls or their ThreadedAsync variants, chosen by a
 * device capability flag read in the constructor. The item pool is guarded by its own lock because
 * timer callbacks run on thread pool threads.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Online;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.PlcDesigner.Utilities.Contracts;
    using System.Timers;
    using System.Linq;

    /// <summary>
    /// IChannel implementation for the LES adapter, identified by the combination of device GUID,
    /// master module type and net id built in the constructor.
    /// </summary>
    internal class Channel : IChannel
    { // Constants
        /// <summary>
        /// Handle value meaning "no channel". channelHandle keeps it until Open succeeds, and
        /// ConvertToErrorString maps it to the generic unknown-error text.
        /// </summary>
        private const UInt32 INVALID_HANDLE = 0xFFFFFFFF;

        /// <summary>The concrete communication adapter.</summary>
        private ICommunicationAdapter communicationAdapter;

        /// <summary>The connections.</summary>
        private readonly List<Connection> connections = new List<Connection>();

        /// <summary>
        /// Set by SuspendDataChange and cleared by ResumeDataChange. While it is true,
        /// CheckDataChangeRequest neither polls nor re-arms the timer, so polling stays stopped
        /// until ResumeDataChange restarts it.
        /// </summary>
        private bool dataChangedSuspended;

        private string id;

        private bool isOpen;

        /// <summary>
        /// Passed to OpenFieldbusChannel and used as the middle part of Id.
        /// </summary>
        private readonly int masterModuleType;

        /// <summary>
        /// Holds INVALID_HANDLE until Open stores the handle returned by the service. Close does
        /// not reset it. Every monitoring service call in this class passes this value.
        /// </summary>
        private UInt32 channelHandle = INVALID_HANDLE;

        /// <summary>
        /// Passed to OpenFieldbusChannel and used as the last part of Id.
        /// </summary>
        private readonly int netId;

        private readonly IOnlineDevice onlineDevice;

        /// <summary>Pool with all item definitions that should be monitored.</summary>
        private readonly Dictionary<string, Item> itemPoolAddItems = new Dictionary<string, Item>();

        /// <summary>
        /// Stays false unless the device's custom PLC items report support. When true, the direct
        /// service calls are used; when false, the ThreadedAsync variants are used for reads,
        /// writes and change requests.
        /// </summary>
        private bool supportNonBlockingLesCommunication = false;

        /// <summary>
        /// One-shot timer (AutoReset is false). Each start produces at most one Elapsed, so polling
        /// continues only while code calls RestartCheckDataChangeRequestTimer again.
        /// </summary>
        private Timer systemTimer;

        /// <summary>
        /// Creates a new channel.
        /// </summary>
        public Channel(ICommunicationAdapter communicationAdapter, IOnlineDevice onlineDevice, int masterModuleType, int netId)
        {
            this.CommunicationAdapter = communicationAdapter;
            // Id has the form "<device GUID>_<masterModuleType>_<netId>". For example, master
            // module type 3 and net id 1 give "<guid>_3_1". The cast throws InvalidCastException
            // if the online device does not implement IOnlineDevice10.
            this.Id = string.Format("{0}_{1}_{2}", ((IOnlineDevice10)onlineDevice).DeviceObjectGuid.ToString(), masterModuleType, netId);
            this.Name = this.Id;
            this.IsOpen = false;
            this.masterModuleType = masterModuleType;
            this.netId = netId;
            this.onlineDevice = onlineDevice;
            // The "as" cast and "?." yield null when the looked-up device is missing or is not a
            // LesControllerDevice. In that case the capability flag keeps its default of false.
            IDevDescCustomItemsPlc itemsPLC = (APEnvironment.LanrovelLesAdapter.GetLesDevice(((IOnlineDevice10)onlineDevice).DeviceObjectGuid) as Plugin.LESAdapter.LesControllerDevice)?.GetDevDescCustomItemsForPLC();
            if (itemsPLC != null)
            {
                this.supportNonBlockingLesCommunication = itemsPLC.SupportNonBlockingLesCommunication;             
            }

            // Created stopped with a 500 ms interval. Open starts the first cycle.
            this.systemTimer = new Timer(500);
            this.systemTimer.AutoReset = false;
            this.systemTimer.Elapsed += SystemTimer_Tick;
        }

        public UInt32 ChannelHandle
        {
            get
            {
                return this.channelHandle;
            }
        }

        public string GetDisplayName()
        {
            return this.Name;
        }

        /// <summary>Gets or sets the concrete communication adapter.</summary>
        /// <value>The concrete communication adapter.</value>
        public ICommunicationAdapter CommunicationAdapter
        {
            get
            {
                return this.communicationAdapter;
            }

            set
            {
                this.communicationAdapter = value;
            }
        }

        /// <summary>Gets the connections.</summary>
        /// <value>The connections.</value>
        public IEnumerable<Connection> Connections
        {
            get
            {
                return this.connections;
            }
        }

        /// <summary>Gets or sets the value that uniquely identifies the channel.</summary>
        /// <value>The value that uniquely identifies the channel.</value>
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>Gets the name of the channel or connection.</summary>
        /// <value>The name of the channel or connection.</value>
        public string Name { get; }

        /// <summary>Gets or sets the value that indicates whether the channel is open.</summary>
        /// <value>The <c>true</c> if the channel is open; <c>false</c> otherwise.</value>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }

            set
            {
                this.isOpen = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the channel or connection is operational - able to handle read and write requests.
        /// </summary>
        /// <value>This values will be always <c>True</c> because a canceled connection will be immediately removed from the <b>PlcDesigner</b>.</value>
        public bool IsOperational
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Hard cast: throws InvalidCastException if CommunicationAdapter holds any other
        /// ICommunicationAdapter implementation.
        /// </summary>
        public LesCommunicationAdapter LesCommunicationAdapter
        {
            get
            {
                return (LesCommunicationAdapter)this.CommunicationAdapter;
            }
        }

        public int MasterModuleType
        { get { return this.masterModuleType; } }

        public int NetId
        { get { return this.netId; } }

        /// <summary>Gets the online device.</summary>
        /// <value>The online device.</value>
        public IOnlineDevice OnlineDevice
        {
            get
            {
                return this.onlineDevice;
            }
        }

        /// <summary>
        /// Gets or sets the ScanPath value.
        /// </summary>
        /// <value>The ScanPath value.</value>
        public string ScanPath
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }

            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool CheckDataChangeRequestActive { get; set; }

        public bool RequiresAuthentication
        {
            get
            {
                return false;
            }
        }

        public UserIdentity DefaultUserIdentity
        {
            get
            {
                return null;
            }
        }

        public UserIdentity UserIdentity { get; set; }

        /// <summary>The channel needs no authentication, so it has no default credentials.</summary>
        public Lanrovel.Engineering.Communication.Contracts.Model.Credentials DefaultCredentials => null;

        public event EventHandler<CertificateArgs> CertificateValidating;

        /// <summary>
        /// Pools the new Item under its Id. Dictionary.Add throws ArgumentException for a duplicate
        /// Id before anything reaches the service. The item is registered with the monitoring
        /// service only if its definition's connection is already open; otherwise it is just
        /// pooled. The returned result carries no error text.
        /// </summary>
        public IResult<IItemDefinition, IItem> AddItem(ItemDefinition itemDefinition)
        {
            Item RetVal = new Item(itemDefinition);

            lock (this.itemPoolAddItems)
            {
                this.itemPoolAddItems.Add(RetVal.Id, RetVal);
            }

            if (itemDefinition.Connection.IsOpen)
            {
                LanrovelMonitoringService.AddItem(this.onlineDevice, this.channelHandle, itemDefinition);
            }

            return new Result<IItemDefinition, IItem>(itemDefinition, RetVal, null);
        }

        /// <summary>
        /// The foreach cast to ItemDefinition throws for other IItemDefinition implementations.
        /// Items are pooled one by one, and the whole batch is registered with the service only
        /// after the loop, regardless of connection state. If a duplicate Id throws midway, the
        /// earlier items remain pooled but are not registered.
        /// </summary>
        public ReadOnlyCollection<IResult<IItemDefinition, IItem>> AddItems(IEnumerable<IItemDefinition> itemDefinitions)
        {
            List<IResult<IItemDefinition, IItem>> results = new List<IResult<IItemDefinition, IItem>>();

            foreach (ItemDefinition item in itemDefinitions)
            {
                Item currentItem = new Item(item);
                results.Add(new Result<IItemDefinition, IItem>(item, currentItem, null));
                lock (this.itemPoolAddItems)
                {
                    this.itemPoolAddItems.Add(currentItem.Id, currentItem);
                }

            }

            LanrovelMonitoringService.AddItems(this.onlineDevice, this.channelHandle, results);
            return new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(results);
        }

        /// <summary>
        /// Checks if there are data to be changed readed from the online device.
        /// </summary>
        public void CheckDataChangeRequest()
        {

            // The count is read under the lock as a snapshot. The pool may change after the lock
            // is released, but this cycle's decision rests on the snapshot.
            int itemCount = 0;
            lock (this.itemPoolAddItems)
            {
                itemCount = this.itemPoolAddItems.Count;
            }

            // When the channel is closed or suspended, the method returns without re-arming the
            // timer, so polling stops. Open and ResumeDataChange start it again.
            if (this.IsOpen && !this.dataChangedSuspended)
            {
                try
                {
                    // With items present, the timer is not restarted here. The next cycle depends
                    // on SendCheckDataChangeResult re-arming it. With an empty pool, the timer is
                    // simply re-armed so the pool is checked again 500 ms later.
                    if (itemCount > 0)
                    {
                        // The keep-alive is sent once per polling cycle, and only while items are
                        // pooled.
                        LanrovelMonitoringService.ClientKeepAliveTick(this.onlineDevice);
                        // Capability flag true: the request runs directly on the timer's thread
                        // pool thread. False: the ThreadedAsync variant is used. Both receive this
                        // channel and the current handle.
                        if (this.supportNonBlockingLesCommunication)
                        { LanrovelMonitoringService.ReadChangedDataRequest(this.onlineDevice, this, this.channelHandle); }
                        else
                        { LanrovelMonitoringService.ReadChangedDataRequestThreadedAsync(this.onlineDevice, this, this.channelHandle); }
                    }
                    else
                    {  
                        this.RestartCheckDataChangeRequestTimer();
                        
                    }
                }
                catch
                {
                    // does not matter, just try it again with next round
                    this.RestartCheckDataChangeRequestTimer();
                }
            }
        }

        /// <summary>
        /// Starts the timer, which cycles the CheckDataChangeRequest again.
        /// </summary>
        public void RestartCheckDataChangeRequestTimer()
        {        
            // Starting the stopped one-shot timer schedules exactly one Elapsed about 500 ms
            // later.
            this.systemTimer.Start();
        }

        public void StopCheckDataChangeRequestTimer()
        {
            this.systemTimer.Stop();
        }

        private bool IsCheckDataChangeRequestTimerEnabled()
        {
            // A one-shot timer reports Enabled false after it has fired. So false means no tick is
            // pending: either polling has stopped, or a change request is waiting for its result.
            return this.systemTimer.Enabled;
        }

        /// <summary>
        /// The pool is copied under the lock and the matching runs outside it, so concurrent
        /// AddItem/RemoveItem calls are not blocked. Every pooled item whose RuntimeID equals a
        /// result's RuntimeID gets an entry, so items sharing a runtime ID are each notified.
        /// Results with no matching item are dropped. For example, a result with RuntimeID 7 and
        /// ErrorCode 0 gives the item with RuntimeID 7 its converted value. The same result with a
        /// nonzero code gives the data type's default value plus the formatted error text.
        /// </summary>
        public void SendCheckDataChangeResult(List<ItemRuntimeResult> itemRuntimeResults)
        {
            List<Item> notifiableItems = new List<Item>();
            lock (this.itemPoolAddItems)
            {
                notifiableItems.AddRange(this.itemPoolAddItems.Values);
            }

            // The capacity is only an initial size. The list can exceed it when several results
            // match the same items.
            List<IResult<IItem, object>> notifyResults = new List<IResult<IItem, object>>(notifiableItems.Count);
            try
            {
                foreach (ItemRuntimeResult itemResult in itemRuntimeResults)
                {
                    foreach (Item notifiableItem in notifiableItems)
                    {
                        if (notifiableItem.RuntimeID == itemResult.RuntimeID)
                        {
                            // ErrorCode 0 is the only success case; any other code yields the
                            // default value and an error string from ConvertToErrorString.
                            if (itemResult.ErrorCode == 0)
                            {
                                notifyResults.Add(new Result<IItem, object>(notifiableItem, Item.GetConvertedRuntimeValue(notifiableItem.ItemDefinition.DataType, itemResult.RuntimeValue), null));
                            }
                            else
                            {
                                notifyResults.Add(new Result<IItem, object>(notifiableItem, Item.GetConvertedDefaultValue(notifiableItem.ItemDefinition.DataType), this.ConvertToErrorString(itemResult.ErrorCode)));
                            }
                        }
                    }
                }

                // No notification is sent when nothing matched, but the timer is still re-armed
                // below.
                if (notifyResults.Count > 0)
                {
                    // When called off the main thread, the static handler is marshalled through
                    // PlcDesignerForm.Invoke, so the adapter's data-change handler runs on the
                    // form's thread. On the main thread it is called directly with the same three
                    // arguments.
                    if (SystemManager.Main.InvokeRequired)
                    {
                        Helper.PlcDesignerForm.Invoke(LesCommunicationAdapter.NotifyDataChangeDelegate, new object[] { this.CommunicationAdapter as LesCommunicationAdapter, this, notifyResults });
                    }
                    else
                    {
                        LesCommunicationAdapter.NotifyDataChangeFunc(this.CommunicationAdapter as LesCommunicationAdapter, this, notifyResults);
                    }
                }
            }
            catch
            {
                
            }
            // Placed after the try/catch, so the next poll is scheduled even when conversion or
            // notification threw. If the channel was closed meanwhile, the next
            // CheckDataChangeRequest returns early and polling ends.
            this.RestartCheckDataChangeRequestTimer();
            
        }
        private static object globalOnlineAccessLockObject = new object();
        private static readonly object CheckDataChangeLockObject = new object();

        /// <summary>
        /// No-op when already closed. Each connection is closed before the fieldbus channel, so
        /// device connection handles are released while the channel handle is still open. The
        /// connections stay in the list after being closed.
        /// </summary>
        public void Close()
        {
            if (!this.IsOpen)
            {
                return;
            }

            this.CheckDataChangeRequestActive = false;
            foreach (Connection connection in this.Connections)
            {
                connection.Close();
            }

            LanrovelMonitoringService.CloseFieldbusChannel(this.onlineDevice, this.channelHandle);
            // IsOpen is cleared before the timer stops, so a tick already running sees a closed
            // channel and returns without re-arming.
            this.IsOpen = false;
            this.StopCheckDataChangeRequestTimer();
        }

        /// <summary>
        /// Silently ignored on a closed channel. The connection is opened before it is added, so
        /// the list only holds connections whose Open has run. There is no duplicate check.
        /// </summary>
        public void InsertConnection(Connection connection)
        {
            if (!this.IsOpen)
            {
                return;
            }
            connection.Open();
            this.connections.Add(connection);
        }

        /// <summary>
        /// No-op when already open. The handle returned by the service is stored as is and IsOpen
        /// is set either way. The first change poll follows about 500 ms later.
        /// </summary>
        public void Open()
        {
            if (this.IsOpen)
            {
                return;
            }

            this.channelHandle = LanrovelMonitoringService.OpenFieldbusChannel(this.onlineDevice, this.MasterModuleType, this.netId);
            this.IsOpen = true;
            this.RestartCheckDataChangeRequestTimer();
        }

        /// <summary>
        /// Capability flag false: the ThreadedAsync variant is used. True: the direct call is used.
        /// The cast throws for definitions that are not ItemDefinition.
        /// </summary>
        public IResult<IItemDefinition, object> ReadItem(IItemDefinition itemDefinition)
        {
            if(!this.supportNonBlockingLesCommunication)
            { return LanrovelMonitoringService.ReadItemThreadedAsync(this.onlineDevice, this.channelHandle, (ItemDefinition)itemDefinition); }
            else
            return LanrovelMonitoringService.ReadItem(this.onlineDevice, this.channelHandle, (ItemDefinition)itemDefinition);
        }

        public IResult<IItem, object> ReadItem(Item item)
        {
            try
            {

                return new Result<IItem, object>(item, null, null);

            }
            catch (Exception ex)
            {
                return new Result<IItem, object>(item, null, ex.Message);
            }
        }

        /// <summary>
        /// Closes the connection and drops it from the list. When the last connection goes, the
        /// channel asks the LES adapter to remove it. Connection.RemoveClient calls this when its
        /// last client leaves, so removing the final client can remove the whole channel.
        /// </summary>
        public void RemoveConnection(IConnection connection)
        {
            ((Connection)connection).Close();
            this.connections.Remove((Connection)connection);
            if (this.connections.Count == 0)
            {
                ((LesCommunicationAdapter)this.communicationAdapter).RemoveChannel(this);
            }
        }

        /// <summary>
        /// The service unregistration and the pool removal both happen inside the lock, so a
        /// snapshot in SendCheckDataChangeResult sees either both steps or neither. Removing an Id
        /// that is not pooled leaves the dictionary unchanged.
        /// </summary>
        public void RemoveItem(Item item)
        {
            lock (this.itemPoolAddItems)
            {
                LanrovelMonitoringService.RemoveItem(this.onlineDevice, this.channelHandle, item.ItemDefinition);
                this.itemPoolAddItems.Remove(item.Id);
            }
        }

        /// <summary>
        /// Every item is reported as removed (true) with no error. Items leave the pool one at a
        /// time, and the service is told in a single batch after the loop. The foreach cast throws
        /// for items that are not Item.
        /// </summary>
        public ReadOnlyCollection<IResult<IItem, bool>> RemoveItems(IEnumerable<IItem> items)
        {
            List<IResult<IItem, bool>> results = new List<IResult<IItem, bool>>();
            List<IResult<IItemDefinition, IItem>> itemResults = new List<IResult<IItemDefinition, IItem>>();
            foreach (Item item in items)
            {
                results.Add(new Result<IItem, bool>(item, true, null));
                itemResults.Add(new Result<IItemDefinition, IItem>(item.ItemDefinition, item, null));
                lock (this.itemPoolAddItems)
                {
                    this.itemPoolAddItems.Remove(item.Id);
                }
            }

            LanrovelMonitoringService.RemoveItems(this.onlineDevice, this.channelHandle, itemResults);
            return new ReadOnlyCollection<IResult<IItem, bool>>(results);
        }

        /// <summary>
        /// The timer is restarted only when the channel is open and no tick is pending. This avoids
        /// scheduling a second concurrent cycle when one is already queued.
        /// </summary>
        public void ResumeDataChange()
        {
            this.dataChangedSuspended = false;
            if (this.IsOpen && !this.IsCheckDataChangeRequestTimerEnabled())
            {
                this.RestartCheckDataChangeRequestTimer();
            }
        }

        public void ShutDown()
        {
        }

        /// <summary>
        /// Only the flag is set. A cycle already in flight may still deliver its results, and
        /// SendCheckDataChangeResult will re-arm the timer, but the next CheckDataChangeRequest
        /// stops there.
        /// </summary>
        public void SuspendDataChange()
        {
            this.dataChangedSuspended = true;
        }

        /// <summary>
        /// Same dispatch as ReadItem: ThreadedAsync when the capability flag is false, direct call
        /// when it is true. The cast throws for non-ItemDefinition definitions.
        /// </summary>
        public IResult<IItemDefinition, bool> WriteItem(IItemDefinition itemDefinition, object value)
        {
            if (!this.supportNonBlockingLesCommunication)
            { return LanrovelMonitoringService.WriteItemThreadedAsync(this.onlineDevice, this.channelHandle, (ItemDefinition)itemDefinition, value); }
            else
            {
               return LanrovelMonitoringService.WriteItem(this.onlineDevice, this.channelHandle, (ItemDefinition)itemDefinition, value)  ;
            }
            

        }

        // Private methods
        private void SystemTimer_Tick(object sender, ElapsedEventArgs e)
        {
            // Elapsed handler, run on a thread pool thread. If an exception escapes
            // CheckDataChangeRequest's own handling, it is swallowed here and the timer is not
            // re-armed.
            try
            {
                this.CheckDataChangeRequest();
            }
            catch
            {
                // not a problem, because it will initiated - quit of application.
            }
        }

        private void WinFormsTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                this.StopCheckDataChangeRequestTimer();
                this.CheckDataChangeRequest();
            }
            catch
            {
                // not a problem, because it will initiated - quit of application.
            }
        }

        /// <summary>
        /// Maps a runtime error code to its localized resource text and appends the code as eight
        /// uppercase hex digits. Codes not listed, and INVALID_HANDLE, get the unknown-error text.
        /// If reading a resource throws, the catch still returns the unknown-error text with the
        /// code. For example, 0x00000028 gives "&lt;its resource text&gt;, (00000028)".
        /// </summary>
        private string ConvertToErrorString(UInt32 errorCode)
        {
            string tmp;

            string RetVal;
            try
            {
                switch (errorCode)
                {
                    case 0x00000001:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError0000001;
                            break;
                        }

                    case 0x00000011:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError0000011;
                            break;
                        }

                    case 0x00000028:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError0000028;
                            break;
                        }

                    case 0x00000104:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError0000104;
                            break;
                        }

                    case 0x05030000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5030000;
                            break;
                        }

                    case 0x05040000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040000;
                            break;
                        }

                    case 0x05040001:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040001;
                            break;
                        }

                    case 0x05040002:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040002;
                            break;
                        }

                    case 0x05040003:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040003;
                            break;
                        }

                    case 0x05040004:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040004;
                            break;
                        }

                    case 0x05040005:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError5040005;
                            break;
                        }

                    case 0x06010000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6010000;
                            break;
                        }

                    case 0x06010001:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6010001;
                            break;
                        }

                    case 0x06010002:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6010002;
                            break;
                        }

                    case 0x06020000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6020000;
                            break;
                        }

                    case 0x06040041:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6040041;
                            break;
                        }

                    case 0x06040042:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6040042;
                            break;
                        }

                    case 0x06040043:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6040043;
                            break;
                        }

                    case 0x06040047:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6040047;
                            break;
                        }

                    case 0x06060000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6060000;
                            break;
                        }

                    case 0x06070010:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6070010;
                            break;
                        }

                    case 0x06070012:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6070012;
                            break;
                        }

                    case 0x06070013:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6070013;
                            break;
                        }

                    case 0x06090011:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6090011;
                            break;
                        }

                    case 0x06090030:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6090030;
                            break;
                        }

                    case 0x06090031:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6090031;
                            break;
                        }

                    case 0x06090032:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6090032;
                            break;
                        }

                    case 0x06090036:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError6090036;
                            break;
                        }

                    case 0x08000000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError8000000;
                            break;
                        }

                    case 0x08000020:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError8000020;
                            break;
                        }

                    case 0x08000021:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError8000021;
                            break;
                        }

                    case 0x08000022:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError8000022;
                            break;
                        }

                    case 0x08000023:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError8000023;
                            break;
                        }

                    case 0x98110010:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError98110010;
                            break;
                        }

                    case 0x9811002A:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError9811002A;
                            break;
                        }

                    case 0x98110049:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError98110049;
                            break;
                        }

                    case 0x98110053:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError98110053;
                            break;
                        }

                    case 0x9811010E:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommError9811010E;
                            break;
                        }

                    // Two distinct codes share one resource text. The formatted string still shows
                    // whichever code was passed in.
                    case 0xCD000001:
                    case 0xEECA000C:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorCD000001;
                            break;
                        }

                    case 0xCD000002:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorCD000002;
                            break;
                        }

                    case 0xCD00000A:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorCD00000A;
                            break;
                        }

                    case 0xD0000000:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorD0000000;
                            break;
                        }

                    case 0xD0000001:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorD0000001;
                            break;
                        }

                    case 0xEECA000A:
                        {            
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorEECA000A;
                            break;
                        }

                    case 0xEECA000B:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorEECA000B;
                            break;
                        }

                    case 0xEECA000E:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorEECA000E;
                            break;
                        }

                    case INVALID_HANDLE:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorUnknown;
                            break;
                        }

                    default:
                        {
                            tmp = Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorUnknown;
                            break;
                        }
                }
                // X08 pads to eight uppercase hex digits, so 0x104 appears as "00000104".
                RetVal = String.Format("{0}, ({1:X08})", tmp, errorCode );
            }
            catch
            {
                RetVal = String.Format("{0}, ({1:X08})", Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.CommErrorUnknown, errorCode);
            }

            return RetVal;
        }
    } // Channel
} // Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
