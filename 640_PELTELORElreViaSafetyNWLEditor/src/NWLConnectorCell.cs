/*
 * Connector cells of a network editor grid, one subclass per connector kind, decide through
 * AcceptDropAt which dragged objects may be dropped at which position relative to the cell:
 * toolbox items, box-tree nodes, operands and variable-name strings. Each AcceptDropAt tests its
 * conditions in order and returns true at the first match, otherwise false. NWLBoxConnectorCell
 * also picks the drop position under the pointer and paints markers for the positions it accepts,
 * highlighting the one the pointer is in. NWLMainConnectorCell paints its line from the online
 * value. The capability flags (AcceptsBox, AcceptsContact and so on) come from the shared base
 * class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ToolBox;

using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Connector of a box: accepts most drops Inside, and a toolbox Input item Up only when
	/// AllowInputBefore is set.
	/// </summary>
	internal class NWLBoxConnectorCell : AbstractNWLConnectorCell
	{
		public NWLBoxConnectorCell(long lItemId, bool bInput, int nIndex)
			: base(lItemId, bInput, nIndex)
		{
		}
		/// <summary>
		/// When true, OnPaintCellLayer draws a double-headed horizontal arrow across the cell.
		/// </summary>
		public bool Reference
		{
			get; set;
		}
		/// <summary>
		/// Gates the Up drop of the toolbox Input item in AcceptDropAt.
		/// </summary>
		public bool AllowInputBefore
		{
			get; set;
		}
		public bool AllowSetOutput
		{
			get; set;
		}
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			// A selected cell paints on a fixed pinkish background, and its foreground is a darker
			// shade of that background.
			Color backColor = Selected ? Color.FromArgb(247, 226, 234) : BackColor;
			Color foreColor = Selected ? ControlPaint.Dark(backColor) : ForeColor;
			if (Reference)
			{
				Pen pen = PaintObjects.GetAnyPen(foreColor, 1);
				// The arrow sits 4 px above the vertical middle, with 2 px heads at both ends; for
				// Top 100 and Height 20 the middle is 110, the shaft is at y 106 and the heads
				// reach 104 and 108.
				int top = AbsoluteBounds.Top + AbsoluteBounds.Height / 2;
				e.Graphics.DrawLine(pen, AbsoluteBounds.Left, top - 4, AbsoluteBounds.Right, top - 4);
				e.Graphics.DrawLine(pen, AbsoluteBounds.Left, top - 4, AbsoluteBounds.Left + 2, top - 6);
				e.Graphics.DrawLine(pen, AbsoluteBounds.Left, top - 4, AbsoluteBounds.Left + 2, top - 2);
				e.Graphics.DrawLine(pen, AbsoluteBounds.Right, top - 4, AbsoluteBounds.Right - 2, top - 6);
				e.Graphics.DrawLine(pen, AbsoluteBounds.Right, top - 4, AbsoluteBounds.Right - 2, top - 2);
			}
		}
		/// <summary>
		/// Up is tested before Inside, so where both regions contain the point Up wins; a null
		/// object gets Pos.None.
		/// </summary>
		public override Pos GetDropPosition(object objectToDrop, Point p)
		{
			if (objectToDrop == null)
				return Pos.None;
			Rectangle r;
			if (AcceptDropAt(objectToDrop, Pos.Up) && Contains(Pos.Up, p, out r))
			{
				return Pos.Up;
			}
			if (AcceptDropAt(objectToDrop, Pos.Inside) && Contains(Pos.Inside, p, out r))
			{
				return Pos.Inside;
			}
			return Pos.None;
		}
		public override void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint)
		{
			Rectangle r;
			// Each accepted branch below overwrites this start value with its own size.
			int size = AbsoluteBounds.Height / 4 + 2;
			if (AcceptDropAt(dropObj, Pos.Up))
			{
				// Triangle marker: for Height 24, size is 5, or 6 under the pointer; the points
				// are (x, bottom-2), (x+size, bottom-2-2*size) and (x+2*size, bottom-2), with x
				// one pixel further left when highlighted, so the active marker is drawn larger.
				size = AbsoluteBounds.Height / 6 + 1;
				bool within = Contains(Pos.Up, dropPoint, out r);
				if (within)
					++size;
				Point[] points = new Point[3];
				points[0].X = r.Left + 2;
				if (within)
					--points[0].X;
				points[0].Y = r.Bottom - 2;
				points[1].X = points[0].X + size;
				points[1].Y = points[0].Y - 2 * size;
				points[2].X = points[1].X + size;
				points[2].Y = points[0].Y;
				// In the safety editor the adapter may reshape the triangle before it is drawn.
				if (Ad.IsSafetyEditor)
				{
					Adapter.ModifyTriangle(ref points[0], ref points[1], ref points[2], Pos.Up);
				}
				Brush brush = Brushes.LightGray;
				if (within)
				{
					brush = Brushes.LightGreen;
					--size;
				}
				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(Pens.Black, points);
			}
			if (AcceptDropAt(dropObj, Pos.Inside))
			{
				// Rhombus marker around the vertical middle of r: left, top, right, bottom; for
				// Height 24 the half-diagonal is 7, or 8 under the pointer.
				size = AbsoluteBounds.Height / 4 + 1;
				bool within = Contains(Pos.Inside, dropPoint, out r);
				if (within)
					++size;
				Point[] points = new Point[4];
				points[0].X = r.Left;
				if (within)
					--points[0].X;
				points[0].Y = r.Top + r.Height / 2;
				points[1].X = points[0].X + size;
				points[1].Y = points[0].Y - size;
				points[2].X = points[1].X + size;
				points[2].Y = points[0].Y;
				points[3].X = points[1].X;
				points[3].Y = points[0].Y + size;
				if (Ad.IsSafetyEditor)
				{
					Adapter.ModifyRhombus(ref points[0], ref points[1], ref points[2], ref points[3]);
				}
				Color color = Color.LightGray;
				if (within)
					color = Color.LightGreen;
				Brush brush = PaintObjects.GetBrush(color);

				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(Pens.Black, points);
			}
		}
		public override bool AcceptDropAt(object o, Pos pos)
		{
			if (o != null)
			{
				// ed is null when the parent is not an NWLEditor; the string branch then passes
				// Guid.Empty.
				NWLEditor ed = Control.Parent as NWLEditor;
				if (o is IToolBoxItem)
				{
					IToolBoxItem item = o as IToolBoxItem;
					if (item == null)
						return false;

					// Branches go only on an output connector of a network that is not read-only,
					// and only while AcceptsBranch is set.
					if (pos == Pos.Inside && (item == NWLToolBoxItem.Branch || item == NWLToolBoxItem.LDBranch) &&
						!(TopLevelParent as NWLNetworkCell).IsReadOnly && !Input && AcceptsBranch)
						return true;
					// Toolbox items whose category is not an NWL toolbox category are accepted
					// Inside like boxes.
					if (pos == Pos.Inside && AcceptsBox && !NWLToolBoxCategory.IsNWLToolBoxCatecory(item.Category))
						return true;
					NWLToolBoxItem nwlItem = o as NWLToolBoxItem;
					if (pos == Pos.Inside && AcceptsBox && nwlItem != null && nwlItem.IsBox)
						return true;
					if (pos == Pos.Inside && AcceptsAssignment && item == NWLToolBoxItem.Assignment)
						return true;
					if (pos == Pos.Inside && AcceptsCoil &&
						(item == NWLToolBoxItem.Coil || item == NWLToolBoxItem.CoilReset || item == NWLToolBoxItem.CoilSet))
						return true;
					// Contacts need IsBoolean to be known and true; a null IsBoolean rejects them.
					if (pos == Pos.Inside && AcceptsContact && (IsBoolean.HasValue && IsBoolean.Value &&
						(item == NWLToolBoxItem.Contact || item == NWLToolBoxItem.ContactNegated)))
						return true;
					if (pos == Pos.Up && item == NWLToolBoxItem.Input && AllowInputBefore)
						return true;
					// Branch points work in two steps: with no start point yet the cell accepts if
					// AcceptsBranchStart; once a start exists the cell must be a PossibleEndPoint
					// and AcceptsBranchEnd. Without an editor the drop is rejected.
					if (pos == Pos.Inside && o == NWLToolBoxItem.LDBranchPoint)
					{
						NWLCurrentSelection selection = null;
						if (ed != null)
						{
							selection = ed.BranchStartPoint;

							if (selection == null)
								return AcceptsBranchStart;

							if (!PossibleEndPoint)
								return false;
							if (AcceptsBranchEnd)
								return true;
						}
					}
				}
				else if (o is IBoxTree)
				{
					IBoxTree boxTree = o as IBoxTree;
					// Dragging a connector cell reorders connectors: it is accepted only Inside a
					// connector of the same item and side at another index. Other tree kinds are
					// not checked while such a cell is being dragged.
					if (ed != null && ed.DraggedCell is NWLBoxConnectorCell)
					{
						NWLBoxConnectorCell obj = ed.DraggedCell as NWLBoxConnectorCell;
						if (obj.ItemId == ItemId && obj.Input == Input && obj.Index != Index && pos == Pos.Inside)
							return true;
					}
					else if (boxTree is IBoxTreeOperand)
					{
						if (pos == Pos.Inside && AcceptsContact)
						{
							return true;
						}
					}
					else if (boxTree is IBoxTreeBox)
					{
						if (pos == Pos.Inside && AcceptsBox)
						{
							return true;
						}
					}
				}
				else if (o is string)
				{
					IType type;
					// A string is treated as a variable name; user-defined types are accepted
					// Inside like boxes, and BOOL only on an input connector in ITL view.
					string varName = Common.GetVariableToDeclare(ed == null ? Guid.Empty : ed.ObjectGuid, o as string, out type);
					if (!string.IsNullOrEmpty(varName) && type != null)
					{
						if (type.Class == TypeClass.Userdef)
						{
							if (pos == Pos.Inside && AcceptsBox)
								return true;
						}
						else if (type.Class == TypeClass.Bool)
						{
							if (Input && pos == Pos.Inside && ed != null && ed.View == NWLDisplayMode.ITL)
								return true;
						}
					}
				}
			}
			return false;
		}

		public override bool CanDelete
		{
			get
			{
				bool b = base.CanDelete;
				return b;
			}
			set
			{
				base.CanDelete = value;
			}
		}
		public override bool UserCanSelect
		{
			get
			{
				// In the safety editor every box connector is selectable, whatever the base class
				// says.
				if (Ad.IsSafetyEditor)
				{
					return true;
				}
				return base.UserCanSelect;
			}
		}
	}
	/// <summary>
	/// Connector of a branch: accepts toolbox items only when they are NWLToolBoxItem, and tree
	/// nodes and operands Inside without checking the Accepts flags.
	/// </summary>
	internal class NWLBranchConnectorCell : AbstractNWLConnectorCell
	{
		public NWLBranchConnectorCell(long lItemId, bool bInput, int nIndex)
			: base(lItemId, bInput, nIndex)
		{
		}

		public override bool AcceptDropAt(object o, Pos pos)
		{
			if (o != null)
			{
				if (o is IToolBoxItem)
				{
					NWLToolBoxItem item = o as NWLToolBoxItem;
					if (item == null)
						return false;
					if (pos == Pos.Inside && AcceptsBox && item.IsBox)
						return true;
					if (pos == Pos.Inside && AcceptsContact && (item == NWLToolBoxItem.Contact || item == NWLToolBoxItem.ContactNegated))
						return true;
					if (pos == Pos.Inside && AcceptsAssignment && (item == NWLToolBoxItem.Coil || item == NWLToolBoxItem.CoilSet || item == NWLToolBoxItem.CoilReset ||
						item == NWLToolBoxItem.Assignment))
						return true;
					if (pos == Pos.Inside && AcceptsJump && item == NWLToolBoxItem.Jump)
						return true;
					if (pos == Pos.Inside && AcceptsReturn && item == NWLToolBoxItem.Return)
						return true;
					// Up and Down take new branches above or below, unless the network is
					// read-only.
					if ((pos == Pos.Up || pos == Pos.Down) && !(TopLevelParent as NWLNetworkCell).IsReadOnly &&
						(item == NWLToolBoxItem.Branch || item == NWLToolBoxItem.LDBranch))
						return true;
				}
				else if (o is IBoxTree)
				{
					IBoxTree boxTree = o as IBoxTree;
					if (boxTree is IBoxTreeOperand)
					{
						if (pos == Pos.Inside)
						{
							return true;
						}
					}
					else if (boxTree is IBoxTreeBox)
					{
						if (pos == Pos.Inside)
						{
							return true;
						}
					}
				}
				else if (o is IOperand)
				{
					if (pos == Pos.Inside)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Connector of an operand: the only drop it accepts is a branch Inside, on an output
	/// connector, in a network that is not read-only, while AcceptsBranch is set.
	/// </summary>
	internal class NWLOperandConnectorCell : AbstractNWLConnectorCell
	{
		public NWLOperandConnectorCell(long lItemId, bool bInput, int nIndex)
			: base(lItemId, bInput, nIndex)
		{
		}

		public override bool AcceptDropAt(object o, Pos pos)
		{
			if (o != null)
			{
				if (o is IToolBoxItem)
				{
					NWLToolBoxItem item = o as NWLToolBoxItem;
					if (item == null)
						return false;
					if (pos == Pos.Inside && (item == NWLToolBoxItem.Branch || item == NWLToolBoxItem.LDBranch) &&
						!(TopLevelParent as NWLNetworkCell).IsReadOnly && !Input && AcceptsBranch)
						return true;
				}
			}
			return false;
		}
	}

	internal class NWLMainConnectorCell : AbstractNWLConnectorCell
	{
		/// <summary>
		/// The main connector is built from the item id alone, without side or index.
		/// </summary>
		public NWLMainConnectorCell(long lItemId)
			: base(lItemId)
		{
		}
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			Color backColor = Selected ? Color.FromArgb(247, 226, 234) : BackColor;
			Color foreColor = Selected ? ControlPaint.Dark(backColor) : ForeColor;
			Color lineColor = Selected ? ControlPaint.Dark(backColor) : ForeColor;
			int mid = AbsoluteBounds.Top + AbsoluteBounds.Height / 2;
			Pen pen = PaintObjects.GetAnyPen(foreColor, 1);
			int width = 1;
			// Online values widen the line to 3 px. Flow not reached paints gray, and inactive or
			// reached flow colours by value: zero gives a black line with a blue foreground,
			// nonzero the reverse. Other flow states keep the default colours at the wider width.
			if (CellValue != null)
			{
				width = 3;
				if (OnlineValue.FlowState == FlowControlState.FlowNotReached)
				{
					lineColor = Color.Gray;
					foreColor = Color.Gray;
				}
				else if (OnlineValue.FlowState == FlowControlState.Inactive || OnlineValue.FlowState == FlowControlState.FlowReached)
				{
					if ((CellValue ?? 1) == 0)
					{
						lineColor = Color.Black;
						foreColor = Color.Blue;
					}
					else
					{
						lineColor = Color.Blue;
						foreColor = Color.Black;
					}
				}
			}
			// A negated connector paints its left half in the line colour and its right half in
			// the foreground colour; with value 0 that is black then blue.
			if (Negation)
			{
				Pen linePen = PaintObjects.GetAnyPen(lineColor, width);
				Pen negationPen = PaintObjects.GetAnyPen(foreColor, width);
				e.Graphics.DrawLine(linePen, AbsoluteBounds.Left, mid, AbsoluteBounds.Left + AbsoluteBounds.Width / 2, mid);
				e.Graphics.DrawLine(negationPen, AbsoluteBounds.Left + AbsoluteBounds.Width / 2, mid, AbsoluteBounds.Right, mid);
			}
			else
			{
				// Offline and not negated, only a 3 px vertical tick is drawn at the centre, and
				// only when Width exceeds 10.
				if (!CellValue.HasValue)
				{
					if (Width > 10)
					{
						e.Graphics.DrawLine(pen, AbsoluteBounds.Left + AbsoluteBounds.Width / 2,
							mid - 1, AbsoluteBounds.Left + AbsoluteBounds.Width / 2, mid + 1);
					}
				}
			}
		}
		/// <summary>
		/// Main connector positions: Left takes contacts, operands and boxes placed before it;
		/// Right takes coils, assignments, jumps and returns; Inside takes boxes, branches and
		/// branch points.
		/// </summary>
		public override bool AcceptDropAt(object o, Pos pos)
		{
			if (o != null)
			{
				NWLEditor ed = Control.Parent as NWLEditor;
				if (o is IToolBoxItem)
				{
					IToolBoxItem item = o as IToolBoxItem;
					if (item == null)
						return false;
					if (pos == Pos.Left && AcceptsOperand && (item == NWLToolBoxItem.Contact || item == NWLToolBoxItem.ContactNegated))
						return true;
					if (pos == Pos.Inside && AcceptsBox && !NWLToolBoxCategory.IsNWLToolBoxCatecory(item.Category))
						return true;
					NWLToolBoxItem nwlItem = o as NWLToolBoxItem;
					if (pos == Pos.Inside && AcceptsBox && nwlItem != null && nwlItem.IsBox)
						return true;
					if (pos == Pos.Right && AcceptsAssignment && (item == NWLToolBoxItem.Coil || item == NWLToolBoxItem.CoilSet || item == NWLToolBoxItem.CoilReset ||
						item == NWLToolBoxItem.Assignment))
						return true;
					if (pos == Pos.Right && item == NWLToolBoxItem.Jump && AcceptsJump)
						return true;
					if (pos == Pos.Right && item == NWLToolBoxItem.Return && AcceptsReturn)
						return true;
					// Branches also need the cell to be wider than 10 px.
					if (pos == Pos.Inside && AcceptsBranch && (item == NWLToolBoxItem.Branch || item == NWLToolBoxItem.LDBranch) && !(TopLevelParent as NWLNetworkCell).IsReadOnly
						&& AbsoluteBounds.Width > 10)
						return true;
					if (pos == Pos.Inside && o == NWLToolBoxItem.LDBranchPoint)
					{
						NWLCurrentSelection selection = null;
						if (ed != null)
						{
							selection = ed.BranchStartPoint;
							if (selection == null)
								return true;
							// A start point with a parent gives the result straight from
							// PossibleEndPoint, except that a start on this same item is refused;
							// the one case checked first is an operand start focused at its Left
							// side, which skips that same-item test.
							if (selection.Parent != null)
							{
								if (selection.WorkObject is IBoxTreeOperand &&
									selection.PositionOfFocusedElement == Pos.Left)
									return PossibleEndPoint;
								if (selection.Parent.Id == ItemId)
									return false;
								return PossibleEndPoint;
							}
							if (!PossibleEndPoint)
								return false;
							if (AcceptsBranchEnd)
								return true;
						}
					}
				}
				else if (o is IBoxTree)
				{
					IBoxTree boxTree = o as IBoxTree;
					if (boxTree is IBoxTreeOperand)
					{
						IBoxTreeOperand opernad = boxTree as IBoxTreeOperand;
						// Operand types are compared to BOOL ignoring case; only BOOL operands are
						// accepted, on either side.
						if (pos == Pos.Left && opernad != null && string.Compare(opernad.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
						{
							return true;
						}
						if (pos == Pos.Right && opernad != null && string.Compare(opernad.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
						{
							return true;
						}
					}
					else if (boxTree is IBoxTreeBox)
					{
						if (pos == Pos.Left)
						{
							return true;
						}
					}
				}
				else if (o is IOperand)
				{
					IOperand operand = o as IOperand;
					// Jump and return operands may go only to the Right.
					if (pos == Pos.Left && !operand.Flags.Jump && !operand.Flags.Return)
					{
						return true;
					}
					if (pos == Pos.Right)
					{
						return true;
					}
				}
				else if(o is string)
				{
					IType type;
					string varName = Common.GetVariableToDeclare(ed == null ? Guid.Empty : ed.ObjectGuid, o as string, out type);
					if (!string.IsNullOrEmpty(varName) && type != null)
					{
						if (type.Class == TypeClass.Userdef)
						{
							if (pos == Pos.Left)
								return true;
						}
						else if (type.Class == TypeClass.Bool)
						{
							// BOOL variables go Left or Right, but only in ITL view; user-defined
							// types go only Left.
							if ((pos == Pos.Left || pos == Pos.Right) && ed != null && ed.View == NWLDisplayMode.ITL)
								return true;
						}
					}
				}
			}
			return false;
		}
		public bool AcceptsParallelContact { get; set; }
		public override bool CanDelete
		{
			get
			{
				// Deletable only in the safety editor; the setter discards the value.
				return Ad.IsSafetyEditor;
			}
			set
			{
			}
		}
	}
}
