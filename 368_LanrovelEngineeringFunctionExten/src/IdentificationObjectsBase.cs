/*
 * Reads a device's firmware version through the parameter manager. Each subclass implements
 * ReadFirmwareVersion by choosing one parameter and decoding its value. ReadParameterValue here
 * resolves the device, looks up and reads that parameter, and turns each failure into an error
 * result instead of throwing. Context must hold an IDevice and ParameterManager must be set before
 * any read.
 */
namespace Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects
{
    using System;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Gui.FunctionExtensions;
    using Model.Device;
    using Parameter.Contracts.Model;
    using Parameter.Contracts.Services;
    using Unity;

    public abstract class IdentificationObjectsBase : IIdentificationObjectsFunctionExtension, IFunctionStrategy
    {
        public abstract IResult<Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource);

        protected IdentificationObjectsBase()
        {
            // Runs for every subclass on construction, and ReadParameterValue relies on
            // ParameterManager being assigned by the time it is called.
            SystemManager.InjectServices(this);
        }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public object Context { get; set; }

        /// <summary>
        /// The checks run in order (context, lookup, read, error flag, value), so the first failing
        /// step sets the message. On success the result carries the raw parameter value, and the
        /// caller converts it.
        /// </summary>
        protected IResult<object> ReadParameterValue(ParameterId parameterId, ParameterValueDataSource? dataSource)
        {
            try
            {
                var device = this.Context as IDevice;
                if (device == null)
                    return new Result<object>(null, "Invalid context object");

                var parameter = this.ParameterManager.GetParameter(device, parameterId);
                if (parameter == null)
                    return new Result<object>(null, "Parameter not found");

                var parameterResult = this.ParameterManager.Read(parameter, dataSource);
                if (parameterResult == null)
                    return new Result<object>(null, "Reading parameter failed");

                if (parameterResult.HasError)
                    return new Result<object>(null, parameterResult.Error);

                if (parameterResult.ParameterValue == null)
                    return new Result<object>(null, "No value");

                return new Result<object>(parameterResult.ParameterValue.Value, null);
            }
            catch (Exception ex)
            {
                return new Result<object>(null, ex.Message);
            }

        }
    }
}
