/*
 * Builds a tree of PROFINET scan objects (slave, modules, submodules, empty slot and subslot
 * placeholders) for each scanned station by matching its identification data against records in an
 * SQLite-backed GSDML database. CreateScanDevices opens one connection and one DAO for all
 * stations. For a station without an ident number, it first reads the identification record over
 * RPC and waits on static fields that ReadCallback clears. CreateScanSlave then picks a device
 * description, regroups the identification data by slot, and walks the slots in ascending order,
 * inserting placeholders for physical slots and subslots that were not reported. Failures degrade
 * to slaves that carry only their scan info.
 */
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Online;
using System.Data.SQLite;
using ByteData = PELTELOR.ElreVia.ProfinetIO.Scan.ByteData;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
  internal static class ScanDevice
  {
     /// <summary>
     /// Create hierarchical structure of PNScanDevices from GSDML database.
     /// </summary>
     /// <returns>
     /// Result scan devices. Every device is represented by PNScanSlave (the top-level PN device) and 
     /// subsequent PNScanModule/PNScanSubmodules objects. 
     /// A list for each module of possible matching modules is created and assigned to Module/Submodule PNScanDevice.
     /// </returns>
    internal static List<PNScanSlave> CreateScanDevices(List<PNScanInfo> scannedSlaves, ProfinetServices pnServices, IList<IScannedDevice> scannedDevices)
    {
      System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
      sw.Start();
      List<PNScanSlave> ret = new List<PNScanSlave>();
      try
      {
        GsdmlData gsdmlDB = GsdmlData.CreateInstance();
        using (SQLiteConnection conn = gsdmlDB.OpenConnection())
        {
          using (ScanDAO dao = new ScanDAO(conn))
          {
            foreach (PNScanInfo scanInfo in scannedSlaves)
            {
              try
              {
                // The RPC read happens only when no ident number is known and the scan reported
                // this exact identification-data error code; every other station goes straight to
                // matching.
                if (!scanInfo.hasIdentNr && scanInfo.identDataError == 0x1C010003u)
                {
                  // Collects the distinct instance numbers of descriptions for this vendor and
                  // product that the device repository can resolve, so each instance is queried
                  // once.
                  List<DevdescEntry> devices = dao.FindDevdescs((ushort)scanInfo.iVendorId, (ushort)scanInfo.iProductID);
                  List<ushort> instanceIDs = new List<ushort>();
                  foreach (DevdescEntry devdesc in devices)
                  {
                    IDeviceIdentification ident = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)ModuleType.DAP, devdesc.devdescID, devdesc.deviceVersion);
                    IDeviceDescription deviceDesc = APEnvironment.DeviceRepository.GetDevice(ident);
                    if (deviceDesc != null)
                    {
                      ushort id = devdesc.instanceNr;
                      if (!instanceIDs.Contains(id))
                      {
                        instanceIDs.Add(id);
                      }
                    }
                  }
                  // Instances are tried in list order until one read yields an ident number.
                  foreach (ushort instanceID in instanceIDs)
                  {
                    // Read the identification data via RPC
                    RecordDataReadCommand cmd = new RecordDataReadCommand();
                    cmd.API = 0;
                    cmd.Slot = 0;
                    cmd.Subslot = 0;
                    // The record read at this index is parsed by ReadCallback as
                    // RealIdentificationData.
                    cmd.Index = 0xF000;
                    cmd.DeviceID = (ushort)scanInfo.iProductID;
                    cmd.VendorID = (ushort)scanInfo.iVendorId;
                    cmd.InstanceID = instanceID;
                    
                    RecordDataReadService readService = new RecordDataReadService(pnServices);
                    // The target address is stored on the shared services object, so it is
                    // assigned before each read.
                    uint ipAddress = IPTool.ConvertIPBytes(scanInfo.IPAddress);
                    pnServices.SlaveAddress = ipAddress;

                    // Both static fields are set before the read starts, because ReadCallback
                    // writes into _scanInfo and ends the wait by clearing _reading. The loop keeps
                    // processing Windows messages while it waits.
                    _reading = true;
                    _scanInfo = scanInfo;
                    readService.ReadRecordData(cmd, new RecordDataReadCallback(ReadCallback));
                    while (_reading)
                    {
                      System.Windows.Forms.Application.DoEvents();
                    }
                    // ReadCallback sets hasIdentNr on this same object, so a successful read stops
                    // the remaining instance attempts.
                    if (_scanInfo.hasIdentNr)
                    {
                      break;
                    }
                  }
                }

                // A user-chosen description is found by comparing the station-name parameter of
                // each earlier scanned device with this station's name. The first match that has a
                // DevDesc wins; null means no selection.
                IDeviceIdentification selectedDevice = null;
                if (scannedDevices != null)
                {
                  foreach (IScannedDevice scanned in scannedDevices)
                  {
                    DeviceScanAdditionalParameters addParams = DevicePNIOScanFactory.FindAdditionalParam(scanned.AdditionalParams, ParamID.StationName);
                    if (addParams != null && !String.IsNullOrEmpty(addParams.stValue) && addParams.stValue.Equals(scanInfo.StationName))
                    {
                      if (scanned.DevDesc != null)
                      {
                        selectedDevice = scanned.DevDesc.DeviceIdentification;
                        break;
                      }
                    }
                  }
                }
                PNScanSlave slave = CreateScanSlave(dao, scanInfo, selectedDevice);
                ret.Add(slave);
              }
              catch
              {
                //ignore
                PNScanSlave slave = new PNScanSlave() { scanInfo = scanInfo };
                // A failure for one station still adds a slave holding only its scan info, so the
                // result keeps one entry per scanned station, in input order.
                ret.Add(slave);
              }
            }
          }
        }
      }
      catch
      {
        // If opening the database or the DAO fails, the partial list is discarded and rebuilt with
        // one bare slave per scanned station.
        ret = new List<PNScanSlave>();
        foreach (PNScanInfo scanInfo in scannedSlaves)
        {
          PNScanSlave slave = new PNScanSlave() { scanInfo = scanInfo };
          ret.Add(slave);
        }
      }
      sw.Stop();
      return ret;
    }

    /// <summary>
    /// Parses the returned bytes as identification data when there are more than six of them. It
    /// stores the parsed data and raw bytes on _scanInfo and takes the module ident number of the
    /// first slot under API 0 as the station's ident number. Exceptions are swallowed, and _reading
    /// is cleared in every case so the wait loop ends.
    /// </summary>
    private static void ReadCallback(RecordDataReadResult cmd)
    {
      try
      {
        if (!cmd.error && cmd.recordData != null && cmd.recordData.Bytes.Length > 6)
        {
          ByteData data = new ByteData(cmd.recordData.Bytes, TargetByteOrder.BigEndian);
          RealIdentificationData identData = RealIdentificationData.Read(data);
          if (identData != null)
          {
            _scanInfo.IdentData = identData;
            _scanInfo.identDataBytes = cmd.recordData.Bytes;
            foreach (RealIdentificationData.APIIdent api in identData.APIs)
            {
              if (api.api == 0)
              {
                foreach (RealIdentificationData.SlotIdent slotIdent in api.slots)
                {
                  _scanInfo.IdentNr = slotIdent.moduleIdentNr;
                  _scanInfo.hasIdentNr = true;
                  break;
                }
              }
            }
          }
        }
      }
      catch
      {
      }
      _reading = false;
    }

    /// <summary>
    /// Shared by CreateScanDevices and ReadCallback: _reading stays true while a record read is
    /// outstanding, and _scanInfo is the station the callback updates. Only one outstanding read
    /// can be tracked at a time.
    /// </summary>
    private static bool _reading = false;
    private static PNScanInfo _scanInfo = null;

    /// <summary>
    /// Builds one slave tree. A full tree needs hasIdentNr and at least one description matching
    /// vendor, product and ident number. With identification data but no match, only the DAP slot
    /// is recorded; without an ident number, only the scan info is kept.
    /// </summary>
    internal static PNScanSlave CreateScanSlave(ScanDAO repos, PNScanInfo scanInfo, IDeviceIdentification selectedDevice)
    {
      PNScanSlave ret = new PNScanSlave();
      ret.scanInfo = scanInfo;
      if (scanInfo.hasIdentNr)
      {
        LList<DevdescEntry> dl = repos.FindDevdesc((ushort)scanInfo.iVendorId, (ushort)scanInfo.iProductID, scanInfo.IdentNr);
        if (dl != null && dl.Count > 0)
        {
          DevdescEntry devdesc = dl[0];
          // When there are several candidates, all of them are offered through DevDescList. The
          // first is used unless the station-name selection matches one by id and version.
          if (dl.Count > 1)
          {
            foreach (DevdescEntry d in dl)
            {
              IDeviceIdentification ident = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)ModuleType.DAP, d.devdescID, d.deviceVersion);
              scanInfo.DevDescList.Add(APEnvironment.DeviceRepository.GetDevice(ident));
            }
          }
          if (selectedDevice != null && dl.Count > 1)
          {
            foreach (DevdescEntry d in dl)
            {
              if (d.devdescID == selectedDevice.Id && d.deviceVersion == selectedDevice.Version)
              {
                devdesc = d;
                break;
              }
            }
          }

          ret.devdesc = devdesc;
          IDeviceIdentification dapIdent = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)ModuleType.DAP, devdesc.devdescID, devdesc.deviceVersion);
          scanInfo.Devdesc = APEnvironment.DeviceRepository.GetDevice(dapIdent);
          if (scanInfo.Devdesc != null)
          {
            // Module descriptions of the chosen device are stored on the scan info only when the
            // repository resolved the description.
            scanInfo.moduleDevdescs = ScanResult.FindModules(scanInfo.Devdesc);
          }
          if (scanInfo.IdentData != null)
          {
            // Slots come back sorted by slot number, each with sorted subslots, which the
            // placeholder logic relies on. previousSlot and previousSub only grow, so each missing
            // position is inserted once, just before the first reported slot above it.
            List<SlotIdentEx> scanSlots = ReorgIdentData(scanInfo);
            // Get DAP slot
            ret.slotIdent = GetDAPSlot(scanSlots);
            // Example: physical slots {0,1,2,3} with reported slots 0 (DAP) and 3 give empty slots
            // 1 and 2 before module 3. Slot 0 never becomes a placeholder, because e must exceed
            // previousSlot, which starts at 0.
            ushort previousSlot = 0;
            ushort[] physicalSlots = GetPhysicalSlots(scanInfo, scanSlots);
            foreach (SlotIdentEx slotIdent in scanSlots)
            {
              // The DAP slot is not added as a module; its submodules hang directly off the slave.
              if (Object.ReferenceEquals(slotIdent, ret.slotIdent))
              {
                // Virtual modules on DAP
                List<VirtualSubmoduleEntry> virtualSubmodules = repos.FindDapBuiltInSubmodules(devdesc.gsdmlID, devdesc.dapID);
                List<SubslotIdentEx> scanSubs = new List<SubslotIdentEx>();
                foreach (SubslotIdentEx subslotIdent in slotIdent.subslots)
                {
                  if (virtualSubmodules.Find(delegate(VirtualSubmoduleEntry s) { return s.subslot == subslotIdent.subslot; }) == null)
                  {
                    scanSubs.Add(subslotIdent);
                  }
                }
                ushort previousSub = 0;
                // The placeholder subslot numbers come from the description's physicalSubslots via
                // GetValues, with a delegate that returns each value plus one.
                List<ushort> physicalSubslots = new List<ushort>(ret.devdesc.physicalSubslots.GetValues(delegate(ushort v) { return v = (ushort)(v + 1); }));
                foreach (SubslotIdentEx subslotIdent in scanSubs)
                {
                  foreach (ushort e in physicalSubslots)
                  {
                    if (e < subslotIdent.subslot && e > previousSub)
                    {
                      PNScanEmptySubslot emptySub = new PNScanEmptySubslot();
                      emptySub.parent = ret;
                      emptySub.subslotIdent = new SubslotIdentEx(e, 0, 0);
                      ret.submodules.Add(emptySub);
                      previousSub = e;
                    }
                  }

                  PNScanSubmodule submodule = new PNScanSubmodule();
                  submodule.parent = ret;
                  submodule.subslotIdent = subslotIdent;
                  // Candidate submodules are looked up by DAP, subslot number and reported
                  // submodule ident number; all candidates are kept for later choice.
                  List<SubmoduleEntry> matchingSubs = repos.FindDapSubmodules(devdesc.gsdmlID, devdesc.dapID, subslotIdent.subslot, (uint)subslotIdent.submoduleIdentNr);
                  submodule.matchingSubmodules = matchingSubs;
                  ret.submodules.Add(submodule);
                  previousSub = subslotIdent.subslot;
                }
              }
              else
              {
                // The same placeholder rule as for subslots: each physical slot between the
                // previous reported slot and this one becomes an empty slot.
                foreach (ushort e in physicalSlots)
                {
                  if (e < slotIdent.slot && e > previousSlot)
                  {
                    PNScanEmptySlot emptyMod = new PNScanEmptySlot();
                    emptyMod.parent = ret;
                    emptyMod.slotIdent = new SlotIdentEx(e, 0);
                    ret.modules.Add(emptyMod);
                    previousSlot = e;
                  }
                }

                PNScanModule module = new PNScanModule();
                module.parent = ret;
                module.slotIdent = slotIdent;
                ret.modules.Add(module);
                previousSlot = slotIdent.slot;
                // Database candidates for this slot and module ident number are kept only if their
                // built-in submodules agree with the reported subslots.
                List<ModuleEntry> modules = repos.FindModules(devdesc.gsdmlID, devdesc.dapID, slotIdent.slot, (uint)slotIdent.moduleIdentNr);
                List<ModuleEntry> mm = new List<ModuleEntry>();
                foreach (ModuleEntry entry in modules)
                {
                  if (CheckMatchSubmodules(slotIdent, entry))
                  {
                    mm.Add(entry);
                  }
                }
                module.matchingModules = mm;

                // Submodule nodes are built only when at least one module candidate matched, and
                // the first candidate supplies the built-in and physical subslot lists. With no
                // candidate, the module gets no children.
                if (mm.Count > 0)
                {
                  //  live list idents
                  ModuleEntry moduleEntry = mm[0];
                  List<VirtualSubmoduleEntry> virtualSubmodules = moduleEntry.virtualSubmodules;
                  SlotIdentEx scanSlot = slotIdent;
                  List<SubslotIdentEx> scanSubs = new List<SubslotIdentEx>();
                  foreach (SubslotIdentEx subslotIdent in scanSlot.subslots)
                  {
                    if (virtualSubmodules.Find(delegate(VirtualSubmoduleEntry s) { return s.subslot == subslotIdent.subslot; }) == null)
                    {
                      scanSubs.Add(subslotIdent);
                    }
                  }
                  ushort previousSub = 0;
                  List<ushort> physicalSubslots = new List<ushort>(moduleEntry.physicalSubslots.GetValues(delegate(ushort v) { return  v = (ushort)(v + 1); }));
                  foreach (SubslotIdentEx subslotIdent in scanSubs)
                  {
                    foreach (ushort e in physicalSubslots)
                    {
                      if (e < subslotIdent.subslot && e > previousSub)
                      {
                        PNScanEmptySubslot emptySub = new PNScanEmptySubslot();
                        emptySub.parent = module;
                        emptySub.subslotIdent = new SubslotIdentEx(e, 0, 0);
                        module.submodules.Add(emptySub);
                        previousSub = e;
                      }
                    }

                    PNScanSubmodule submodule = new PNScanSubmodule();
                    submodule.parent = module;
                    submodule.subslotIdent = subslotIdent;
                    // Submodule candidates are looked up under the first matching module's id
                    // rather than the DAP.
                    List<SubmoduleEntry> matchingSubs = repos.FindSubmodules(devdesc.gsdmlID, moduleEntry.moduleID, subslotIdent.subslot, (uint)subslotIdent.submoduleIdentNr);
                    submodule.matchingSubmodules = matchingSubs;
                    module.submodules.Add(submodule);
                    previousSub = subslotIdent.subslot;
                  }
                }
              }
            }
          }
        }
        else if (scanInfo.IdentData != null)
        {
          // Without a matching description, the slot tree is not built and only the DAP slot is
          // recorded.
          List<SlotIdentEx> scanSlots = ReorgIdentData(scanInfo);
          // Get DAP slot
          ret.slotIdent = GetDAPSlot(scanSlots);
        }
      }
      return ret;
    }

    /// <summary>
    /// Returns the slot numbers of the description's child DAP connector via SlaveData.LoadSlots;
    /// if several such connectors exist, the last one wins. With no description, no such connector,
    /// or an exception, it falls back to 0 through one below the highest reported slot. For
    /// example, reported slots 0, 2 and 5 give {0,1,2,3,4}. That is enough, because only numbers
    /// below a reported slot become placeholders.
    /// </summary>
    private static ushort[] GetPhysicalSlots(PNScanInfo scanInfo, List<SlotIdentEx> slots)
    {
      ushort[] physicalSlots = null;
      try
      {
        if (scanInfo.Devdesc != null)
        {
          foreach (IConnector connector in scanInfo.Devdesc.Connectors)
          {
            if (connector.ModuleType == (int)ModuleType.DAP && connector.ConnectorRole == ConnectorRole.Child)
            {
              physicalSlots = SlaveData.LoadSlots(connector);
            }
          }
        }
      }
      catch
      {
        physicalSlots = null;
      }
      if (physicalSlots == null)
      {
        ushort maximumSlotNumber = 0;
        foreach (SlotIdentEx slotIdent in slots)
        {
          if (slotIdent.slot > maximumSlotNumber)
          {
            maximumSlotNumber = slotIdent.slot;
          }
        }
        physicalSlots = new ushort[maximumSlotNumber];
        for (ushort i = 0; i < maximumSlotNumber; i++)
        {
          physicalSlots[i] = i;
        }
      }

      return physicalSlots;
    }

    /// <summary>
    /// Returns the first slot that has any subslot under API 0, which is the lowest such slot
    /// number because the list is sorted. Otherwise it returns the first slot, or null for an empty
    /// list.
    /// </summary>
    private static SlotIdentEx GetDAPSlot(List<SlotIdentEx> slots)
    {
      foreach (SlotIdentEx slotIdent in slots)
      {
        foreach (SubslotIdentEx ssIdent in slotIdent.subslots)
        {
          if (ssIdent.api == 0)
          {
            return slotIdent;
          }
        }
      }
      if (slots.Count > 0)
      {
        return slots[0];
      }
      return null;
    }

    /// <summary>
    /// A database module matches when its built-in submodules equal the first reported subslots
    /// position by position, in both subslot number and ident number. Example: built-ins (1, ident
    /// 16) and (2, ident 32) match reported 1/16, 2/32, 3/48 but not 1/16, 3/32. A module with no
    /// built-ins matches any slot; one with more built-ins than reported subslots never matches.
    /// </summary>
    private static bool CheckMatchSubmodules(SlotIdentEx slotIdent, ModuleEntry module)
    {
      if (slotIdent.subslots.Count >= module.virtualSubmodules.Count)
      {
        int i = 0;
        foreach (VirtualSubmoduleEntry subEntry in module.virtualSubmodules)
        {
          if (subEntry.submoduleIdentNr != slotIdent.subslots[i].submoduleIdentNr
              || subEntry.subslot != slotIdent.subslots[i].subslot)
          {
            return false;
          }
          i++;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Merges the per-API identification data into one entry per slot number, ordered by the
    /// SortedDictionary key. The first API that reports a slot supplies its module ident number.
    /// Subslots from every API are appended with their API, and the list is re-sorted by subslot
    /// number after each slot is merged.
    /// </summary>
    private static List<SlotIdentEx> ReorgIdentData(PNScanInfo scanInfo)
    {
      SortedDictionary<ushort, SlotIdentEx> dict = new SortedDictionary<ushort, SlotIdentEx>();
      foreach (RealIdentificationData.APIIdent api in scanInfo.IdentData.APIs)
      {
        foreach (RealIdentificationData.SlotIdent slot in api.slots)
        {
          SlotIdentEx dictSlot = null;
          if (!dict.TryGetValue(slot.slot, out dictSlot))
          {
            dictSlot = new SlotIdentEx(slot.slot, slot.moduleIdentNr);
            dict[slot.slot] = dictSlot;
          }
          foreach (RealIdentificationData.SubslotIdent sub in slot.subslots)
          {
            dictSlot.subslots.Add(new SubslotIdentEx(sub.subslot, sub.submoduleIdentNr, api.api));
          }
          dictSlot.subslots.Sort(SubslotIdentEx.CompareSubslot);
        }
      }
      return new List<SlotIdentEx>(dict.Values);
    }
  }

  /// <summary>
  /// Root of a scanned station's tree. It holds the scan info, the chosen description entry and the
  /// DAP slot. The DAP's own submodules go in submodules; every other module, including empty-slot
  /// placeholders, goes in modules.
  /// </summary>
  internal class PNScanSlave : IPNScanDevice
  {
    internal PNScanInfo scanInfo;
    internal SlotIdentEx slotIdent;
    internal DevdescEntry devdesc;
    internal List<PNScanModule> modules = new List<PNScanModule>();
    internal List<PNScanSubmodule> submodules = new List<PNScanSubmodule>();

    public ScanDeviceType Type
    {
      get { return ScanDeviceType.Slave; }
    }

    public PNScanSlave GetSlave()
    {
      return this;
    }

    public PNScanModule GetModule()
    {
      return null;
    }

    public PNScanSubmodule GetSubmodule()
    {
      return null;
    }
  }

  /// <summary>
  /// Type is assigned in the constructor and has a protected setter, so PNScanEmptySlot reuses the
  /// same structure under a different type.
  /// </summary>
  internal class PNScanModule : IPNScanDevice
  {
    internal PNScanSlave parent;
    internal SlotIdentEx slotIdent;
    internal List<ModuleEntry> matchingModules = new List<ModuleEntry>();
    internal List<PNScanSubmodule> submodules = new List<PNScanSubmodule>();

    internal PNScanModule()
    {
      Type = ScanDeviceType.Module;
    }

    public ScanDeviceType Type
    {
      get;
      protected set;
    }

    public PNScanSlave GetSlave()
    {
      return parent;
    }

    public PNScanModule GetModule()
    {
      return this;
    }

    public PNScanSubmodule GetSubmodule()
    {
      return null;
    }
  }

  internal class PNScanEmptySlot : PNScanModule
  {
    internal PNScanEmptySlot()
      : base()
    {
      Type = ScanDeviceType.EmptySlot;
    }
  }

  /// <summary>
  /// A submodule's parent is the slave for DAP submodules, or a module otherwise.
  /// </summary>
  internal class PNScanSubmodule : IPNScanDevice
  {
    internal IPNScanDevice parent;
    internal SubslotIdentEx subslotIdent;
    internal List<SubmoduleEntry> matchingSubmodules = new List<SubmoduleEntry>();
    internal PNScanIOLinkDevice scanIOL;

    internal PNScanSubmodule()
    {
      Type = ScanDeviceType.Submodule;
    }

    public ScanDeviceType Type
    {
      get;
      protected set;
    }

    /// <summary>
    /// Resolves the slave through the parent's Type: via the module's parent for a Module, directly
    /// for a Slave, and null for any other type.
    /// </summary>
    public PNScanSlave GetSlave()
    {
      if (parent.Type == ScanDeviceType.Module)
      {
        return GetModule().parent;
      }
      else if (parent.Type == ScanDeviceType.Slave)
      {
        return parent as PNScanSlave;
      }
      return null;
    }

    public PNScanModule GetModule()
    {
      if (parent.Type == ScanDeviceType.Module)
      {
        return parent as PNScanModule;
      }
      return null;
    }

    public PNScanSubmodule GetSubmodule()
    {
      return this;
    }
  }

  internal class PNScanEmptySubslot : PNScanSubmodule
  {
    internal PNScanEmptySubslot()
      : base()
    {
      Type = ScanDeviceType.EmptySlot;
    }

  }

  /// <summary>
  /// IO-Link node attached to a submodule. All three navigation methods defer to the parent
  /// submodule, so GetSubmodule returns that parent.
  /// </summary>
  internal class PNScanIOLinkDevice : IPNScanDevice
  {
    internal PNScanSubmodule parent;
    internal IOLink.IOLinkPortStatusRecord status;

    internal PNScanIOLinkDevice()
    {
      Type = ScanDeviceType.IOLink;
    }

    public ScanDeviceType Type
    {
      get;
      protected set;
    }

    public PNScanModule GetModule()
    {
      return parent.GetModule();
    }

    public PNScanSlave GetSlave()
    {
      return parent.GetSlave();
    }

    public PNScanSubmodule GetSubmodule()
    {
      return parent.GetSubmodule();
    }
  }

  /// <summary>
  /// Per-slot identification entry; ReorgIdentData keeps its subslots sorted by subslot number.
  /// </summary>
  internal class SlotIdentEx
  {
    internal ushort slot;
    internal uint moduleIdentNr;
    internal List<SubslotIdentEx> subslots = new List<SubslotIdentEx>();

    internal SlotIdentEx(ushort slot, uint moduleIdentNr)
    {
      this.slot = slot;
      this.moduleIdentNr = moduleIdentNr;
    }
  }

  internal class SubslotIdentEx
  {
    internal ushort subslot;
    internal uint submoduleIdentNr;
    internal uint api;

    internal SubslotIdentEx(ushort subslot, uint submoduleIdentNr, uint api)
    {
      this.subslot = subslot;
      this.submoduleIdentNr = submoduleIdentNr;
      this.api = api;
    }

    /// <summary>
    /// Orders by subslot number only; ReorgIdentData passes it to List.Sort.
    /// </summary>
    internal static int CompareSubslot(SubslotIdentEx s1, SubslotIdentEx s2)
    {
      return s1.subslot.CompareTo(s2.subslot);
    }
  }

}
