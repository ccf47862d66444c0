/*
 * Keeps the GSDML database in step with the device repository. Once all system instances exist, it
 * subscribes to the repository's install, uninstall and update events. For descriptions of type 81
 * it adds, removes or replaces the matching devdesc row through the shared GsdmlData instance,
 * which is created and synchronized on first use. Each database step first parses the repository
 * ID into vendor, device and DAP parts.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtManagerInterface;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB {
  [TypeGuid("{BEAC21AD-77AA-4F00-834C-8AB3A62ACCA4}")]
  [SystemInterface("PELTELOR.ElreVia.ProfinetIO.GsdmlDB.IDeviceRepositoryCheck")]
  public class DeviceRepositoryCheck : IDeviceRepositoryCheck, ISystemInstanceRequiresInitialization {
    #region ISystemInstanceRequiresInitialization Members

    /// <summary>
    /// The repository is fetched only here, after every system instance is available; each call
    /// attaches the three handlers again.
    /// </summary>
    public void OnAllSystemInstancesAvailable() {
      IDeviceRepository3 devRepos = APEnvironment.DeviceRepository;

      devRepos.DescriptionInstalled += new DescriptionEventHandler(devRepos_DescriptionInstalled);
      devRepos.DescriptionUninstalled += new DescriptionEventHandler(devRepos_DescriptionUninstalled);
      devRepos.DescriptionUpdated += new DescriptionEventHandler(devRepos_DescriptionUpdated);
    }

    #endregion

    /// <summary>
    /// An update is handled as a removal followed by an install. Deleting the devdesc row first
    /// means Install finds no row, so it reuses an existing import of the same file and write time
    /// or imports the file afresh.
    /// </summary>
    void devRepos_DescriptionUpdated(object sender, DeviceRepositoryEventArgs e) {
      IDeviceIdentification devID = e.DeviceIdentification;
      if (devID.Type == 81) {
        try {
          Uninstall(devID);
          Install(devID);
        }
        catch { }
      }
    }

    /// <summary>
    /// Only type 81 descriptions are mirrored in the database, and any exception from the delete is
    /// caught here.
    /// </summary>
    void devRepos_DescriptionUninstalled(object sender, DeviceRepositoryEventArgs e) {
      IDeviceIdentification devID = e.DeviceIdentification;
      if (devID.Type == 81) {
        try {
          Uninstall(devID);
        }
        catch { }
      }
    }

    void devRepos_DescriptionInstalled(object sender, DeviceRepositoryEventArgs e) {
      IDeviceIdentification devID = e.DeviceIdentification;
      if (devID.Type == 81) {
        try {
          Install(devID);
        } catch { }
      }
    }

    /// <summary>
    /// Tries the extended ID format first and falls back to the plain one, whose vendor and device
    /// strings go through Primitives.ReadUInt16Hex. Returns null when neither format parses or the
    /// repository has no description for the ID. Otherwise it returns GsdmlData.Install's result,
    /// which is also null when the row is already current.
    /// </summary>
    private static DevdescEntry Install(IDeviceIdentification devID) {
      string stDevdescID = string.Empty;
      string stVendorID = string.Empty;
      string stDeviceID = string.Empty;

      ushort vendorId, deviceId;
      string dapId, stDAPversion;
      if (DevdescUtil.TrySplitExtDevdescID(devID.Id, out vendorId, out deviceId, out dapId, out stDAPversion)) {
        IDeviceDescription devdesc = APEnvironment.DeviceRepository.GetDevice(devID);
        if (devdesc != null) {
          var dataBase = GsdmlData.CreateInstance();
          using (var con = dataBase.OpenConnection()) {
            var devdescEntry = dataBase.Install(con, devdesc, vendorId, deviceId, dapId);
            return devdescEntry;
          }
        }
      }
      else if (DevdescUtil.SplitDevdescID(devID.Id, ref stVendorID, ref stDeviceID, ref stDevdescID)) {
        ushort vendorID = Primitives.ReadUInt16Hex(stVendorID);
        ushort deviceID = Primitives.ReadUInt16Hex(stDeviceID);
        IDeviceDescription devdesc = APEnvironment.DeviceRepository.GetDevice(devID);
        if (devdesc != null) {
          var dataBase = GsdmlData.CreateInstance();
          using (var con = dataBase.OpenConnection()) {
            var devdescEntry = dataBase.Install(con, devdesc, vendorID, deviceID, stDevdescID);
            return devdescEntry;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Both branches delete by the repository Id and Version, so parsing only decides whether
    /// anything is deleted. The gsdml rows the entry used stay; only DeleteUnused removes
    /// unreferenced ones.
    /// </summary>
    private static void Uninstall(IDeviceIdentification devID) {
      string stDevdescID = string.Empty;
      string stVendorID = string.Empty;
      string stDeviceID = string.Empty;

      ushort vendorId, deviceId;
      string dapId, stDAPversion;
      if (DevdescUtil.TrySplitExtDevdescID(devID.Id, out vendorId, out deviceId, out dapId, out stDAPversion)) {
        var dataBase = GsdmlData.CreateInstance();
        using (var con = dataBase.OpenConnection()) {
          using (var dao = new DevdescDAO(con)) {
            dao.DeleteDevdesc(devID.Id, devID.Version);
          }
        }
      }
      else if (DevdescUtil.SplitDevdescID(devID.Id, ref stVendorID, ref stDeviceID, ref stDevdescID)) {
        var dataBase = GsdmlData.CreateInstance();
        using (var con = dataBase.OpenConnection()) {
          using (var dao = new DevdescDAO(con)) {
            dao.DeleteDevdesc(devID.Id, devID.Version);
          }
        }
      }
    }
  }
}
