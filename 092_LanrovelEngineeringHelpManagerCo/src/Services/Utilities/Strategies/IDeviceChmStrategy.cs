/*
 * Strategy for one product line's CHM help: IsProductLineForStrategy tells whether it handles an
 * encoded type, and the other members map a device with a parameter or error code to encoded
 * types, a module offset or a topic id.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies
{
    /// <summary>
    /// Marked not CLS-compliant because several members take UInt32, which the CLS excludes.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDeviceChmStrategy
    {
        Boolean IsProductLineForStrategy(string encodedType);
        Boolean IsModuleParameter(IDevice device, IParameter parameter);

        String GetEncodedTypeForDevice(IDevice device, IParameter parameter);
        String GetEncodedTypeForDeviceModule(IDevice device, UInt32 errorCode);
        String GetEncodedTypeForDevice(IDevice device, UInt32 errorCode);
        String GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter);

        Int32 GetModuleOffset(IDevice device, IParameter parameter);
        Nullable<Int32> GetTopicIdFromErrorCode(IDevice device, UInt32 errorCode);
    }
}
