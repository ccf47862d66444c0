/*
 * Context-menu command, also run as the batch command AlarmConfig AddMessageColumn, that asks the
 * alarm group editor's controller to add a message column. It is offered only in a context menu
 * whose active view is an alarm group editor.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{6676BF55-D697-4F23-98F6-9458CA36E91E}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
	internal sealed class AddMessageColumnCommand : AbstractContextMenuCommand
	{
		private static readonly String[] BATCH_COMMAND = new String[] { "AlarmConfig", "AddMessageColumn" };

		public override String[] BatchCommand { get { return BATCH_COMMAND; } }
		public override String Description { get { return Strings.AddMessageColumnCommandDescription; } }

		/// <summary>
		/// The front editor view must also be the active view; otherwise a context menu of another
		/// window would offer this command.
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
		/// The arguments are ignored, and with no controller found the call does nothing.
		/// </summary>
		public override void ExecuteBatch(String[] arguments)
		{
			AlarmGroupObjectEditorController controller = AlarmConfigurationEditors.Common.Utils.GetAlarmGroupObjectEditorController();
			if (null != controller)
			{
				controller.AddMessage();
			}
		}

		public override String Name
		{
			get { return Strings.AddMessageColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AddMessageColumnSmall"); }
		}
	}
}
