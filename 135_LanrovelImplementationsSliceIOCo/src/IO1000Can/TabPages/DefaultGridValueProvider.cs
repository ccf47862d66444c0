/*
 * Edits a parameter value in a grid cell through a ValueEditControl placed in the grid's editing
 * panel, and relies on the base class for display and colours. BeginEdit creates and initializes
 * the control, hooks its confirm, cancel and validating events, and focuses its first child.
 * Confirming, or leaving the control with a valid changed value, copies the value text into the
 * cell, starts the write and ends the grid edit. Cancelling ends the edit without writing, and
 * write failures are only traced.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Gui.DiagnosisControl;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    /// <summary>
    /// This class is used to display and write parameter values in a multilanugual standard manner. 
    /// </summary>
    internal class DefaultGridValueProvider : BaseGridValueProvider, IParameterResultNotification
    {      
        /// <summary>
        /// Recreated on each BeginEdit. EndEdit detaches its handlers but leaves it in the editing
        /// panel.
        /// </summary>
        private ValueEditControl control;

        /// <summary>
        /// Default constructor that accepts the cell which contains the data, and a paramter used to set and get the data.
        /// </summary>
        /// <param name="cell">The DataGridViewCell which contains data.</param>
        /// <param name="parameter">An IParameter object containing data associated to the cell.</param>
        public DefaultGridValueProvider(DataGridViewCell cell, IParameterValue parameter)
            : base(cell, parameter)
        {
        }

        /// <summary>
        /// Create a value edit control (which uses a text edit or combo box) to show and modify the parameter value.
        /// </summary>
        public override void BeginEdit()
        {
            // Together these checks block editing of missing or read-only cells and of faulty
            // cells, since SetError clears ParameterValue.
            if (Cell == null)
            {
                return;
            }

            if (Cell.ReadOnly)
            {
                return;
            }

            if (ParameterValue == null)
            {
                return;
            }

            if (ParameterValue.Parameter == null)
            {
                return;
            }

            control = new ValueEditControl
            {
                Dock = DockStyle.Fill,
                Tag = Cell
            };

            if (HasError)
            {
                control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (IsOnline)
            {
                control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }
            control.EditCanceled += control_EditCanceled;

            // The control is placed in the panel before Initialize runs, and the confirm and
            // validating handlers are hooked only afterwards.
            Cell.DataGridView.EditingPanel.Controls.Clear();
            Cell.DataGridView.EditingPanel.Controls.Add(control);
            control.Initialize(ParameterValue.Parameter,  ParameterValue,  false);
            control.ValueConfirmed += ValueConfirmed;
            control.Validating += control_Validating;
            // Reaches the first child of the edit control. A ComboBox only gets focus, while a
            // TextBox also has its text selected so that typing replaces it.
            var child = Cell.DataGridView.EditingPanel.Controls[0].Controls[0];
            if (child is ComboBox)
            {
                child.Focus();
                return;
            }
            if (child is TextBox)
            {
                child.Focus();
                ((TextBox)child).SelectAll();
            }
        }

        /// <summary>
        /// Remove the edit control from the edit panel. 
        /// </summary>
        public override void EndEdit()
        {
            // Only handlers are detached, and nothing is written on end of edit.
            if (control == null)
            {
                return;
            }
            control.ValueConfirmed -= ValueConfirmed;
            control.EditCanceled -= control_EditCanceled;
            control.Validating -= control_Validating;            
        }


        public override void SetFocus()
        {
            if (Cell.ReadOnly)
            {
                return; 
            }
            // Repeats the focus rule of BeginEdit. The count check skips an empty editing panel.
            if ((Cell.DataGridView.EditingPanel.Controls.Count > 0)
                && (Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is ComboBox))
            {
                Cell.DataGridView.EditingPanel.Controls[0].Controls[0].Focus();
                return;
            }

            if ((Cell.DataGridView.EditingPanel.Controls.Count > 0)
                && (Cell.DataGridView.EditingPanel.Controls[0].Controls[0] is TextBox))
            {
                Cell.DataGridView.EditingPanel.Controls[0].Controls[0].Focus();
                ((TextBox)Cell.DataGridView.EditingPanel.Controls[0].Controls[0]).SelectAll();  
            }
        }

        private void control_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Leaving the control with a valid changed value counts as confirming, so clicking
            // away also writes.
            if (control.IsValueValid && control.IsValueChanged)
            {
                ValueConfirmed(sender, new EventArgs());
            }
        }

        private void control_EditCanceled(object sender, EventArgs e)
        {
            if (Cell == null)
            {
                return;
            }
            // Cancelling first discards the grid's pending edit, and ending then closes the editor
            // without a write.
            Cell.DataGridView.CancelEdit();
            Cell.DataGridView.EndEdit();
        }

        private void ValueConfirmed(object sender, EventArgs e)
        {
            var valueChanged = sender as ValueEditControl;
            if (valueChanged == null)
            {
                return;
            }
            // The cell text is updated before the write completes and is not reverted if the write
            // fails, because NotifyFinished only traces the error.
            Cell.Value = valueChanged.ParameterValue.ValueText;
            ParameterManager.StartWrite(this, valueChanged.ParameterValue);
            Cell.DataGridView.EndEdit();
        } 

        public void NotifyFinished(IParameterResult result)
        {
            // Only failed writes are traced, with the parameter's display name and the error.
            if (result.HasError)
            {
                Tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName, result.Error.ToString());
            }
        }
    }
}
