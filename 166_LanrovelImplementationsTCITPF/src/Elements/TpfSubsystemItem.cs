/*
 * Represents a subsystem, with an id, a name, an optional bus category and the devices that belong
 * to it. Devices are appended through AddDeviceItem. Each read of Devices builds a new read-only
 * collection from the list.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    internal class TpfSubsystemItem : ITpfSubsystemItem
    {
        private readonly List<ITpfDeviceItem> devices = new List<ITpfDeviceItem>();

        public TpfSubsystemItem(string id, string name, string busCategory)
        {
            this.Id = id;
            this.Name = name;
            this.BusCategory = busCategory;
        }

        /// <summary>
        /// This overload leaves BusCategory null, so callers must allow for a missing category.
        /// </summary>
        public TpfSubsystemItem(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string BusCategory { get; private set; }

        public Lanrovel.Engineering.ReadOnlyCollection<ITpfDeviceItem> Devices
        {
            get { return new Engineering.ReadOnlyCollection<ITpfDeviceItem>(devices); }
        }

        internal void AddDeviceItem(ITpfDeviceItem deviceItem)
        {
            // Devices are kept in the order they are added, with no duplicate or null check.
            this.devices.Add(deviceItem);
        }
    }
}
