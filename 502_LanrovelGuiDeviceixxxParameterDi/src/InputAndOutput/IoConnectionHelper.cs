// Written for the build: the helper the IO pages use to find the signal consumers a signal feeds
// (no part holds it). It reads the binary IO-Link signal consumers of the device once and keeps
// their values; a value the page writes is handed back with SetParameterValue, so the usages
// shown follow the writes without another read.
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput
{
    public class IoConnectionHelper
    {
        private readonly IDevice device;
        private readonly Dictionary<IndexId, IParameterValue> values = new Dictionary<IndexId, IParameterValue>();
        private IList<IParameter> binarySignalConsumers;

        public IoConnectionHelper(IDevice device)
        {
            this.device = device;
        }

        /// <summary>The binary signal consumers whose value selects the given signal (e.g. 11 for the first digital input).</summary>
        public List<IParameter> GetBinarySignalUsages(int selectionValue)
        {
            var usages = new List<IParameter>();
            foreach (IParameter consumer in this.BinarySignalConsumers)
            {
                IParameterValue value = consumer.Id is IndexId id ? this.GetParameterValue(id) : null;
                if (value?.DeviceValue != null && Convert.ToInt32(value.DeviceValue) == selectionValue)
                    usages.Add(consumer);
            }

            return usages;
        }

        /// <summary>The value of the parameter, read once from the device; null where the read fails.</summary>
        public IParameterValue GetParameterValue(IndexId id)
        {
            if (this.values.TryGetValue(id, out IParameterValue known))
                return known;
            var parameterManager = SystemManager.GetService<IParameterManager>();
            IParameter parameter = parameterManager?.GetParameter(this.device, id);
            IParameterResult result = parameter == null ? null : parameterManager.Read(parameter);
            IParameterValue value = result == null || result.HasError ? null : result.ParameterValue;
            if (value != null)
                this.values[id] = value;
            return value;
        }

        /// <summary>Takes the value that was written to the device as the parameter's known value.</summary>
        public void SetParameterValue(IParameterValue value)
        {
            if (value?.Parameter?.Id is IndexId id)
                this.values[id] = value;
        }

        private IEnumerable<IParameter> BinarySignalConsumers
        {
            get
            {
                if (this.binarySignalConsumers == null)
                {
                    IIoLinkFunctionStrategy strategy = SystemManager.FunctionStrategyManager?.GetFunctionStrategy<IIoLinkFunctionStrategy>(this.device);
                    this.binarySignalConsumers = new List<IParameter>(strategy?.GetBinaryIoLinkSignalConsumer(this.device) ?? new IParameter[0]);
                }

                return this.binarySignalConsumers;
            }
        }
    }
}
