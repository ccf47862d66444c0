using System;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy
{
    /// <summary>
    /// Resets the errors of a ControllerPlatform device, which the device factories of the
    /// controllers (c5x0, i750, i900) hand out: a rising edge (0, then 1) on the error reset object
    /// 0x2841:0 of the controller.
    /// </summary>
    public class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        private readonly ITracing tracing;

        public ResetErrorStrategy()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public object Context { get; set; }

        /// <summary>A controller has one error state of its own.</summary>
        public int GetAxis(IDevice device)
        {
            return 1;
        }

        public bool ResetError(IDevice device, int axis)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            try
            {
                var parameter = parameterManager.GetParameter(device, new IndexId(0x2841, 0));
                if (parameter == null)
                {
                    return false;
                }

                foreach (var value in new byte[] { 0, 1 })
                {
                    var result = parameterManager.Write(parameterManager.CreateParameterValue(parameter, value));
                    if (result.HasError)
                    {
                        this.tracing.Error(result.Error.ToString());
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                this.tracing.Exception("Reset error failed", e);
                return false;
            }
        }
    }
}
