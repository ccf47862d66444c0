using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// The editing control of the parameter value cells: a value text box hosted by a DataGridView.
    /// The cell's formatted value is the edited IParameterValue; Enter on a valid value confirms it.
    /// </summary>
    public class CellEditControl : ValueTextBoxControl, IDataGridViewEditingControl
    {
        private bool isParameterSet;

        public CellEditControl()
        {
            this.ValueConfirmed += (sender, e) => this.IsValueConfirmed = true;
            this.ValueChanged += (sender, e) => this.NotifyCellDirty();
        }

        /// <summary>Whether the user confirmed the current value with Enter.</summary>
        public bool IsValueConfirmed { get; private set; }

        public new void Initialize(IParameter parameter, IParameterValue initialValue)
        {
            this.Initialize(parameter, initialValue, null);
        }

        public new void Initialize(IParameter parameter, IParameterValue initialValue, EditControlOptions options)
        {
            this.IsValueConfirmed = false;
            base.Initialize(parameter, initialValue, options);
            this.isParameterSet = true;
        }

        /// <summary>
        /// The grid puts the cell text into the box before the cell hands over the parameter; that
        /// text is no user input.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (this.isParameterSet)
            {
                base.OnTextChanged(e);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The grid hides the control when an edit ends and reuses it for the next cell.
            if (!this.Visible)
            {
                this.isParameterSet = false;
            }

            base.OnVisibleChanged(e);
        }

        private void NotifyCellDirty()
        {
            if (this.EditingControlDataGridView != null && !this.EditingControlValueChanged)
            {
                this.EditingControlValueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        #region IDataGridViewEditingControl

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get { return this.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
            set { }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.IBeam; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        /// <summary>An unchanged box gives back the value it started with.</summary>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.IsValueChanged ? this.ParameterValue : this.InitialValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            this.EditingControlValueChanged = false;
            if (selectAll)
            {
                this.SelectAll();
            }
        }

        #endregion
    }
}
