using System.Collections.Generic;
using Soltano.Logger.Contracts;

namespace Soltano.Driver.Contracts
{
  /// <summary> Interface to be implemented by any driver. </summary>
  public interface IDriver
  {
    /// <summary>Vendor-specific bus system name.
    /// E.g: "Ethernet" for X-PRO Servo System, "EtherCAT" for Q-DRIVE,
    /// "Serial" - for LECOM A driver. </summary>
    string Name { get; }

    /// <summary>Identifies driver used to publish capabilities of particular device.</summary>
    string Id { get; }

    /// <summary>Performs driver initialization.</summary>
    DriverResult Initialize();

    /// <summary>Performs driver shutdown.</summary>
    void Shutdown();


    /// <summary>Specific read cycle for data collecting.</summary>
    uint MonitoringReadCycle { get; }


    /// <summary>Scans for devices.</summary>
    /// <returns>Connection information for ONLY ONE device. In case of several devices - the first one.</returns>
    DrvScanResult Scan(string configData);
    /// <summary>Scans for devices.</summary>
    /// <returns>Extended scan result that provide extended information per each
    /// device found. Such information includes: connection ,serial number,
    /// device type etc.</returns>
    DrvScanResultExtended ScanExtended(string configData);

    /// <summary>Devices configuration.</summary>
    /// <remarks>Param name=connection; param value=path to config.data file.
    /// E.g: "serial" - serial connections should be configured prior any
    /// operation can be performed.</remarks>
    DriverResult ConfigureDevice(IDictionary<string, object> configData);

    /// <summary>
    /// Opens the device named by a connection string such as one returned by Scan.
    /// </summary>
    DriverResult Connect(string connection, string configData);

    DriverResult Disconnect(string connection);

    DrvReadParameterResult ReadParameter(DrvParameter parameter);

    /// <summary>
    /// Returns one result per parameter inside an aggregate whose Success means at least one read
    /// succeeded.
    /// </summary>
    DrvReadParametersResult ReadParameters(IEnumerable<DrvParameter> parameters);
    DrvWriteParameterResult WriteParameter(DrvWriteParameterRequest valuePerParameter);

    /// <summary>
    /// Writes a batch of values; any per-parameter results go in WriteResults.
    /// </summary>
    DrvWriteParametersResult WriteParameters(ICollection<DrvWriteParameterRequest> valuesPerParameter);
    /// <summary>
    /// Hands the driver its logger and log service.
    /// </summary>
    void InitLog(ISoltanoLog log, ISoltanoLogSvc logSvc);
  }
}
