/*
 * Writes uint.MaxValue to one SoftPLC parameter of the device with the given GUID. It resolves the
 * LES device, then its device model, then the parameter, and it returns without writing if any of
 * these is null.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.DeviceStrategy
{
    class SlaveParameterStrategy
    {
        internal static void ChangeFactorySettingForSlave(Guid deviceGuid)
        {
            var parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;

            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceGuid);

            // "285C" is parsed as hexadecimal, which gives 10332, while "10" on the next line is
            // parsed as decimal, so the subindex is 10, not 16.
            var index = Convert.ToUInt16("285C", 16);
            var subIndex = Convert.ToUInt16("10", 10);
            var parameterId = APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(index, subIndex);
            // This is 4294967295, with all 32 bits set.
            var value = Convert.ToUInt32(uint.MaxValue);

            if (lesDevice == null)
            {
                return;
            }

            IDevice ldaDevice = lesDevice.GetDeviceFromLes();
            if (ldaDevice == null)
            {
                return;
            }

            IParameter parameter = parameterManager.GetParameter(ldaDevice, parameterId);
            if (parameter == null)
            {
                return;
            }

            // The value is created and written only after all three lookups have succeeded.
            IParameterValue parameterValue = parameterManager.CreateParameterValue(parameter, value, null);
            parameterManager.Write(parameterValue);
        }
    }
}
