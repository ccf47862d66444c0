using System;
using System.Globalization;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies
{
    /// <summary>
    /// Identifies a connected controller by comparing its product code and software version with
    /// the values encoded in the device description.
    /// </summary>
    internal class DevicecSeriesIdentificationStrategy : ControllerPlatformIdentificationStrategy
    {
        
        #region Protected

        // ------------------------------------------------------
        // Protected 
        // ------------------------------------------------------
        protected override Boolean IsCompatibleSpecific(
            IDeviceDescription deviceDescription)
        {
            // A missing description or an empty encoded type means the device cannot be matched,
            // so both return false instead of throwing.
            if (null == deviceDescription)
                return false;
            LXD           lxd           = LxdDescriptionManager.GetLxd( deviceDescription );
            if (String.IsNullOrEmpty(lxd?.Device?.Identity?.LanrovelSoftwareIdentification?.EncodedType))
                return false;
            
            uint encodedType, applNeutralPart;

            Boolean completeProductCode;

            if (! EvaluateIdentificationDataFromDescription(lxd.Device.Identity.LanrovelSoftwareIdentification,
                    out encodedType, out applNeutralPart, out completeProductCode))
                return false;

            IResult<uint> productCode =
                OnlineIdentification.ReadUInt(Connection,
                    new IndexId(0x1018, 2));

            if (productCode.HasError)
                return false;

            UInt32 myProductCode = productCode.ResultObject;
            // With ProductCodeComplete set, the whole product code must match exactly; otherwise
            // only the upper 22 bits are compared.
            if (completeProductCode)
            {
                if (myProductCode != encodedType)
                    return false;
            }
            else
            {
                // Mask out the last 10 bits, because not all devices of a certain device line support
                // other subdevices.
                if ((myProductCode & 0xFFFFFC00) != applNeutralPart)
                    return false;
            }

            // The device's software version must be at least the version in the description; an
            // older device is rejected.
            IResult<Version> appVersion = ReadSoftwareVersion();

            if (appVersion.HasError)
                return false;
            if (lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion > appVersion.ResultObject)
                return false;

            return true;
        }

        // Evaluates encoded type of LSI, searches for ProductCodeComplete property.
        private static
            Boolean EvaluateIdentificationDataFromDescription(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, 
            out uint u32CompletedEncodedType, out uint applicationNeutralPart, out Boolean productCodeComplete)
        {
            // The out values are set first so that every early false return leaves them at zero.
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;

            //Clean up certain types from encoded type string
            String masterEncodedType = GetEncodedTypeWithoutNeedlessNeutral(
                lxdLanrovelSoftwareIdentification.EncodedType);

            // The application-neutral part is expected as eight characters followed by '#', so
            // anything shorter or without '#' at index 8 is rejected.
            if (9 > masterEncodedType.Length)
                return false;
            if (! masterEncodedType[8].Equals('#'))
                return false;

            String[] splittedResults = masterEncodedType.Split(Splitter,
                StringSplitOptions.None);

            // Exactly one separator is allowed; extra fields after cleanup make the description
            // unusable.
            if (2 != splittedResults.Length)
                return false;

            // The part before the separator is read as hex, while the part after it is read as
            // plain decimal digits further down.
            if (! UInt32.TryParse(splittedResults[0],
                NumberStyles.HexNumber, 
                CultureSettings.InvariantSettings, out applicationNeutralPart))
                return false;

            uint productCode = 0;
            // Only the presence of the property counts here; its value is not read.
            var complete = lxdLanrovelSoftwareIdentification.GetPropertyValue("ProductCodeComplete");

            if (complete != null)
            {
                productCodeComplete = true;

                if (!UInt32.TryParse(splittedResults[1],
                    NumberStyles.None, CultureSettings.InvariantSettings, out productCode))
                    return false;
            }

            // For example, a hex part 0x12345400 and decimal part 3 give 0x12345403, which is then
            // compared in full against the device.
            u32CompletedEncodedType = applicationNeutralPart + productCode;

            return true;
        }

        // This method transforms the input, if the input contains a swapped "neutral" and a property
        private static
            String GetEncodedTypeWithoutNeedlessNeutral(String candidate)
        {
            // This types are not affected by the swapping issue described below
            // Therefore this entries should be ignored
            if (candidate.EndsWith("Neutral"))
                return candidate;

            // Inputs ending in "Neutral" have already been returned unchanged above.
            String[] splitResults = candidate.Split(Splitter,
                StringSplitOptions.None);

            // Swap issue can appear only, when candidate contains a property list
            // So check if candidate contains 3 fields
            if (3 != splitResults.Length)
                return candidate;

            // Check, whether the field which should contain the revision can be parsed correctly
            if (! Int32.TryParse(splitResults[2], out _ ))
                return candidate;

            // Write output in correct order
            if (splitResults[1].Equals("Neutral"))
                return string.Format("{0}{1}{2}", splitResults[0], '#', splitResults[2]);

            return candidate;
        }

        /// <summary>
        /// Path on the device of the parameter description package used by the base identification.
        /// </summary>
        protected override String GetLpkFilePath()
        {
            return "/tmp/SoftPlcParameter/PTADeviceDescription.lpk";
        }

        #endregion
    }
}
