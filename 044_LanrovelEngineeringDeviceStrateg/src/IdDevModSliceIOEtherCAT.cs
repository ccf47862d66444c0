/*
 * Checks single SliceIO slots of an EtherCAT device by reading object 0xF050 over Connection.
 * Subindex 0 gives the number of module entries, and the slot's Offset selects the subindex whose
 * 32-bit identification code is read. IsInUse needs only that read to succeed, while IsCompatible
 * also compares the code with the module description's EncodedType. Any other slot type, or any
 * read that reports HasError, yields false.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    public class IdDevModSliceIOEtherCAT : IDeviceModuleIdentification
    {

        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <inheritdoc />
        public IConnection Connection { get; set; }

        #region IDeviceModuleIdentification

        /// <inheritdoc />
        public bool IsInUse(ISlotDescription slotDescription)
        {
            // identify if an PDI is in use for a specified slot at the device

            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                // Only slots whose type equals SliceIO, ignoring case, are examined; any other
                // slot is reported as not in use.
                return false;
            }

            int offset = slotDescription.Offset;

            IndexId idNumberOfPdIs = new IndexId(0xF050, 0x00);
            IResult<ParameterId, byte> numberOfPdIsResult = OnlineIdentification.ReadByte(Connection, idNumberOfPdIs);
            if (numberOfPdIsResult.HasError)
            {
                return false;
            }

            // An Offset equal to the count is still read. With a count of 4, offset 4 is read and
            // offset 5 is rejected without another read.
            if (offset > numberOfPdIsResult.ResultObject)
            {
                return false;
            }

            IndexId idIdentCodeOfPDI = new IndexId(0xF050, slotDescription.Offset);
            IResult<ParameterId, uint> identCodeOfPdiResult = OnlineIdentification.ReadUInt(Connection, idIdentCodeOfPDI);

            if (identCodeOfPdiResult.HasError)
            {
                return false;
            }

            // The code's value is not inspected here; a successful read alone counts as in use.
            return true;
        }

        /// <inheritdoc />
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            // identify if the PdI compatible to a specified slot at the device

            if (!slotDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Both the slot and the module description must be of type SliceIO, each compared
            // ignoring case.
            if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int offset = slotDescription.Offset;

            IndexId idNumberOfPdIs = new IndexId(0xF050, 0x00);
            IResult<ParameterId, byte> numberOfPdIsResult = OnlineIdentification.ReadByte(Connection, idNumberOfPdIs);
            if (numberOfPdIsResult.HasError)
            {
                return false;
            }

            if (offset > numberOfPdIsResult.ResultObject)
            {
                return false;
            }

            IndexId idIdentCodeOfPDI = new IndexId(0xF050, offset);
            IResult<ParameterId, uint> identCodeOfPdiResult = OnlineIdentification.ReadUInt(Connection, idIdentCodeOfPDI);

            if (identCodeOfPdiResult.HasError)
            {
                return false;
            }

            // The code is compared as an invariant decimal string with ordinal equality. A read
            // value of 0x1234 therefore matches only an EncodedType of exactly 4660, not 0x1234 or
            // a zero-padded form.
            return deviceModuleDescription.Identity.EncodedType == identCodeOfPdiResult.ResultObject.ToString(CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            // not supported yet
            return null;
        }

        #endregion
    }
}
