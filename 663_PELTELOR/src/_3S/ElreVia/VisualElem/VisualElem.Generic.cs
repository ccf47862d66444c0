using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem {

	#region class GenericVisualElem

	public partial class GenericVisualElem : GenericObject2, IVisualElem26, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2 {
	#region inner classes

internal abstract partial class VisualElem {
	public enum RectEditPoint : int { TopLeft = 0, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, RotationGrip, NumPointsInRect };

	protected Point _pCenter = Point.Empty;
	/// <summary> position of point to modify of rectangle </summary>
	protected int _nModifyPoint = -1;
	protected int _nPenWidth = 1;
	protected static Point s_pLast = Point.Empty;
	protected DragState _dsDragState = DragState.Not;
	private bool _bHasStaticCenter = true;

	public VisualElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit) {
		System.Diagnostics.Debug.Assert(owner != null);
		System.Diagnostics.Debug.Assert(memberList != null);

		this._owner = owner;
		this.SetEditorContext(_owner._EditorContext);

		this._vemFillColor = owner.GetVisualElemMember("m_StaticColors.NormalColors.dwFillColor", true, (uint)Color.White.ToArgb());
		this._vemFrameColor = owner.GetVisualElemMember("m_StaticColors.NormalColors.dwFrameColor", true, (uint)Color.Black.ToArgb());
	}

	#region abstract functions for derived classes

	public abstract Rectangle GetRect();
	public abstract Boolean HandleMouse(Control control, MessageType mtType, int x, int y);
	#endregion abstract functions for derived classes

	#region SnapIn

	/// <summary>If the <see cref="GridActive"/>-option is activated, the specified x and y values will be aligned with the next grid point.</summary>
	/// <param name="x">gets the x-Value of the aligned mouse position to be aligned</param>
	/// <param name="y">gets the y-Value of the aligned mouse position to be aligned</param>
	/// <remarks>Negative or zero <see cref="OptionHelper.GridSize"/> can be used to inactive the <see cref="OptionHelper.GridActive"/>-state. </remarks>
	protected virtual void GetNextGridPoint(ref int x, ref int y) {
		int nSize = OptionHelper.GridSize;
		// A grid size of 0 or 1 leaves the point unchanged. This also keeps the division by nSize
		// below from dividing by zero.
		if (this.GridActive && nSize > 1) {
			// Integer division truncates toward zero, so nOldX is the grid line at or below x for
			// positive x and at or above x for negative x. Example with grid 10: 23 gives 20 and
			// -23 gives -20.
			int nOldX = x / nSize * nSize;
			if (x > 0) {
				// Compares the distance to the lower grid line with the distance to the upper one.
				// A tie keeps the lower line, so 25 with grid 10 snaps to 20.
				if (x - nOldX > nOldX + nSize - x) {
					x = nOldX + nSize;
				} else {
					x = nOldX;
				}
			} else { // for negative values
				// For negative x, nOldX lies toward zero and nOldX - nSize lies away from zero.
				// Example with grid 10: -27 gives nOldX -20 and compares 7 with 3, so it snaps to
				// -30. A tie such as -25 snaps to -20.
				if (x - nOldX < nOldX - nSize - x) {
					x = nOldX - nSize;
				} else {
					x = nOldX;
				}
			}

			int nOldY = y / nSize * nSize;
			// Snap left to nearest and snap rigth to previous if exactly middle.
			if (y > 0) {
				if (y - nOldY > nOldY + nSize - y) {
					y = nOldY + nSize;
				} else {
					y = nOldY;
				}
			} else { // for negative values
				if (y - nOldY < nOldY - nSize - y) {
					y = nOldY - nSize;
				} else {
					y = nOldY;
				}
			}
		}
	}
	#endregion SnapIn

	#region Center stuff

	internal void DetermineHasStaticCenter(GenericVisualElem owner, bool bInitCenter) {
		string stHasCenter = "m_StaticCenter";
		bool bHasStaticCenter = false;

		ITypeNode[] aCurTypeNodes = owner.OriginalDescriptionTree.TypeNodes;
		if (aCurTypeNodes != null) {
			int iNumTypeNodes = aCurTypeNodes.Length;
			int i = 0;
			// The search stops at the first type node whose path is exactly "m_StaticCenter".
			// Without any type nodes the element has no center.
			while (!bHasStaticCenter && i < iNumTypeNodes) {
				if (stHasCenter.Equals(aCurTypeNodes[i].CompletePath)) {
					bHasStaticCenter = true;		//	Visuelement hat Mittelpunkt
				} else {
					i++;
				}
			}
		}
		_bHasStaticCenter = bHasStaticCenter;
		if (bHasStaticCenter) {
			this._vemCenterX = owner.GetVisualElemMember("m_StaticCenter.iX", true, 0);
			this._vemCenterY = owner.GetVisualElemMember("m_StaticCenter.iY", true, 0);

			// With bInitCenter the center is first computed from the rectangle and written to the
			// members. UpdateCenter then reads it back from those members.
			if (bInitCenter) {
				CalculateRectCenter(ref _pCenter, GetRect());
			}
			UpdateCenter();
		}
	}

	#endregion Center stuff

	/// <summary> position of point to modify of rectangle </summary>
	internal int TheModifyPoint {
		get {
			return _nModifyPoint;
		}
		set {
			_nModifyPoint = value;
		}
	}

	#region virtual functions for derived classes
	internal virtual Guid OwningObjectGuid {
		set { /* Do nothing */ }
	}
	internal virtual void Update(VisualUpdateFlags updateFlags) { }
	internal virtual Boolean IsToUpdate(VisualUpdateFlags updateFlags) {
		return false;
	}
	internal virtual IVisualElem[] NestedElements {
		get {
			return null;
		}
		set { }
	}
	public static void NormalizeRect(ref Rectangle rect) {
		if (rect.Width < 0) {
			// A negative width or height is flipped so the rectangle covers the same area.
			// Example: X 10 with Width -4 becomes X 6 with Width 4.
			rect.X = rect.X + rect.Width;
			rect.Width *= -1;
		}
		if (rect.Height < 0) {
			rect.Y = rect.Y + rect.Height;
			rect.Height *= -1;
		}

	}

	public virtual Rectangle GetRect(bool bOriginal, bool bNormalize) {
		return GetRect(bOriginal, bNormalize, false);
	}

	public virtual Rectangle GetRect(bool bOriginal, bool bNormalize, bool bAbsolutePosition) {
		Rectangle rect = GetRect();
		// Nested elements store positions relative to their group, so absolute coordinates add the
		// offsets of all parent groups.
		if (bAbsolutePosition && _owner.NestedElementParent != null) { // consider also one of following parent elements in a group
			CalculateAbsolutePositionOfNestedElement(ref rect, (GenericVisualElem)_owner.NestedElementParent);
		}
		if (bNormalize) {
			NormalizeRect(ref rect);
		}
		return rect;
	}

	public virtual Rectangle GetSurroundingRect() {
		return GetRect();
	}
	#endregion virtual functions

	#region public functions

	/// <summary>Return the center members</summary>
	public IVisualElemMember[] GetCenterMembers() {
		if (_vemCenterX != null && _vemCenterY != null) {
			return new IVisualElemMember[] { _vemCenterX, _vemCenterY };
		} else {
			return new IVisualElemMember[0];
		}
	}
	public virtual IUndoableAction[] HandleMouse(Control control, MessageType mtType, int x, int y, ref bool bProcessed) {
		bProcessed = false;
		return null;
	}
	internal virtual void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iMouseX, int iMouseY) {
		/* Do nothing.*/
	}

	public bool Selected {
		get {
			return _bSelected;
		}
		set {
			_bSelected = value;
		}
	}

	public bool FirstSelected {
		get {
			return _bFirstSelected;
		}
		set {
			_bFirstSelected = value;
		}
	}

	protected IPropertyViewItem GetPropertyViewItem(IVisualElemMember vem) {
		if (vem == null) {
			throw new ArgumentNullException("vem");
		}
		IPropertyViewNode pvn = _owner.GetPropertyViewNode(vem.Id);
		if (pvn == null) {
			return null;
		} else {
			return pvn.Item;
		}
	}

	/// <summary>Grid snapping is active if the grid is enabled and visible and the Alt key is not pressed.</summary>
	public bool GridActive {
		get {
			// Snapping is active only when the grid is both enabled and visible. Holding Alt alone
			// turns it off; Alt together with other modifiers does not.
			return OptionHelper.GridActive && OptionHelper.GridVisible && Control.ModifierKeys != Keys.Alt;
		}
	}

	internal virtual object CreatePositionInfoObject() {
		return null;
	}

	internal virtual void ApplyPositionInfoObject(object positionInfo) { }

	internal virtual void SetEditorContext(IVisualElemEditiorContext context) { }

	protected void AssureSelectionPensAndBrushesSet() {
		// _penFirstSelection is assigned last, after every other pen and brush, so it serves as
		// the marker that everything is already created. Style changes made after the first call
		// are not picked up.
		if (_penFirstSelection != null) {
			return;
		}
		Color colorFirstSelection = Color.Empty;
		Color colorSelection = Color.Empty;
		Color colorSelectionInverse = Color.White;
		Color colorFirstSelectionInverse = Color.White;
		if (_owner._EditorContext.CurrentlyActiveStyle != null) {
			IVisualizationStyleEntry entry = null;
			_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry("Visualization-Offline-Selection-Color", out entry);
			if (entry != null && entry.Type == VisualizationStyleEntryType.Color) {
				colorSelection = (Color)entry.Value;
			}
			entry = null;
			_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry("Visualization-Offline-First-Selection-Color", out entry);
			if (entry != null && entry.Type == VisualizationStyleEntryType.Color) {
				colorFirstSelection = (Color)entry.Value;
			}
		}
		if (colorSelection != Color.Empty) {
			_brushSelection = new SolidBrush(colorSelection);
			_brushSelectionTransparent = new SolidBrush(Color.FromArgb(128, colorSelection.R, colorSelection.G, colorSelection.B));
			// The inverse color flips the RGB bits and forces alpha to 255, so the outline stays
			// opaque and contrasts with the fill.
			colorSelectionInverse = Color.FromArgb(~colorSelection.ToArgb() | unchecked((int)0xFF000000));
		}
		if (colorFirstSelection != Color.Empty) {
			_brushFirstSelection = new SolidBrush(colorFirstSelection);
			_brushFirstSelectionTransparent = new SolidBrush(Color.FromArgb(128, colorFirstSelection.R, colorFirstSelection.G, colorFirstSelection.B));
			colorFirstSelectionInverse = Color.FromArgb(~colorFirstSelection.ToArgb() | unchecked((int)0xFF000000));
		}
		// Defaults apply when the style has no valid color entry: black for the selection and blue
		// for the first selection. In that case the inverse color stays white.
		if (colorSelection == Color.Empty) {
			_brushSelection = new SolidBrush(Color.Black);
			_brushSelectionTransparent = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
		}
		_penSelection = new Pen(_brushSelection, _nPenWidth);
		if (colorFirstSelection == Color.Empty) {
			_brushFirstSelection = new SolidBrush(Color.Blue);
			_brushFirstSelectionTransparent = new SolidBrush(Color.FromArgb(128, 0, 0, 255));
		}
		_penFirstSelection = new Pen(_brushFirstSelection, _nPenWidth);
		_penSelectionInverse = new Pen(new SolidBrush(colorSelectionInverse), _nPenWidth);
		_penFirstSelectionInverse = new Pen(new SolidBrush(colorFirstSelectionInverse), _nPenWidth);
		_pen = new Pen(_brushSelection, _nPenWidth);
	}

	#region some area for the center icon of the visual element
	public Point Center {
		get {
			return _pCenter;
		}
	}

	public bool HasCenter {
		get { return _bHasStaticCenter; }
	}

	public virtual void UpdateRectCenter() {
		CalculateRectCenter(ref _pCenter, GetRect());
	}

	public virtual void CalculateCenter(ref Point pCenter) {
		Rectangle rect = GetRect();

		pCenter.X = rect.X + rect.Width / 2;
		pCenter.Y = rect.Y + rect.Height / 2;

		UpdateCenterNodes();
	}

	public void CalculateRectCenter(ref Point pCenter, System.Drawing.Rectangle rectNew) {
		//	Erst bei kompleten Rechtecken
		if (rectNew.IsEmpty) {
			return;
		}

		pCenter.X = rectNew.X + rectNew.Width / 2;
		pCenter.Y = rectNew.Y + rectNew.Height / 2;
		UpdateCenterNodes();
	}

	private int GetYPos(string stAlignment, int iYOffset, int iHeight, System.Drawing.Rectangle rect) {
		if (string.Compare(stAlignment, "BOTTOM", true) == 0) {
			// BOTTOM and the default (TOP) keep a margin of 5 pixels. VCENTER centers the text
			// height in the rectangle.
			return iYOffset + rect.Height - iHeight - 5;
		}
		if (string.Compare(stAlignment, "VCENTER", true) == 0) {
			return iYOffset + (rect.Height - iHeight) / 2;
		}
		return iYOffset + 5;
	}

	protected void CalculateAbsolutePositionOfNestedElement(ref Rectangle rect, GenericVisualElem groupElem) {
		Rectangle rectFirst = new Rectangle();
		groupElem.GetRect(ref rectFirst, true, true); // could be also recursive
		rect.Offset(rectFirst.Location);
		// This recurses up the chain of group parents, so each level adds its own location.
		// Example: a parent at (10,10) inside a group at (50,0) gives an offset of (60,10).
		if (groupElem.NestedElementParent != null) {
			CalculateAbsolutePositionOfNestedElement(ref rect, (GenericVisualElem)groupElem.NestedElementParent);
		}
	}

	public int GetFontHeigth() {
		IVisualElemMember memberFont = _owner.GetVisualElemMember("m_pStaticTextProperties..Font");
		int nHeight = 14;
		if (memberFont != null) {
			try {
				ArrayList aliFont = memberFont.Value as ArrayList;
				if (aliFont != null) {
					if (aliFont.Count > 0 && aliFont[0] is IFontDescription) {
						INamedFontDescription namedfont = aliFont[0] as INamedFontDescription;
						if (namedfont != null && _owner._EditorContext.CurrentlyActiveStyle != null) {
							IVisualizationStyleEntry entry;
							// A named font takes its size from the active style entry of that name
							// when one exists and is a font. Otherwise it uses its own size.
							if (_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry(namedfont.Identifier, out entry) && entry.Type == VisualizationStyleEntryType.Font) {
								nHeight = ((IVisualizationStyleFont)entry.Value).Size;
							} else {
								nHeight = ((IFontDescription)namedfont).Size;
							}
						} else {
							nHeight = ((IFontDescription)aliFont[0]).Size;
						}
					} else {
						// When the first entry is not a font description, the height is read as
						// text from the second entry. A missing or unparsable entry is swallowed
						// by the catch, and the height stays at 14.
						nHeight = int.Parse(aliFont[1].ToString());
					}
				}
			} catch {
			}
		}
		return nHeight;
	}

	/// <summary> Returns wether the visual element supports to be edited by the text attribute and the rect for insertion of editable text. </summary>
	public bool GetEditRect(ref Rectangle rect) {
		if (!_owner.SupportsText()) {
			return false;
		}
		_owner.GetRect(ref rect, true, true, true);
		int nHeigthFont = this.GetFontHeigth();
		int nWidth = 0;
		if (_owner.Text.Length == 0) {
			nWidth = 20;
		}

		IVisualElemMember memberVerticalAlignment = _owner.GetVisualElemMember("m_pStaticTextProperties..VerticalAlignment");
		string stAlignment = "VCENTER";
		if (memberVerticalAlignment != null) {
		   stAlignment = (memberVerticalAlignment.Value).ToString();
		}
		string[] aString = _owner.Text.Split('\n');
		// Each '\n' adds one line of font height. Example: two lines at 14 give a text height of
		// 28.
		nHeigthFont *= aString.Length;

		int yPos = GetYPos(stAlignment, rect.Top, nHeigthFont, rect);

		// The text area is clamped to at least 5 pixels below the top. Its height is the line
		// count times the font height, limited to the rectangle height minus a 5-pixel margin on
		// each side.
		rect.Y = System.Math.Max(rect.Top + 5, yPos);
		rect.Height = System.Math.Min(rect.Height - 10, nHeigthFont);

		// !! width >= 1 is required !!
		if (nWidth <= 0 || nWidth > rect.Width - 10) {
			rect.X += 5;
			rect.Width -= 10;
		} else {
			rect.X += (rect.Width - nWidth) / 2;
			rect.Width = nWidth;
		}
		return true;
	}

	public virtual Cursor GetCursor(int x, int y, ref CursorState csState) {
		// change mouse cursor to indicate a size (modify) or whole (drag) object state to join
		Rectangle rect = Rectangle.Empty;
		// Resize handles are checked before the text area and the body, so a handle that overlaps
		// text still resizes. In the Size state this branch is skipped and the cursor falls back
		// to Arrow.
		if (Selected && csState != CursorState.Size) {
			if (IsClickedToModify(x, y)) {
				csState = CursorState.Size;
				return this.GetModifyCursor();
			} else if (IsClickedToEdit(x, y, ref rect)) {
				csState = CursorState.Edit;
				return Cursors.IBeam;
			} else if (IsClicked(x, y)) {
				// for groupBox with title and description
				if (_owner._stName.Equals("GroupBox")) {
					Point pLocation = new Point(x, y);
					Rectangle rectInner = GetRect(true, true, true);
					rectInner.Width = 17;
					rectInner.Height = 17;
					rectInner.X += 10;
					rectInner.Y += -8;
					if (rectInner.Contains(pLocation)) {
						csState = CursorState.Drag;
						return Cursors.SizeAll;
					}
					return Cursors.Arrow;
				}
				csState = CursorState.Drag;
				return Cursors.SizeAll;
			}
		} else if (csState == CursorState.Hand || csState == CursorState.Poi) {
			if (IsClickedToEdit(x, y, ref rect)) {
				csState = CursorState.Edit;
				return Cursors.IBeam;
			} else if (IsClicked(x, y)) {
				csState = CursorState.Poi;
				return Cursors.Hand;
			}
		}
		return Cursors.Arrow;
	}

	/// <summary>Return the positive part of the Selection width</summary>
	public int GetSelPos() {
		// The selection marker stays about the same size on screen at any zoom. Example: pen width
		// 1 at zoom 2 gives (4+0)/2 = 2.
		return (int)((4 + (_nPenWidth >> 1)) / _owner.ZoomFactor);
	}
	/// <summary> Return the negative part of the Selection width </summary>
	public int GetSelNeg() {
		return (int)((4 + (_nPenWidth >> 1)) / _owner.ZoomFactor);
	}
	/// <summary>Return the Selection width</summary>
	public int GetSelWidth() {
		return GetSelPos() + GetSelNeg();
	}

	private IPropertyViewItem PiCenterX {
		get {
			return GetPropertyViewItem(_vemCenterX);
		}
	}

	private IPropertyViewItem PiCenterY {
		get {
			return GetPropertyViewItem(_vemCenterY);
		}
	}

	public void UpdateCenterNodesWithCurrentRect() {
		Rectangle rect = GetRect();
		CalculateRectCenter(ref _pCenter, rect);

		if (_vemCenterX != null && _vemCenterY != null) {
			TypeSafeInteger nValuex = new TypeSafeInteger(_vemCenterX);
			TypeSafeInteger nValuey = new TypeSafeInteger(_vemCenterY);
			nValuex.Assign(_pCenter.X);
			nValuey.Assign(_pCenter.Y);
			if (PiCenterX != null) {
				PiCenterX.DataObject = _vemCenterX.Value;
			}
			if (PiCenterY != null) {
				PiCenterY.DataObject = _vemCenterY.Value;
			}
		}
	}

	public void UpdateCenterNodes() {
		if (_vemCenterX != null && _vemCenterY != null) {
			TypeSafeInteger nValuey = new TypeSafeInteger(_vemCenterY);
			TypeSafeInteger nValuex = new TypeSafeInteger(_vemCenterX);
			nValuex.Assign(_pCenter.X);
			nValuey.Assign(_pCenter.Y);
			if (PiCenterX != null) {
				PiCenterX.DataObject = _vemCenterX.Value;
			}
			if (PiCenterY != null) {
				PiCenterY.DataObject = _vemCenterY.Value;
			}
		}
	}

	private void UpdateCenter() {
		// The cached center only changes when both member values are set. Otherwise the last value
		// is kept.
		if (_vemCenterX != null && _vemCenterX.Value != null && _vemCenterY != null && _vemCenterY.Value != null) {
			TypeSafeInteger nValuex = new TypeSafeInteger(_vemCenterX);
			_pCenter.X = nValuex.AsInt;
			TypeSafeInteger nValuey = new TypeSafeInteger(_vemCenterY);
			_pCenter.Y = nValuey.AsInt;
		}
	}

	/// <summary>This method will be called if the corresponding visual element member of the select has changed.</summary>
	internal virtual void CenterModifiedFromOutside() {		// Mittelpunktkreuz neu initialisieren
		UpdateCenter();
	}

	public virtual void PaintSelection(Graphics g) {
		AssureSelectionPensAndBrushesSet();
		if (_bHasStaticCenter) {
			UpdateCenter();
			if (_owner.NestedElementParent != null) { // consider also one of following parent elements in a group
				// Only the location of the rectangle matters here.
				// CalculateAbsolutePositionOfNestedElement adds the offsets of every group
				// ancestor, and the size of 100 is not used.
				Rectangle rectOrig = new Rectangle(0, 0, 100, 100);
				GenericVisualElem elem = (GenericVisualElem)_owner.NestedElementParent;
				CalculateAbsolutePositionOfNestedElement(ref rectOrig, elem);
				Point pNestedElemParentLoc = rectOrig.Location;
				// _pCenter is shifted in place into absolute coordinates for painting only. The
				// UpdateCenter call at the end of this block reloads it from the members. Any
				// early return added between the two would leave the center offset.
				_pCenter.Offset(pNestedElemParentLoc);
			}

			Rectangle rectCenter = GetCenterRect();
			g.FillEllipse(_brushSelection, rectCenter);
			g.DrawEllipse(_penSelectionInverse, rectCenter);
			int nBorder = GetSelWidth() / 2;
			Point p1 = Point.Empty;
			Point p2 = Point.Empty;
			p1.X = _pCenter.X - nBorder + 1;
			p1.Y = _pCenter.Y;
			p2.X = _pCenter.X + nBorder - 1;
			p2.Y = _pCenter.Y;
			g.DrawLine(_penSelectionInverse, p1, p2);
			p1.X = _pCenter.X;
			p1.Y = _pCenter.Y - nBorder + 1;
			p2.X = _pCenter.X;
			p2.Y = _pCenter.Y + nBorder - 1;
			g.DrawLine(_penSelectionInverse, p1, p2);
			// Transform back to relative position
			UpdateCenter();

		}
	}

	protected Rectangle GetCenterRect() {
		int nBorder = GetSelWidth() / 2;
		// The center marker is a square of 2*(nBorder+1) around _pCenter. Example: nBorder 4 gives
		// 10x10 starting at center - 5.
		return new Rectangle(_pCenter.X - nBorder - 1, _pCenter.Y - nBorder - 1, 2 * (nBorder + 1), 2 * (nBorder + 1));
	}

	public virtual void DoAdditionalPainting(Graphics graphics) {
	}
	#endregion some area for the center icon end
	#endregion public functions

	#region protected functions
	private static Cursor s_RotatedCrossCursor = null;
	public static Cursor RotatedCrossCursor {
		get {
			// The cursor is loaded once and shared by all instances.
			if (s_RotatedCrossCursor == null) {
				s_RotatedCrossCursor = ((IEngine)APEnvironment.Engine).ResourceManager.GetCursor(typeof(VisualElem), "PELTELOR.ElreVia.VisualElem.Resources.MovePt.cur");
			}
			return s_RotatedCrossCursor;
		}
	}

	protected void OnElementDescriptionChanged(bool resizeOnly = false, bool positionOnly = false) {
		if (this.ElementDescriptionChanged != null) {
			this.ElementDescriptionChanged(this, new VisualElementDescriptionChangedEventArgs(resizeOnly, positionOnly));
		}
	}

	/// <summary>Determine if the visual element should be repainted during mouse move events if the shape
	/// changes. If for example an invisible rectangular element is resized, no repaint is necessary.</summary>
	protected virtual bool RepaintDuringRectangleEdit {
		get {
			return true;
		}
	}

	protected virtual void UpdateRectPosition(ref Rectangle rect, Rectangle oldRect) {
	}

	public virtual Int32 GetAngle() {
		return 0;
	}
	#endregion

	#region private functions
	protected virtual Boolean SetRectModifyPoint(ref Rectangle rect, ref Point point, Int32 nPoint) {
		switch (((RectEditPoint)nPoint)) {
			case RectEditPoint.TopLeft:
				// Moving a left or top handle keeps the opposite edge fixed by shrinking the size
				// by the distance moved. The result can be negative if the handle passes that
				// edge.
				rect.Width -= point.X - rect.X;
				rect.Height -= point.Y - rect.Y;
				rect.X = point.X;
				rect.Y = point.Y;
				break;
			case RectEditPoint.TopRight:
				// The right and bottom handles mark the last pixel inside the rectangle, so the
				// width is the distance plus 1. This matches GetRectModifyPoint, which places them
				// at X + Width - 1.
				rect.Width = point.X - rect.X + 1;
				rect.Height -= point.Y - rect.Y;
				rect.Y = point.Y;
				break;
			case RectEditPoint.BottomRight:
				rect.Width = point.X - rect.X + 1;
				rect.Height = point.Y - rect.Y + 1;
				break;
			case RectEditPoint.BottomLeft:
				rect.Width -= point.X - rect.X;
				rect.X = point.X;
				rect.Height = point.Y - rect.Y + 1;
				break;

			case RectEditPoint.Left:
				rect.Width -= point.X - rect.X;
				rect.X = point.X;
				break;
			case RectEditPoint.Top:
				rect.Height -= point.Y - rect.Y;
				rect.Y = point.Y;
				break;
			case RectEditPoint.Right:
				rect.Width = point.X - rect.X + 1;
				break;
			case RectEditPoint.Bottom:
				rect.Height = point.Y - rect.Y + 1;
				break;
			default:
				return false;
		}
		return true;
	}

	protected virtual void GetRectModifyPoint(Rectangle rect, ref Point point, Int32 nPoint) {
		// Midpoints use integer division. Example: X 10 with Width 5 gives a midpoint X of 12.
		Int32 nMidX = rect.X + rect.Width / 2;
		Int32 nMidY = rect.Y + rect.Height / 2;
		switch (((RectEditPoint)nPoint)) {
			case RectEditPoint.TopLeft:
				point.X = rect.X;
				point.Y = rect.Y;
				break;
			case RectEditPoint.TopRight:
				point.X = rect.X + rect.Width - 1;
				point.Y = rect.Y;
				break;
			case RectEditPoint.BottomRight:
				point.X = rect.X + rect.Width - 1;
				point.Y = rect.Y + rect.Height - 1;
				break;
			case RectEditPoint.BottomLeft:
				point.X = rect.X;
				point.Y = rect.Y + rect.Height - 1;
				break;

			case RectEditPoint.Left:
				point.X = rect.X;
				point.Y = nMidY;
				break;
			case RectEditPoint.Top:
				point.X = nMidX;
				point.Y = rect.Y;
				break;
			case RectEditPoint.Right:
				point.X = rect.X + rect.Width - 1;
				point.Y = nMidY;
				break;
			case RectEditPoint.Bottom:
				point.X = nMidX;
				point.Y = rect.Y + rect.Height - 1;
				break;
		}
	}

	protected static void GetOriginalRectModifyPoint(Rectangle rect, ref Point point, Int32 nPoint) {
		Int32 nMidX = rect.X + rect.Width / 2;
		Int32 nMidY = rect.Y + rect.Height / 2;
		switch (((RectEditPoint)nPoint)) {
			case RectEditPoint.TopLeft:
				point.X = rect.X;
				point.Y = rect.Y;
				break;
			case RectEditPoint.TopRight:
				// Unlike GetRectModifyPoint, this places right and bottom handles on the exclusive
				// edge, X + Width, with no -1.
				point.X = rect.X + rect.Width;
				point.Y = rect.Y;
				break;
			case RectEditPoint.BottomRight:
				point.X = rect.X + rect.Width;
				point.Y = rect.Y + rect.Height;
				break;
			case RectEditPoint.BottomLeft:
				point.X = rect.X;
				point.Y = rect.Y + rect.Height;
				break;

			case RectEditPoint.Left:
				point.X = rect.X;
				point.Y = nMidY;
				break;
			case RectEditPoint.Top:
				point.X = nMidX;
				point.Y = rect.Y;
				break;
			case RectEditPoint.Right:
				point.X = rect.X + rect.Width;
				point.Y = nMidY;
				break;
			case RectEditPoint.Bottom:
				point.X = nMidX;
				point.Y = rect.Y + rect.Height;
				break;
		}
	}

	/// <summary>
	/// This swaps the active handle to the opposite side when a drag crosses the opposite edge. A
	/// corner can flip on both axes in one call; side handles only flip on their own axis.
	/// </summary>
	protected void MirrorModifyPoint(Boolean bXDirection, Boolean bYDirection) {
		switch (((RectEditPoint)_nModifyPoint)) {
			case RectEditPoint.TopLeft: // NW(0)
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.TopRight;	// NO(2)
				}
				if (bYDirection) {
					// The Y flip reads _nModifyPoint after a possible X flip, so a flip on both
					// axes moves a corner to the diagonally opposite corner.
					if (_nModifyPoint == (Int32)RectEditPoint.TopRight) {
						_nModifyPoint = (Int32)RectEditPoint.BottomRight;
					} else {
						_nModifyPoint = (Int32)RectEditPoint.BottomLeft;
					}
				}
				break;

			case RectEditPoint.TopRight: // NO(2)
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.TopLeft;	// NW(0)
				}
				if (bYDirection) {
					if (_nModifyPoint == (Int32)RectEditPoint.TopRight) {
						_nModifyPoint = (Int32)RectEditPoint.BottomRight;
					} else {
						_nModifyPoint = (Int32)RectEditPoint.BottomLeft;
					}
				}
				break;

			case RectEditPoint.BottomRight: // SO(4)
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.BottomLeft;	// SW(6)
				}
				if (bYDirection) {
					if (_nModifyPoint == (Int32)RectEditPoint.BottomLeft) {
						_nModifyPoint = (Int32)RectEditPoint.TopLeft;
					} else {
						_nModifyPoint = (Int32)RectEditPoint.TopRight;
					}
				}
				break;

			case RectEditPoint.BottomLeft: // SW(6)
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.BottomRight;	// SO(4)
				}
				if (bYDirection) {
					if (_nModifyPoint == (Int32)RectEditPoint.BottomLeft) {
						_nModifyPoint = (Int32)RectEditPoint.TopLeft;
					} else {
						_nModifyPoint = (Int32)RectEditPoint.TopRight;
					}
				}
				break;

			case RectEditPoint.Left:
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.Right;
				}
				break;

			case RectEditPoint.Top:
				if (bYDirection) {
					_nModifyPoint = (Int32)RectEditPoint.Bottom;
				}
				break;

			case RectEditPoint.Right:
				if (bXDirection) {
					_nModifyPoint = (Int32)RectEditPoint.Left;
				}
				break;

			case RectEditPoint.Bottom:
				if (bYDirection) {
					_nModifyPoint = (Int32)RectEditPoint.Top;
				}
				break;
		}
	}
	#endregion
}
#endregion

#region class VisualGroupElem

internal class VisualGroupElem : VisualRectElem {
	#region construction

	public VisualGroupElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
		: base(owner, memberList, bInit) {
	}
	#endregion construction

	internal override Guid OwningObjectGuid {
		set {
			// The group forwards the guid, updates and editor context to each nested element. With
			// no nested elements these calls do nothing.
			if (_owner._nestedElements != null) {
				foreach (IVisualElem elem in _owner._nestedElements) {
					elem.OwningObjectGuid = value;
				}
			}
		}
	}

	internal override void Update(VisualUpdateFlags updateFlags) {
		if (_owner._nestedElements != null) {
			foreach (IVisualElem elem in _owner._nestedElements) {
				elem.Update(updateFlags);
			}
		}
	}

	internal override bool IsToUpdate(VisualUpdateFlags updateFlags) {
		if (_owner._nestedElements != null) {
			foreach (IVisualElem elem in _owner._nestedElements) {
				// The group needs an update as soon as any one nested element needs one.
				if (elem.IsToUpdate(updateFlags)) {
					return true;
				}
			}
		}
		return false;
	}

	internal override IVisualElem[] NestedElements {
		get {
			return _owner._nestedElements;
		}
		set {
			_owner._nestedElements = value;
		}
	}

	internal override void SetEditorContext(IVisualElemEditiorContext context) {
		base.SetEditorContext(context);
		if (_owner != null && this.NestedElements != null) {
			foreach (IVisualElem nestedElem in this.NestedElements) {
				IVisualElem12 visElem = nestedElem as IVisualElem12;
				if (visElem != null) {
					visElem.SetEditorContext(context);
				}
			}
		}
	}
}
#endregion

#region class VisualPie
internal partial class VisualPie : RotatableVisualElem {
	private static Boolean s_bDelete;
	private IVisualElemMember _vemBeginAngle = null;
	private IVisualElemMember _vemEndAngle = null;
	private IVisualElemMember m_bCircleOnly;
	private Rectangle m_rRect;
	private Int32 m_nPoints;
	private IVisualElemMember _vemX = null;
	private IVisualElemMember _vemY = null;
	private IVisualElemMember _vemWidth = null;
	private IVisualElemMember _vemHeight = null;
}
#endregion
#endregion//inner classes
}
}
