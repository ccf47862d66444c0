#region usings

using System;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Common.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging.Contracts;

#endregion usings

namespace Lanrovel.Communication.Ld2.Service.Driver.Common {
  /// <summary>
  /// This is the base class for all LD2 drivers based on GCI/HTTP communication.
  /// </summary>
  /// <typeparam name="T">Type of the common configuration class. It must contain all Gci and Http Settings </typeparam>
  public abstract class DriverCommon<T> : IDriver
    where T : DriverCommonConfiguration, new() {
    /// <summary>
    /// The log instance.
    /// </summary>
    protected readonly ILog Log;

    /// <summary>
    /// The current configuration.
    /// </summary>
    /// <remarks>
    /// This config must always be !=null before any driver transaction starts.
    /// Thus it must be checked in all methods of this driver taking DriverConfiguration ref
    /// and in the component using the driver, too.
    /// </remarks>
    protected T Configuration;

    private readonly ILinkPool linkPool;

    /// <summary>
    /// Initializes a new instance of the <see cref="DriverCommon{T}"/> class.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <param name="clocks">The clock repository used for the keep alive scheduling.</param>
    /// <param name="id">The driver id.</param>
    /// <param name="name">The driver name.</param>
    protected DriverCommon(ILog log, IClockRepository clocks, string id, string name) {
      Log = log;
      Id = id;
      Name = name;
      linkPool = new LinkPool(log, clocks, name);
    }

    /// <summary>
    /// Indicates that some interesting driver events happens.
    /// </summary>
    public event EventHandler<DriverConnectionChangedEventArgs> ConnectionChanged;

    /// <inheritdoc />
    public string Id { get; }

    /// <inheritdoc />
    public string Name { get; }

    /// <summary>
    /// Parses the given address string into a connection address.
    /// </summary>
    /// <param name="address">The address string.</param>
    /// <returns>The parsed connection address.</returns>
    public abstract IConnectionAddress ParseConnectionAddress(string address);

    /// <summary>
    /// Configures the specified driver instance, by processing given parameters.
    /// </summary>
    /// <param name="configData">The configuration data used to configure the underlying driver instance.</param>
    /// <returns>The configuration task.</returns>
    public virtual Task ConfigureDeviceAsync(ISettings configData) {
      // The base driver does not support device configuration; derived drivers must override this
      // to provide it.
      throw new SoltanoException(SoltanoError.FunctionNotAvailable, SoltanoErrorCategory.Lanrovel, string.Format(TextData.DriverCommonFunctionNotAvailable, Name));
    }

    /// <inheritdoc />
    public bool ConfigureDriver(IDriverCommonConfiguration config) {
      // Only a configuration of exactly the driver's type T is accepted; any other type, or null,
      // is rejected with false and leaves the current configuration, pool and derived settings
      // unchanged.
      if (config is T configuration) {
        Configuration = configuration;
        // The pool is configured before the derived Configure hook, so keep-alive and reconnect
        // settings are already in place when the subclass reacts to the new configuration.
        linkPool.Configure(configuration);
        Configure(configuration);

        return true;
      } else {
        return false;
      }
    }

    /// <inheritdoc />
    public async Task<bool> ConnectAsync(IConnectionAddress connection) {
      // Connecting without a configuration throws MissingConfigurationException instead of
      // creating an unconfigured link.
      CheckThrowOnMissingConfig();

      // The factory runs only when the address is not yet pooled, so the event handler is attached
      // exactly once per link and Disconnect can detach it again.
      bool added = await linkPool.AddAndTestAsync(connection, () => {
                                                      var link = CreateLink(connection);
                                                      link.ConnectionChanged += OnLinkConnectionChanged;

                                                      return link;
                                                    }).ConfigureAwait(false);

      return added;
    }

    /// <inheritdoc />
    public void Disconnect(IConnectionAddress connection) {
      // The handler is detached only when the pool really held a link for this address;
      // disconnecting an unknown address does nothing.
      if (linkPool.Remove(connection, out var link)) {
        link.ConnectionChanged -= OnLinkConnectionChanged;
      }
    }

    /// <inheritdoc />
    public virtual void Dispose() {
      linkPool.Dispose();
    }

    /// <inheritdoc />
    public IFileProtocol GetFileHandling(IConnectionAddress connection) {
      CheckThrowOnMissingConfig();

      if (linkPool.TryGet(connection, out var link))
        return link.FileAccess;

      throw new InvalidOperationException(string.Format(TextData.ErrorGetFileHandlingNoConnection, connection.ConnectionString));
    }

    /// <inheritdoc />
    public Task<DeviceScanResult> ScanAsync(string scanPath = null) => DoScanAsync(scanPath);

    /// <inheritdoc />
    public Task<DeviceScanResultExtended> ScanExtendedAsync() => DoScanExtendedAsync();

    /// <inheritdoc />
    public bool TryGetLink(IConnectionAddress connection, out ILinkCommunication link) {
      // The pool's ILink is exposed as ILinkCommunication; on failure the out value is whatever
      // the pool returned.
      bool success = linkPool.TryGet(connection, out ILink inLink);
      link = inLink;

      return success;
    }

    /// <summary>
    /// Configures the specified driver instance, by processing given parameters.
    /// </summary>
    /// <param name="config">The configuration data used for configuration.</param>
    protected abstract void Configure(T config);

    /// <summary>
    /// Creates an instance <see cref="ILink"/> with the target device specified by <paramref name="connection"/>
    /// </summary>
    /// <param name="connection">
    /// Connection address that contains all necessary information to access the target device, e.g. IP address etc.
    /// </param>
    /// <returns>The newly created <see cref="GciLink"/> instance.  </returns>
    protected abstract ILink CreateLink(IConnectionAddress connection);

    /// <summary>
    /// Scan LD2/EASY Network for LD2/EASY devices.
    /// </summary>
    /// <remarks>
    /// <paramref name="scanPath"/> has currently no meaning on GCI devices, but may be used for different device types.
    /// </remarks>
    /// <param name="scanPath">Search path (e.g 192.168.50.0/24), no wildcards allowed </param>
    /// <returns> Execution result containing all found devices. </returns>
    protected abstract Task<DeviceScanResult> DoScanAsync(string scanPath = null);

    /// <summary>
    /// Perform the actual LD2 Network scan for all device types. This is not implemented for all driver types.
    /// This default implementation returns a result carrying an error.
    /// </summary>
    /// <returns>Execution result containing all found devices.</returns>
    protected virtual Task<DeviceScanResultExtended> DoScanExtendedAsync() {
      // Drivers without an extended scan return a result carrying an error instead of throwing.
      return Task.FromResult(new DeviceScanResultExtended(SoltanoError.FunctionNotAvailable));
    }

    /// <summary>
    /// Throws an exception if the driver was not configured properly.
    /// </summary>
    /// <exception cref="T:Lanrovel.Communication.Ld2.Service.Driver.Contracts.MissingConfigurationException">If configuration is missing.</exception>
    protected void CheckThrowOnMissingConfig() {
      if (Configuration == null) {
        throw new MissingConfigurationException(ToString(), typeof(T));
      }
    }

    private void OnLinkConnectionChanged(object sender, LinkChangedEventArgs e) {
      // Re-raises the link event with this driver as sender; the flag is true only when the
      // fingerprint exchange reported a change.
      ConnectionChanged?.Invoke(this, new(e.IsConnected, e.Link.Address, e.ExchangeState == FingerprintState.Changed));
    }
  }
}
