/*
 * Resets a device error by parsing the fixed text "43" for code parameter 0x02/0x00 and writing
 * the result through the parameter manager. GetAxis always reports axis 1. ResetError returns
 * false, rather than throwing, when the parameter is missing, the text does not parse, the write
 * reports an error, or any exception occurs. Write errors and exceptions are recorded through the
 * tracing object obtained in the constructor.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    public class ResetErrorStrategy : IResetErrorFunctionStrategy, IFunctionStrategy
    {
        private readonly ITracing _tracing;

        public object Context { get; set; }

        public ResetErrorStrategy()
        {
            this._tracing = SystemManager.GetTracing(this);
        }

        public int GetAxis(IDevice device)
        {
            return 1; // Without the axis offset
        }

        public bool ResetError(IDevice device, int axis)
        {
            // If this service lookup yields null, the call below throws inside the try block,
            // which is traced and returns false.
            var parameterManager = SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            try
            {
                var parameter = parameterManager.GetParameter(device, new CodeId(0x02, 0x00));
                if (parameter == null)
                {
                    return false;
                }
                var parsingResult = parameterManager.Parse(parameter, "43");
                if (!parsingResult.Successful)
                {
                    return false;
                }
                var result = parameterManager.Write(parsingResult.Value);
                if (result.HasError)
                {
                    // Only write errors are traced. A missing parameter or a failed parse returns
                    // false without a trace entry.
                    _tracing.Error(result.Error.ToString());
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                _tracing.Exception("Reset error failed", ex);
                return false;
            }
        }
    }
}
