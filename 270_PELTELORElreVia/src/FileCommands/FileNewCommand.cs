/*
 * Implements the "file new" batch command, which creates a project from a template. Arguments come
 * either from NewProjectDialog through CreateBatchArguments, which packs five strings, or from a
 * batch caller. While the command is in the UI it listens for the engine's UIReady event, so it
 * can show the dialog at startup when the effective startup setting asks for it. After a
 * successful create it may clear the primary project's ExplicitlySaved flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.FileCommands.Properties;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_project.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/new_project.htm")]
	public class FileNewCommand : IStandardCommand, ICommand
	{
		private static readonly string[] BATCH_COMMAND = new string[2] { "file", "new" };

		public void AddedToUI()
		{
			APEnvironment.Engine.UIReady += OnEngineUIReady;
		}

		public void RemovedFromUI()
		{
			APEnvironment.Engine.UIReady -= OnEngineUIReady;
		}

		public string[] BatchCommand => BATCH_COMMAND;

		public Guid Category => FileCommandCategory.Guid;

		public string Description => Resources.FileNewDescription;

		public bool Enabled => true;

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			// Accepts 2 to 5 arguments. Exactly two takes the short path below, and three or more
			// takes the positional path.
			if (arguments.Length < 2)
			{
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);
			}
			if (arguments.Length > 5)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);
			}
			if (arguments.Length == 2)
			{
				string stTemplate = arguments[0];
				string stProject = arguments[1];
				// In the short form the first argument is the template and the second the project.
				// The file name and the version-update flags are passed as null.
				FileCommandHelper.NewProject(null, stTemplate, stProject, null);
				return;
			}
			string stFileName = arguments[0];
			string stTemplate2 = arguments[1];
			string stDefaultFileName = arguments[2];
			// This is null unless there are exactly five arguments and the fifth is non-empty.
			VersionUpdateFlags? versionUpdateFlags = ExtractVersionUpdateFlags(arguments);
			// NewProject reports success as a bool, and only on success is the saved flag
			// adjusted.
			if (FileCommandHelper.NewProject(stFileName, stTemplate2, stDefaultFileName, versionUpdateFlags))
			{
				DeactivateExplicitlySaved(arguments, stTemplate2);
			}
		}

		public Icon LargeIcon => SmallIcon;

		public string Name => Resources.FileNewName;

		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileNew.ico");

		public string ToolTipText => Name;

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string[] CreateBatchArguments()
		{
			NewProjectDialog newProjectDialog = new NewProjectDialog();
			if (newProjectDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				return new string[5] { newProjectDialog.Template, newProjectDialog.ProjectName, newProjectDialog.ProjectLocation, newProjectDialog.DefaultFileName, newProjectDialog.VersionUpdateFlags };
			}
			return null;
		}

		private void OnEngineUIReady()
		{
			// Runs only when a frame exists and the effective startup setting is
			// ShowNewProjectDialogBox.
			if (APEnvironment.Engine.Frame != null && FileCommandHelper.GetEffectiveAtStartup() == AtStartup2.ShowNewProjectDialogBox)
			{
				string[] args = CreateBatchArguments();
                // Null means the user cancelled the dialog, so nothing is created.
                if (args != null)
                {
					ExecuteBatch(args);
				}
			}
		}

		/// <summary>
		/// Splits the fifth argument on ';', parses each token case-insensitively and ORs the
		/// parsed values onto Regular. Tokens that don't parse are skipped. If nothing changes the
		/// value from Regular, Wizard is used instead. For example, "Foo;Bar" gives Wizard.
		/// </summary>
		private static VersionUpdateFlags? ExtractVersionUpdateFlags(string[] arguments)
		{
			VersionUpdateFlags? versionUpdateFlags = null;
			if (arguments.Length == 5 && !string.IsNullOrEmpty(arguments[4]))
			{
				VersionUpdateFlags flags = VersionUpdateFlags.Regular;
				foreach (string value in arguments[4].Split(';'))
				{
					if (Enum.TryParse<VersionUpdateFlags>(value, ignoreCase: true, out var result))
					{
						flags |= result;
					}
				}
				if (flags == VersionUpdateFlags.Regular)
				{
					flags = VersionUpdateFlags.Wizard;
				}
				versionUpdateFlags = flags;
			}
			return versionUpdateFlags;
		}

		private static void DeactivateExplicitlySaved(string[] arguments, string stProjectName)
		{
			// This compares the fourth argument with the second. Only when they match, and the
			// primary project is an IProject5, is ExplicitlySaved set to false. Otherwise nothing
			// happens.
			if (arguments.Length >= 4)
			{
				string text = arguments[3];
				if (stProjectName == text)
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if (primaryProject is IProject5 iProject)
					{
						iProject.ExplicitlySaved = false;
					}
				}
			}
		}
	}
}
