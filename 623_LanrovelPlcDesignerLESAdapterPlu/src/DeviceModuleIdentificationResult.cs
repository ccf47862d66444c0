/*
 * Holds the result of matching one device module: the candidate module descriptions and the slot
 * description passed in. The first candidate becomes the selected description.
 * MatchingDescriptions wraps the stored list in a new ReadOnlyCollection on each read, so it
 * reflects the list object the constructor received.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    class DeviceModuleIdentificationResult : IDeviceModuleIdentificationResult
    {
        private IDeviceModuleDescription deviceModuleDescription;
        private ISlotDescription slot;
        List<IDeviceModuleDescription> matchingDescriptions;

        public DeviceModuleIdentificationResult(List<IDeviceModuleDescription> matchingDescriptions, ISlotDescription slot)
        {
            // An empty list leaves the selected description null. With several candidates, the
            // first in list order is selected. A null list throws here when Count is read.
            if (matchingDescriptions.Count > 0)
            {
                this.deviceModuleDescription = matchingDescriptions[0];
            }
            this.matchingDescriptions = matchingDescriptions;
            this.slot = slot;
        }

        public ReadOnlyCollection<IDeviceModuleDescription> MatchingDescriptions
        {
            get { return new ReadOnlyCollection<IDeviceModuleDescription>(matchingDescriptions); }
        }

        public IDeviceModuleDescription SelectedDescription
        {
            get { return deviceModuleDescription; }
        }

        public ISlotDescription SlotDescription
        {
            get { return slot; }
        }

        public System.Version OnlineModuleVersion
        {
            get
            {
                System.Windows.Forms.MessageBox.Show("OnlineModuleVersion\nNot implemented function.\nPlease contact Alex or Chris");
                return new System.Version();
            }
        }

        public bool IsSlotInUse
        {
            get { throw new System.NotImplementedException(); }
        }
    }
}
