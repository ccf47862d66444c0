/*
 * Feeds a tree table view with a flat list of metric rows. The constructor defines the name,
 * active, lower limit and upper limit columns. Refill rebuilds the rows with one MetricConfigNode
 * per metric. Save, Print and WriteXml walk the root nodes in order and hand the work to each
 * node.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	public class MetricsConfigModel: AbstractTreeTableModel
	{
		private TreeTableView _treeTableView = null;

		public MetricsConfigModel(TreeTableView treeTableView)
		{
			this._treeTableView = treeTableView;
			// The last argument sets whether the column is editable, and only the name column is
			// read-only.
			this.UnderlyingModel.AddColumn(Strings.Metric, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Active, HorizontalAlignment.Left,
				SeveralCheckedStatesTreeTableViewRenderer.CheckBox, SeveralCheckStatesEditor.Checkbox, true);
			this.UnderlyingModel.AddColumn(Strings.LowerLimit, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			this.UnderlyingModel.AddColumn(Strings.UpperLimit, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		public void Refill(List<IStandardMetric> alMetrics)
		{
			// Updates to the view are suspended for the whole rebuild, and the finally block
			// resumes them even if adding nodes or sizing columns throws.
			this._treeTableView.BeginUpdate();
			try
			{
				this.UnderlyingModel.ClearRootNodes();

				MetricConfigNode first = null;
				foreach (IStandardMetric metric in alMetrics)
				{
					MetricConfigNode node = new MetricConfigNode(this, metric);
					this.UnderlyingModel.AddRootNode(node);

					if (first == null)
						first = node;
				}

				// If the list is empty, no row is selected.
				if (first != null)
				{
					TreeTableViewNode view = this._treeTableView.GetViewNode(first);
					view.Selected = true;
					view.Focus(0);
				}

				int width = this._treeTableView.Width;
				// Splits the view width 50/10/20/20 percent and subtracts 4 pixels from each
				// column, so a width of 500 gives 246, 46, 96 and 96. Integer division drops the
				// remainder first, so a width of 509 gives the same widths.
				_treeTableView.Columns[0].Width = (width / 10) * 5 - 4;
				_treeTableView.Columns[1].Width = (width / 10) * 1 - 4;
				_treeTableView.Columns[2].Width = (width / 10) * 2 - 4;
				_treeTableView.Columns[3].Width = (width / 10) * 2 - 4;
			}
			finally
			{
				this._treeTableView.EndUpdate();
			}
		}

		public void Save(IOptionKey key)
		{
			// Each root node is cast to MetricConfigNode, which is the only node type Refill adds.
			for (int i = 0; i < Sentinel.ChildCount; i++)
				(Sentinel.GetChild(i) as MetricConfigNode).Save(key);
		}

		public void Print(List<string> stlLines)
		{
			stlLines.Add(System.Environment.NewLine);
			stlLines.Add(Strings.Metrics + ": ");
			for (int i = 0; i < Sentinel.ChildCount; i++)
				(Sentinel.GetChild(i) as MetricConfigNode).Print(stlLines);
		}

		public void WriteXml(XmlTextWriter xmlWriter)
		{
			for (int i = 0; i < Sentinel.ChildCount; i++)
				(Sentinel.GetChild(i) as MetricConfigNode).WriteXml(xmlWriter);
		}
	}
}
