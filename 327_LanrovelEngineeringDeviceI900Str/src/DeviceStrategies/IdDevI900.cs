/*
 * Decides whether a connected controller matches a device description. It unpacks the
 * description's encoded type string into an expected product code, then reads the device's product
 * code online, masks it and compares the two. Last, the device's software version must be at least
 * the version in the description. Any missing data, parse failure or read error makes the check
 * return false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Lanrovel.Engineering.DeviceStrategies.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    internal class IdDevI900 : ControllerPlatformIdentificationStrategy
    {
        //-- protected Methods ----------------------------------------------------

        protected override bool IsCompatibleSpecific(IDeviceDescription deviceDescription)
        {
            if (deviceDescription == null)
            {
                return false;
            }

            // Every later step needs the encoded type, so a description without it is rejected
            // before the device is accessed.
            LXD lxd = this.LxdDescriptionManager.GetLxd(deviceDescription);
            if (string.IsNullOrEmpty(lxd?.Device?.Identity?.LanrovelSoftwareIdentification?.EncodedType))
            {
                return false;
            }

            uint completedEncodedType;
            uint applicationNeutralPart;
            bool productCodeComplete;
            bool result = EvaluateIdentificationDataFromDescription(lxd.Device.Identity.LanrovelSoftwareIdentification, out completedEncodedType, out applicationNeutralPart, out productCodeComplete);
            if (!result)
            {
                return false;
            }

            // Reads object 0x1018 sub-index 2 from the connected device; this value is compared
            // against the description.
            var readProductCodeResult = this.OnlineIdentification.ReadUInt(this.Connection, new IndexId(0x1018, 0x02));
            if (readProductCodeResult.HasError)
            {
                return false;
            }

            // Bits 12 and 13 of the read value are cleared before either comparison.
            uint unmaskedProductCode = this.GetMaskedProductCode(readProductCodeResult.ResultObject);
            // With ProductCodeComplete, all 32 bits must match. Otherwise the value is shifted
            // right by 10, so only the application-neutral part is compared and the low 10 bits
            // are ignored.
            if (productCodeComplete)
            {
                if (unmaskedProductCode != completedEncodedType)
                {
                    return false;
                }
            }
            else
            {
                if (unmaskedProductCode >> 10 != applicationNeutralPart)
                {
                    return false;
                }
            }

            // Up to now we have checked whether the device functionally matches the i9xx platform.
            // Now we want to make sure that the version is higher or equal to the version described in the lxd.
            var readSoftwareVersionResult = this.ReadSoftwareVersion();
            if (readSoftwareVersionResult.HasError)
            {
                return false;
            }

            // The device passes when the description's version is lower than or equal to the
            // version read from the device.
            var isCompatibleVersionNumber = lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion <= readSoftwareVersionResult.ResultObject;
            return isCompatibleVersionNumber;
        }

        /// <summary>
        /// The encoded type needs at least 12 characters, with '#' at positions 4 and 11, and must
        /// split into exactly three parts. On any failure the out values stay 0 or false.
        /// </summary>
        private static bool EvaluateIdentificationDataFromDescription(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification,
                                                             out uint u32CompletedEncodedType,
                                                             out uint applicationNeutralPart,
                                                             out bool productCodeComplete)
        {
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;

            if (12 > lxdLanrovelSoftwareIdentification.EncodedType.Length)
            {
                return false;
            }

            if (!lxdLanrovelSoftwareIdentification.EncodedType[4].Equals('#') ||
                  !lxdLanrovelSoftwareIdentification.EncodedType[11].Equals('#'))
            {
                return false;
            }

            string[] splitResult = lxdLanrovelSoftwareIdentification.EncodedType.Split(Splitter, StringSplitOptions.None);
            if (3 != splitResult.Length)
            {
                return false;
            }

            uint deviceProportion;
            // The first part is hexadecimal, e.g. "0A3F" gives 0xA3F.
            if (!UInt32.TryParse(splitResult[0], NumberStyles.HexNumber, CultureSettings.InvariantSettings, out deviceProportion))
            {
                return false;
            }

            uint NrOfDrives = 0;
            // The first six characters of the second part are read as binary, most significant
            // first, e.g. "000101" gives 5; any character other than '0' or '1' fails.
            for (int n = 0; n <= 5; n++)
            {
                NrOfDrives <<= 1;
                if (splitResult[1][n] == '1')
                {
                    NrOfDrives++;
                }
                else if (splitResult[1][n] != '0')
                {
                    return false;
                }
            }

            // Six bits hold the binary part: (0xA3F << 6) + 5 = 0x28FC5.
            applicationNeutralPart = (deviceProportion << 6) + NrOfDrives;
            uint derivativeInfo = 0;

            string productCodeCompleteAttribute = lxdLanrovelSoftwareIdentification.GetPropertyValue("ProductCodeComplete");

            // The third part is parsed, as plain decimal digits, only when the property exists;
            // otherwise derivativeInfo stays 0.
            if (productCodeCompleteAttribute != null)
            {
                productCodeComplete = true;

                if (!UInt32.TryParse(splitResult[2], NumberStyles.None, CultureSettings.InvariantSettings, out derivativeInfo))
                {
                    return false;
                }
            }

            // Ten bits hold the derivative: (0x28FC5 << 10) + 7 = 0xA3F1407.
            u32CompletedEncodedType = (applicationNeutralPart << 10) + derivativeInfo;

            return true;
        }


        /// <summary>
        /// Masks product code.
        /// </summary>
        /// <param name="input">Original Product Code.</param>
        /// <returns>Masked Product Code.</returns>
        protected override uint GetMaskedProductCode(uint input)
        {
            return input & 0xffffcfff;
        }
    }
}
