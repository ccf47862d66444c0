using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using System.Drawing;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Command class for opening an editor for the selected objects.
	/// </summary>
	[TypeGuid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_edit_object.htm")] // cmd "Edit Object":  ELREVIA-HLP ID
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/edit_object.htm")]                             // CoreDev-HLP ID
	public class EditObjectCommand : IStandardCommand
	{
		/// <summary>Reacts on the command being added to environment's user interface.</summary>
		public void AddedToUI(){}

		/// <summary>Reacts on the command being removed from environment's user interface.</summary>
		public void RemovedFromUI(){}


		/// <summary>
		/// See <see cref="IBatchableCommand.BatchCommand"/> for a description.
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "object", "edit" };

		/// <summary> See <see cref="ICommand.Category">ICommand</see> for a description. </summary>
		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		/// <summary> See <see cref="ICommand.Description">ICommand</see> for a description. </summary>
		public string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ObjectCommands.Strings), "EditObjectDescription"); }
		}

		/// <summary>Returns whether the command is executable.</summary>
		/// <returns>The command is executable if there is an active project and there are selected nodes.</returns>
		public bool Enabled
		{
			get
			{
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				// SelectedSVNodes may be null; both null and empty disable the command.
				return (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length > 0);
			}
		}


		/// <summary>
		/// See <see cref="IBatchableCommand.ExecuteBatch"/> for a description.
		/// </summary>
		/// <param name="arguments">The arguments for this command.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments == null)
				throw new ArgumentNullException("arguments");

			// This command takes no arguments; it always works on the current selection.
			if(arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			// Only checked in debug builds; in release a missing project fails on the next line
			// with a null reference.
			System.Diagnostics.Debug.Assert(project != null);
			
			ISVNode[] nodes = project.SelectedSVNodes;
			// Each selected node is opened on its own, using the node's own project handle rather
			// than the primary project's.
			foreach(ISVNode node in nodes)
				ObjectCommandHelper.EditObject(node.ProjectHandle, node.ObjectGuid);
		}

		/// <summary> See <see cref="ICommand.LargeIcon">ICommand</see> for a description. </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary> See <see cref="ICommand.Name">ICommand</see> for a description. </summary>
		public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ObjectCommands.Strings), "EditObjectName"); }
		}

		/// <summary> See <see cref="ICommand.SmallIcon">ICommand</see> for a description. </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ObjectCommands.Resources.EditObject.ico"); }
		}

		/// <summary> See <see cref="ICommand.ToolTipText">ICommand</see> for a description. </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary> See <see cref="ICommand.IsVisible">ICommand</see> for a description. </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if(!bContextMenu)
				return true;
			else
				return ObjectCommandHelper.IsVisibleInContextMenu(false, false);
		}
        
		/// <summary>
		/// Creates batch arguments for this command.
		/// </summary>
		/// <returns>The arguments for this command.</returns>
		public string[] CreateBatchArguments()
		{
			// Matches ExecuteBatch, which rejects any argument.
			return new string[0];
		}
	}
}
