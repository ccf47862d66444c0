/*
 * Implements the "file close" batch command, which closes the primary project through
 * FileCommandHelper. It is enabled only while a primary project exists, takes no arguments, and is
 * hidden in context menus.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FileCommands.Properties;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_close_project.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/close_project.htm")]
	public class FileCloseCommand : IStandardCommand, ICommand
	{
		private static readonly string[] BATCH_COMMAND = new string[2] { "file", "close" };

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public string[] BatchCommand => BATCH_COMMAND;

		public Guid Category => FileCommandCategory.Guid;

		public string Description => Resources.FileCloseDescription;

		public bool Enabled => APEnvironment.Engine.Projects.PrimaryProject != null;

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			// CreateBatchArguments returns an empty array, so only calls built by hand can fail
			// this check.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}
			FileCommandHelper.CloseProject(true);
		}

		public Icon LargeIcon => null;

		public string Name => Resources.FileCloseName;

		public Icon SmallIcon => null;

		public string ToolTipText => Name;

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <summary>
		/// An empty array, not null, so the command still runs and passes the zero-argument check
		/// in ExecuteBatch.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}
}
