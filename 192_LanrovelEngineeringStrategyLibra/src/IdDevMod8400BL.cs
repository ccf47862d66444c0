/*
 * Identifies the module in an MCI8400 slot only, reading string parameters through
 * OnlineIdentification over the caller-assigned Connection. IsInUse accepts any name at 203/3 that
 * starts with E84 and excludes no prefixes. IsCompatible matches that name against EncodedType as
 * a regular expression, then checks firmware, and falls back to a default version string when no
 * plausible firmware can be read instead of rejecting the module. ReadOnlineModuleVersion parses
 * the firmware read from 13902/0.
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
    public class IdDevMod8400BL : IDeviceModuleIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public IConnection Connection { get; set; }

        /// <summary>
        /// Any slot type other than MCI8400 returns false before a read. A failed read or a null
        /// name also returns false.
        /// </summary>
        public bool IsInUse(ISlotDescription slotDescription)
        {
            CodeId paramToRead;

            if (slotDescription.SlotType.Equals("MCI8400"))
            {
                paramToRead = new CodeId(203, 3);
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

            // With no exclusions, a name such as "E84DGYCC1" is in use here.
            return moduleType.StartsWith("E84", StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            if (slotDescription.SlotType.Equals("MCI8400"))
            {
                return this.IsCompatibleMCI(deviceModuleDescription);
            }

            return false;
        }

        /// <summary>
        /// A null slot, a non-MCI slot or a failed read gives null.
        /// </summary>
        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            if (slotDescription == null)
            {
                return null;
            }

            Version onlineVersion = null;
            if (slotDescription.SlotType.Equals("MCI8400"))
            {
                var fwFbCodeId = new CodeId(13902, 0);
                IResult<ParameterId, string> onlineResString = this.OnlineIdentification.ReadString(this.Connection, fwFbCodeId);
                if (onlineResString != null && !onlineResString.HasError)
                {
                    onlineVersion = IdMethodLibrary.ParseOnlineVersionString(onlineResString.ResultObject);
                }
            }

            return onlineVersion;
        }

        /// <summary>
        /// Rejects only on a failed name read, a pattern mismatch or an incompatible firmware. An
        /// unreadable firmware does not reject by itself.
        /// </summary>
        private bool IsCompatibleMCI(IDeviceModuleDescription deviceModuleDescription)
        {
            var paramToRead = new CodeId(203, 3);
            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);

            if (res.HasError)
            {
                return false;
            }

            string onlineName = res.ResultObject;
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(deviceModuleDescription.Identity.EncodedType);
            if (!rx.IsMatch(onlineName))
            {
                return false;
            }

            // Kept when neither firmware source yields a plausible string, and then compared like
            // a real version.
            string fwVersion = "00.00.00";
            paramToRead = new CodeId(13902, 0);
            var ret = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (ret != null && !ret.HasError)
            {
                // Plausible means at least 8 characters after trimming and at least two dots, and
                // only the first 8 characters are kept, e.g. "01.05.02.0003" becomes "01.05.02".
                // Substring runs on the untrimmed value.
                if (ret.ResultObject.Trim().Length >= 8 && NumberOfCharacters(ret.ResultObject, '.') >= 2)
                {
                    fwVersion = ret.ResultObject.Substring(0, 8);
                }
            }
            else if (onlineName.StartsWith("E84DGFCC"))
            {
                // Tried only when the first read failed and the name starts with E84DGFCC. A
                // successful but implausible first read does not lead here.
                paramToRead = new CodeId(99, 0);
                ret = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
                if (ret != null && !ret.HasError && ret.ResultObject.Trim().Length >= 8 && NumberOfCharacters(ret.ResultObject, '.') >= 2)
                {
                    fwVersion = ret.ResultObject.Substring(0, 8);
                }
            }

            if (!IdMethodLibrary.IsCompatibleFirmwareVersion(fwVersion, deviceModuleDescription.Identity.Version))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts one character by a linear scan, e.g. "01.05.02" with '.' gives 2.
        /// </summary>
        private static int NumberOfCharacters(string text, char toFind)
        {
            int count = 0;
            foreach (char character in text)
            {
                if (character == toFind)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
