using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor.Commands
{
    /// <summary>
    /// Creates a new control from the data entered in the dialog and makes it the open document.
    /// </summary>
    [TypeGuid("{9769F124-1C9A-463f-A5A4-1D47B92B5176}")]
    public class FileNewCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileNewCommand
    {
        #region Protected Properties

        public override String Name
        {
            get
            {
                return Properties.Resources.FileNew_Name;
            }
        }

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileNew_Tooltip;
            }
        }

        #endregion

        #region Public Overriden Methods

        /// <summary>
        /// Executes the command independent from a concrete ICommandOwner as the target.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="args">not used, could be null</param>
        public override void Execute(MainFormBase form, Object args)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            // The dialog state is restored and stored under this fixed Guid, so the Guid must stay
            // the same to keep the remembered position.
            NewHtml5ControlDlg dlg = new NewHtml5ControlDlg();
            Guid helpHandle = new Guid("{23E272F2-AB85-4885-B39E-E0852B9177BB}");
            DialogHelper.RestoreStateWithPosition(dlg, helpHandle);

            if (dlg.ShowDialog(form) == DialogResult.OK)
            {
                // State is stored only after OK, so a canceled dialog does not overwrite the
                // remembered state.
                DialogHelper.StoreState(dlg, helpHandle);

                // As for Open, the current control is closed, possibly after asking to save it, only
                // after the dialog was confirmed.
                if (!FileCommandHelper.CloseCurrentHtml5Control(form as MainForm))
                {
                    return; // user canceled => do not create the new control
                }

                try
                {
                    // The finally block resets the cursor even when creating the control throws.
                    form.Cursor = Cursors.WaitCursor;
                    form.ControlAndModel = Html5ControlAndModel.CreateNew(dlg.Path, dlg.DisplayName, dlg.InternalName, dlg.ElementWrapperPath);
                    // The new path goes into the recent-file list only after the model was
                    // assigned successfully.
                    FileCommandHelper.AddPickListItem(form, dlg.Path);
                }
                finally
                {
                    form.Cursor = Cursors.Default;
                }
            }
        }

        #endregion
    }
}
