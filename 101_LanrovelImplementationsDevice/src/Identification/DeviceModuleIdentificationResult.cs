using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System;

namespace Lanrovel.Implementations.Device.Identification
{
  /// <summary>
  /// Zusammenfassung der Identifikation
  /// </summary>
  public class DeviceModuleIdentificationResult : IDeviceModuleIdentificationResult
  {
      /// <summary>
      /// Gets the SlotDescription
      /// </summary>
      public ISlotDescription SlotDescription { get; internal set; }

    /// <summary>
    /// Is the Slot in Use?
    /// </summary>
    public bool IsSlotInUse { get; internal set; }

    /// <summary>
    /// The <see cref="IDeviceModuleDescription"/> this <see cref="IDeviceModule"/> is represented by.
    /// </summary>
    public IDeviceModuleDescription SelectedDescription { get; internal set; }

    /// <summary>
    /// The matching <see cref="IDeviceModuleDescription"/>s for this <see cref="IDeviceModule"/>.
    /// </summary>
    public Engineering.ReadOnlyCollection<IDeviceModuleDescription> MatchingDescriptions { get; internal set; }

    /// <summary> 
    /// The version of the <see cref="IDeviceModule"/> 
    /// </summary>
    public Version OnlineModuleVersion { get; internal set; }

  }
}
