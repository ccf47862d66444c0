using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{FEE78DA4-BCD3-47db-885D-286AF5C6DAB7}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find_next_selected.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Find_Next_Selected.htm")]
	public class FindNextSelectedCommand : IStandardCommand
	{
		#region IStandardCommand Members
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}
		public string ToolTipText
		{
			get { return Name; }
		}
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		public Icon LargeIcon { get { return SmallIcon; } }
		#endregion

		#region ICommand Members

		/// <summary>
		/// Provides information describing what the command does.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindNextSelected_Description");
			}
		}

		/// <summary>
		/// The name of the command.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindNextSelected_Name");
			}
		}

		/// <summary>
		/// Whether the command is enabled or not.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// The command needs a frame with an editor in front to read the selection from.
				return (APEnvironment.Engine.Frame != null
					&& APEnvironment.Engine.Frame.EditorViewInFront != null);
			}
		}

		/// <summary>
		/// Executes the command in batch mode.
		/// </summary>
		/// <param name="arguments">Used to pass command arguments.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}
			// This command takes no arguments, so any argument is rejected.
			if (arguments.Length > 0) {
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Without a frame the program is running non-interactively, and searching needs the
			// UI.
			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(this.BatchCommand);
			}

			if (APEnvironment.Engine.Frame.EditorViewInFront != null) {
				IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(
					APEnvironment.Engine.Frame.EditorViewInFront.Editor.ProjectHandle,
					APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid);
				Debug.Assert(metaObj != null);

				long nOffset; int nLength;
				APEnvironment.Engine.Frame.EditorViewInFront.GetSelection(out nOffset, out nLength);
				// The selection offset and length are passed by reference and may be changed by
				// GetContentString.
				string stSelected = metaObj.Object.GetContentString(ref nOffset, ref nLength, true);
				// An empty selection or a null result does nothing, and the search settings stay
				// untouched.
				if (stSelected != null && stSelected.Length > 0) {

					// Remember search settings so we can reset them after the search
					// has finished:
					ISearchFilter filter = FindReplace.Singleton.Filter;
					bool bSearchUp = FindReplace.Singleton.SearchUp;
					try {
						// Use only the active editor as search filter
						FindReplace.Singleton.Filter = new ActiveEditorSearchFilter();
						// Search downwards
						FindReplace.Singleton.SearchUp = false;
						// FindWhat is not restored afterwards. The selected text stays as the
						// search text for later find next or find previous commands.
						FindReplace.Singleton.FindWhat = stSelected;
						FindReplace.Singleton.FindNext();
					}
					finally {
						// A null previous filter is not written back, so the editor-only filter
						// stays active in that case.
						if (filter != null) {
							FindReplace.Singleton.Filter = filter;
						}
						FindReplace.Singleton.SearchUp = bSearchUp;
					}
				}
			}
		}

		/// <summary>
		/// Invoked when the command is added to the UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Provides the icon associated with the command.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// No icon is provided, so LargeIcon is null as well.
				return (null);
			}
		}

		/// <summary>
		/// Invoked when the command is removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// Specifies a Global Unique Identifier for the command category
		/// that this command belongs to.
		/// </summary>
		public Guid Category { get { return FindReplaceCommandCategory.TypeGuid; } }

		private static readonly string[] BATCH_COMMAND =
			new string[] { "edit", "findnextselected" };

		/// <summary>
		/// The textual command, including the command path, used in batch mode.
		/// </summary>
		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}
}
