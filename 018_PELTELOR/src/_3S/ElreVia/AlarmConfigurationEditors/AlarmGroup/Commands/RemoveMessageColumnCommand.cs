/*
 * Context-menu command, also run as the batch command AlarmConfig RemoveMessageColumn, that
 * removes the message column holding the focus in the active alarm group editor. The message index
 * comes from the focused table column through the shared column lookup. That index both enables
 * the command and is passed to the controller's RemoveMessage.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{55FF7EF1-F578-4A3B-AEBE-769818F63C3F}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
	internal sealed class RemoveMessageColumnCommand : AbstractContextMenuCommand
	{
		private static readonly String[] BATCH_COMMAND = new String[] { "AlarmConfig", "RemoveMessageColumn" };

		public override String[] BatchCommand { get { return BATCH_COMMAND; } }
		public override String Description { get { return Strings.RemoveMessageColumnCommandDescription; } }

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

		public override bool Enabled
		{
			get
			{
				// Enabled only for message indices of 2 or more. Index -1 (no active alarm group
				// editor) and indices 0 and 1 keep the command disabled.
				return 2 <= GetSelectedMessageColumnIndex();
			}
		}

		public override void ExecuteBatch(String[] arguments)
		{
			AlarmGroupObjectEditorController controller = AlarmConfigurationEditors.Common.Utils.GetAlarmGroupObjectEditorController();
			if (null != controller)
			{
				// The index is read afresh from the focused column at execution time and passed on
				// unchanged.
				int nWhichCulture = GetSelectedMessageColumnIndex();
				controller.RemoveMessage(nWhichCulture);
			}
		}

		public override String Name
		{
			get { return Strings.RemoveMessageColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("RemoveMessageColumnSmall"); }
		}

		/// <summary>
		/// An out parameter must always be assigned, so the -1 start value survives only when the
		/// view checks fail. Otherwise IsMessageColumn's out value is returned whatever its boolean
		/// result.
		/// </summary>
		private int GetSelectedMessageColumnIndex()
		{
			int nIndex = -1;
			if (null != APEnvironment.Engine.Frame &&
				null != APEnvironment.Engine.Frame.EditorViewInFront &&
				APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
			{
				AlarmGroupObjectEditorView view = APEnvironment.Engine.Frame.EditorViewInFront as AlarmGroupObjectEditorView;
				if (null != view)
				{
					int nColumnIndex = view.FocussedTableColumnIndex;
					AlarmConfigurationEditors.Common.Utils.AlarmColumnLookup.IsMessageColumn(nColumnIndex, out nIndex);
				}
			}
			return nIndex;
		}
	}
}
