using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput
{
    /// <summary>
    /// Finds the device functions a digital input drives: the function list 0x2631/1 to /55 names
    /// for each function the input (source value 11 for DI1, 12 for DI2, ...) that triggers it.
    /// Each connection is the function parameter's full name, "2631/6: name", in sub-index order.
    /// </summary>
    public class ConnectionHelper
    {
        private const int FunctionListIndex = 0x2631;
        private const int FunctionCount = 55;

        private readonly IDevice device;

        public ConnectionHelper(IDevice device)
        {
            this.device = device;
        }

        /// <summary>The functions whose source is the given value; reads that fail count as no connection.</summary>
        public IList<string> GetConnectionsI2631(int source)
        {
            var connections = new List<string>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            for (int subIndex = 1; subIndex <= FunctionCount; subIndex++)
            {
                var id = new IndexId(FunctionListIndex, subIndex);
                IParameter parameter = parameterManager.GetParameter(this.device, id);
                IParameterResult result = parameter == null ? null : parameterManager.Read(parameter);
                if (result == null || result.HasError || result.ParameterValue?.Value == null)
                {
                    continue;
                }

                if (Convert.ToInt32(result.ParameterValue.Value) == source)
                {
                    connections.Add(Defines.GetParameterFullName(this.device, id));
                }
            }

            return connections;
        }

        /// <summary>
        /// The functions whose source in the function list 0x2860 is the given value (the i5xx diagnosis pages ask it
        /// for the analog inputs, 2 for AI1 and 3 for AI2); the list is read up to the first sub-index the device lacks.
        /// </summary>
        public IList<string> GetConnectionsI2860(int source)
        {
            var connections = new List<string>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            for (int subIndex = 1; ; subIndex++)
            {
                var id = new IndexId(0x2860, subIndex);
                IParameter parameter = parameterManager.GetParameter(this.device, id);
                if (parameter == null)
                {
                    return connections;
                }

                IParameterResult result = parameterManager.Read(parameter);
                if (result != null && !result.HasError && result.ParameterValue?.Value != null && Convert.ToInt32(result.ParameterValue.Value) == source)
                {
                    connections.Add(Defines.GetParameterFullName(this.device, id));
                }
            }
        }

        /// <summary>The function's name without its parameter number, as the page lists it.</summary>
        public static string GetSortText(string connection)
        {
            int colon = connection.IndexOf(": ", StringComparison.Ordinal);
            return colon < 0 ? connection : connection.Substring(colon + 2);
        }
    }
}
