/*
 * Save-and-install command: saves the current control and, only if that save succeeds, installs
 * its file into the internal repository source. The form is disabled and shows a wait cursor
 * meanwhile; both are restored in finally, also when saving or installing throws.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{8566B2EF-8117-4153-88BD-C51FBA63CEE3}")]
    public class FileSaveAndInstallCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileSaveAndInstallCommand
    {
        #region Public Overriden Properties

        public override String Tooltip
        {
            get
            {
                return Properties.Resources.FileSaveAndInstall_Tooltip;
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
            Debug.Assert(controlAndModel != null, "controlAndModel != null");
            try
            {
                form.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                form.Enabled = false;

                // Nothing is installed when Save returns false.
                if (form.ControlAndModel.Save())
                {
                    IRepositorySource systemRepository = GetSystemRepository();
                    // Without an internal source the file stays saved but not installed, and the
                    // exception propagates after the finally block has re-enabled the form.
                    if (systemRepository == null)
                    {
                        //We can't find the internal repository
                        throw new Html5ControlEditorException(Properties.Resources.SystemReposNotFound);
                    }

                    // Installs from controlAndModel.Path, the file that was just saved.
                    Common.VisualElementRepository.InstallHtml5Element(systemRepository, controlAndModel.Path);
                }
            }
            finally
            {
                form.Cursor = System.Windows.Forms.Cursors.Default;
                form.Enabled = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the internal System repository.
        /// </summary>
        /// <returns></returns>
        private IRepositorySource GetSystemRepository()
        {
            //Get the System repository
            foreach (IRepositorySource repositorySource in Common.VisualElementRepository.Sources)
            {
                // Returns the first source flagged Internal; any later internal sources are
                // ignored, and null means none exists.
                if (repositorySource.Internal == true)
                {
                    return repositorySource;
                }
            }
            return null;
        }

        #endregion
    }
}
