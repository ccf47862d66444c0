/*
 * Strategy for parameter hints: from an encoded type it gives a product line or TDInfo device
 * type, beside a dictionary of TDInfo device types; for a device and parameter, an encoded type
 * and module offset.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies
{
    public interface IDeviceHintsStrategy
    {
        String GetProductLine(String encodedType);
        String GetEncodedTypeForHint(IDevice device, IParameter parameter);
        Int32 GetModuleOffset(IDevice device, IParameter parameter);

        String GetTDInfoDeviceType(String encodedType);
        Dictionary<String, String> TDInfoDeviceTypeDictionary { get; }
    }
}
