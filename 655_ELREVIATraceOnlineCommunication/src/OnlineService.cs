/*
 * Wraps an IOnlineDevice so services can be created and run synchronously, through the Begin/End
 * pair, or as a task. It also remembers the command passed to the most recent CreateService call.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.TraceOnlineCommunication
{
    public class OnlineService
    {
        public OnlineService(IOnlineDevice onlineDevice)
        {
            _onlineDevice = onlineDevice;
        }

        public Guid DeviceObjectGuid
        {
            // Only IOnlineDevice10 exposes the device object guid; a device that doesn't implement
            // it gives Guid.Empty.
            get { return (_onlineDevice as IOnlineDevice10)?.DeviceObjectGuid ?? Guid.Empty; }
        }

        public IServiceReader ExecuteService(IServiceWriter service)
        {
            return _onlineDevice.ExecuteService(service);
        }

        public ITaggedServiceWriter CreateService(ushort usCmd)
        {
            // Stored before the service is created, so LastSentCommand holds this command even if
            // CreateService throws.
            _usLastSentCommand = usCmd;
            return _onlineDevice.CreateService(15, usCmd);
        }

        public bool IsConnected => _onlineDevice.IsConnected;
        public ushort LastSentCommand => _usLastSentCommand;

        public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
        {
            return _onlineDevice.BeginExecuteService(service, callback, state);
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            return _onlineDevice.EndExecuteService(asyncResult);
        }

        /// <summary>
        /// The Begin/End pair as a task, for the packet reads that go on from one reply to the next.
        /// </summary>
        public System.Threading.Tasks.Task<IServiceReader> ExecuteServiceAsync(IServiceWriter service)
        {
            // FromAsync calls BeginExecuteService with the service and a null state, then
            // completes the task with the reader from EndExecuteService, or faults it if End
            // throws.
            return System.Threading.Tasks.Task<IServiceReader>.Factory.FromAsync(BeginExecuteService, EndExecuteService, service, null);
        }

        private readonly IOnlineDevice _onlineDevice;
        private ushort _usLastSentCommand;
    }
}
