using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device.Description;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using System.IO;

namespace Lanrovel.Implementations.Device
{
  /// <summary>
  /// Is DataElement, that is attached to instances of the <see cref="IDeviceModule"/> model. 
  /// Access this instance through the static getter <see cref="GetInstance"/>.
  /// </summary>
  internal class DeviceModuleDataElement : IDataElement
  {
    /// <summary>
    /// Gets the <see cref="DeviceModuleDataElement"/> that is attached to the <paramref name="deviceModule"/>
    /// </summary>
    /// <param name="deviceModule">The <see cref="IDeviceModule"/></param>
    /// <returns>The instance of <see cref="DeviceModuleDataElement"/> that is associated with this model</returns>
    /// <exception cref="ArgumentException">Thrown if <paramref name="deviceModule" /> is not of type <see cref="IDeviceModule"/>.</exception>
    public static DeviceModuleDataElement GetInstance(IDeviceModule deviceModule)
    {
      return SystemManager.GetService<IProjectManager>().GetDataElement<DeviceModuleDataElement>(deviceModule);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceModuleDataElement"/> class.
    /// </summary>
    public DeviceModuleDataElement()
    {
      AssignedSlotId = string.Empty;
    }

    /// <summary>
    /// Initializes the internal structure of the data element.
    /// </summary>
    /// <param name="projectElement">The <see cref="IProjectElement"/> that the data element is attached to</param>
    public void Initialize(IProjectElement projectElement)
    {
    }

    /// <summary>
    /// Gets if the DeviceModul is modified.
    /// </summary>
    /// <value>
    /// true if the module is modified; otherwise false.
    /// </value>
    public bool IsModified { get; private set; }

    /// <summary>
    /// Writes the data of the data element.
    /// </summary>
    /// <param name="writer">The BinaryWriter.</param>
    /// <returns>The version of the stored data.</returns>
    public Version WriteData(BinaryWriter writer)
    {
      writer.Write(IsPassiveModule);
      writer.Write(AssignedSlotId);

      IsModified = false;
      return new Version(1, 0);
    }

    /// <summary>
    /// Reads the data of the data element.
    /// </summary>
    /// <param name="version">The version of the stored data.</param>
    /// <param name="reader">The BinaryReader.</param>
    public void ReadData(Version version, BinaryReader reader)
    {
      IsPassiveModule = reader.ReadBoolean();
      AssignedSlotId = reader.ReadString();
      IsModified = false;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is passive module.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is passive module; otherwise, <c>false</c>.
    /// </value>
    public bool IsPassiveModule { get; private set; }

    /// <summary>
    /// Gets the assigned slot.
    /// </summary>
    public string AssignedSlotId { get; private set; }

    /// <summary>
    /// Assigns a slot
    /// </summary>
    /// <param name="slot"></param>
    public void AssignSlot(ISlot slot)
    {
      AssignedSlotId = slot.Id;

      IsModified = true;
    }
  }
}
