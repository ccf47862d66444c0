/*
 * Label renderer for alarm group table columns that enforces a minimum column width and greys out
 * its text. The text turns dark gray when the model's text list adapter is unavailable or when the
 * renderer is created with bShowDisabled.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	internal sealed class MinimumWidthDisablingLabelTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
	{
		private readonly int _iMinWidth;
		private readonly IAlarmGroupObjectModel _alarmGroupObjectModel;
		private readonly bool _bShowDisabled;

		internal MinimumWidthDisablingLabelTreeTableViewRenderer(int iMinWidth, IAlarmGroupObjectModel alarmGroupObjectModel, bool bShowDisabled = false) : base(false)
		{
			_iMinWidth = iMinWidth;
			_alarmGroupObjectModel = alarmGroupObjectModel;
			_bShowDisabled = bShowDisabled;
		}

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// A stored column width takes precedence and is returned without applying the minimum.
			if (IsStoredColumnWidthAvailable(node, nColumnIndex))
			{
				return base.GetPreferredWidth(node, nColumnIndex, g);
			}
			int nPreferredWidth = base.GetPreferredWidth(node, nColumnIndex, g);
			// Otherwise, the preferred width is raised to at least the minimum; for example, 40
			// with a minimum of 60 gives 60.
			if (_iMinWidth < nPreferredWidth)
			{
				return nPreferredWidth;
			}
			return _iMinWidth;
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (!_alarmGroupObjectModel.TextListAdapter.Available || _bShowDisabled)
			{
				return new SolidBrush(Color.DarkGray);
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
