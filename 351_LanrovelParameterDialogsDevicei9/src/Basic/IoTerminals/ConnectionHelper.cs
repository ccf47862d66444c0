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
    /// Written for the build: finds the device functions an input drives, which no part holds for the i900; the
    /// function list 0x2631/1 to /55 is read by the ixxx pages' helper (502's DigitalInput.ConnectionHelper), the
    /// source here being the input's value in DigitalIn or AnalogIn.
    /// </summary>
    public class ConnectionHelper
    {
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
            // No source, or no parameter service to read the list with, gives no connection.
            if (source == 0 || SystemManager.GetService<IParameterManager>() == null)
            {
                return new ConnectionResult(new List<string>());
            }

            return new ConnectionResult(new Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.ConnectionHelper(this.device).GetConnectionsI2631(source));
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
