/*
 * Open command: shows a file dialog for html5control.xml files, then closes the current control
 * and loads the chosen file through FileCommandHelper.OpenFile.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{10064E03-3A09-4ef9-9668-EA8441A45225}")]
    public class FileOpenCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileOpenCommand
    {
        #region Public Overriden Properties

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileOpen_Tooltip;
            }
        }

        #endregion

        #region Public Overriden Methods

        /// <summary>
        /// Executes the command independent from a concrete ICommandOwner as the target.
        /// </summary>
        /// <param name="form">The form.</param>
        public override void Execute(MainFormBase form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "html5control.xml";
            // Lets the two-part default extension html5control.xml be handled as a single
            // extension.
            dlg.SupportMultiDottedExtensions = true;
            dlg.Filter = Properties.Resources.FileDlgFilter;
            dlg.Title = Properties.Resources.FileOpen_Title;
            Guid helpHandle = new Guid("{9A2A792F-157A-476e-B5F8-5B0F728F77EB}");
            // Dialog state is restored and stored under this fixed GUID; it is stored only when
            // the user confirms.
            FileDialogHelper.RestoreState(dlg, helpHandle);

            if (dlg.ShowDialog(form) == DialogResult.OK)
            {
                FileDialogHelper.StoreState(dlg, helpHandle);

                // The current control is closed only after the dialog is confirmed, so cancelling
                // the dialog never prompts to save; if the save prompt is cancelled or saving
                // fails, the chosen file is not opened.
                if (!FileCommandHelper.CloseCurrentHtml5Control(form as MainForm))
                {
                    return; // user canceled => do not open the new file
                }

                FileCommandHelper.OpenFile(form, dlg.FileName);
            }
        }

        #endregion
    }
}
