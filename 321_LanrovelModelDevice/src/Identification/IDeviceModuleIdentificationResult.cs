/*
 * Identification outcome for one slot: whether it is in use, the matching and selected module
 * descriptions, and the online module version.
 */
using Lanrovel.Engineering;

namespace Lanrovel.Model.Device.Identification
{
    public interface IDeviceModuleIdentificationResult
    {
        ISlotDescription SlotDescription { get; }

        bool IsSlotInUse { get; }

        IDeviceModuleDescription SelectedDescription { get; }

        ReadOnlyCollection<IDeviceModuleDescription> MatchingDescriptions { get; }

        System.Version OnlineModuleVersion { get; }
    }
}
