using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Renderer
{
	/// <summary>
	/// Draws the template and group columns with an icon and name, and marks problem cells.
	/// </summary>
	internal sealed class AlarmGroupTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
	{
		internal AlarmGroupTreeTableViewRenderer (int iMinWidth, bool bDisabled) : base (iMinWidth, bDisabled)
		{
		}

		internal AlarmGroupTreeTableViewRenderer (int iMinWidth, bool bDisabled, System.Drawing.Bitmap icon)
			: base(iMinWidth, bDisabled, icon)
		{
		}

		/// <summary>
		/// Column 2 is a problem when its value is not an adapter or the adapter is not Available.
		/// Column 1 is flagged only when the node has more than one template to choose from. Every
		/// other column never reports a problem here.
		/// </summary>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			if (nColumnIndex == 2)
			{
				//node.CellValues[nColumnIndex] can be null if the global alarm group was deleted in the parameterized form.
				var anyIAlarmGroupReview = node.CellValues[nColumnIndex] as IAlarmGroupAdapter;
				if (anyIAlarmGroupReview == null)
					return true;

				return (!anyIAlarmGroupReview.Available);
			}
			else if (nColumnIndex == 1)
			{
				//return only true when multiple templates available.
				var treeTableView = node.View;
				if (treeTableView.Model is InstanceAlarmModel)
				{
					var nodeAlarmInstance = treeTableView.GetModelNode(node) as InstanceAlarmNodeBase;
					return (nodeAlarmInstance.HasMultipleAlarmGroupTemplates());
				}
				return false;
			}
			return (false);
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (nColumnIndex == 2)
			{
				TreeTableView view = ((node != null) ? node.View : null);
				if ((view != null) && (g != null))
					DrawCellAlarmGroup(node, nColumnIndex, g, view, false); //alarm group instances don't show the problem icon; only green text or an underlined red text
			}
			else if (nColumnIndex == 1)
			{
				//alarm group templates show the problem icon; only when multiple templates available
				TreeTableView view = ((node != null) ? node.View : null);
				if ((view != null) && (g != null))
					DrawCellAlarmGroup(node, nColumnIndex, g, view, true);
			}
			else
				DrawCellProblemIndicating(node, nColumnIndex, g);
		}

		private void DrawCellAlarmGroup(TreeTableViewNode node, int nModelColumnIndex, Graphics g,
			TreeTableView view, bool iconAtProblem)
		{
			var valueFromNode = node.CellValues[nModelColumnIndex];
			IAlarmGroupAdapter acr = valueFromNode as IAlarmGroupAdapter;
			if (acr != null)
			{
				Rectangle rt = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Text);
				Icon icon = null;
				// For column 2, a group with a problem is drawn without its icon, so the text
				// starts at the left edge. Column 1 always draws the icon.
				if( iconAtProblem || !ExistsProblem( node, nModelColumnIndex ) ) //drawing the icon is controlled via a bool
					icon = acr.Icon;
				using (Brush brush = GetForeColorBrush(node, nModelColumnIndex))
				{
					string sTruncated = GetTruncatedText(view, node, nModelColumnIndex, rt.Width);

					if (icon == null)
						g.DrawString(sTruncated, view.Font, brush, rt.Left, rt.Top);
					else
					{
						g.DrawIcon(icon, rt.Left, rt.Top);
						// The text is shifted right by the icon width so it does not overlap the
						// icon.
						g.DrawString(sTruncated, view.Font, brush, rt.Left + icon.Size.Width, rt.Top);
					}
				}

				DrawCellProblemIndicating(node, nModelColumnIndex, g);
			}
		}

		protected override string ConvertToString(object value)
		{
			IAlarmGroupAdapter acr = value as IAlarmGroupAdapter;
			if (acr == null)
				return base.ConvertToString(value);

			return acr.Name;
		}

		protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (nColumnIndex == 1 ) {
				return GetForeColorBrushNormal(node, nColumnIndex); //Templates are never red
			}

			return base.GetForeColorBrush (node, nColumnIndex);
		}
	}
}
