using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// Represents a project template for project wizards.
    /// </summary>
    internal class WizardProjectTemplate : ProjectTemplate
    {
        /// <summary>
        /// Only used to pick the icon for the HMI wizard.
        /// </summary>
        internal static readonly System.Guid GUID_HMI_WIZARD = new System.Guid("{796B030E-45F1-4579-AFAD-D29D75B98CB0}");
        private System.Guid _wizard;
        
        /// <summary>
        /// Creates a new <see cref="WizardProjectTemplate"/> instance.
        /// </summary>
        /// <param name="stPath">The path of the template file.</param>
        /// <param name="stName">The name of the template as displayed to the user.</param>
        /// <param name="stFolder">The folder where this template is located.</param>
        /// <param name="stDescription">The description of the template.</param>
        /// <param name="icon">The icon of the template.</param>
        /// <param name="stDefaultFileName">The default file name as proposed to the user.</param>
        /// <param name="stExtension">The file extension.</param>
        /// <param name="wizard">The GUID of the wizard that will be executed when the project template is executed.</param>
        /// <param name="versionUpdateFlags">Bit field specifying for which PLCs versions update may be performed.</param>
        internal WizardProjectTemplate(string stPath, string stName, string stFolder, string stDescription, Icon icon, string stDefaultFileName, string stExtension, System.Guid wizard, string versionUpdateFlags) : base(stPath, stName, stFolder, stDescription, icon, stDefaultFileName, stExtension, versionUpdateFlags)
        {
            _wizard = wizard;
        }

        /// <summary>
        /// Gets the icon of this project template.
        /// </summary>
        /// <returns>The icon of this project template or <c>null</c> if no icon is known for this template.</returns>
        public override Icon Icon
        {
            get
            {
                // Without an explicit icon, the HMI wizard gets its own resource and every other
                // wizard gets the generic wizard icon.
                if (_icon == null)
                {
                    if (this._wizard == GUID_HMI_WIZARD)
                        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                           "PELTELOR.ElreVia.FileCommands.Resources.ELREVIAHMIrunning.ico");

                    return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                        "PELTELOR.ElreVia.FileCommands.Resources.Wizard.ico");
                }

                return _icon;
            }
        }

        /// <summary>
        /// Gets the GUID of the project wizard that will be executed when the project template is executed.
        /// </summary>
        /// <value>The GUID of the project wizard.</value>
        public System.Guid Wizard
        {
            get
            {
                return _wizard;
            }
        }

        /// <summary>
        /// Executes the project template. A new project is returned that is ready to use.
        /// </summary>
        /// <param name="stName">The name of the new project, may not be <c>null</c>.</param>
        /// <param name="stLocation">The location of the new project, may not be <c>null</c>.</param>
        /// <returns>A newly opened project based on this project template.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="stName"/> or <paramref name="stLocation"/> is <c>null</c>.</exception>
         public override IProject Execute(string stName, string stLocation)
		{
			// The combined path is split back into file name and directory for the wizard. Unlike
			// the path template, there is no prompt for an existing file here.
			string stProjectFile = GetPath(stName, stLocation);

			try
			{
				// get the wizard
				IProjectWizard pWizard = APEnvironment.CreateProjectWizard(Wizard);
                // A null wizard throws on Execute below, and the general catch reports it as an
                // invalid wizard.
                System.Diagnostics.Debug.Assert(pWizard != null);
				// execute wizard, it will create and open the project itself
                return pWizard.Execute(global::System.IO.Path.GetFileName(stProjectFile), global::System.IO.Path.GetDirectoryName(stProjectFile));
            }
			catch (SilentOperationCancelledException)
			{
				// a null project means this dialog was cancelled
				return null;
			}
			catch
			{
				string message = Properties.Resources.InvalidProjectWizard;
				APEnvironment.MessageService.Error(message, "InvalidProjectWizard");
				return null;
			}
		}		

    //class WizardProjectTemplate
    }
//namespace FileCommands
}
