/*
 * Lists a device's parameters for a set of indexes in a grid and writes the user's edits back to
 * the device. Initialize looks up the parameters and builds one row per parameter, with the
 * parameter object stored in the row's Tag. StartCommunication reads every value in one call. A
 * value edited in the Value column is written to the device, and a refused write is followed by a
 * fresh read. The filling flag marks changes the code makes itself, so they are not written back.
 * Initialize must run first, because it sets the handler that the other methods use.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.DeviceIPC.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.MotionControls
{
    /// <summary>
    /// The parameters of a motion node's axis indexes (every subindex the device has at each index): their
    /// names, values and units. The values are read while the page communicates; a value the user changes
    /// is written to the device parameter.
    /// </summary>
    public class AxisParameterControl : UserControl, IMotionControl
    {
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };

        /// <summary>
        /// Holds the distinct parameters in the order they were found, and the rows follow this
        /// order. Contains uses the parameter's equality, so a parameter returned for more than one
        /// index is listed once.
        /// </summary>
        private readonly List<IIndexParameter> parameters = new List<IIndexParameter>();
        private IMotionControlHandler handler;
        /// <summary>
        /// Stays true while code sets cell values, so GridCellValueChanged ignores those changes.
        /// </summary>
        private bool filling;

        public AxisParameterControl()
        {
            this.Dock = DockStyle.Fill;
            this.grid.Columns.Add("Parameter", Strings.Parameter);
            this.grid.Columns.Add("Value", Strings.Value);
            this.grid.Columns.Add("Unit", Strings.Unit);
            // Columns 0 and 2 are always read-only. Whether the Value column can be edited is set
            // per cell in Initialize.
            this.grid.Columns[0].ReadOnly = true;
            this.grid.Columns[2].ReadOnly = true;
            this.grid.CellValueChanged += this.GridCellValueChanged;
            this.Controls.Add(this.grid);
        }

        public void Initialize(IMotionControlHandler motionControlHandler, Collection<int> indexList, IMotionMenuDescription menuDescription)
        {
            this.handler = motionControlHandler;
            foreach (int index in indexList)
            {
                // Every subindex from 0 to 255 is tried for each index. A null result means that
                // subindex has no parameter.
                for (int subIndex = 0; subIndex < 256; subIndex++)
                {
                    IIndexParameter parameter = this.handler.IndexParameterManager.GetIndexParameter(this.handler.Device, index, subIndex);
                    if (parameter != null && !this.parameters.Contains(parameter))
                    {
                        this.parameters.Add(parameter);
                    }
                }
            }

            this.filling = true;
            foreach (IIndexParameter parameter in this.parameters)
            {
                // For example, index 24576, subindex 1 and the name Pos give the text "24576:1
                // Pos". The value stays empty until it is read.
                int row = this.grid.Rows.Add(string.Format("{0}:{1} {2}", parameter.Index, parameter.SubIndex, parameter.DisplayName), null, parameter.Unit);
                this.grid.Rows[row].Tag = parameter;
                // The cell can be edited only when the AccessWrite bit is set.
                this.grid.Rows[row].Cells[1].ReadOnly = (parameter.Attributes & ParameterAttributes.AccessWrite) == 0;
            }

            this.filling = false;
        }

        public void StartCommunication()
        {
            // With no parameters, no read request is sent.
            if (this.parameters.Count == 0)
            {
                return;
            }

            foreach (IParameterResult result in this.handler.IndexParameterManager.Read(this.parameters.Cast<IParameter>()))
            {
                this.Show(result);
            }
        }

        public void StopCommunication()
        {
            // The values are read once when the page starts communicating; nothing runs in between.
        }

        private void GridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header events (RowIndex -1) and the name and unit columns are skipped.
            if (this.filling || e.RowIndex < 0 || e.ColumnIndex != 1)
            {
                return;
            }

            var parameter = (IParameter)this.grid.Rows[e.RowIndex].Tag;
            IParameterManager manager = this.handler.IndexParameterManager;
            IParameterResult result = manager.Write(manager.CreateParameterValue(parameter, this.grid.Rows[e.RowIndex].Cells[1].Value));

            // A refused value makes way for the device's value again.
            if (result != null && result.HasError)
            {
                // The re-read value goes through Show, which sets filling, so putting it back in
                // the cell does not trigger another write.
                this.Show(manager.Read(parameter));
            }
        }

        private void Show(IParameterResult result)
        {
            // On an error or a missing value the cell keeps what it shows, so text the user typed
            // stays if the re-read fails.
            if (result == null || result.HasError || result.ParameterValue == null)
            {
                return;
            }

            // Tag is typed as object, so == compares references, and the row must hold the same
            // object as the result. If no row matches, nothing is shown.
            DataGridViewRow row = this.grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == result.Parameter);
            if (row != null)
            {
                this.filling = true;
                row.Cells[1].Value = result.ParameterValue.ValueText;
                this.filling = false;
            }
        }
    }

    /// <summary>
    /// The parameter page of a motion axis or axes group; it fits every library.
    /// </summary>
    public class AxisParameterControlInfo : IMotionControlInfo
    {
        public string DisplayName
        {
            get { return Strings.Parameters; }
        }

        public bool CheckDialog(string libraryName, string libraryVersion)
        {
            // Any library name and version is accepted.
            return true;
        }

        public IMotionControl GetControl()
        {
            // Each call returns a new control that has not been initialized.
            return new AxisParameterControl();
        }
    }
}
