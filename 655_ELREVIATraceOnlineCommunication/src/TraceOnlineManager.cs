using System;
using System.Collections.Generic;
using System.Text;
using ELREVIA.TraceOnlineCommunication.Helpers;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace ELREVIA.TraceOnlineCommunication 
{
    /// <summary>
    /// Manager interface class to encapsulate all the online functions of the trace component.
    /// </summary>
    public partial class TraceOnlineManager : IDeviceTraceManager6
    {
        private readonly OnlineService _onlineDevice;
        private readonly ITraceObjectFactory _traceObjectFactory;
        private readonly ReadPacketService _readPacketService;
        private readonly PacketManagementService _packetManagementService;

        public static readonly Encoding STRING_ENCODING = Encoding.UTF8;

        /// <summary>
        /// Initializes a new instance or the <see cref="TraceOnlineManager"/> class.
        /// </summary>
        /// <param name="onlineDevice">The online device.</param>
        /// <param name="traceObjectFactory">The trace object factory.</param>
        public TraceOnlineManager(IOnlineDevice onlineDevice, ITraceObjectFactory traceObjectFactory)
        {
            // The device is wrapped once here and the same OnlineService is shared by the read,
            // management and per-call creator services, so all commands go through one connection
            // object.
            _onlineDevice = new OnlineService(onlineDevice ?? throw new ArgumentNullException(nameof(onlineDevice)));
            _traceObjectFactory = traceObjectFactory ?? throw new ArgumentNullException(nameof(traceObjectFactory));
            _readPacketService = new ReadPacketService(_onlineDevice);
            _packetManagementService = new PacketManagementService(_onlineDevice, _traceObjectFactory);
        }

        // ------------------------------------------------------------------------
        // Sending trace packet commands
        // ------------------------------------------------------------------------                

        /// <summary>
        /// Create a new trace packet.
        /// </summary>
        /// <param name="tracePacket">The trace packet.</param>
        public void CreatePacket(ITraceMgrPacket tracePacket)
        {
            // A fresh creator service is built per call; it holds no state between packet
            // creations.
            var creatorService = new PacketCreatorService(_onlineDevice);
            creatorService.CreatePacket(tracePacket);
        }

        /// <summary>
        /// Start tracing a packet.
        /// </summary>
        /// <param name="nPacketHandle">The packet handle.</param>
        public void StartPacket(int nPacketHandle)
        {
            _packetManagementService.StartPacket(nPacketHandle);
        }

        /// <summary>
        /// Stop tracing a packet.
        /// </summary>
        /// <param name="nPacketHandle">The packet handle.</param>
        public void StopPacket(int nPacketHandle)
        {
            _packetManagementService.StopPacket(nPacketHandle);
        }

        /// <summary>
        /// Read a packet from trace.
        /// </summary>
        /// <param name="tmp">The packet.</param>
        /// <exception cref="OnlineCommunicationException">Failed to execute command.</exception>
        public void ReadPacket(ITraceMgrPacket tmp)
        {
            // A false result from the device read is turned into an exception here, so callers of
            // this method never see the boolean.
            if (!ReadPacket2(tmp))
            {
                ResultHandling.ThrowResultException(ERROR.NotInitialized);
            }
        }

        // ------------------------------------------------------------------------

        /// <summary>
        /// Read a packet from trace without time stamp and return. 
        /// </summary>
        /// <param name="tmp">The packet configuration to receive.</param>
        /// <returns>true if ok, false if not</returns>
        public bool ReadPacket2(ITraceMgrPacket tmp)
        {
            // The timestamp argument is fixed at 0, so this read never filters by a packet time
            // stamp.
            ulong ulPacketTimeStampInformIgnored = 0;
            return ReadPacket3(tmp, ulPacketTimeStampInformIgnored);
        }

        /// <summary>
        /// ReadPacket3 - read from device and return in the case of error too.
        /// </summary>
        /// <param name="tmp">The packet configuration to receive.</param>
        /// <param name="ulPacketTimeStamp">The trace packet time stamp.</param>
        /// <returns>true if ok, false if not</returns>
        public bool ReadPacket3(ITraceMgrPacket tmp, ulong ulPacketTimeStamp)
        {
            // Unlike ReadPacket, failure is reported as false rather than thrown.
            return _readPacketService.ReadPacketWithTimeStamp(tmp, ulPacketTimeStamp);
        }

        /// <summary>
        /// Stores the packet to a file.
        /// </summary>
        /// <param name="nPacketHandle">The packet handle.</param>
        /// <param name="stFilename">The filename.</param>
        public void StorePacket(int nPacketHandle, string stFilename)
        {
            _packetManagementService.StorePacket(nPacketHandle, stFilename);
        }

        /// <summary>
        /// Restores the packet from file.
        /// </summary>
        /// <param name="stFilename">The filename.</param>
        /// <returns>the packet handle</returns>
        public int RestorePacket(string stFilename)
        {
            return _packetManagementService.RestorePacket(stFilename);
        }

        /// <summary>
        /// Retuns packet properties without creating a trace packet, reads only its configuration from the file.
        /// </summary>
        /// <param name="stFilename">Source file name.</param>
        /// <returns>
        /// newly created packet with the properties defined in the file
        /// </returns>
        public ITraceMgrPacket GetConfigFromFile(string stFilename)
        {
            var command = _onlineDevice.CreateService(TraceManagerCommands.GET_CONFIG_FROM_FILE);
            // The file name travels in a FileName data tag aligned to 0x40 bytes.
            var parameters = command.AddDataTag((int)TraceManagerTags.FileName, ContentAlignment.Align40);
            parameters.Write(stFilename, STRING_ENCODING);
            // Pads the tag with zero bytes up to its alignment boundary; the string written before
            // it carries its own zero terminator.
            parameters.AlignWithFillByte(0x00);

            IServiceReader resultReader = _onlineDevice.ExecuteService(command);

            return RetrievePacketConfig(resultReader);
        }

        private ITraceMgrPacket RetrievePacketConfig(IServiceReader resultReader)
        {
            var retrieveService = new RetrievePacketService(_onlineDevice, _traceObjectFactory);
            return retrieveService.RetrievePacketConfig(resultReader);
        }

        // ------------------------------------------------------------------------
        // async Sending commands
        // ------------------------------------------------------------------------                      

        /// <summary>
        /// Begins to read a packet.
        /// </summary>
        /// <param name="tmp">The packet configuration to receive.</param>
        /// <param name="ulPacketTimeStamp">The trace packet time stamp.</param>
        /// <param name="callback">The delegate that is called when invoking the function has been finished.</param>
        /// <param name="state">User-defined object with information about the function.</param>
        public IAsyncResult BeginReadPacket(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, AsyncCallback callback, object state)
        {
            // The returned Task is wrapped rather than handed back directly, so that the caller's
            // state object appears as IAsyncResult.AsyncState as the APM pattern expects.
            var async = _readPacketService.ReadPacketWithTimeStampAsync(tmp, ulPacketTimeStamp);

            // Convert the Task into an APM-style IAsyncResult
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>(state);
            // Runs on the default scheduler, so the callback fires on a thread-pool thread, not
            // the caller's synchronization context.
            async.ContinueWith(
                t =>
                {
                    // A faulted task whose Exception is null leaves tcs unset, so the returned
                    // task would never complete and EndReadPacket would block.
                    if (t.IsFaulted)
                    {
                        if (t.Exception != null)
                            tcs.TrySetException(t.Exception.InnerExceptions);
                    }
                    else if (t.IsCanceled)
                        tcs.TrySetCanceled();
                    else
                        tcs.TrySetResult(t.Result);
                    // The callback runs only after tcs is completed, so calling EndReadPacket
                    // inside it does not block.
                    if (callback != null)
                        callback(tcs.Task);
                },
                System.Threading.Tasks.TaskScheduler.Default);
            return tcs.Task;
        }

        /// <summary>
        /// Ends the this asynchronous read packet operation.
        /// </summary>
        /// <param name="asyncResult">Indicates the result of the asynchronous func.</param>
        /// <returns>true if ok, false if not</returns>
        public bool EndReadPacket(IAsyncResult asyncResult)
        {
            if (asyncResult is null)
                throw new ArgumentNullException(nameof(asyncResult));

            // Blocks until completion; a faulted read rethrows as AggregateException. The cast
            // requires the IAsyncResult returned by BeginReadPacket.
            bool bResult = ((System.Threading.Tasks.Task<bool>)asyncResult).Result;
            return bResult;
        }

        // ------------------------------------------------------------------------                

        /// <summary>
        /// Reads the list of all packets defined on device.
        /// </summary>
        /// <returns>List of packet names.</returns>
        public List<string> ReadPacketList()
        {
            return _packetManagementService.ReadPacketList();
        }

        // ------------------------------------------------------------------------        
        // Command sender
        // ------------------------------------------------------------------------       

        /// <summary>
        /// Resets the trigger.
        /// </summary>
        /// <param name="nPacketHandle">The packet handle.</param>
        public void ResetTrigger(int nPacketHandle)
        {
            _packetManagementService.ResetTrigger(nPacketHandle);
        }

        /// <summary>
        /// Deletes the packet.
        /// </summary>
        /// <param name="stPacketName">Name of the packet.</param>
        public void DeletePacket(string stPacketName)
        {
            _packetManagementService.DeletePacket(stPacketName);
        }

        /// <summary>
        /// Reads the packet configuration.
        /// </summary>
        /// <param name="stPacketName">Name of the packet.</param>
        /// <returns>the packet with only configuration</returns>
        public ITraceMgrPacket ReadPacketConfig(string stPacketName)
        {
            return _packetManagementService.ReadPacketConfig(stPacketName);
        }

        /// <summary>
        /// Reads the packet configuration.
        /// </summary>
        /// <param name="nPacketHandle">The packet handle.</param>
        /// <returns>the packet with only configuration</returns>
        public ITraceMgrPacket ReadPacketConfig(int nPacketHandle)
        {
            return _packetManagementService.ReadPacketConfig(nPacketHandle);
        }

        /// <summary>
        /// Determines whether the trigger level is valid.
        /// </summary>
        /// <param name="stTriggerLevel">The trigger level.</param>
        /// <param name="tcTrigger">The type class for trigger.</param>
        /// <param name="gdApp">>The application GUID.</param>
        /// <returns>
        /// true if the trigger is valid
        /// </returns>
        public bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
        {
            return TriggerLevelService.IsTriggerLevelValidStatic(stTriggerLevel, tcTrigger, gdApp);
        }

        /// <summary>
        /// Transforms the string representation of a trigger level into a raw.
        /// </summary>
        /// <param name="stTriggerLevel">String representing the trigger level.</param>
        /// <param name="tcTrigger">The trigger type class.</param>
        /// <param name="gdApp">The application GUID.</param>
        public byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
        {
            return TriggerLevelService.GetTriggerLevelRawStatic(stTriggerLevel, tcTrigger, gdApp);
        }
    }
}
