namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;
	
	/// <summary>
	/// Graphical cell for some execution control function (L, =, S, R, JMP or RET).
	/// </summary>
	internal class NWLExecutionControlCell : AbstractNWLBasicCell, 
		IHasOnlineValue, INWLDragCell, INWLDropCell
	{
		private INWLOnlineValue _online; // online value 
		private Size _triangleSize; // the size of a triangle 
		private bool _bNegation; // the content has negation 
		private int _ySpace; // vertical space of the content 
		private NWLTextCell _textCell = null;
		private bool _bReturn = false; 

		/// <summary>
		/// Creates a new execution control cell with an associated network tree item.
		/// </summary>
		/// <param name="nItemId">
		/// The ID of the associated network tree item.
		/// </param>
		public NWLExecutionControlCell(long nItemId, bool bReturn) : base(nItemId)
		{
			_bReturn = bReturn;

			if (!bReturn)
			{
				_textCell = new NWLTextCell();
				Cells.Add(_textCell);
			}
		}
		
		internal NWLTextCell GetTextCell()
		{
			return _textCell;
		}

		/// <summary>
		/// True if this is a RET().
		/// </summary>
		public bool HasReturn
		{
			get { return _bReturn; }
		}

		/// <summary>
		/// True if the content has negation (the content of this cell are ANDed with 
		/// negation to the previous content).
		/// </summary>
		public bool Negation
		{
			get { return _bNegation; }
			set { _bNegation = value; }
		}

		/// <summary>
		/// Gets/Sets the vertical space of the content.
		/// </summary>
		public int VerticalSpace
		{
			get { return _ySpace; }
			set { _ySpace = value; }
		}
		
		/// <summary>
		/// The display rectangle.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			// The rectangle starts below the vertical space reserved above the content and keeps a
			// 2 pixel left margin.
			get { return new Rectangle(2, _ySpace-2, Width-2, Height-_ySpace); }
		}

		/// <summary>
		/// Gets the preferred size of this cell.
		/// </summary>
		/// <param name="measurementGraphics">
		/// The graphics surface to use to measure this cell.
		/// </param>
		/// <returns>
		/// The preferred size of this cell.
		/// </returns>
		public override Size GetPreferredSize(Graphics measurementGraphics)
		{
			// In both branches the preferred size grows from the text plus fixed margins. With a
			// 6x10 triangle and a RET text of 30x12, the width is 30 + 2*(6+4) = 50, plus 6 more
			// with negation.
			Size sizPreferred;
			
			if (measurementGraphics == null)
			{
				throw new System.ArgumentNullException("measurementGraphics");
			}
		
			// A RET cell has no text cell, so it measures its own Text. Other kinds delegate to
			// _textCell, which is only created when bReturn is false.
			if (_bReturn)
			{
				sizPreferred = measurementGraphics.MeasureString(Text, Font).ToSize();
				sizPreferred.Width += (2 * (_triangleSize.Width + 4));
				sizPreferred.Height += (_ySpace + 4);
			}
			else
			{
				sizPreferred = _textCell.GetPreferredSize(measurementGraphics);
				// The text area is kept at least two triangles wide and one triangle high, so a
				// short or empty operand still leaves room for the drawn symbol.
				sizPreferred.Width = Math.Max(sizPreferred.Width, TriangleSize.Width * 2);  // minimum width
				sizPreferred.Height = Math.Max(sizPreferred.Height, TriangleSize.Height);
				sizPreferred.Width += (_triangleSize.Width + 4);
				sizPreferred.Height += (_ySpace + 2);
			}

			// Negation adds one triangle width on the left for the circle painted before the
			// symbol.
			if (_bNegation)
			{
				sizPreferred.Width += _triangleSize.Width;
			}
						
			return sizPreferred;
		}

		/// <summary>
		/// Gets the size of a triangle.
		/// </summary>
		public Size TriangleSize
		{ 
			get { return _triangleSize; }
			set { _triangleSize = value; }
		}

		/// <summary>
		/// The preferred cell size.
		/// </summary>
		public override Size PreferredSize
		{
			get { return Size; }
		}

		/// <summary>
		/// Specifies whether this cell can be moved with the mouse.
		/// </summary>
		public override bool UserCanMove
		{
			get { return false; }
		}

		/// <summary>
		/// Specifies whether this cell can be resized.
		/// </summary>
		public override bool UserCanResize
		{
			get { return false; }
		}

		/// <summary>
		/// Specifies whether this cell can be selected.
		/// </summary>
		public override bool UserCanSelect
		{
			get { return true; }
		}

		/// <summary>
		/// Paints the content of this cell.
		/// </summary>
		/// <param name="e">Holds information about the cell's preferred colors, font associated with the control's parent, and other information.</param>
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			
			Brush brush;
			Color cGray = Color.FromArgb(247, 226, 234); // light pink
			Color back = Selected ? cGray : BackColor;
			Color fore = Selected ? ControlPaint.Dark(back) : ForeColor; // forecolor may change
			int thick = 1;
			Color textColor = (BackColor == Color.Transparent) ? Color.White : ForeColor;
				
			int middle = AbsoluteBounds.Top + AbsoluteBounds.Height/2; // middle horizontal line
			int upDown = AbsoluteBounds.Height/2; // distance of a triangle corner to the middle horizontal line
			
			// Online values override the colour: thick black for 0 and thick blue for non-zero,
			// with the two swapped when negated. Gray means valid but without a value.
			if (_online != null && _online.Valid)
			{
				if (_online.Value != null)
				{
					thick = 3;
					if (_online.Value == 0) 
					{
						fore = Color.Black;
						if (_bNegation)
						{
							fore = Color.Blue;
						}						
					}
					else
					{
						fore = Color.Blue;
						if (_bNegation)
						{
							fore = Color.Black;
						}
					}
				}
				else
				{
					fore = Color.Gray;
				}
			}
			
			Pen pen = PaintObjects.GetAnyPen(fore, thick);
			Pen thinPen = PaintObjects.GetAnyPen(fore, 1);
			Pen thinRed = PaintObjects.GetAnyPen(Color.Black, 1);
			
			if (Selected)
			{
				brush = PaintObjects.GetBrush(back);
				Rectangle boundsBox = AbsoluteBounds;
				// The selection box is shrunk and shifted left by a triangle width, so it stays
				// clear of the drop triangle at the right edge.
				boundsBox.Inflate(-2-_triangleSize.Width, -1);
				boundsBox.Offset(-_triangleSize.Width, 1);
				e.Graphics.FillRectangle(brush, boundsBox);
				if (!Focused)
				{
					e.Graphics.DrawRectangle(pen, boundsBox);
				}				
			}
			else if ((Control.Parent is NWLEditor) && (Control.Parent as NWLEditor).CellUnderMouse == this)
			{
				Rectangle hoverBox = AbsoluteBounds;
				hoverBox.Inflate(-2-_triangleSize.Width, -2);
				hoverBox.Offset(-_triangleSize.Width, 1);
				e.Graphics.FillRectangle(Brushes.LightGray, hoverBox);;
			}
			
			brush = PaintObjects.GetBrush(fore);
			Brush blackBrush = PaintObjects.GetBrush(Color.Black);

			Rectangle r = AbsoluteBounds;
			r.Inflate(-2,-4);

			// This is the short incoming stub at the left, drawn at the triangle's mid height with
			// the online thickness.
			e.Graphics.DrawLine(PaintObjects.GetAnyPen(fore, thick), 
				r.Left-2, r.Bottom-_triangleSize.Height/2, 
				r.Left+1, r.Bottom-_triangleSize.Height/2);

			if (_bNegation)
			{
				Brush wb = PaintObjects.GetBrush(Color.White);
				int dia = _triangleSize.Width+1;
				e.Graphics.FillEllipse(wb, 
					r.Left, r.Bottom-_triangleSize.Height/2 - dia/2, 
					dia, dia);
				e.Graphics.DrawEllipse(Pens.Black, 
					r.Left, r.Bottom-_triangleSize.Height/2 - dia/2, 
					dia, dia);
				// With negation, the symbol is moved right past the circle so the two do not
				// overlap.
				r.X += _triangleSize.Width+2;
				r.Width -= _triangleSize.Width+2;
			}

			if (_bReturn)
			{
				Point[] points = new Point[3];
				points[0].X = r.Left;
				points[0].Y = r.Bottom-_triangleSize.Height/2;
				points[1].X = r.Left+_triangleSize.Width;
				points[1].Y = r.Bottom;
				points[2].X = r.Left+_triangleSize.Width;
				points[2].Y = r.Bottom-_triangleSize.Height;
				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(thinRed, points);

				// The second RET triangle is placed relative to the right edge, leaving room for
				// the text between the two triangles.
				points[0].X = r.Right-2*_triangleSize.Width-1;
				points[0].Y = r.Bottom-_triangleSize.Height/2;
				points[1].X = r.Right-3*_triangleSize.Width-1;
				points[1].Y = r.Bottom;
				points[2].X = r.Right-3*_triangleSize.Width-1;
				points[2].Y = r.Bottom-_triangleSize.Height;
				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(thinRed, points);
				
				e.Graphics.DrawString(Text, Font, blackBrush,                 
					r.Left + _triangleSize.Width+1, 
					AbsoluteBounds.Top + _ySpace );
			}
			else
			{
				Point[] points = new Point[3];
				points[0].X = r.Left + _triangleSize.Width;
				points[0].Y = r.Bottom-_triangleSize.Height/2;
				points[1].X = r.Left;
				points[1].Y = r.Bottom;
				points[2].X = r.Left;
				points[2].Y = r.Bottom-_triangleSize.Height;
				e.Graphics.FillPolygon(brush, points);
				e.Graphics.DrawPolygon(thinRed, points);
			}

			// Only the first matching state is drawn, in the order added, inserted, deleted,
			// changed, accepted.
			Color cAdded = Color.Transparent;
			if (Added)
			{
				cAdded = Adapter.ColorAdded;
			}
			else if (Inserted)
			{
				cAdded = Adapter.ColorInserted;
			}
			else if (Deleted)
			{
				cAdded = Adapter.ColorDeleted;
			}
			else if (Changed)
			{
				cAdded = Adapter.ColorChanged;
			}
			else if (Accepted) 
			{
				cAdded = Color.Gold;
			}
			
			if (cAdded != Color.Transparent)
			{
				Rectangle boundsBox = AbsoluteBounds;
				boundsBox.Inflate(-_triangleSize.Width, -1);
				boundsBox.Offset(-_triangleSize.Width, 1);
				e.Graphics.DrawRectangle(PaintObjects.GetThickPen(cAdded), boundsBox);
			}

			if (Focused)
			{
				Rectangle focusRect = AbsoluteBounds;
				focusRect.Inflate(-1-_triangleSize.Width, -1);
				focusRect.Offset(-_triangleSize.Width, 1);
				ControlPaint.DrawFocusRectangle(e.Graphics, focusRect, fore, back);
			}

			// Drop targets are painted only while the network cell holds a drag object. This cell
			// must therefore sit under an NWLNetworkCell.
			NWLNetworkCell n = TopLevelParent as NWLNetworkCell;
			Debug.Assert(n != null);
			if (n.DropObject != null)
			{
				PaintDropPositions(e, n.DropObject, n.DropPoint);
			}
		}
		
		#region Properties
		
		public INWLOnlineValue Online
		{
			get { return _online; }
			set
			{
				_online = value;
			}
		}

		#endregion
		
		#region INWLDropCell Members

		/// <summary>
		/// Gets a DropPosition at a specific point.
		/// </summary>
		/// <param name="objectToDrop">
		/// The object which is currently dragged around.
		/// </param>
		/// <param name="p">
		/// The point to check.
		/// </param>
		/// <returns>The DropPosition at this point/</returns>
		public Pos GetDropPosition(object objectToDrop, Point p)
		{
			// Only the Up position is offered. Any other object or point gives Pos.None.
			if (objectToDrop == null)
			{ 
				return Pos.None;
			}
			else if (AcceptDropAt(objectToDrop, Pos.Up) && Contains(Pos.Up, p, out Rectangle r))
			{
				return Pos.Up;
			}
			else
			{ 
				return Pos.None;
			}
		}

		/// <summary>
		/// Checks if a special object can be dropped at a specific DropPosition.
		/// </summary>
		/// <param name="o">
		/// The object which is currently dragged around.
		/// </param>
		/// <param name="pos">
		/// The DropPosition to test.
		/// </param>
		/// <returns>True, if the object can be dropped here, false otherwise.</returns>
		public bool AcceptDropAt(object o, Pos pos)
		{
			if (o != null)
			{
				if (o is IToolBoxItem)
				{
					IToolBoxItem item = o as IToolBoxItem;
					// The safety editor accepts only the assignment tool item. The other editor
					// also accepts coils, set/reset, return and jump.
					if (Ad.IsSafetyEditor)
					{
						return (item == NWLToolBoxItem.Assignment);
					}
					else if (item == NWLToolBoxItem.Assignment || item == NWLToolBoxItem.Coil || 
						item == NWLToolBoxItem.CoilSet || item == NWLToolBoxItem.CoilReset || 
						item == NWLToolBoxItem.Return || item == NWLToolBoxItem.Jump) 
					{ 
						return true;
					}
				}
				else if (o is IBoxTree)
				{
					IBoxTree tree = o as IBoxTree;
					if (tree is IBoxTreeOperand)
					{
						IBoxTreeOperand tovar = tree as IBoxTreeOperand;
						// UP and BOOL
						if (pos == Pos.Up && tovar != null && String.Compare(tovar.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
						{
							return true;
						}
					}
				}
				else if (o is IOperand)
				{
					IOperand ovar = o as IOperand;
					if (pos == Pos.Up) 
					{ 
						return true; 
					}
				}
			}
			return false;
		}

		/// <summary>
		/// DropPosition that "glows" under the mouse cursor.
		/// </summary>
		public Pos HiddenInsertion
		{
			get { return Pos.None; }
			set { }
		}

		/// <summary>
		/// Paint the special DropPositions.
		/// </summary>
		/// <param name="e">The event arguments for painting.</param>
		/// <param name="dropObj">The object currently dragged around.</param>
		/// <param name="dropPoint">The DropPosition of the object to draw.</param>
		public void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint)
		{
			if (AcceptDropAt(dropObj, Pos.Up))
			{
				bool b = Contains(Pos.Up, dropPoint, out Rectangle r);
				// The triangle's half-width comes from the hit rectangle. It grows by one pixel
				// and shifts one pixel left when the point is inside, so the hovered target looks
				// larger. For r.Width 6 it is 2 normally and 3 on hover.
				int margin = r.Width / 2 - 1;
				if (b)
				{ 
					++margin;
				}

				Point[] p = new Point[3];
				p[0].X = r.Left;
				if (b)
				{
					p[0].X -= 1;
				}
				p[0].Y = r.Bottom;
				p[1].X = p[0].X + margin;
				p[1].Y = p[0].Y - 2 * margin;
				p[2].X = p[1].X + margin;
				p[2].Y = p[0].Y;			

				Brush c = Brushes.LightGray;
				
				if (Ad.IsSafetyEditor)
				{
					Adapter.ModifyTriangle(ref p[0], ref p[1], ref p[2], Pos.Up);
				}

				if (b)
				{ 
					c = Brushes.LightGreen;
					--margin;
				}

				e.Graphics.FillPolygon(c, p);
				e.Graphics.DrawPolygon(Pens.Black, p);
			}
		}

		/// <summary>
		/// Checks if a specific DropPosition contains a certain point.
		/// </summary>
		/// <param name="position">
		/// The DropPosition.
		/// </param>
		/// <param name="p">
		/// The point to check.
		/// </param>
		/// <param name="r">
		/// The rectangle which penetrates the point (if any).
		/// </param>
		/// <returns>True, if the DropPosition contains the given point, false otherwise.</returns>
		public bool Contains(Pos position, Point p, out Rectangle r)
		{
			int top, left;
			
			switch (position)
			{
				case Pos.Up:
					// The hit square sits in the top right corner with a side of 2*(height/4+1). A
					// 10 pixel high triangle gives a 6x6 square.
					top = TriangleSize.Height / 4 + 1;
					left = TriangleSize.Width / 4 + 1;
					r = new Rectangle(AbsoluteBounds.Right - 2*top, AbsoluteBounds.Top, 2*top, 2*top);
					break;
				default:
					r = new Rectangle();
					return false;
			}

			// The safety editor widens the hit test through the adapter. Otherwise the point must
			// lie inside the rectangle itself.
			if (Ad.IsSafetyEditor)
			{
				return Adapter.ContainsExpanded(r, p, position);
			}
			else
			{
				return r.Contains(p);
			}
		}

		public bool CanBeginDrag(Point p)
		{
			Rectangle rect = AbsoluteBounds;
			return rect.Contains(p);
		}

		#endregion

		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer (e);
			if (DeletedBefore)
			{
				// The delete marks are drawn above the cell layer, half a triangle above or below
				// the bounds, so they are not covered by the cell's own painting.
				DrawDeleteMark(e.Graphics, new Point(AbsoluteBounds.Left-3, AbsoluteBounds.Top-TriangleSize.Height/2));
			}
			if (DeletedAfter)
			{
				DrawDeleteMark(e.Graphics, new Point(AbsoluteBounds.Left-3, AbsoluteBounds.Bottom+TriangleSize.Height/2));
			}
		}

		private void DrawDeleteMark(Graphics g, Point p)
		{
			Pen pen = PaintObjects.GetThickPen(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);
			// The mark is a square one triangle width wide, grown by 2 on each side, with both
			// diagonals crossed.
			Rectangle r = new Rectangle(p, new Size(TriangleSize.Width, TriangleSize.Width));
			r.Inflate(2, 2);
			g.DrawRectangle(pen, r);
			pen = PaintObjects.GetPen(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);
			g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
			g.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
		}
		
	}
}
