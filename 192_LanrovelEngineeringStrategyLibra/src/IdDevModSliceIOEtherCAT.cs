/*
 * Identifies SliceIO modules on a device by reading object 0xF050 over the current Connection.
 * Subindex 0 gives the highest offset the device reports, and a slot's Offset selects the subindex
 * read as the module type, an unsigned integer. IsInUse succeeds when that subindex can be read,
 * while IsCompatible also compares the read type with the module description's encoded type. A
 * slot type other than SliceIO, any read error or an offset beyond the reported maximum yields
 * false, and ReadOnlineModuleVersion returns null for every slot.
 */
#region UsingDirectives

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.SystemFacade.Identification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Globalization;

#endregion UsingDirectives

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Checks if a module can be added or identifies already added modules.
    /// </summary>
    [StrategyComponent]
    public class IdDevModSliceIOEtherCAT : IDeviceModuleIdentification
    {
        /// <summary>
        /// Gets or sets the <see cref="IOnlineIdentification"/> instance.
        /// </summary>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        /// <summary>
        /// Gets or sets the lxd manager.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        #region Implementation of IConnectionStrategy

        /// <inheritdoc />
        public IConnection Connection { get; set; }

        #endregion Implementation of IConnectionStrategy

        #region Implementation of IDeviceModuleIdentification

        /// <inheritdoc />
        public bool IsInUse(ISlotDescription slotDescription)
        {
            // The slot type is compared case-insensitively, so "sliceio" or "SLICEIO" passes as
            // well.
            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int slotDescriptionOffset = slotDescription.Offset;

            // Retrieve the highest Offset the device supports.
            IndexId indexIdDevice = new IndexId(0xF050, 0);

            IResult<ParameterId, byte> readResultDevice = OnlineIdentification.ReadByte(Connection, indexIdDevice);
            if (readResultDevice.HasError)
            {
                return false;
            }

            // Offsets up to and including the reported value are read: if subindex 0 reads 4,
            // offset 4 goes on to read subindex 4, while offset 5 returns false without a further
            // read.
            if (slotDescriptionOffset > readResultDevice.ResultObject)
            {
                return false;
            }

            // Retrieve the Offset of the module.
            IndexId slotDescriptionIndexId = new IndexId(0xF050, slotDescriptionOffset);

            // Retrieve the Type of the module.
            IResult<ParameterId, uint> readResultSubIndex = OnlineIdentification.ReadUInt(Connection, slotDescriptionIndexId);
            if (readResultSubIndex.HasError)
            {
                return false;
            }

            // Only whether the type read succeeds decides this result; the type value itself is
            // not compared.
            return true;
        }

        /// <inheritdoc />
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Both the slot and the module description must be SliceIO before any device read is
            // made.
            if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int slotDescriptionOffset = slotDescription.Offset;

            // Retrieve the highest Offset the device supports.
            IndexId indexIdDevice = new IndexId(0xF050, 0);

            IResult<ParameterId, byte> readResultDevice = OnlineIdentification.ReadByte(Connection, indexIdDevice);
            if (readResultDevice.HasError)
            {
                return false;
            }

            if (slotDescriptionOffset > readResultDevice.ResultObject)
            {
                return false;
            }

            // Retrieve the Offset of the module.
            IndexId slotDescriptionIndexId = new IndexId(0xF050, slotDescriptionOffset);

            // Retrieve the Type of the module.
            IResult<ParameterId, uint> readResultSubIndex = OnlineIdentification.ReadUInt(Connection, slotDescriptionIndexId);
            if (readResultSubIndex.HasError)
            {
                return false;
            }

            // The type is turned into invariant decimal text and compared as strings, so type 17
            // matches "17" but not "017" or a hex form such as "0x11".
            if (deviceModuleDescription.Identity.EncodedType != readResultSubIndex.ResultObject.ToString(CultureInfo.InvariantCulture))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            return null;
        }

        #endregion Implementation of IDeviceModuleIdentification
    }
}
