using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace IxteVo
{
    /// <summary>
    /// Declared by no part, written from its caller (ESDCANbusConfiguratorBase creates it as its one page and hands
    /// Reload and Save on to it) and the files beside it: the CAN bus settings of the gateway's CAN connector, its
    /// host parameters Baudrate, CountOfBuffer and CycleTimeUs (Constants). The baud rates and buffer counts offered
    /// are those the connector's SupportedBaudrates and SupportedCountOfBuffer name, else the rates Converter knows.
    /// </summary>
    class ESDCANbusConfigurator : UserControl, IEditorPage
    {
        private static readonly int[] AllBaudrates = { 10, 20, 50, 100, 125, 250, 500, 800, 1000 };

        private readonly ComboBox _cbBaudrate = new ComboBox { Name = "_cbBaudrate", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _cbCountOfBuffer = new ComboBox { Name = "_cbCountOfBuffer", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown _numCycleTime = new NumericUpDown { Name = "_numCycleTime", Maximum = uint.MaxValue };
        private ESDCANbusConfiguratorBase _editor;

        public ESDCANbusConfigurator()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = Properties.Strings._Baudrate, AutoSize = true }, 0, 0);
            table.Controls.Add(_cbBaudrate, 1, 0);
            table.Controls.Add(new Label { Text = Properties.Strings._CountOfBuffer, AutoSize = true }, 0, 1);
            table.Controls.Add(_cbCountOfBuffer, 1, 1);
            table.Controls.Add(new Label { Text = Properties.Strings._CycleTimeUs, AutoSize = true }, 0, 2);
            table.Controls.Add(_numCycleTime, 1, 2);
            Controls.Add(table);
        }

        public int ConnectorId { get; set; }

        public string PageName => Properties.Strings._PageName;

        public Icon Icon => null;

        public Control Control => this;

        public void SetEditor(ESDCANbusConfiguratorBase editor)
        {
            _editor = editor;
        }

        /// <summary>Shows the connector's settings as the frame hands the connector out.</summary>
        public void Reload()
        {
            IParameterSet parameters = GetParameters(false);
            if (parameters == null)
            {
                return;
            }

            IEnumerable<int> baudrates = Numbers(parameters, Constants.SupportedBaudrates);
            Fill(_cbBaudrate, (baudrates.Any() ? baudrates : AllBaudrates).Select(Converter.ConvertBaudrateIntToString).Distinct(),
                Converter.ConvertBaudrateIntToString(Converter.ConvertBaudrateStringToInt(Value(parameters, Constants.Baudrate))));
            Fill(_cbCountOfBuffer, Numbers(parameters, Constants.SupportedCountOfBuffer).Select(n => n.ToString()), Value(parameters, Constants.CountOfBuffer));
            decimal cycleTime;
            _numCycleTime.Value = decimal.TryParse(Value(parameters, Constants.CycleTimeUs), out cycleTime) && cycleTime >= 0 && cycleTime <= _numCycleTime.Maximum ? cycleTime : 0;
        }

        /// <summary>Writes the shown settings into the connector to modify.</summary>
        public void Save(bool bCommit)
        {
            IParameterSet parameters = GetParameters(true);
            if (parameters == null)
            {
                return;
            }

            SetValue(parameters, Constants.Baudrate, Converter.ConvertBaudrateStringToInt(_cbBaudrate.Text).ToString());
            if (_cbCountOfBuffer.SelectedItem != null)
            {
                SetValue(parameters, Constants.CountOfBuffer, _cbCountOfBuffer.Text);
            }
            SetValue(parameters, Constants.CycleTimeUs, ((long)_numCycleTime.Value).ToString());
        }

        private IParameterSet GetParameters(bool bToModify)
        {
            IConnectorEditorFrame frame = _editor?.ConnectorEditorFrame;
            return frame?.GetConnector(ConnectorId, bToModify)?.HostParameterSet;
        }

        private static string Value(IParameterSet parameters, long id)
        {
            return parameters.GetParameter(id)?.Value;
        }

        private static void SetValue(IParameterSet parameters, long id, string value)
        {
            IParameter parameter = parameters.GetParameter(id);
            if (parameter != null && parameter.Value != value)
            {
                parameter.Value = value;
            }
        }

        /// <summary>The numbers a list parameter names, in whatever form its value lists them.</summary>
        private static IEnumerable<int> Numbers(IParameterSet parameters, long id)
        {
            return Regex.Matches(Value(parameters, id) ?? string.Empty, @"\d+").Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Value)).ToList();
        }

        private static void Fill(ComboBox comboBox, IEnumerable<string> items, string selected)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items.Cast<object>().ToArray());
            comboBox.SelectedItem = selected != null && comboBox.Items.Contains(selected) ? selected : null;
        }
    }
}
