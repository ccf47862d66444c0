using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Network numbers and node addresses are read through the master or slave connector.
  /// </summary>
  public interface ILanrovelUtilitiesFieldBus
  {
    /// <summary>
    /// EtherCat Parameter id for cycletime
    /// </summary>
    long ParamIdEtcMasterCycleTime { get; }

    /// <summary>
    /// EtherCat Parameter id for controlmode ("IPxointerposition" or "VoltageCT")
    /// </summary>
    long ParamIdMasterControlMode { get; }

    /// <summary>
    /// get fieldbus master connector form fieldbus slave connector
    /// </summary>
    /// <param name="conSlave">slave connector</param>
    /// <returns>connector</returns>
    IConnector GetFieldBusMaster(IConnector conSlave);

    /// <summary>
    /// Get device can interface network number
    /// </summary>
    /// <param name="conCanMaster">can master connector</param>
    /// <returns>network number of can interface</returns>
    int GetCanInterfaceNetworkNumber(IConnector conCanMaster);

    /// <summary>
    /// Get device ethercat interface network number
    /// </summary>
    /// <param name="conEtcMaster">ethercat master connector</param>
    /// <returns>network number of ethercat interface</returns>
    int GetEtcInterfaceNetworkNumber(IConnector conEtcMaster);

    /// <summary>
    /// Get Node address from can slave connector
    /// </summary>
    /// <param name="conCanSlave">can slave connector</param>
    /// <returns>node address</returns>
    int GetNodeAddressFromCanSlave(IConnector conCanSlave);

    /// <summary>
    /// Gets node address of slave device
    /// </summary>
    /// <param name="devSlave">slave device</param>
    /// <returns>node address of slave device</returns>
    int GetNodeAddressFromCanSlave(IDeviceObject devSlave);

    /// <summary>
    /// Gets node address of slave device
    /// </summary>
    /// <param name="devMaster">master device</param>
    /// <param name="devSlave">slave device</param>
    /// <returns>node address of slave device</returns>
    int GetNodeAddressFromEtcSlave(
      IDeviceObject devMaster,
      IDeviceObject devSlave);
  }
}
