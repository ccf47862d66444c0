using System;

using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    /// <summary>
    /// The online help of the soft plc parameters of a controller: the help application of the
    /// axis or axis group the parameter belongs to, and its topic by the help offset.
    /// </summary>
    internal class HelpApplicationSoftPlcParameterProvider : IHelpApplicationParameterProvider
    {
        private readonly ILesControllerDevice lesControllerDevice;

        public HelpApplicationSoftPlcParameterProvider(ILesControllerDevice lesControllerDevice)
        {
            this.lesControllerDevice = lesControllerDevice;
        }

        public IDevice Device
        {
            get { return lesControllerDevice.GetDeviceFromLes(); }
        }

        /// <summary>
        /// Null for a parameter of no soft plc parameter device.
        /// </summary>
        public string GetTechApplicationId(IParameter parameter)
        {
            SoftPlcParameterDevice device = GetSoftPlcParameterDevice(parameter);
            if (device == null)
                return null;
            return device.DeviceType == SoftPlcParameterDevice.DeviceTypeDef.AxisGroup
                ? SoftPlcParameterDevice.ONLINE_HELP_APPLICATION_ID_AXISGROUP
                : SoftPlcParameterDevice.ONLINE_HELP_APPLICATION_ID_AXIS;
        }

        public int GetTopicId(IParameter parameter)
        {
            SoftPlcParameterDevice device = GetSoftPlcParameterDevice(parameter);
            return device == null ? SoftPlcParameterDevice.NO_HELP_OFFSET : device.GetRealHelpOffset(((IIndexParameter)parameter).Index);
        }

        private SoftPlcParameterDevice GetSoftPlcParameterDevice(IParameter parameter)
        {
            IIndexParameter indexParameter = parameter as IIndexParameter;
            if (indexParameter == null)
                return null;
            return lesControllerDevice.GetSoftPlcParameterDeviceFromIndex(indexParameter.Index) as SoftPlcParameterDevice;
        }
    }
}
