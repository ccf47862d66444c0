/*
 * A file-menu command that opens the workspace settings editor for the primary project, either
 * from the UI or in batch mode as "file projectsettings". The command is enabled only when a
 * primary project exists and contains the workspace object. Name, description and icons come from
 * this assembly's resources.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Projects;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	[TypeGuid("{F97DFCB1-28A0-4af5-AC78-D20E8F17249A}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_settings.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Settings.htm")]
	public class WorkspaceCommand : IStandardCommand
	{
		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
		/// <summary>
		/// The batch name that ExecuteBatch reports in its exceptions. The command takes no further
		/// arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "file", "projectsettings" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Hidden in context menus and shown everywhere else.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.WorkspaceEditor.Resources.WorkspaceLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WorkspaceCommand_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WorkspaceCommand_Name"); }
		}

		public bool Enabled
		{
			get
			{
				// Checks the project for null first, because reading its Handle on a missing
				// project would throw.
				return
					(APEnvironment.Engine.Projects.PrimaryProject != null) &&
					APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_WORKSPACEOBJECT);
			}
		}

		/// <summary>
		/// Rejects a null array and any argument at all. It also fails when the engine has no
		/// frame, because the editor it opens is interactive.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			if(arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			if(APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}

			// -1 marks a missing project. The asserts only check it in debug builds, so release
			// builds pass it straight to GetMetaObjectStub.
			int handle = (APEnvironment.Engine.Projects.PrimaryProject != null) ?
				APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;

			Debug.Assert(handle >= 0);
			Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(handle, GUID_WORKSPACEOBJECT));

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, GUID_WORKSPACEOBJECT);
			Debug.Assert(metaObject != null);

			// Guid.Empty and null let the frame choose the default view for the workspace object.
			APEnvironment.Engine.Frame.OpenEditorView(metaObject, Guid.Empty, null);
		}

		public void AddedToUI() { }

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.WorkspaceEditor.Resources.WorkspaceSmall.ico"); }
		}

		public void RemovedFromUI() { }

		public Guid Category
		{
			get { return GUID_FILECOMMANDCATEGORY; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}
}
