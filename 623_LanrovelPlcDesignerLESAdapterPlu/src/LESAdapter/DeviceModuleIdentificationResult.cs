/*
 * Holds the outcome of matching one slot against candidate module descriptions, and reports the
 * first candidate as the selected one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    class DeviceModuleIdentificationResult : Lanrovel.Model.Device.Identification.IDeviceModuleIdentificationResult
    {
        Lanrovel.Model.Device.IDeviceModuleDescription deviceModuleDescription;
        Lanrovel.Model.Device.ISlotDescription slot;
        List<Lanrovel.Model.Device.IDeviceModuleDescription> matchingDescriptions;

        public DeviceModuleIdentificationResult(List<Lanrovel.Model.Device.IDeviceModuleDescription> matchingDescriptions, Lanrovel.Model.Device.ISlotDescription slot)
        {
            // An empty list leaves SelectedDescription null, and a null list throws here on Count;
            // the list is stored as given, not copied into a new one.
            if (matchingDescriptions.Count > 0)
                deviceModuleDescription = matchingDescriptions[0];

            this.matchingDescriptions = matchingDescriptions;
            this.slot = slot;
        }

        /// <summary>
        /// Each read wraps the stored list in a new read-only collection object.
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Model.Device.IDeviceModuleDescription> MatchingDescriptions
        {
            get { return new Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Model.Device.IDeviceModuleDescription>(matchingDescriptions); }
        }

        public Lanrovel.Model.Device.IDeviceModuleDescription SelectedDescription
        {
            get { return deviceModuleDescription; }
        }

        public Lanrovel.Model.Device.ISlotDescription SlotDescription
        {
            get { return slot; }
        }

        public Version OnlineModuleVersion
        {
            get
            {
                MessageBox.Show("OnlineModuleVersion\nNot implemented function.\nPlease contact Alex or Sam");
                return new Version();
            }
        }
        public bool IsSlotInUse
        {
            get { throw new NotImplementedException(); }
        }
    }
}
