/*
 * Resets a device error by fetching the parameter CodeId(43, 0) through the parameter manager,
 * creating a value for it and writing that value back. Every failure is traced and reported as
 * false rather than thrown.
 */
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device9300.Strategies.FunctionExtension
{
    class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        public object Context { get; set; }

        public ResetErrorStrategy()
        {
            _tracing = SystemManager.GetTracing(this);
        }

        public int GetAxis(IDevice device)
        {
            // Every device is reported as axis 1, whatever is passed in.
            return 1;
        }

        public bool ResetError(IDevice device, int axis)
        {
            var par = SystemManager.GetService<IParameterManager>();
            try
            {
                var code43 = par.GetParameter(device, new CodeId(43, 0));
                // A device that lacks this parameter returns false before any write is attempted.
                if (code43 == null)
                    return false;
                IParameterValue parval43 = par.CreateParameterValue(code43, 0, null);
                IParameterResult resultE0 = par.Write(parval43);
                // A failed write is logged through tracing and gives false; exceptions from the
                // lookup or the write are caught below, so callers only ever see true or false.
                if (resultE0.HasError)
                {
                    _tracing.Error(resultE0.Error.ToString());
                    return false;
                }
                return true;
            }
            catch (System.Exception e)
            {
                _tracing.Exception("Reset error failed", e);
                return false;
            }
        }

        /// <summary>
        /// Created once in the constructor and used by both failure paths.
        /// </summary>
        private readonly ITracing _tracing;
    }
}
