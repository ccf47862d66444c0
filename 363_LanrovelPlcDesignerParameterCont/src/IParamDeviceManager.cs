/*
 * Declares one event that raises a safety check for a device.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
    public interface IParamDeviceManager
    {
        event EventHandler<CheckHasSafetyParameterEventArgs> OnCheckHasSafetyParameter;
    }
}
