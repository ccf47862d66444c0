/*
 * Identifies AIF and FIF interface cards by their serial number, read through OnlineIdentification
 * over the caller-assigned Connection. IsInUse first reads the serial as a string and, on an error
 * or an empty value, rebuilds it through IdMethodLibrary.GetStringValueFromIntegerSubCodes. An AIF
 * serial must also pass a length check and a fixed-character check, while for FIF any non-empty
 * serial is enough. Compatibility and firmware version are handed to IdMethodLibrary helpers, with
 * the slot type choosing the helper or the code, and other slot types yield false or null.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using DeviceStrategy = Lanrovel.Engineering.DeviceStrategies.Strategies;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// The implementation class for the device strategy of type <see cref="IDeviceModuleIdentification"/> to be used for AIF and FIF cards.
    /// </summary>
    [StrategyComponent]
    public class IdDevModAifFif : IDeviceModuleIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public IConnection Connection { get; set; }

        /// <summary>
        /// Slot types other than AIF and FIF return false without a read.
        /// </summary>
        public bool IsInUse(ISlotDescription slotDescription)
        {
            // AIF: SerialNumber 
            if (slotDescription.SlotType.Equals("AIF"))
            {
                string serialNumber;
                // The string read at 1810/0 is used only when it succeeds and is non-empty.
                // Otherwise the serial is rebuilt from code 1812.
                var res = this.OnlineIdentification.ReadString(this.Connection, new CodeId(1810, 0));
                if (res.HasError || string.IsNullOrEmpty(res.ResultObject))
                {
                    serialNumber = DeviceStrategy.IdMethodLibrary.GetStringValueFromIntegerSubCodes(
                        this.Connection,
                        this.OnlineIdentification,
                        1812,
                        1,
                        4);
                }
                else
                {
                    serialNumber = res.ResultObject;
                }

                if (string.IsNullOrEmpty(serialNumber))
                {
                    return false;
                }

                // An AIF serial must be exactly 14 characters long.
                if (serialNumber.Length != 14)
                {
                    return false;
                }

                // Check plausibility of Production Key 9.cw
                // 9: Production Medium
                // c: Manufacturing department
                // w: Calendar week
                // for AIF: Mit Seriennummer als 2.  und 3.  Stelle "21"
                if (!serialNumber.Substring(3, 2).Equals("21"))
                {
                    // Substring(3, 2) takes the 4th and 5th characters, so "ABC21DEFGHIJKL" passes
                    // and "ABC12DEFGHIJKL" fails.
                    return false;
                }

                return true;
            }

            // FIF: SerialNumber 
            if (slotDescription.SlotType.Equals("FIF"))
            {
                string serialNumber;
                var res = this.OnlineIdentification.ReadString(this.Connection, new CodeId(1500, 0));
                // Same fallback as AIF, with the string read at 1500/0 and the rebuild from code
                // 1502.
                if (res.HasError || string.IsNullOrEmpty(res.ResultObject))
                {
                    serialNumber = DeviceStrategy.IdMethodLibrary.GetStringValueFromIntegerSubCodes(
                        this.Connection,
                        this.OnlineIdentification,
                        1502,
                        1,
                        4);
                }
                else
                {
                    serialNumber = res.ResultObject;
                }

                if (string.IsNullOrEmpty(serialNumber))
                {
                    return false;
                }

                // FIF gets no length or character check.
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            // The LXD description manager is passed to both helpers along with the connection and
            // identification service.
            if (slotDescription.SlotType.Equals("AIF"))
            {
                return DeviceStrategy.IdMethodLibrary.IsCompatibleAif(this.Connection, this.OnlineIdentification, this.LxdDescriptionManager, deviceModuleDescription);
            }

            if (slotDescription.SlotType.Equals("FIF"))
            {
                return DeviceStrategy.IdMethodLibrary.IsCompatibleFif(this.Connection, this.OnlineIdentification, this.LxdDescriptionManager, deviceModuleDescription);
            }

            return false;
        }

        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            if (slotDescription.SlotType.Equals("AIF"))
            {
                // The firmware helper is given the same code that IsInUse reads the serial from,
                // 1810/0 for AIF and 1500/0 for FIF.
                return DeviceStrategy.IdMethodLibrary.GetModuleFirmwareversion(new CodeId(1810, 0), this.Connection, this.OnlineIdentification);
            }
            else if (slotDescription.SlotType.Equals("FIF"))
            {
                return DeviceStrategy.IdMethodLibrary.GetModuleFirmwareversion(new CodeId(1500, 0), this.Connection, this.OnlineIdentification);
            }

            return null;
        }
    }
}
