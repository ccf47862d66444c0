using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Device tree helpers; module and device types are numbers from
  /// ILanrovelUtilitiesDeviceTypeNumbers.
  /// </summary>
  public interface ILanrovelUtilitiesDeviceObjects
  {
    /// <summary>
    /// returns a metaobjectstub by id
    /// </summary>
    /// <param name="nProjectHandle">project handle</param>
    /// <param name="objectGuid">object guid, of the object to search</param>
    /// <returns>stub object</returns>
    IMetaObjectStub GetHostStub(
      int nProjectHandle,
      Guid objectGuid);

    /// <summary>
    /// search parent plc device from all connected objects (via plc program view)
    /// </summary>
    /// <param name="guidApplication">application guid</param>
    /// <returns>plc device</returns>
    IDeviceObject GetPlcDeviceFromApplication(
      Guid guidApplication);

    /// <summary>
    /// create a sorted linear device list from an iterator object e.g. peripherals
    /// (means that all child's of a child device are inserted after the child device and before it's
    /// siblings
    /// </summary>
    /// <param name="parent">parent devices connector</param>
    /// <param name="deviceIdentificationType">device identification type</param>
    /// <returns>list with child device objects</returns>
    List<IDeviceListEntry> GetDevicesAsFlatList(
      IDeviceObject parent, int deviceIdentificationType);

    /// <summary>
    /// create a sorted tree device list from an iterator object e.g. peripherals
    /// (means that all child's of a child device are inserted after the child device and before it's
    /// siblings
    /// </summary>
    /// <param name="parent">parent devices connector</param>
    /// <param name="deviceIdentificationType">device identification type</param>
    /// <returns>list of tree child device objects</returns>
    List<IDeviceListEntry> GetDeviceListTree(
      IDeviceObject parent, int deviceIdentificationType);

    /// <summary>
    /// find connectors with defined module type (context of application guid)
    /// </summary>
    /// <param name="guidApplication">application guid</param>
    /// <param name="moduleType">module type of connector to search</param>
    /// <returns>list of found connectors (empty list on not found)</returns>
    List<IConnector5> FindConnector(
      Guid guidApplication,
      int moduleType);

    /// <summary>
    /// find connectors with defined module type
    /// </summary>
    /// <param name="devObjPlc">device</param>
    /// <param name="moduleType">module type of connector to search</param>
    /// <returns>list of found connectors (empty list on not found)</returns>
    List<IConnector5> FindConnector(
      IDeviceObject devObjPlc,
      int moduleType);

    /// <summary>
    /// find connectors with defined module type(internal iterator function)
    /// Caution deleted connectors are returned (eg. on duplicate action)
    /// </summary>
    /// <param name="iterator">device parent iterator</param>
    /// <param name="moduleType">module type of connector to search</param>
    /// <param name="connectors">list of found connectors (empty list on not found)</param>
    /// <returns>true - at least one connector found</returns>
    bool FindConnector(
      IIoModuleIterator iterator,
      int moduleType,
      List<IConnector5> connectors);

    /// <summary>
    /// create a list of a device type
    /// </summary>
    /// <param name="parentDev">device iterator</param>
    /// <param name="deviceType">device type guid</param>
    /// <returns>list of devices</returns>
    List<IDeviceObject> FindDevices(
      IDeviceObject parentDev,
      int deviceType);

    /// <summary>
    /// provides a search function for ether cat connector
    /// (becaused documentation for internal functions not exists)
    /// </summary>
    /// <param name="applicationGuid">application guid</param>
    /// <returns>connector object</returns>
    IConnector5 GetEtherCatConnector(
      Guid applicationGuid);

    /// <summary>
    /// provides a search function for slave connector of a slave device
    /// ( only one slave possible)
    /// </summary>
    /// <param name="devObject">slave device</param>
    /// <returns>connector object</returns>
    IConnector GetSlaveConnectorFromSlaveDevice(
      IDeviceObject devObject);

    /// <summary>
    /// checks if a parameter set contents the parameter by his id
    /// </summary>
    /// <param name="iPara">parameter set</param>
    /// <param name="lParaId">searched parameter id</param>
    bool IsParameterSet(
      IParameterSet iPara,
      long lParaId);

    /// <summary>
    /// gather simulation device project path (absolute path to project path).
    /// </summary>
    /// <param name="guidApplication">application guid</param>
    /// <returns>application path</returns>
    string GetSimulationDeviceApplicationPath(Guid guidApplication);

    /// <summary>
    /// get path to used simulation device in soft plc
    /// </summary>
    /// <returns>absolute path to used simulation device in soft plc</returns>
    string GetPathToSimulationDevicePath();
  }
}
