/*
 * Save As command: asks for a target file, collapses repeated .html5control extensions, saves the
 * current control there and, on success, adds the new path to the pick list. The dialog is
 * pre-filled with the control's current path and its state is kept under a fixed GUID.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{76F53F68-736D-4395-B6D5-F658C519567A}")]
    public class FileSaveAsCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileSaveAsCommand
    {
        #region Public Overriden Properties

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileSaveAs_Tooltip;
            }
        }

        #endregion

        #region Public Overriden Methods

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="form">The form.</param>
        public override void Execute(MainFormBase form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            Html5ControlAndModel controlAndModel = form.ControlAndModel as Html5ControlAndModel;
            Debug.Assert(controlAndModel != null, "form.StyleControlAndModel != null");

            var saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.DefaultExt = "html5control.xml";
            saveFileDialog1.SupportMultiDottedExtensions = true;
            saveFileDialog1.Filter = Properties.Resources.FileDlgFilter;
            saveFileDialog1.Title = Properties.Resources.FileSaveAs_Title;
            // Pre-filling the current path makes the dialog start at the existing file name.
            saveFileDialog1.FileName = controlAndModel.Path;

            Guid helpHandle = new Guid("{22BA4D9B-E73C-40f0-8C88-CDF32D5D4510}");
            FileDialogHelper.RestoreState(saveFileDialog1, helpHandle);

            if (saveFileDialog1.ShowDialog(form) == DialogResult.OK)
            {
                try
                {
                    form.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                    // The chosen name is normalised before saving, e.g.
                    // "name.html5control.html5control.xml" becomes "name.html5control.xml"; dialog
                    // state is stored only after OK.
                    string fileName = PreventMultipleHtml5ControlExtensions(saveFileDialog1.FileName);
                    FileDialogHelper.StoreState(saveFileDialog1, helpHandle);

                    // Only a successful SaveAs adds the path to the pick list; the caption is
                    // refreshed either way, so it shows whatever path the model now has.
                    if (form.ControlAndModel.SaveAs(fileName))
                    {
                        FileCommandHelper.AddPickListItem(form, fileName);
                    }

                    form.UpdateCaption();
                }
                finally
                {
                    form.Cursor = Cursors.Default;
                }
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Avoid something like name.html5control.html5control.xml
        /// </summary>
        /// <param name="fileName">
        /// the name as omposed by the system-FileDialog 
        /// </param>
        /// <returns>
        /// stays as it is for the "normal" case like "name.html5control.xml";
        /// otherwise, the appending extensions get removed:
        /// * "name.xyz.html5control.html5control.xml" -> "name.xyz.html5control.xml";
        /// * "name.html5control.html5control.xml" -> "name.html5control.xml";
        /// * etc.
        /// </returns>
        private static string PreventMultipleHtml5ControlExtensions(string fileName)
        {
            Debug.Assert(fileName != null, "fileName != null");

            // Matches a name with two or more consecutive ".html5control" segments directly before
            // ".xml"; a plain "name.html5control.xml" has only one and does not match.
            // PreventMultipleExtensions decides what is removed.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@".*?(\.html5control){2,}\.xml");

            return VisualToolsUtilities.PreventMultipleExtensions(fileName, r);
        }

        #endregion
    }
}
