/*
 * Identifies the module in an MCI8400 or MSI8400 slot by reading string parameters through
 * OnlineIdentification over the Connection property, which every read passes and so is expected to
 * be set before any method is called. IsInUse reads the name at 203/3 for MCI or 203/6 for MSI and
 * accepts names starting with E84, minus one excluded prefix per slot type. IsCompatible routes by
 * slot type to a private check that matches the online name or type against the description's
 * EncodedType as a regular expression and then compares firmware through IdMethodLibrary.
 * ReadOnlineModuleVersion and both firmware comparisons use the same per-slot firmware codes,
 * 13902/0 for MCI and 15902/0 for MSI.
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
    public class IdDevMod8400 : IDeviceModuleIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Not injected like the two services above; the caller assigns it, and each ReadString
        /// call uses it.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        /// Returns true only when the slot type is one of the two handled types, the name reads
        /// without error, is not null, avoids the excluded prefix and starts with E84 in any letter
        /// case.
        /// </summary>
        public bool IsInUse(ISlotDescription slotDescription)
        {
            CodeId paramToRead;

            // string.Equals here is ordinal and case-sensitive, so a slot type of "mci8400" ends
            // in the final false branch without any read.
            if (slotDescription.SlotType.Equals("MCI8400"))
            {
                paramToRead = new CodeId(203, 3);
            }
            else if (slotDescription.SlotType.Equals("MSI8400"))
            {
                paramToRead = new CodeId(203, 6);
            }
            else
            {
                return false;
            }

            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            // A failed read is reported as not in use rather than raised.
            if (res.HasError)
            {
                return false;
            }

            var moduleType = res.ResultObject;
            // A read without error can still return a null string, which is also reported as not
            // in use.
            if (moduleType == null)
            {
                return false;
            }

            // There is a 8400 FB in SMD01 in CP500" -> ignore this type of FB
            if (slotDescription.SlotType.Equals("MCI8400") && moduleType.StartsWith("E84DGYCC", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The MSI exclusion applies only to MSI slots, so a name starting E84DGYCC is still
            // accepted there, and one starting E84DCSN is still accepted in an MCI slot.
            if (slotDescription.SlotType.Equals("MSI8400") && moduleType.StartsWith("E84DCSN", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Reached only after both exclusions, so for example "E84ABC" in an MCI slot returns
            // true while "E84DGYCC1" returns false.
            return moduleType.StartsWith("E84", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only the description is passed on, because each private check reads fixed codes. Other
        /// slot types are incompatible without any read.
        /// </summary>
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            if (slotDescription.SlotType.Equals("MCI8400"))
            {
                return this.IsCompatibleMCI(deviceModuleDescription);
            }

            if (slotDescription.SlotType.Equals("MSI8400"))
            {
                return this.IsCompatibleMSI(deviceModuleDescription);
            }

            return false;
        }

        /// <summary>
        /// Returns null for a null slot, an unhandled slot type or a failed read; otherwise the
        /// firmware string is parsed by IdMethodLibrary.ParseOnlineVersionString.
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
        /// Reads name, type and firmware in that order and stops at the first error. The name's
        /// value is never compared; only its read must succeed.
        /// </summary>
        private bool IsCompatibleMCI(IDeviceModuleDescription deviceModuleDescription)
        {
            // Device Name
            var paramToRead = new CodeId(203, 3);
            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            // Device Type
            paramToRead = new CodeId(13900, 0);
            var deviceTypeRes = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (deviceTypeRes.HasError)
            {
                return false;
            }

            string onlineType = deviceTypeRes.ResultObject;
            // EncodedType is treated as a pattern, not a literal, and without anchors it can match
            // anywhere, so "E84" also matches "XE84Y".
            System.Text.RegularExpressions.Regex typeRegEx = new System.Text.RegularExpressions.Regex(deviceModuleDescription.Identity.EncodedType);
            if (!typeRegEx.IsMatch(onlineType))
            {
                return false;
            }

            // Firmware Version
            paramToRead = new CodeId(13902, 0);
            var ret = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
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
        /// Matches the name at 203/6 against EncodedType as a pattern, then requires a compatible
        /// firmware at 15902/0 unless the name starts with E84DCSJ.
        /// </summary>
        private bool IsCompatibleMSI(IDeviceModuleDescription deviceModuleDescription)
        {
            // Device Name, extension for better match e.g. E84SxHx
            var paramToRead = new CodeId(203, 6);

            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            string onlineName = res.ResultObject;
            System.Text.RegularExpressions.Regex nameRegEx = new System.Text.RegularExpressions.Regex(deviceModuleDescription.Identity.EncodedType);
            if (!nameRegEx.IsMatch(onlineName))
            {
                return false;
            }

            // if MSIC-3 -> exit
            if (onlineName.StartsWith("E84DCSJ"))
            {
                // Names beginning E84DCSJ are accepted on the name match alone and no firmware is
                // read.
                return true;
            }

            // Firmware Version
            paramToRead = new CodeId(15902, 0);
            var ret = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (ret.HasError)
            {
                return false;
            }

            // Compare Firmware
            if (!IdMethodLibrary.IsCompatibleFirmwareVersion(ret.ResultObject, deviceModuleDescription.Identity.Version))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the firmware code from the slot type and reads it. A null slot or any other type
        /// returns null instead of a result, so callers check for null before HasError.
        /// </summary>
        private IResult<ParameterId, string> ReadModuleFirmwareVersion(ISlotDescription slotDescription)
        {
            if (slotDescription == null)
            {
                return null;
            }

            CodeId fwFbCodeId = null;
            IResult<ParameterId, string> retValue = null;

            switch (slotDescription.SlotType)
            {
                // MCI
                case "MCI8400":
                    fwFbCodeId = new CodeId(13902, 0);
                    break;

                // MSI
                case "MSI8400":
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
