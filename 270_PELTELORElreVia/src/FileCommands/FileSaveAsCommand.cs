#region using

using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerIntegration;

#endregion

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// Provides the implementation of 'Save Project As' command.
    /// </summary>
    [TypeGuid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project_as.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Save_Project_As.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_As...htm")]
    public partial class FileSaveAsCommand : IStandardCommand
    {
        private static string[] BATCH_COMMAND = new string[]
        {
            "file",
            "saveas"
        };


		#region IStandardCommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        #region IBatchableCommand Members

        /// <summary>
        /// Gets the full name of the command. The array elements are separated with a '/' character.
        /// E.g. if <b>BatchCommand</b> is defined as "Build/Build All", you can run the command in a batch file by calling "Build/Build All".
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Gets a <see cref="System.Guid"/> that specifies the category of the command.
        /// </summary>
        public Guid Category
        {
            get { return FileCommandCategory.Guid; }
        }

        /// <summary>
        /// Gets a short description of the command.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.FileSaveAsDescription; }
        }

        /// <summary>
        ///  Gets a value that indicates whether the command is enabled.
        /// </summary>
        /// <returns></returns>
        public bool Enabled
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        /// <summary>
        /// Executes the command in batch.
        /// </summary>
        /// <param name="arguments">Arguments from the command line</param>
        /// <exception cref="System.ArgumentNullException"><c>arguments</c> is <c>null</c>.</exception>
        /// <exception cref="BatchTooFewArgumentsException"><c>arguments</c> does not contain project name.</exception>
        /// <exception cref="BatchTooManyArgumentsException"><c>arguments</c> contains more than 3 arguments.</exception>
        /// <exception cref="CommandFailedException">Command failed. More information in the inner exception.</exception>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            else if (arguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
            }

			string osecProfile = null;
            
			// Resolves the target profile from the optional second and third arguments and may set
			// osecProfile to a temporary security file that must be deleted at the end of this
			// method.
			string stProfile = GetProfileForSave(arguments, out Profile dialogProfile, ref osecProfile);
			try
			{

			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// Checked before saving so that a released project is never written under a new name
			// unless the user first agrees to lift the release protection.
			if (IsWriteProtected(primaryProject))
            {
				return;
            }

			// ExplicitlySaved is set only when the save succeeds, so a failed save leaves the
			// project's saved state unchanged.
			if (FileCommandHelper.SaveProjectAs(arguments[0], dialogProfile, stProfile))
            {
                IProject5 project5 = primaryProject as IProject5;
                if (project5 != null)
                {
                    project5.ExplicitlySaved = true;
                }
            }

			}
			finally
			{
            //Delete temporary os-security-file
            if (!string.IsNullOrEmpty(osecProfile))
            {
                // Deleting the temporary file is best effort; a failure here must not turn a
                // finished save into a failed command.
                try
                {
                    AuthFile.Delete(osecProfile);
                }
                catch { }
            }
			}
		}

        /// <summary>
        /// Returns true when saving must stop: the project is released and the user declines to
        /// lift the flag, or lifting it throws. Projects that do not implement IProject6 are
        /// treated as writable.
        /// </summary>
        private bool IsWriteProtected(IProject project)
        {
            IProject6 project6 = project as IProject6;
            if (project6 != null){
                ProjectWriteProtectionMode protMode = project6.GetWriteProtectionMode();
                if (protMode.HasFlag(ProjectWriteProtectionMode.Released))
                {
                    // The default answer is NO, so dismissing the prompt keeps the release
                    // protection in place.
                    if (APEnvironment.MessageService.Prompt(Properties.Resources.PromptRemoveReleasedFlag, PromptChoice.YESNO, PromptResult.NO, "PromptRemoveReleasedFlag")
                        == PromptResult.YES)
                    {
						try
						{
							project6.MakeWriteable(ProjectWriteProtectionMode.Released);
							protMode = project6.GetWriteProtectionMode();
						}
						catch (Exception ex)
						{
                            APEnvironment.MessageService.Error(string.Format(Properties.Resources.RemoveReleasedFlagFailed, ex.Message), "RemoveReleasedFlagFailed", ex);
                            return true;
						}
					}
					else
					{
                        return true;
					}
                }
            }
            return false;
        }

        /// <summary>
        /// The profile of the batch arguments: path alone keeps the project's profile, path and
        /// profile, or path, an empty string and profile (legacy content installed). dialogProfile
        /// is that profile's informational profile, null where it is unknown.
        /// </summary>
        private string GetProfileForSave(string[] arguments, out Profile dialogProfile, ref string osecProfile)
        {
            string stProfile = arguments.Length > 1 ? arguments[arguments.Length - 1] : null;
            if (string.IsNullOrEmpty(stProfile))
            {
                dialogProfile = null;
                return null;
            }
            dialogProfile = GetProfileSafe(stProfile, GetInformationalProfile);
            return stProfile;
        }

        /// <summary>
        /// Returns null both when no lookup function is given and when the lookup throws, so
        /// callers only need to test for null.
        /// </summary>
        private Profile GetProfileSafe(string stProfileName, Func<string, Profile> getProfileFunc)
        {
            try
            {
                return getProfileFunc?.Invoke(stProfileName);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Gets an <see cref="System.Drawing.Icon"/> that represents the command.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets a title that represents the command.
        /// </summary>
        public string Name
        {
            get { return Properties.Resources.FileSaveAsName; }
        }

        /// <summary>
        /// Gets an <see cref="System.Drawing.Icon"/> that represents the command.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a text that appears when the cursor hovers over the command.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets a value that indicates whether the command is visible.
        /// </summary>
        /// <param name="bContextMenu">
        /// <b>true</b> if the command is to be shown in a context menu, otherwise <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if the command is to be shown, otherwise <b>false</b>.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>
        /// An unknown or unreadable profile name gives null instead of an exception; the migration
        /// check below is then skipped.
        /// </summary>
        private Profile GetInformationalProfile(string stProfile)
        {
            try
            {
                return ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfile);
            }
            catch { }

            return null;
        }

		#endregion

		/// <summary>
		/// Builds the arguments for ExecuteBatch from the save dialog: path and profile, or path,
		/// empty string and profile when legacy content is installed. Returns null if the user
		/// cancels the dialog or the migration.
		/// </summary>
		public string[] CreateBatchArguments()
        {
            //Use Dialog to create Batch arguments
            string stTitle = Properties.Resources.FileSaveTitle;
            string fileName = APEnvironment.Engine.Projects.PrimaryProject.Path;
            string stProfile;

            if(FileCommandHelper.DisplayStandardSaveFileAsDialog(stTitle, ref fileName, out stProfile))
            {
                // A name that breaks the naming conventions reports the error and shows the dialog
                // again, so an invalid path is never returned.
                string stErrorMessage = FileCommandHelper.AssertNamingConventions(System.IO.Path.GetDirectoryName(fileName), System.IO.Path.GetFileName(fileName), null);
                if (string.IsNullOrEmpty(stErrorMessage))
                {
                    Profile profile = GetInformationalProfile(stProfile);
                    if (APEnvironment.Profile.HasExtensions() && profile != null)
                    {
                        IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                        if (project != null)
                        {
                            //Get missing types
                            var types = (APEnvironment.ObjectMgr as IObjectManager18).GetUnserializableTypes(project.Handle, profile);
                            //If missing types exist offer migration dialog
                            var profExtService = APEnvironment.CreateProfileExtensionService();
                            // Migration is offered only when the project holds types that cannot
                            // be saved under the chosen profile.
                            if (types != null && types.Any() && profExtService != null)
                            {
                                // Types with an empty owning package id have no package that could
                                // supply them, so they are left out of the migration dialog.
                                var missingTypes = profExtService.GetMissingTypeInformation(types).Where((p) => p.OwningPackageId != Guid.Empty);
                                if (missingTypes.Any())
                                {
                                    var dialog = APEnvironment.CreateProfileExtensionDialog();
                                    dialog.Initalize(profile, stProfile, missingTypes);
                                    dialog.Execute();
                                    if (dialog.Result == ProfileExtensionResult.InstallLegacyContent)
                                    {
                                        // The empty second element fills the slot before the
                                        // profile that the dialog chose.
                                        return new string[] { fileName, string.Empty, dialog.ProfileToUse };
                                    }
                                    else if (dialog.Result == ProfileExtensionResult.InstallPackages)
                                    {
                                        // Packages are installed under the profile the dialog
                                        // picked, which may differ from the one chosen in the save
                                        // dialog.
                                        stProfile = dialog.ProfileToUse;
                                    }
                                    else if (dialog.Result == ProfileExtensionResult.Cancel)
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                    }

                   return new string[] {fileName, stProfile };
                }
                else
                {
                    APEnvironment.MessageService.Error(stErrorMessage, "AssertNamingConventions");

                    // Recursion repeats the dialog until the user enters a valid name or cancels.
                    return CreateBatchArguments();
                }
            }

            return null;
        }
    }
}
