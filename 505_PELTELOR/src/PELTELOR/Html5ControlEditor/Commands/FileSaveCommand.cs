/*
 * Save command: writes the current control through its model's Save under a wait cursor, which is
 * restored in finally even when saving throws.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{91DC4BBA-34A3-4202-8318-5D010DFB8660}")]
    public class FileSaveCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileSaveCommand
    {
        #region Public Overriden Properties

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileSave_Tooltip;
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

            try
            {
                form.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Debug.Assert(form.ControlAndModel != null, "form.StyleControlAndModel != null");
                // The bool result of Save is ignored, and, unlike Save As, the pick list is not
                // updated.
                form.ControlAndModel.Save();
            }
            finally
            {
                form.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        #endregion
    }
}
