/*
 * Contract for a device driver that is configured, scans for devices and manages connections keyed
 * by IConnectionAddress. ParseConnectionAddress turns a text address into the key that
 * ConnectAsync, Disconnect, GetFileHandling and TryGetLink take, and ConnectionChanged reports
 * opens and closes with DriverConnectionChangedEventArgs.
 */
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using System;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface IDriver : IDisposable
    {
        event EventHandler<DriverConnectionChangedEventArgs> ConnectionChanged;

        string Id { get; }

        string Name { get; }

        Task ConfigureDeviceAsync(ISettings configData);
        /// <summary>
        /// Driver configuration is synchronous and reports success as a bool, while device
        /// configuration is awaited.
        /// </summary>
        bool ConfigureDriver(IDriverCommonConfiguration config);
        Task<bool> ConnectAsync(IConnectionAddress connection);
        void Disconnect(IConnectionAddress connection);
        IFileProtocol GetFileHandling(IConnectionAddress connection);
        IConnectionAddress ParseConnectionAddress(string address);
        Task<DeviceScanResult> ScanAsync(string scanPath = null);
        Task<DeviceScanResultExtended> ScanExtendedAsync();
        bool TryGetLink(IConnectionAddress connection, out ILinkCommunication link);
    }
}
