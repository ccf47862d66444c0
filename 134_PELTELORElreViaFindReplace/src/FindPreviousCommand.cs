using System;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{E62DDD24-032B-4928-84AB-F4FA9FE6DA02}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find_previous.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Find_Previous.htm")]
	public class FindPreviousCommand : IStandardCommand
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
					"FindPrevious_Description");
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
					"FindPrevious_Name");
			}
		}

		/// <summary>
		/// Whether the command is enabled or not.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// The command needs an interactive frame and a non-empty search text left by an
				// earlier search.
				return (APEnvironment.Engine.Frame != null
					&& FindReplace.Singleton.FindWhat != null
					&& FindReplace.Singleton.FindWhat.Length > 0);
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

			// Remember the search direction:
			bool bSearchUp = FindReplace.Singleton.SearchUp;
			try {
				// Find previous runs the same FindNext routine with the direction forced upwards.
				FindReplace.Singleton.SearchUp = true;
				FindReplace.Singleton.FindNext();
			}
			finally {
				// The user's direction is restored even when FindNext throws, so the panel setting
				// does not change.
				FindReplace.Singleton.SearchUp = bSearchUp;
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
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.FindReplace.Resources.FindPreviousSmall.ico");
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
			new string[] { "edit", "findprevious" };

		/// <summary>
		/// The textual command, including the command path, used in batch mode.
		/// </summary>
		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}
}
