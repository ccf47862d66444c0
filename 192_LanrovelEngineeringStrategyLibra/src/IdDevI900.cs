/*
 * Identifies a device by comparing its product code and software version with the encoded type in
 * its LXD description. The connection, the online services and ReadSoftwareVersion come from
 * ControllerPlatformIdentificationStrategy. EvaluateIdentificationDataFromDescription turns the
 * encoded type string into an expected product code. IsCompatibleSpecific then reads object 0x1018
 * subindex 2, masks it with GetMaskedProductCode, and compares either the whole code or only the
 * part above the low 10 bits.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Identification;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class IdDevI900 : ControllerPlatformIdentificationStrategy
    {
        protected override bool IsCompatibleSpecific(IDeviceDescription deviceDescription)
        {
            if (deviceDescription == null)
            {
                return false;
            }

            LXD lxd = LxdDescriptionManager.GetLxd(deviceDescription);
            if (string.IsNullOrEmpty(lxd?.Device?.Identity?.LanrovelSoftwareIdentification?.EncodedType))
            {
                // Not sufficiently LXD
                return false;
            }

            if (!EvaluateIdentificationDataFromDescription(lxd.Device.Identity.LanrovelSoftwareIdentification, out uint ui32IdentificationFromLXD,
                                                   out uint productCodeFromLXDApplicationNeutral, out bool productCodeCompleteFromLXD))
            {
                return false;
            }

            // First check if product code is compatible
            IResult<ParameterId, uint> productCodeResult = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 2));
            if (productCodeResult.HasError)
            {
                return false;
            }

            uint maskedProductCode = GetMaskedProductCode(productCodeResult.ResultObject);
            // With ProductCodeComplete set, the whole masked code must equal the expected value.
            // Otherwise the low 10 build bits are shifted off and only the device and series part
            // is compared, so 1221637 and 1221632 both pass against 1193.
            if (productCodeCompleteFromLXD)
            {
                if (maskedProductCode != ui32IdentificationFromLXD)
                {
                    return false;
                }
            }
            else
            {
                if ((maskedProductCode >> 10) != productCodeFromLXDApplicationNeutral)
                {
                    return false;
                }
            }

            // Second check if SoftwareVersion is compatible
            IResult<IConnection, Version> versionResult = ReadSoftwareVersion();
            if (versionResult.HasError)
            {
                return false;
            }

            // The same rule applies as for the product code: the device's version must be equal to
            // or newer than the one the description names.
            if (lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion > versionResult.ResultObject)
            {
                return false;
            }

            return true;
        }

        private static bool EvaluateIdentificationDataFromDescription(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, out uint u32CompletedEncodedType,
                                                                      out uint applicationNeutralPart, out bool productCodeComplete)
        {
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;

            // The encoded type must be at least 12 characters long, with a '#' at positions 4 and
            // 11. It must also split into exactly three parts.
            if (12 > lxdLanrovelSoftwareIdentification.EncodedType.Length)
            {
                return false;
            }

            if (!lxdLanrovelSoftwareIdentification.EncodedType[4].Equals('#') ||
                !lxdLanrovelSoftwareIdentification.EncodedType[11].Equals('#'))
            {
                return false;
            }

            string[] splitted = lxdLanrovelSoftwareIdentification.EncodedType.Split(Splitter, StringSplitOptions.None);
            if (3 != splitted.Length)
            {
                return false;
            }

            if (!uint.TryParse(splitted[0], NumberStyles.HexNumber, CultureSettings.InvariantSettings, out var device))
            {
                return false;
            }

            uint series = 0;
            // Reads the first six characters of the middle part as binary digits, most significant
            // first. For example, 101001 gives 1, 2, 5, 10, 20 and finally 41. Any character other
            // than 0 or 1 rejects the description.
            for (var i = 0; i <= 5; ++i)
            {
                series = series << 1;
                if (splitted[1][i] == '1')
                {
                    ++series;
                }
                else if (splitted[1][i] != '0')
                {
                    return false;
                }
            }

            // The hexadecimal device part sits above the six series bits: device 0x12 and series
            // 41 give 18 * 64 + 41 = 1193.
            applicationNeutralPart = (device << 6) + series;

            uint build = 0;
            string strValue = lxdLanrovelSoftwareIdentification.GetPropertyValue("ProductCodeComplete");
            // The third part is parsed as plain decimal digits only when the description has a
            // ProductCodeComplete property. Otherwise build stays 0 and the third part is never
            // checked.
            if (strValue != null)
            {
                productCodeComplete = true;
                if (!uint.TryParse(splitted[2], NumberStyles.None, CultureSettings.InvariantSettings, out build))
                {
                    return false;
                }
            }

            // Build fills the low 10 bits: 1193 with build 5 gives 1193 * 1024 + 5 = 1221637.
            u32CompletedEncodedType = (applicationNeutralPart << 10) + build;

            return true;
        }

        /// <summary>
        /// Get the masked product code that can be compared to the LXD product code. This is depending on the product generation, which needs to be implemented by an inherited class.
        /// </summary>
        /// <param name="input">Read product code.</param>
        /// <returns>Masked product code.</returns>
        protected override uint GetMaskedProductCode(uint input)
        {
            // Clears bits 12 and 13 and keeps all others, so a read value of 0x00003005 becomes
            // 0x00000005 before comparison.
            return input & 0xFFFFCFFF;
        }
    }
}
