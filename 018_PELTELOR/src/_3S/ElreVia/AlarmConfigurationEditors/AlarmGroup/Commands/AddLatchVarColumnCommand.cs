/*
 * Context-menu command that adds a latch variable column to the alarm group editor. It can also be
 * run as the batch command AlarmConfig AddLatchVarColumn. IsVisible decides whether the menu
 * offers it. ExecuteBatch fetches the editor controller through the shared Utils helper and asks
 * it to add the latch variable.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{D883C5F7-2E05-4B16-B0C9-CA36F1DA2B80}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
	internal sealed class AddLatchVarColumnCommand : AbstractContextMenuCommand
	{
		/// <summary>
		/// Command path under which the batch interface reaches this command.
		/// </summary>
		private static readonly String[] BATCH_COMMAND = new String[] { "AlarmConfig", "AddLatchVarColumn" };

		public override String[] BatchCommand { get { return BATCH_COMMAND; } }
		public override String Description { get { return Strings.AddLatchVarColumnCommandDescription; } }

		/// <summary>
		/// True only for a context menu, and only when the editor view in front is also the active
		/// view and is an alarm group editor. A missing frame or view gives false.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			bool bVisible = false;
			if (bContextMenu &&
				null != APEnvironment.Engine.Frame &&
				null != APEnvironment.Engine.Frame.EditorViewInFront &&
				APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
			{
				bVisible = APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView;
			}
			return bVisible;
		}

		/// <summary>
		/// The arguments are ignored, and nothing happens when no controller is found.
		/// </summary>
		public override void ExecuteBatch(String[] arguments)
		{
			AlarmGroupObjectEditorController controller = AlarmConfigurationEditors.Common.Utils.GetAlarmGroupObjectEditorController();
			if (null != controller)
			{
				controller.AddLatchVariable();
			}
		}

		public override String Name
		{
			get { return Strings.AddLatchVarColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AddLatchVarColumnSmall"); }
		}

		#region utility methods

		/// <summary>
		/// Returns the front view's controller when that view is an alarm group editor, else null.
		/// Unlike IsVisible, it does not require that view to be the active one.
		/// </summary>
		private AlarmGroupObjectEditorController GetController()
		{
			AlarmGroupObjectEditorController controller = null;
			if (null != APEnvironment.Engine.Frame &&
				null != APEnvironment.Engine.Frame.EditorViewInFront &&
				APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView)
			{
				controller = ((AlarmGroupObjectEditorView)(APEnvironment.Engine.Frame.EditorViewInFront)).GetController();
			}
			return controller;
		}

		#endregion
	}
}
