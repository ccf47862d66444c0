using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// Handles the grid providers of the partial cells.
    /// </summary>
    public class PartialGridUpdateSelectionProvider : IGridValueProvider
    {
        private readonly DataGridViewCell cell;

        private bool selectedByKey;

        /// <summary>
        /// Maps each drop-down entry to the rows it reveals; all other mapped rows are hidden.
        /// </summary>
        private Dictionary<string, List<DataGridViewRow>> gridRowsMapping;

        private readonly ReadOnlyCollection<IParameterValue> parameters;

        private ComboBox control;

        private List<string> comboBoxItems;
        private string previousSelection = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialGridUpdateSelectionProvider"/> class.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="comboBoxItems">The combo box items.</param>
        /// <param name="gridRowsMapping">The grid rows mapping.</param>
        public PartialGridUpdateSelectionProvider(DataGridViewCell cell, List<string> comboBoxItems, Dictionary<string, List<DataGridViewRow>> gridRowsMapping)
        {
            this.cell = cell;
            this.gridRowsMapping = gridRowsMapping;
            this.comboBoxItems = comboBoxItems;

            // A single null entry so Parameters has length one while this provider is tied to no
            // device parameter.
            List<IParameterValue> list = new List<IParameterValue>(1) { null };
            parameters = list.AsReadOnly();

            // Shows the first group right away; comboBoxItems must hold at least one entry or this
            // throws.
            SetRowsVisibility(comboBoxItems[0]);
        }

        /// <summary>
        /// Handles the control_KeyDown event of the control.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            this.selectedByKey = true;
            if (e.KeyCode == Keys.Escape)
            {
                this.selectedByKey = false;
                // Escape puts back the selection from before the edit, because the cell value was
                // overwritten in BeginEdit.
                Cell.Value = previousSelection;
                Cell.DataGridView.CancelEdit();
                Cell.DataGridView.EndEdit();
                e.Handled = true;
            }
        }

        /// <summary>
        ///  Handles the control_SelectedIndexChanged event of the control.
        /// </summary>
        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cell = sender as ComboBox;

            // After a key change the list is only dropped down; nothing is applied until Enter or
            // a later mouse choice.
            if (this.selectedByKey)
            {
                this.selectedByKey = false;
                if (cell != null && !cell.DroppedDown)
                {
                    cell.DroppedDown = true;
                }
            }
            else
            {
                if (cell == null)
                {
                    return;
                }

                if (!cell.Visible)
                {
                    return;
                }

                var cell1 = cell.Tag as DataGridViewCell;
                if (cell1 == null)
                {
                    return;
                }

                string selectedItem = Convert.ToString(cell.SelectedItem);
                cell1.Value = selectedItem;
                // Storing the choice keeps it across edits and lets UpdateCell show it again after
                // a grid refresh.
                this.previousSelection = selectedItem;
                this.SetRowsVisibility(selectedItem);

                Cell.DataGridView.EndEdit();
            }
        }

        /// <summary>
        ///  Handles the control_PreviewKeyDown event of the control.
        /// </summary>
        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            var cell = sender as ComboBox;

            if (cell == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                var selectedItem = Convert.ToString(cell.SelectedItem);
                // Enter applies the choice and stores it in previousSelection, so the next
                // UpdateCell shows it again.
                this.cell.Value = selectedItem;
                this.previousSelection = selectedItem;
                this.SetRowsVisibility(selectedItem);
                Cell.DataGridView.EndEdit();
            }
        }

        /// <summary>
        /// Sets the rows visibility.
        /// </summary>
        /// <param name="selectedValue">The selected value.</param>
        private void SetRowsVisibility(string selectedValue)
        {
            // Hides every mapped row first so that rows shared between groups end up visible only
            // when the chosen group lists them.
            foreach (List<DataGridViewRow> list in this.gridRowsMapping.Values)
            {
                foreach (DataGridViewRow row in list)
                {
                    row.Visible = false;
                }
            }

            // An entry with no mapping leaves all mapped rows hidden.
            if (this.gridRowsMapping.ContainsKey(selectedValue))
            {
                foreach (var item in this.gridRowsMapping[selectedValue])
                {
                    item.Visible = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is online.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Gets the cell
        /// </summary>
        public DataGridViewCell Cell
        {
            get
            {
                return cell;
            }
        }

        /// <summary>
        /// Gets a value indicating (read-only)if the value has been changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if the value has been changed; otherwise, <c>false</c>.
        /// </value>
        public bool IsValueChanged => this.control != null && this.previousSelection != Convert.ToString(this.control.SelectedItem);

        /// <summary>
        /// Updates the cells content.
        /// </summary>
        public void UpdateCell()
        {
            // Before any choice is made the cell shows the first entry, matching the group made
            // visible in the constructor.
            if (!string.IsNullOrEmpty(previousSelection))
            {
                Cell.Value = previousSelection;
                return;
            }

            this.cell.Value = this.comboBoxItems[0];
        }

        /// <summary>
        /// Sets the error text.
        /// </summary>
        /// <param name="errorText">Error text to display in cell.</param>
        public void SetError(string errorText)
        {
            // The text is ignored; only the flag is kept, which controls the editor colour.
            HasError = true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        public bool HasError { get; protected set; }

        /// <summary>
        /// Begins an editing operation on a cell.
        /// </summary>
        public void BeginEdit()
        {
            this.control = new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Tag = this.Cell,
            };

            if (this.HasError)
            {
                this.control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (this.IsOnline)
            {
                this.control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                this.control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }

            foreach (string item in comboBoxItems)
            {
                this.control.Items.Add(item);
            }

            // Falls back to the first entry when the stored selection is not in the list; the
            // handlers are attached afterwards so this does not fire them.
            this.control.SelectedIndex = comboBoxItems.IndexOf(previousSelection) > -1 ? comboBoxItems.IndexOf(previousSelection) : 0;
            this.control.SelectedIndexChanged += this.control_SelectedIndexChanged;
            this.control.KeyDown += this.control_KeyDown;
            this.control.PreviewKeyDown += this.control_PreviewKeyDown;
            // Writes into the cell before the editor is placed, so Escape and UpdateCell both have
            // a value to restore.
            this.cell.Value = string.IsNullOrEmpty(this.previousSelection) ? comboBoxItems[0] : previousSelection;
            this.cell.DataGridView.EditingPanel.Controls.Clear();
            this.cell.DataGridView.EditingPanel.Controls.Add(this.control);

            if (this.cell.DataGridView.EditingPanel.Controls[0] is ComboBox)
            {
                this.cell.DataGridView.EditingPanel.Controls[0].Focus();
            }

            // Taken after the index is set, so IsValueChanged stays false until the user picks
            // another entry.
            this.previousSelection = Convert.ToString(this.control.SelectedItem);
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Sets the parameter value.
        /// </summary>
        /// <param name="parameterValue">The parameter value which changed.</param>
        public void SetParameterValue(IParameterValue parameterValue)
        {
        }

        /// <summary>
        /// Ends this instance of partial selection.
        /// </summary>
        public void EndEdit()
        {
            if (this.control != null)
            {
                this.control.KeyDown -= this.control_KeyDown;
                this.control.PreviewKeyDown -= this.control_PreviewKeyDown;
                this.control.SelectedIndexChanged -= this.control_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Selects the grid cell to edit.
        /// </summary>
        public void SetFocus()
        {
            if (Cell.ReadOnly)
            {
                return;
            }

            if (Cell.DataGridView.EditingPanel.Controls.Count > 0)
            {
                if (Cell.DataGridView.EditingPanel.Controls[0] is ComboBox)
                {
                    Cell.DataGridView.EditingPanel.Controls[0].Focus();
                }
            }
        }
    }
}
