/*
 * Builds a serializable snapshot of a node's cells. For each model column, a TreeTableViewCellInfo
 * picks a column-info shape from that column's renderer, and the node-level info collects the
 * non-null results in column order. Only members marked DataMember are written, so the renderer,
 * node and column index stay out of the output.
 */
using System.Runtime.Serialization;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	[DataContract]
	internal class TreeTableViewNodeInfo
	{
		[DataMember]
		internal LList<AbstractTreeTableViewColumnInfo> Columns = new LList<AbstractTreeTableViewColumnInfo>();

		public TreeTableViewNodeInfo(ITreeTableViewNode node, TreeTableView ttvControl)
		{
			ITreeTableModel model = ttvControl.Model;
			
			// Without a model, the snapshot has no columns.
			if (null != model)
			{
				for (int iCurInd = 0; iCurInd < model.ColumnCount; iCurInd++)
				{
					TreeTableViewCellInfo cellInfo = new TreeTableViewCellInfo(
						node,
						ttvControl,
						iCurInd);
					AbstractTreeTableViewColumnInfo columnInfo = cellInfo.GetColumnInfo;
					// A column with no renderer yields null and is skipped, so positions in
					// Columns need not match model column indices.
					if (columnInfo != null)
					{
						Columns.Add(columnInfo);
					}

				}
			}
		}
	}

	[DataContract]
	internal class TreeTableViewCellInfo
	{
		private readonly ITreeTableViewRenderer _renderer;
		private readonly ITreeTableViewNode _node;
		private readonly int _nColumn;
		[DataMember]
		internal AbstractTreeTableViewColumnInfo ColumnInfo;

		public bool ShouldSerializeColumnInfo()
		{
			return (ColumnInfo != null);
		}
		
		public TreeTableViewCellInfo(ITreeTableViewNode node, ITreeTableView ttvControl, int nColumn)
		{
			_node = node;
			_nColumn = nColumn;
			ITreeTableModel model = ttvControl.Model;
			
			if (null != model)
			{
				_renderer = model.GetColumnRenderer(nColumn);
				// Computed once here, so the serialized ColumnInfo reflects the cell at
				// construction time. It stays null when the view has no model.
				ColumnInfo = GetColumnInfo;
			}
		}

		public AbstractTreeTableViewColumnInfo GetColumnInfo
		{
			get
			{
				if (null == _renderer)
				{
					return null;
				}

				// The ITreeTableViewRenderer3 check comes first, so a renderer that implements it
				// gets the renderer-defined form even if it is also one of the concrete types
				// below.
				if (_renderer is ITreeTableViewRenderer3)
				{
					return new SpecificTreeTableViewColumnInfo(
						_renderer as ITreeTableViewRenderer3,
						_node,
						_nColumn);
				}
				else if (_renderer is IconLabelTreeTableViewRenderer)
				{
					return new IconLabelTreeTableViewColumnInfo(
						_node.CellValues[_nColumn] as IconLabelTreeTableViewCellData);
				}
				else if (_renderer is LabelTreeTableViewRenderer)
				{
					return new LabelTreeTableViewColumnInfo(
						_renderer.GetStringRepresentation(_node, _nColumn));
				}
				else if (_renderer is CheckBoxTreeTableViewRenderer)
				{
					// Expects the cell value at this column to be a bool; the unboxing cast
					// depends on it.
					return new CheckBoxTreeTableViewColumnInfo((bool)_node.CellValues[_nColumn]);
				}
				else
				{
					return new GeneralTreeTableViewColumnInfo(
						_renderer.GetStringRepresentation(_node, _nColumn));
				}
			}
		}
	}
}
