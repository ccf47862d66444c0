/*
 * Routes each device file and directory operation to the file-services adapter that the adapter
 * pool returns for the connection's channel, tracing entry and exit around every call. When that
 * adapter offers no file services, a lazily created GCI protocol adapter built on the
 * communication service takes its place. The pool and communication properties are filled by
 * dependency injection, which StartUp triggers, so StartUp has to run before any file operation
 * uses them.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Properties;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Microsoft.Practices.Unity;
using Lanrovel.Implementations.Communication.Gci;

namespace Lanrovel.Implementations.Communication
{
    [Component]
    public class DeviceFileServices : IDeviceFileServices
    {
        readonly ITracing tracing;

        /// <summary>
        /// Created on first access to GciProtocolAdapter and then reused for every connection whose
        /// adapter returns no file services.
        /// </summary>
        GciProtocol gciProtocolAdapter;

        [Dependency]
        public ICommunicationAdapterPool CommunicationAdapterPool { get; set; }

        [Dependency]
        public ICommunication Communication { get; set; }

        public DeviceFileServices()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Like every operation below, this passes its arguments straight to the chosen adapter and
        /// returns the adapter's result unchanged, so errors reported in the result come from the
        /// adapter, not from this class.
        /// </summary>
        public IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress)
        {
            this.tracing.EnterService(connection, path, progress);
            var result = this.GetDeviceFileServicesAdapter(connection).ReadFile(connection, path, progress);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult<uint> GetFileSize(IConnection connection, string path)
        {
            this.tracing.EnterService(connection, path);
            var result = this.GetDeviceFileServicesAdapter(connection).GetFileSize(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress)
        {
            this.tracing.EnterService(connection, path, progress);
            var result = this.GetDeviceFileServicesAdapter(connection).WriteFile(connection, path, content, progress);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult DeleteFile(IConnection connection, string path)
        {
            this.tracing.EnterService(connection, path);
            var result = this.GetDeviceFileServicesAdapter(connection).DeleteFile(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult<bool> FileExists(IConnection connection, string path)
        {
            this.tracing.EnterService(connection, path);
            var result = this.GetDeviceFileServicesAdapter(connection).FileExists(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult ChangeCurrentDirectory(IConnection connection, string directoryName)
        {
            this.tracing.EnterService(connection, directoryName);
            var result = this.GetDeviceFileServicesAdapter(connection).ChangeCurrentDirectory(connection, directoryName);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult<string> ReadDirectory(IConnection connection)
        {
            this.tracing.EnterService(connection);
            var result = this.GetDeviceFileServicesAdapter(connection).ReadDirectory(connection);
            this.tracing.LeaveService(result);
            return result;
        }

        public IResult DeleteDirectory(IConnection connection, string path)
        {
            this.tracing.EnterService(connection, path);
            var result = this.GetDeviceFileServicesAdapter(connection).DeleteDirectory(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
        {
            this.tracing.EnterService(connection, path);
            var result = this.GetDeviceFileServicesAdapter(connection).GetDirectorySize(connection, path);
            this.tracing.LeaveService(result);
            return result;
        }

        public void StartUp()
        {
            // Fills the [Dependency] properties; until this runs, CommunicationAdapterPool and
            // Communication may be unset, and both are dereferenced when an adapter is looked up.
            SystemManager.InjectServices(this);
        }

        [NotNull]
        private IDeviceFileServicesAdapter GetDeviceFileServicesAdapter(IConnection connection)
        {
            // The adapter returned by GetCommunicationAdapter is dereferenced without a check, so
            // the pool must hold one for this channel, while a null from its
            // GetDeviceFileServicesAdapter is allowed and leads to the GCI fallback.
            var fileServices = this.CommunicationAdapterPool.GetCommunicationAdapter(connection.Channel).GetDeviceFileServicesAdapter(connection);
            return fileServices ?? GciProtocolAdapter;
        }

        public IDeviceFileServicesAdapter GciProtocolAdapter
        {
            get
            {
                // The GCI adapter is built with whatever Communication holds at first access and
                // is then cached, so a later change to Communication does not produce a new
                // adapter.
                return this.gciProtocolAdapter ?? (this.gciProtocolAdapter = new GciProtocol(this.Communication));
            }
        }
    }
}
