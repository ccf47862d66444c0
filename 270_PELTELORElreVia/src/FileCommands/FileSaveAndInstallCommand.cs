/*
 * Provides the "file saveandinstall" command. It saves the primary project when that project is
 * unprotected, then installs the project's file into the repository returned for index 0. The
 * command appears only outside context menus and only for a primary project whose path ends in
 * ".library". Enabled, ExecuteBatch and IsVisible each read the primary project directly, so they
 * share no state of their own.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command for <see cref="FileCommandHelper.GUID_FILESAVEANDINSTALLECOMMAND"/>.
	/// </summary>
	[TypeGuid("{AA561B90-E851-48a8-9FED-BC7669C5E1D3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project_and_save_into_library_repository.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_And_Save_Into_Library_Repository.htm")]
	public class FileSaveAndInstallCommand : IStandardCommand
	{
		/// <summary>
		/// Batch words that select this command, handed out by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "file", "saveandinstall" };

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

		#region IIntegrationBatchCommand Members
		/// <inheritdoc/>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		#endregion

		#region IIntegrationDocumentableCommand Members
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
				return Properties.Resources.FileSaveAndInstallDescription;
			}
		}

		/// <inheritdoc/>
		public bool Enabled
		{
			get
			{
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null)
                    return false;

                // "Save and install" is also allowed for library files, even if they are write protected, see firmware issue XXI-191
                IProject6 project6 = project as IProject6;
                // A project that is not IProject6 is always enabled. An unprotected project is
                // always enabled. A protected project is enabled only while it has no unsaved
                // changes. Example: a protected library with Dirty true gives false.
                return project6 == null ||
					project6.GetWriteProtectionMode() == ProjectWriteProtectionMode.Unprotected ||
                    !project.Dirty;
			}
		}


        /// <inheritdoc/>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) throw new ArgumentNullException("arguments");
			// The command takes no arguments, so any argument throws with an expected count of 0.
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // Unlike Enabled, a primary project that is not IProject6 ends the command here,
            // without saving or installing.
            IProject6 project = APEnvironment.Engine.Projects.PrimaryProject as IProject6;
            if (project == null)
            {
                return;
            }
            // Do not save library files, working model is used for library installation, not the library file!
            if (project.GetWriteProtectionMode() == ProjectWriteProtectionMode.Unprotected && FileCommandHelper.SaveProject())
            {
                // Set only when SaveProject reports success, so a skipped or failed save leaves
                // ExplicitlySaved untouched.
                project.ExplicitlySaved = true;
            }

            IManagedLibraryRepository repository = APEnvironment.ManagedLibraryMgr.GetRepository(0);
            // Installation runs whether or not the save above happened, and it reads the file at
            // project.Path.
            APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, project.Path, true);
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
				return Properties.Resources.FileSaveAndInstallName;
			}
		}

		/// <inheritdoc/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
					GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileSaveAndInstall.ico");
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
			// The extension comparison ignores case, so "Lib.LIBRARY" matches ".library".
			return !bContextMenu
                && APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.Engine.Projects.PrimaryProject.Path != null
                && Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) != null
                && Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLowerInvariant() == ".library";
        }

        /// <inheritdoc/>
		public string[] CreateBatchArguments()
		{
			// The empty array fits the zero-argument check in ExecuteBatch.
			return new string[] {};
		}
		#endregion
		#endregion
	}
}
