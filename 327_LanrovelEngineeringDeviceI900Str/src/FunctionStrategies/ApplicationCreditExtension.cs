/*
 * Reports application-credit information for the device held in Context. Credit is always reported
 * as present and no name check is requested. The available credit is read from index parameter
 * 0x2002 subindex 2 and converted to an unsigned number, and 0 is returned whenever a step fails.
 */
using System;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    internal class ApplicationCreditExtension : IApplicationFilesTransferExtension
    {
        public object Context { get; set; }

        public bool HasApplicationCredit
        {
            get { return true; }
        }

        public uint AvailableApplicationCredit
        {
            get
            {
                // Context must hold an IDevice here; any other object makes the cast throw
                // InvalidCastException, which is not caught.
                var device = (IDevice)Context;
                var pm = SystemManager.GetService<IParameterManager>();
                var indPm = SystemManager.GetService<IIndexParameterManager>();
                if (indPm == null)
                {
                    return 0;
                }
                var param2002Sub2 = indPm.GetIndexParameter(device, 0x2002, 0x02);
                if (param2002Sub2 == null)
                {
                    return 0;
                }
                var result2002Sub2 = pm.Read(param2002Sub2);
                if (result2002Sub2.HasError)
                {
                    return 0;
                }
                uint answer;
                try
                {
                    // Convert.ToUInt32 throws for a negative value, a value too large for uint, or
                    // one it cannot convert; the catch turns that into 0, so 0 means either no
                    // credit or an unusable value.
                    answer = Convert.ToUInt32(result2002Sub2.ParameterValue.DeviceValue);
                }
                catch (Exception)
                {
                    return 0;
                }
                return answer;
            }
        }

        public bool ProfinetNameCheckRequired
        {
            get { return false; }
        }
    }
}
