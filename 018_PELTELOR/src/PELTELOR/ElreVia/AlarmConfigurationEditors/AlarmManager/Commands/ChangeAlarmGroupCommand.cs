/*
 * Context-menu command that offers one subcommand per alarm group and, when one is picked, passes
 * that group's entry to the alarm manager editor controller. The subcommand list comes from
 * AlarmInstanceUtilities each time it is read. CreateBatchArguments wraps the chosen entry into a
 * one-element argument array, which ExecuteBatch later reads at index 0. IsVisible limits the
 * command to the alarm manager editor.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Commands
{
	[TypeGuid("{33206D5B-B4F3-4BC2-B19A-9BD3446C4BBE}")]
	internal sealed class ChangeAlarmGroupCommand : IListCommand
	{
		#region IListCommand Member

		/// <summary>
		/// Queried again on every read, so CreateBatchArguments resolves the index against the list
		/// as it is at that moment, not a stored copy.
		/// </summary>
		public string[] Subcommands
		{
			get
			{
				return AlarmInstanceUtilities.GetAllAlarmGroupObject();
			}
		}

		/// <summary>
		/// An index at or past the end yields an empty array; for example, index 1 with groups [G1,
		/// G2] yields [G2].
		/// </summary>
		public string[] CreateBatchArguments(int nIndex)
		{
			string[] asSubcommands = Subcommands;
			if (asSubcommands != null && nIndex < asSubcommands.Length)
				return new string[] { asSubcommands[nIndex] };

			return new string[] { };
		}

		#endregion

		#region Command Member

		public string[] BatchCommand
		{
			get
			{
				return new string[] { "AlarmInstance", "ChangeAlarmGroup" };
			}
		}

		public string Description
		{
			get
			{
				return Strings.ChangeAlarmGroupCommandDescription;
			}
		}

		public string Name
		{
			get
			{
				return Strings.ChangeAlarmGroupCommandName;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall");
			}
		}

		public Guid Category
		{
			get
			{
				return AlarmConfigurationEditors.Common.Utils.GetTypeGuid(typeof(AlarmConfigCommandCategory));

			}
		}

		public string ToolTipText
		{
			get
			{
				return Strings.ChangeAlarmGroupCommandDescription;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return null;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			AlarmInstanceUtilities.GetAlarmManagerObjectEditorController().ExecuteChangeAlarmGroupCommand(arguments[0]);
		}

		/// <summary>
		/// True only in a context menu whose frontmost editor view is also the active view and is
		/// an AlarmManagerObjectEditorView; a call with bContextMenu false always gets false.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			bool bVisible = false;
			if ((bContextMenu == true) && (APEnvironment.Engine.Frame != null) && (APEnvironment.Engine.Frame.EditorViewInFront != null) && (APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView))
				bVisible = (APEnvironment.Engine.Frame.EditorViewInFront is AlarmManagerObjectEditorView);

			return bVisible;
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		#endregion
	}
}
