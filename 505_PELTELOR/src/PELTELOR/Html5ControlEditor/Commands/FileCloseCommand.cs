/*
 * Close command for the HTML5 control editor: after a null check it hands the form to
 * FileCommandHelper, which may ask to save before clearing the loaded control.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{9A152063-B646-4f99-B04B-3564ECAC883E}")]
    public class FileCloseCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileCloseCommand
    {
        #region Public Overriden Properties

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileClose_Tooltip;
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
            if(form == null)
            {
                throw new ArgumentNullException("form");
            }

            // If form is not a MainForm the cast yields null and the helper throws
            // ArgumentNullException; its bool result (false on cancel or failed save) is ignored
            // here.
            FileCommandHelper.CloseCurrentHtml5Control(form as MainForm);
        }

        #endregion
    }
}
