/*
 * Context-menu command with two fixed subcommands, the localized select and unselect texts, that
 * switches the create-alarm setting through the alarm manager editor controller. The chosen text
 * travels from CreateBatchArguments as the sole batch argument. ExecuteBatch turns it back into a
 * bool by comparing it with the Select text. Visibility follows the same context-menu rule as the
 * alarm group command.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Commands
{
	[TypeGuid("{FA3BD639-8F34-4B6B-AC68-7D86402305BD}")]
	internal sealed class ToggleCreateCommand : IListCommand
	{
		/// <summary>
		/// Display texts set per instance; ExecuteBatch compares incoming arguments against Select,
		/// so changing either field changes how later arguments are read.
		/// </summary>
		public string Select = Strings.ToggleCreateCommandStateSelect;
		public string Unselect = Strings.ToggleCreateCommandStateUnselect;

		#region IListCommand Member
		public string[] Subcommands
		{
			get
			{
				return new string[] { Select, Unselect };
			}
		}

		/// <summary>
		/// Index 0 gives [Select], index 1 gives [Unselect], and any index of 2 or more gives an
		/// empty array.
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
				return new string[] { "AlarmInstance", "ToggleCreateAlarmCommand" };
			}
		}

		public string Description
		{
			get
			{
				return Strings.ToggleCreateCommandDescription;
			}
		}

		public string Name
		{
			get
			{
				return Strings.ToggleCreateCommandName;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return null;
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
				return Strings.ToggleCreateCommandDescription;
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
			// String equality by value: exactly the Select text maps to true, and any other text,
			// including Unselect, maps to false.
			bool asSelect = (arguments[0] == Select) ? true : false;
			AlarmInstanceUtilities.GetAlarmManagerObjectEditorController()
				.ExecuteCreateCommand(asSelect);
		}

		/// <summary>
		/// Visible only in a context menu whose frontmost editor view is the active view and is an
		/// AlarmManagerObjectEditorView.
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
