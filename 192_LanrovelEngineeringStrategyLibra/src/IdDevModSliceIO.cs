using System;
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implementation of the module ID method for the controller system bus
    /// </summary>
    [StrategyComponent]
    public class IdDevModSliceIO : IDeviceModuleIdentification, IConnectionStrategy
    {
        /// <summary>
        /// Gets or sets the Online identification
        /// </summary>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        /// <summary>
        /// Gets or sets the LXD description manager to get access to the LXD elements
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the online connection of the strategy
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        /// Determines if the device module is in use
        /// </summary>
        /// <param name="slotDescription">Slot description of the IO under test</param>
        /// <returns>True - if the IO is in use, false if not </returns>
        public bool IsInUse(ISlotDescription slotDescription)
        {
            // The slot type is compared case-insensitively here, unlike the other strategies.
            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int ioOffset = slotDescription.Offset;

            // Ermitteln der Anzahl der Slice-Devices
            var paramToRead = new IndexId(4135, 0);
            // Subindex 0 of index 4135 holds the number of devices on the slice bus, read as a
            // byte.
            var numberOfDevices = this.OnlineIdentification.ReadByte(this.Connection, paramToRead);
            if (numberOfDevices.HasError)
            {
                return false;
            }

            // IO-Offset im Adressbereich -> gültige IO
            if (ioOffset > numberOfDevices.ResultObject)
            {
                return false;
            }

            // Die IMD-DID wird zum IO-Offset ausgelesen
            paramToRead = new IndexId(4135, (ushort)slotDescription.Offset);
            var ret = this.OnlineIdentification.ReadUShort(this.Connection, paramToRead);
            if (ret.HasError)
            {
                // offensichtlich kein Device steckt an der Adresse
                return false;
            }

            return true;
        }

        /// <inheritdoc /> 
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int ioOffset = slotDescription.Offset;

            // Ermitteln der Anzahl der Slice-Devices
            var paramToRead = new IndexId(4135, 0);
            var numberOfDevices = this.OnlineIdentification.ReadByte(this.Connection, paramToRead);
            if (numberOfDevices.HasError)
            {
                return false;
            }

            // IO-Offset im Adressbereich -> gültige IO
            if (ioOffset > numberOfDevices.ResultObject)
            {
                return false;
            }

            // Die IMD-DID wird zum IO-Offset ausgelesen
            paramToRead = new IndexId(4135, (ushort)ioOffset);
            var ret = this.OnlineIdentification.ReadUShort(this.Connection, paramToRead);
            if (ret.HasError)
            {
                return false;
            }

            // EncodedType must hold the invariant decimal text of the ID, e.g. 4660 and not a hex
            // form such as "0x1234".
            return deviceModuleDescription.Identity.EncodedType == ret.ResultObject.ToString(CultureInfo.InvariantCulture);
        }

        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            return null;
        }
    }
}
