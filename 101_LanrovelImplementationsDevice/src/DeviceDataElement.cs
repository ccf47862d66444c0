using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Implementations.Device
{
  /// <summary>
  /// Is DataElement, that is attached to instances of the <see cref="IDevice"/> model. 
  /// Access this instance through the static getter <see cref="GetInstance"/>.
  /// </summary>
  internal class DeviceDataElement : IDataElement
  {
    private List<ISlot> slots;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns></returns>
    public static DeviceDataElement GetInstance(IDevice device)
    {
      return SystemManager.GetService<IProjectManager>().GetDataElement<DeviceDataElement>(device);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceDataElement"/> class.
    /// </summary>
    public DeviceDataElement()
    {
      DeviceName = null;

      InitialProductCode = null;
      LastKnownProductCode = null;
    }

    /// <summary>
    /// Initializes the specified project element.
    /// </summary>
    /// <param name="projectElement">The project element.</param>
    public void Initialize(IProjectElement projectElement)
    {
      Device = projectElement as IDevice;
    }

    #region IDataElement
    /// <summary>
    /// Gets a value indicating whether the device is modified.
    /// </summary>
    /// <value>
    /// true if the device is modified; otherwise, false.
    /// </value>
    public bool IsModified { get; private set; }

    /// <summary>
    /// Writes the data of the device data element.
    /// </summary>
    /// <param name="writer">The BinaryWriter.</param>
    /// <returns>The version of the stored data.</returns>
    public Version WriteData(BinaryWriter writer)
    {
      writer.Write(PdbId);
      writer.Write(EncodedType);
      writer.Write(Version.ToString());

      IsModified = false;
      return new Version(1, 0);
    }

    /// <summary>
    /// Reads the data of the device data element.
    /// </summary>
    /// <param name="version">The version of the stored data.</param>
    /// <param name="reader">The BinaryReader.</param>
    public void ReadData(Version version, BinaryReader reader)
    {
      PdbId = reader.ReadString();
      EncodedType = reader.ReadString();
      Version = System.Version.Parse(reader.ReadString());

      IsModified = false;
    }
    #endregion

    /// <summary>
    /// Gets the PDB identifier.
    /// </summary>
    /// <value>
    /// The PDB identifier.
    /// </value>
    public string PdbId { get; private set; }

    /// <summary> 
    /// Gets the encoded type of the matching LXD file
    /// </summary>
    public string EncodedType { get; private set; }

    /// <summary> 
    /// Gets the version of the matching LXD file
    /// </summary>
    public Version Version { get; private set; }

    /// <summary>
    /// Stores the device desciption.
    /// </summary>
    /// <param name="description">The description.</param>
    public void StoreDeviceDesciption(LxdDeviceDescription description)
    {
      PdbId = description.RootElement.EnclosingLXD.DescriptionInformation.PDBID;
      EncodedType = description.Identity.EncodedType;
      Version = description.Identity.Version;

      IsModified = true;
    }

    /// <summary>
    /// Gets the <see cref="IDevice"/> this data element is attached to.
    /// </summary>
    /// <value>
    /// The <see cref="IDevice"/>.
    /// </value>
    public IDevice Device { get; private set; }

    /// <summary>
    /// Gets or sets the last known controller state.
    /// Is not yet persisted.
    /// </summary>
    /// <value>
    /// The last known controller state.
    /// </value>
    public ControllerState LastKnownControllerState { get; set; }

    /// <summary>
    /// Gets or sets the last known STO states.
    /// Is not yet persisted.
    /// </summary>
    /// <value>
    /// The last known STO states.
    /// </value>
    public Dictionary<AxisSpecifier, STOState> LastKnownSTOStates { get; set; }

    /// <summary>
    /// Gets or sets the last known application state.
    /// Is not yet persisted.
    /// </summary>
    /// <value>
    /// The last known application state.
    /// </value>
    public ApplicationState LastKnownApplicationState { get; set; }

    /// <summary>
    /// Gets or sets the last known state of the drive fault.
    /// Is not yet persisted.
    /// </summary>
    /// <value>
    /// The last known state of the drive fault.
    /// </value>
    public Dictionary<AxisSpecifier, DriveFaultState> LastKnownDriveFaultState { get; set; }

    /// <summary>
    /// Gets or sets the inital product code of the device, that should be used.
    /// </summary>
    public string InitialProductCode { get; set; }

    /// <summary>
    /// Gets or sets the last know product code, as queried from the physical device.
    /// Is not yet persisted.
    /// </summary>
    public string LastKnownProductCode { get; set; }

    /// <summary>
    /// Gets or sets the name of the device.
    /// </summary>
    public string DeviceName { get; set; }

    /// <summary>
    /// Gets the Slots.
    /// </summary>
    public List<ISlot> Slots
    {
      get
      {
        if (slots == null)
        {
          slots = new List<ISlot>();

          LXDDevice deviceLxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(Device);
          if (deviceLxd.SlotList != null)
          {
            foreach (LXDSlot lxdoderSlot in deviceLxd.SlotList.Slots)
            {
              if (lxdoderSlot.Multiple)
              {

                for (int i = 1; i <= lxdoderSlot.MaxCount; i++)
                {
                  Slot currentSlot = new Slot(lxdoderSlot, i);
                  currentSlot.Device = Device;
                  slots.Add(currentSlot);
                }

              }
              else
              {
                Slot currentSlot = new Slot(lxdoderSlot);
                currentSlot.Device = Device;
                slots.Add(currentSlot);
              }
            }
          }
        }

        return slots;
      }
    }

    /// <summary>
    /// Searches for a specific slot
    /// </summary>
    /// <param name="slotId">The ID of the slot</param>
    public ISlot GetSlot(string slotId)
    {
      foreach (var slot in Slots)
      {
        if (slot.Id == slotId)
          return slot;
      }

      return null;
    }
  }
}
