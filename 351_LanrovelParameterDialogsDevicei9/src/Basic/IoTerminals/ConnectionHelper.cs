using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.IoTerminals
{
    /// <summary>
    /// Written for the build: finds the device functions an input drives, which no part holds for the i900; written
    /// as its sibling for the ixxx pages (502's DigitalInput.ConnectionHelper): the function list 0x2631/1 to /55
    /// names for each function the source that triggers it, here the input's value in DigitalIn or AnalogIn.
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

        public ConnectionResult GetConnection(DigitalIn input)
        {
            return this.GetConnection((int)input);
        }

        public ConnectionResult GetConnection(AnalogIn input)
        {
            return this.GetConnection((int)input);
        }

        /// <summary>Whether digital input x (1 for DI1) drives a function, so its debounce time applies.</summary>
        public bool Di_Drain(int x)
        {
            return this.GetConnection((DigitalIn)((int)DigitalIn.DigIn1 + x - 1)).Connections.Count > 0;
        }

        private ConnectionResult GetConnection(int source)
        {
            var connections = new List<string>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            for (int subIndex = 1; subIndex <= FunctionCount && source != 0; subIndex++)
            {
                var id = new IndexId(FunctionListIndex, subIndex);
                IParameter parameter = parameterManager?.GetParameter(this.device, id);
                IParameterResult result = parameter == null ? null : parameterManager.Read(parameter);
                if (result != null && !result.HasError && result.ParameterValue?.Value != null && Convert.ToInt32(result.ParameterValue.Value) == source)
                {
                    connections.Add(SystemManager.GetService<IParameterFormater>().GetParameterFullName(this.device, id));
                }
            }

            return new ConnectionResult(connections);
        }
    }

    /// <summary>
    /// Written for the build: the functions an input drives; the label shows the one function, or the first of several,
    /// whose list the page's button then offers.
    /// </summary>
    public class ConnectionResult
    {
        public ConnectionResult(IList<string> connections)
        {
            this.Connections = connections;
        }

        public IList<string> Connections { get; }

        public string Text => this.Connections.FirstOrDefault() ?? string.Empty;

        public bool ShowDialog => this.Connections.Count > 1;
    }
}
