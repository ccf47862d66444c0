using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.Html5ControlEditor.Commands
{
    /// <summary>
    /// Exits the application by closing the main form, which runs its normal closing logic.
    /// </summary>
    [TypeGuid("{E6687ADA-BB60-431c-91A4-12C68A89E3CF}")]
    public class FileExitCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileExitCommand
    {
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

            form.Close();
        }

        #endregion
    }
}
