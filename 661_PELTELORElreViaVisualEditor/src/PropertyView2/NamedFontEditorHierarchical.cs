using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	/// <summary>
	/// Editor for NamedFont properties in a TreeTableView.
	/// </summary>
	public class NamedFontEditorHierarchical : NamedFontEditorBase, ITreeTableViewEditor
	{
		/// <summary>
		/// Creates an instance of <see cref="NamedFontEditorHierarchical"/>.
		/// </summary>
		/// <param name="namedFonts">Named fonts to load into the name dropdown in the property view control.</param>
		public NamedFontEditorHierarchical(IEnumerable<INamedFontDescription> namedFonts)
			: base(namedFonts) { }

		#region ITreeTableViewEditor Members

		/// <summary>
		/// Gets the control to use during editing on a node.
		/// </summary>
		/// <param name="node">The node to edit.</param>
		/// <param name="nColumnIndex">The property column index (sub item).</param>
		/// <param name="cImmediate">Immediately after setting the edit mode a key pressed can be received, that causes immediately editing with such key pressed (0 for mouse/F2-pressed edit call).</param>
		/// <param name="bEditComplete">True when editing is already complete and should not be shown, else false.</param>
		/// <returns>A control to edit the current node and property.</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The node and its view are both dereferenced later when reading the font, bounds and
			// window, so they are required here.
			if (node == null) throw new ArgumentNullException("node");
			if (node.View == null) throw new ArgumentException("The node is not associated with a view.");

			// The node and column are wrapped so the base class can pass them back to the
			// overrides below as opaque cell data.
			return DoBeginEdit(new NodeIndexCellData(node, nColumnIndex));
		}

		/// <summary>
		/// Transfers data from a control to a treetableview node.
		/// </summary>
		/// <param name="node">The node to edit.</param>
		/// <param name="control">The control, which has been created by the base or overloaded class.</param>
		/// <returns>Transferred data, returned by the control.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return DoAcceptEdit(control);
		}

		/// <summary>
		/// Specifies if the property is directly editable on the first click of the mouse.
		/// </summary>
		/// <param name="node">The node of the required property.</param>
		/// <param name="nColumnIndex">The property column index (sub item).</param>
		/// <returns>True if property is directly editable.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// Editing never starts on the first click.
			return false;
		}

		#endregion

		#region NamedFontEditorBase Members

		/// <summary>
		/// The overrides below return null, an empty rectangle or do nothing when the cell data is
		/// not a NodeIndexCellData.
		/// </summary>
		protected override IFontDescription GetFont(object nodeCellData)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				// Throws InvalidCastException if the cell value is not an IFontDescription.
				return (IFontDescription)data.Node.CellValues[data.ColumnIndex];
			}
			else
			{
				return null;
			}
		}

		protected override Rectangle GetBounds(object nodeCellData)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				return data.Node.GetBounds(data.ColumnIndex, CellBoundsPortion.Text);
			}
			else
			{
				return Rectangle.Empty;
			}
		}

		protected override Font GetViewFont(object nodeCellData)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				return data.Node.View.Font;
			}
			else
			{
				return null;
			}
		}

		protected override void EndEdit(object nodeCellData)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				// Ends editing on this cell; the second argument is passed as true.
				data.Node.EndEdit(data.ColumnIndex, true);
			}
		}

		protected override void SetValue(object nodeCellData, IFontDescription fontDescription)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				// The value is written through the model node instead of the view node.
				data.Node.View.GetModelNode(data.Node).SetValue(data.ColumnIndex, fontDescription);
			}
		}

		protected override IWin32Window GetViewAsWindow(object nodeCellData)
		{
			NodeIndexCellData data = nodeCellData as NodeIndexCellData;
			if (data != null)
			{
				return data.Node.View;
			}
			else
			{
				return null;
			}
		}

		#endregion

		/// <summary>The edited cell of the tree table: its node and column, the cell data the base's hooks take.</summary>
		private sealed class NodeIndexCellData
		{
			internal NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
			{
				Node = node;
				ColumnIndex = nColumnIndex;
			}

			internal TreeTableViewNode Node { get; private set; }

			internal int ColumnIndex { get; private set; }
		}
	}
}
