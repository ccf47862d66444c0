using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command for <see cref="FileCommandHelper.GUID_FILESAVEASCOMPILEDLIBRARYCOMMAND"/>.
	/// </summary>
	[TypeGuid("{82D40622-DCC1-414c-ADE2-2068C2C1808A}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project_as_compiled_library.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/save_project_as_compiled_library.htm")]
	public class FileSaveAsCompiledLibraryCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "saveascompiledlibrary" };

		/// <summary>The guid of LmmAssemblyMetadata</summary>
		private static Guid LMMASSEMBLYGUID = new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");
		private static Guid C16XASSEMBLYGUID = new Guid("{6516B443-CDAB-41f6-A35B-633734078C06}");
		private static Guid X86ASSEMBLYGUID = new Guid("{4D549ABE-432F-4f5a-9A63-C999E08184B1}");
		private static Guid BLACKFINASSEMBLYGUID = new Guid("{99AFA4AB-EEFE-427c-B853-2FC30C05A9A2}");
		private static Guid MIPSASSEMBLYGUID = new Guid("{1EEBE15A-C061-462c-807F-A9F1BF59A58E}");
		private static Guid NIOSASSEMBLYGUID = new Guid("{969AB52C-C00E-4e99-B69D-7BD77CFDFB3F}");
		private static Guid PPCASSEMBLYGUID = new Guid("{98B642A9-90AF-4563-9358-5F007CE19839}");
		private static Guid SHASSEMBLYGUID = new Guid("{E2A16D6C-20E0-44d4-AD31-22ADA0A08240}");
		private static Guid TRICOREASSEMBLYGUID = new Guid("{E3A5A72B-4AFA-472c-85D7-CCBBB0F526BA}");
		private static Guid RISCASSEMBLYGUID = new Guid("{07BE82CD-3680-4bcb-A957-5E99570843D7}");


        /// <summary>Create a profile for a compiled library.
        /// Restricts the profile of an uncompiled library project
        /// to the version that was used to compile the library.</summary>
        /// <returns>The profile of the library project with compiler versions of the compiled library.</returns>
        private static Profile CreateCompiledLibProfile()
        {
            Profile primaryProfile = GetCompiledLibraryCompatibilityVersionProfile();
            Profile profile = new Profile();
            
            // All constraints from the project or global profile are copied first, so the
            // exact-version entries below override only the listed GUIDs.
            Guid[] entries = primaryProfile.GetEntries();

            foreach (Guid guid in entries)
                profile.SetVersionConstraint(guid, primaryProfile.GetVersionConstraint(guid));

            //get the version we use for library compiling
            Version v = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();

            // The compiled library is pinned to the running compiler version for every code
            // generator listed here, replacing whatever constraint the project profile had for
            // those GUIDs.
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.LMMASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.C16XASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.X86ASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.BLACKFINASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.MIPSASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.NIOSASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.PPCASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.SHASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.TRICOREASSEMBLYGUID, new ExactVersionConstraint(v));
            profile.SetVersionConstraint(FileSaveAsCompiledLibraryCommand.RISCASSEMBLYGUID, new ExactVersionConstraint(v));
            return profile;
        }

        /// <summary>Get the profile that defines the compiler used to test compatibility of a compiled library</summary>
        /// <returns>The profile of the library project or the global profile if the project profile is neither currently valid nor saved in the project</returns>
        private static Profile GetCompiledLibraryCompatibilityVersionProfile()
        {
            Profile primaryProfile;
            string profileName;

            //Search for the profile previously selected for this library to use it, if the profile can not be used use the standard one
            if (APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out primaryProfile, out profileName) == false)
                primaryProfile = APEnvironment.Profile;

            return primaryProfile;
        }

        #region IIntegrationCommand Members

		#region IStandardCommand Members
		/// <inheritdoc/>
		public void AddedToUI()
		{
		}

		/// <inheritdoc/>
		public void RemovedFromUI()
		{
		}
		#endregion

		#region IIntegrationDocumentableCommand Members
		/// <inheritdoc/>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <inheritdoc/>
		public Guid Category
		{
			get
			{
				return FileCommandCategory.Guid;
			}
		}

		/// <inheritdoc/>
		public string Description
		{
			get
			{
				return Properties.Resources.FileSaveAsCompiledLibraryDescription;
			}
		}

		/// <inheritdoc/>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}


		/// <inheritdoc/>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) throw new ArgumentNullException("arguments");
			// Exactly one argument is required: the target file path, as produced by
			// CreateBatchArguments.
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

			if (APEnvironment.Engine.Projects.PrimaryProject.Dirty)
			{
				// Ask to save project.
				switch (APEnvironment.MessageService.Prompt(Properties.Resources.ProjectUnsavedChanges2,
					PromptChoice.YesNoCancel, PromptResult.Yes, "ProjectUnsavedChanges2"))
				{
					// Cancel, or any unexpected prompt result, aborts; Yes and No both go on to
					// compile, and after No the unsaved in-memory state is compiled.
					default:
					case PromptResult.Cancel:
												return;
					case PromptResult.Yes:      // save
												// A failed save does not stop compilation; only
												// ExplicitlySaved is left unset.
												if(FileCommandHelper.SaveProject())
												{
													IProject project = APEnvironment.Engine.Projects.PrimaryProject;
													IProject5 project5 = project as IProject5;
													if(project5 != null)
														project5.ExplicitlySaved = true;
												}
												break;

					case PromptResult.No:       // do not save
												break;
				}
			}

			try 
			{
				RSA strongName = GetStrongName();
				
				//Compiled lib is created using profile of disk version with compiler of running IDE,
				//check if the profile is compatible with running IDE, if not show error and stop compiling
				Profile sameProfile = CreateCompiledLibProfile();
				APEnvironment.ManagedLibraryMgr.SavePrimaryProjectAsCompiledLibrary(arguments[0], sameProfile, null, strongName);
			}
            catch (Exception ex)
            {
                // Library manager errors are matched by exception type name; these are shown to
                // the user followed by the project information view listing dependencies, and all
                // other exceptions are rethrown.
                if (ex.GetType().Name.Contains("ManagedLibrary"))
                {
                    APEnvironment.MessageService.Error(ex.Message, "FileSaveAsCompiledLibraryError", ex);

                    // Show Dependencies
                    try
                    {
                        ICommandManager2 cm2 = APEnvironment.Engine.CommandManager as ICommandManager2;
                        if (cm2 != null)
                            cm2.ExecuteCommand(FileCommandHelper.GUID_PROJECTINFOCOMMAND, new string[0]);
                    }
                    catch { }
                }
                else
                    throw;
            }
		}


		/// <inheritdoc/>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <inheritdoc/>
		public string Name
		{
			get
			{
				return Properties.Resources.FileSaveAsCompiledLibraryName;
			}
		}

		/// <inheritdoc/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <inheritdoc/>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <inheritdoc/>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && 
                APEnvironment.Engine.Projects.PrimaryProject != null &&
                APEnvironment.Engine.Projects.PrimaryProject.Path != null &&
                Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) != null &&
                Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLowerInvariant() == ".library" && 
                FileCommandHelper.SimplifiedLibraryHandling == false;  // no file to write
		}


        /// <inheritdoc/>
		public string[] CreateBatchArguments()
		{
            string projectpath = APEnvironment.Engine.Projects.PrimaryProject.Path;

            // The filter lists every available format as "name|*.ext" pairs; FilterIndex is
            // 1-based, so a current format missing from the list gives index 0.
            List<ICompiledLibraryFormat> formatList = new List<ICompiledLibraryFormat>(
                APEnvironment.CompiledLibraryCreator.GetCompiledLibraryFormats(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle, 
                    out ICompiledLibraryFormat currentFormat));

            string filter = string.Join("|", formatList.Select(
                format => format.LocalizedName + "|*." + format.FileExtension));

			SaveFileDialog fileDlg = new SaveFileDialog
			{
                Filter = filter,
                DefaultExt = currentFormat.FileExtension,
                FilterIndex = formatList.IndexOf(currentFormat) + 1,
				Title  = Properties.Resources.FileSaveAsCompiledLibraryTitle,
                FileName = Path.GetFileNameWithoutExtension(projectpath),
                InitialDirectory = Path.GetDirectoryName(projectpath)
            };

			// Returning null instead of arguments means the user cancelled the dialog.
			if (fileDlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
			    return null;
			else
                return new string[] { fileDlg.FileName };
		}

        /// <summary>Loads the strong name information</summary>
        /// <returns>The strong name information</returns>
        private static RSA GetStrongName()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;

            // Returns null and no RSA key for the new signed format; the compiled library is then
            // saved unsigned, as the library manager receives no key.
            if (APEnvironment.CompiledLibraryCreator.IsSignedCompiledLibraryInNewFormat(project.Handle))
                return null;        // We cannot create signed compiled libraries in new format. The tools to sign a file in this format will find the 
                                    // necessary informations in the file itself. 

            IProjectInfoObject projectInfo = FileCommandHelper.GetProjectInfoObject(project);
            if (projectInfo == null)
                return null;        // out of memory

            object oActivateSigning = projectInfo.GetValue("ActivateSigning");
            object oPrivKeyFile = projectInfo.GetValue("PrivateKeyFile");

            // Signing needs ActivateSigning to be a boolean true and PrivateKeyFile to be a
            // string; any other combination builds an unsigned library.
            if (oActivateSigning is bool && ((bool)oActivateSigning) && oPrivKeyFile != null)
            {
                string str = oPrivKeyFile as string;
                if (str != null)
                {
                    string path = str;
                    // A relative key path is resolved against the project file's folder, not the
                    // current directory; e.g. "keys\lib.snk" beside C:\P\a.library becomes
                    // C:\P\keys\lib.snk.
                    if (!Path.IsPathRooted(path))
                    {
                        string dir = Path.GetDirectoryName(project.Path);
                        path = Path.Combine(dir, path);
                    }

                    return APEnvironment.ManagedLibraryMgr.LoadStrongNameFile(path);
                }
            }

            return null;
        }

        #endregion
        #endregion
    }
}
