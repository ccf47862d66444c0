/*
 * Identifies the module in an MXI9400, MMI9400 or MSI9400 slot by reading string parameters
 * through OnlineIdentification over the caller-assigned Connection. The name code depends on the
 * slot type and, for MXI, on the slot's Offset, which must be 13000 or 14000. IsInUse accepts
 * names starting with E94. IsCompatible routes by slot type to checks that compare the name with
 * EncodedType as a case-insensitive prefix, and for MXI and some MSI modules also compare
 * firmware. ReadModuleFirmwareVersion derives the firmware code from the slot and serves the MXI
 * and MSI checks and ReadOnlineModuleVersion.
 */
using System;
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
    [StrategyComponent]
    public class IdDevMod9400 : IDeviceModuleIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public IConnection Connection { get; set; }

        /// <summary>
        /// An MXI9400 slot at any offset other than 13000 or 14000, or any other slot type, returns
        /// false without a read.
        /// </summary>
        public bool IsInUse(ISlotDescription slotDescription)
        {
            CodeId paramToRead;

            if (slotDescription.SlotType.Equals("MXI9400") && slotDescription.Offset == 13000)
            {
                // MXI at 13000 reads 203/3 and at 14000 reads 203/4. MMI reads 203/5 and MSI reads
                // 203/6.
                paramToRead = new CodeId(203, 3);
            }
            else if (slotDescription.SlotType.Equals("MXI9400") && slotDescription.Offset == 14000)
            {
                paramToRead = new CodeId(203, 4);
            }
            else if (slotDescription.SlotType.Equals("MMI9400"))
            {
                paramToRead = new CodeId(203, 5);
            }
            else if (slotDescription.SlotType.Equals("MSI9400"))
            {
                paramToRead = new CodeId(203, 6);
            }
            else
            {
                return false;
            }

            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            var moduleType = res.ResultObject;
            if (moduleType == null)
            {
                return false;
            }

            // TaktScnalReceiver-FB has name EVM9400
            return moduleType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            // The MXI and MSI checks get the slot because they need its Offset or its firmware
            // code. MMI needs only the description.
            if (slotDescription.SlotType.Equals("MXI9400"))
            {
                return this.IsCompatibleMXI(slotDescription, deviceModuleDescription);
            }

            if (slotDescription.SlotType.Equals("MSI9400"))
            {
                return this.IsCompatibleMSI(slotDescription, deviceModuleDescription);
            }

            if (slotDescription.SlotType.Equals("MMI9400"))
            {
                return this.IsCompatibleMMI(deviceModuleDescription);
            }

            return false;
        }

        /// <summary>
        /// MMI9400 and unhandled types get null from the helper, so they yield null here.
        /// </summary>
        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            Version onlineVersion = null;

            IResult<ParameterId, string> onlineResString = this.ReadModuleFirmwareVersion(slotDescription);
            if (onlineResString != null && !onlineResString.HasError)
            {
                onlineVersion = IdMethodLibrary.ParseOnlineVersionString(onlineResString.ResultObject);
            }

            return onlineVersion;
        }

        /// <summary>
        /// Same offset-to-code mapping as IsInUse. Any other offset is incompatible before a read.
        /// </summary>
        private bool IsCompatibleMXI(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            CodeId paramToRead;
            if (slotDescription.Offset == 13000)
            {
                paramToRead = new CodeId(203, 3);
            }
            else if (slotDescription.Offset == 14000)
            {
                paramToRead = new CodeId(203, 4);
            }
            else
            {
                return false;
            }

            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            // Case-insensitive prefix match, e.g. EncodedType "E94ABC" accepts "e94abc0024".
            if (!res.ResultObject.StartsWith(deviceModuleDescription.Identity.EncodedType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            bool isPassive = false;

            // The as-cast gives null for any other LXD element, so only a passive module
            // description sets isPassive.
            var passiveDeviceModule = (LxdDescriptionManager.GetLxdElement(deviceModuleDescription) as DorsaVo.LXDPassiveDeviceModule);
            if (passiveDeviceModule is DorsaVo.LXDPassiveDeviceModule)
            {
                isPassive = true;
            }

            IResult<ParameterId, string> ret = this.ReadModuleFirmwareVersion(slotDescription);
            if (ret.HasError)
            {
                // Passive descriptions are accepted when the firmware read fails and rejected when
                // it succeeds. Active ones are rejected on a failed read and otherwise go to the
                // version comparison.
                return isPassive;
            }

            string fwVersion = ret.ResultObject;

            if (isPassive)
            {
                return false;
            }

            if (!IdMethodLibrary.IsCompatibleFirmwareVersion(fwVersion, deviceModuleDescription.Identity.Version))
            {
                return false;
            }

            return true;
        }

        private bool IsCompatibleMSI(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            var paramToRead = new CodeId(203, 6);
            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            string onlineType = res.ResultObject;
            if (!onlineType.StartsWith(deviceModuleDescription.Identity.EncodedType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Sanity: Smart modules CP600 or CP1000
            if (!onlineType.StartsWith("E94AYAE", StringComparison.OrdinalIgnoreCase) && !onlineType.StartsWith("E94AYAF", StringComparison.OrdinalIgnoreCase))
            {
                // Only names starting E94AYAE or E94AYAF continue to the firmware check at
                // 15902/0. Every other matching name is accepted on the prefix alone.
                return true;
            }

            IResult<ParameterId, string> ret = this.ReadModuleFirmwareVersion(slotDescription);
            if (ret.HasError)
            {
                return false;
            }

            if (!IdMethodLibrary.IsCompatibleFirmwareVersion(ret.ResultObject, deviceModuleDescription.Identity.Version))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only the name prefix at 203/5 and reads no firmware.
        /// </summary>
        private bool IsCompatibleMMI(IDeviceModuleDescription deviceModuleDescription)
        {
            var paramToRead = new CodeId(203, 5);

            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            if (!res.ResultObject.StartsWith(deviceModuleDescription.Identity.EncodedType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for any slot type other than MXI9400 or MSI9400.
        /// </summary>
        private IResult<ParameterId, string> ReadModuleFirmwareVersion(ISlotDescription slotDescription)
        {
            CodeId fwFbCodeId = null;
            IResult<ParameterId, string> retValue = null;

            switch (slotDescription.SlotType)
            {
                // MXI Register Communication 
                case "MXI9400":
                    // The code follows the offset, so 13000 gives 13902/0 and 14000 gives 14902/0.
                    fwFbCodeId = new CodeId(slotDescription.Offset + 902, 0);
                    break;

                // MSI
                case "MSI9400":
                    fwFbCodeId = new CodeId(15902, 0);
                    break;
            }

            if (fwFbCodeId != null)
            {
                retValue = this.OnlineIdentification.ReadString(this.Connection, fwFbCodeId);
            }

            return retValue;
        }
    }
}
