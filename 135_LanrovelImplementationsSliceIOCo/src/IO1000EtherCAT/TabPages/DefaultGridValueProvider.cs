/*
 * Edits one grid cell's parameter value by hosting a ValueEditControl inside the DataGridView's
 * editing panel. BeginEdit builds and colors the control, wires its confirm, cancel and validating
 * events, and focuses its first child; EndEdit detaches those handlers again. A confirmed change,
 * or a valid changed value on validation, copies the value text into the cell, starts a parameter
 * write through the ParameterManager with this object as the result receiver, and closes the grid
 * edit. NotifyFinished only traces a failed write.
 */
using System;
using System.ComponentModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;
using System.Windows.Forms;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    internal class DefaultGridValueProvider : BaseGridValueProvider, IParameterResultNotification
    {
        private ValueEditControl control;

        public DefaultGridValueProvider(DataGridViewCell cell, IParameterValue parameter)
            : base(cell, parameter)
        {
        }

        public override void BeginEdit()
        {
            if (this.Cell == null)
            {
                return;
            }

            if (this.Cell.ReadOnly)
            {
                return;
            }

            if (this.ParameterValue == null)
            {
                return;
            }

            if (this.ParameterValue.Parameter == null)
            {
                return;
            }

            // Each BeginEdit creates a fresh control and overwrites the field, so EndEdit can only
            // unsubscribe from the most recent one; the cell is kept in Tag.
            this.control = new ValueEditControl();
            this.control.Dock = DockStyle.Fill;
            this.control.Tag = this.Cell;

            // The error color takes precedence over the online color, which takes precedence over
            // the offline color.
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

            this.control.EditCanceled += this.control_EditCanceled;
            this.Cell.DataGridView.EditingPanel.Controls.Clear();
            this.Cell.DataGridView.EditingPanel.Controls.Add(this.control);
            // Initialize runs before ValueConfirmed and Validating are subscribed, so those
            // handlers only see events raised after initialization.
            this.control.Initialize(this.ParameterValue.Parameter, this.ParameterValue);
            this.control.ValueConfirmed += this.ValueConfirmed;
            this.control.Validating += this.control_Validating;
            // Controls[0] is the control just added and its first child decides focus: a combo box
            // only gets focus, while a text box also gets all its text selected so typing replaces
            // it.
            if (this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is ComboBox)
            {
                ((ComboBox)this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0]).Focus();
            }
            else if (this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is TextBox)
            {
                this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0].Focus();
                ((TextBox)this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0]).SelectAll();
            }
        }

        public override void EndEdit()
        {
            if (this.control == null)
            {
                return;
            }

            this.control.ValueConfirmed -= this.ValueConfirmed;
            this.control.EditCanceled -= this.control_EditCanceled;
            this.control.Validating -= this.control_Validating;
        }

        public override void SetFocus()
        {
            if (this.Cell.ReadOnly)
            {
                return;
            }

            // The Count check avoids indexing an empty panel when no editor has been added yet.
            if (this.Cell.DataGridView.EditingPanel.Controls.Count > 0 &&
                this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is ComboBox)
            {
                this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0].Focus();
            }
            else if (this.Cell.DataGridView.EditingPanel.Controls.Count > 0 &&
                         this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is TextBox)
            {
                this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0].Focus();
                ((TextBox)this.Cell.DataGridView.EditingPanel.Controls[0].Controls[0]).SelectAll();
            }
        }

        private void control_Validating(object sender, CancelEventArgs e)
        {
            // Losing focus with a valid, changed value commits it like an explicit confirmation;
            // an unchanged or invalid value starts no write.
            if (this.control.IsValueValid && this.control.IsValueChanged)
            {
                ValueConfirmed(sender, new EventArgs());
            }
        }

        private void control_EditCanceled(object sender, EventArgs e)
        {
            if (this.Cell != null)
            {
                // CancelEdit discards the pending cell change before EndEdit closes the editing
                // session.
                this.Cell.DataGridView.CancelEdit();
                this.Cell.DataGridView.EndEdit();
            }
        }

        private void ValueConfirmed(object sender, EventArgs e)
        {
            // Events from any sender other than a ValueEditControl are ignored.
            var control = sender as ValueEditControl;
            if (control == null)
            {
                return;
            }

            this.Cell.Value = control.ParameterValue.ValueText;
            // Passing this makes NotifyFinished below receive the write result.
            this.ParameterManager.StartWrite(this, control.ParameterValue);
            this.Cell.DataGridView.EndEdit();
        }

        public void NotifyFinished(IParameterResult result)
        {
            // Successful writes are silent; only failures are traced with the parameter's display
            // name and error.
            if (result.HasError)
            {
                Tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName, result.Error.ToString());
            }
        }
    }
}
