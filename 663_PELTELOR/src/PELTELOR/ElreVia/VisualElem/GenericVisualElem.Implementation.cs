using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.VisualElemRepository;

using PELTELOR.ElreVia.VisualElem.ElementVersion;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem {
	#region GenericVisualElem

	public partial class GenericVisualElem : GenericObject2, 
		IVisualElem26, IVisualElem25, IVisualElem24, IVisualElem23, IVisualElem22,
		IVisualElem21, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17,
		IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12,
		IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7,
		IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem,
		IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo,
		IVisualClientObject2, IVisualClientObject
	{
        // used for diagnostic purposes in IVisualElemMember.GetTypeNodeByInstance
		private static readonly Guid GUID_FIX_ELEM_GUID_FROM23 = new Guid("{9be410f3-bafd-4571-a331-286d062376a6}");
        private static readonly string GUID_VISUAL_TABLE_DELEGATE = "BC2A4FA5-14BB-4918-8204-CD9A59198925";

		#region Rotation Handling

		internal /* open */ abstract class RotatableVisualElem : VisualElem, IVisualElemTransformation {
            const int ROTATION_GRIP_DIAMETER = 10;
            const int ROTATION_GRIP_OFFSET = 24;

			IVisualElemMember _vemRotAngle = null;
			static Cursor s_RotationCursor;
            bool _bIsRotatableByTargetConstraint;

			protected virtual string VisualElemMemberAngle {
				get {
					return "m_StaticPosition.m_iAngle";
				}
			}

			public RotatableVisualElem(GenericVisualElem owner, 
									   IVisualElemMemberList memberList,
									   bool                  bInit
									   ) : base(owner, memberList, bInit) {
				// angle is unique to RotatableVisualElem
				_vemRotAngle = owner.GetVisualElemMember(VisualElemMemberAngle, true, 0);
			}

			// shared implementation of IVisualElemTransformation
			public void RotatePoint(ref Point pt) {
				pt = pt.RotatedAt(GetAngle(), _pCenter);
			}

			public bool IsRotation {
				get {
					return GetAngle() != 0;
				}
			}

			public override bool IsClickedToEdit(int x, int y, ref Rectangle rect) {
				if (!GetEditRect(ref rect)) {
					return false;
				}

				// move point instead of rotating the frame.
				Point pt = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);
				return rect.Contains(pt);
			}

			// IVisualElemTransformation
			public override Rectangle GetSurroundingRect() { // IVisualElem
				Rectangle rect = GetRect();
				int angle = GetAngle();
				return CalculateSurroundingRect(rect, angle, _pCenter);
			}

            /// <summary>
            /// Rotation is allowed only while an active "RotateInteriorBy" target constraint is
            /// present. The flag is recomputed on every context change.
            /// </summary>
            internal override void SetEditorContext(IVisualElemEditiorContext context)
            {
                _bIsRotatableByTargetConstraint = false;
                if (null != context.TargetConstraints)
                {
                    foreach (IVisualElemTargetConstraint constr in context.TargetConstraints)
                    {
                        if (constr.Name.Equals("RotateInteriorBy") && constr.Active)
                        {
                            _bIsRotatableByTargetConstraint = true;
                        }
                    }
                }
            }

			/// <summary>
			/// This returns the axis-aligned bounds of the rectangle's four corners after they are
			/// rotated about the centre. With angle 0 the rectangle is returned unchanged.
			/// </summary>
			static Rectangle CalculateSurroundingRect(Rectangle rect, int angle, Point center) {
				if (angle == 0) {
					return rect;
				}
				else {
					Point pt0 = rect.Location.RotatedAt(angle, center);
					Point pt1 = (rect.Location + new Size(rect.Width, 0)).RotatedAt(angle, center);
					Point pt2 = (rect.Location +  rect.Size)           .RotatedAt(angle, center);
					Point pt3 = (rect.Location + new Size(0, rect.Height)).RotatedAt(angle, center);
					int[] x = new int[] { pt0.X, pt1.X, pt2.X, pt3.X };
					int[] y = new int[] { pt0.Y, pt1.Y, pt2.Y, pt3.Y };
					return new Rectangle(x.Min(), y.Min(), x.Max() - x.Min(), y.Max() - y.Min());
				}
			}

			public override int GetAngle() {
				TypeSafeInteger i = new TypeSafeInteger(_vemRotAngle);
				return i.AsInt;
			}

			protected override void GetNextGridPoint(ref int x, ref int y) {
				// rotation anchor is not grid aligned
				if (!IsRotationGrip(_nModifyPoint)) {
					base.GetNextGridPoint(ref x, ref y);
				}
			}

			/// <summary>
			/// The value is written into the member first. After that, an open property view item
			/// is updated so it shows the new angle.
			/// </summary>
			protected void SetAngle(int angle) {
				TypeSafeInteger i = new TypeSafeInteger(_vemRotAngle);
				i.Assign(angle);
				// The property view item may not exist, so it is updated only when present.
				if (PiRotAngle != null) {
					PiRotAngle.DataObject = _vemRotAngle.Value;
				}
			}

			// --- drawing

			protected void PaintElementRotationGrip(Graphics g, Rectangle elemRect) {
				if (IsRotatable && VisualizationProfileVersions.GE_V35_11) {
					RotationGripPoints gripPoints = GetRotationGripPosition(elemRect, _pCenter);

					// The handle line starts one pixel above the base point and ends 5 pixels
					// below the grip centre, so it reaches into the circle.
					const int gripClearance = -1;
					const int handleLength  =  5;
					// The shared pens are switched to dashes only for this drawing and then
					// restored to their previous style. Other painting relies on their original
					// dash style.
					DashStyle dashStyle = _penSelection.DashStyle;
					DashStyle dashStyleFirst = _penFirstSelection.DashStyle;
					_penSelection.DashStyle = DashStyle.Dash;
					_penFirstSelection.DashStyle = DashStyle.Dash;
					// The line is drawn first with the inverse pen and then with the normal pen,
					// so it stays visible on any background.
					g.DrawLine(_bFirstSelected? _penFirstSelectionInverse : _penSelectionInverse, gripPoints.Base + new Size(0, gripClearance), gripPoints.Grip + new Size(0, handleLength));
					g.DrawLine(_bFirstSelected? _penFirstSelection        : _penSelection       , gripPoints.Base + new Size(0, gripClearance), gripPoints.Grip + new Size(0, handleLength));
					_penSelection.DashStyle = dashStyle;
					_penFirstSelection.DashStyle = dashStyleFirst;

					int gripLT_X = gripPoints.Grip.X - ROTATION_GRIP_DIAMETER / 2;
					int gripLT_Y = gripPoints.Grip.Y - ROTATION_GRIP_DIAMETER / 2;
					g.DrawEllipse(_bFirstSelected? _penFirstSelectionInverse : _penSelectionInverse,   gripLT_X,     gripLT_Y,     ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER);
					g.DrawEllipse(_bFirstSelected? _penFirstSelection        : _penSelection       ,   gripLT_X + 1, gripLT_Y + 1, ROTATION_GRIP_DIAMETER - 2, ROTATION_GRIP_DIAMETER - 2);
					g.FillEllipse(_bFirstSelected? _brushFirstSelectionTransparent : _brushSelectionTransparent  , gripLT_X,     gripLT_Y,     ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER);
				}
			}

			protected void PaintSelectionRect(Graphics g, Rectangle rect) {
				if (IsRotatable && VisualizationProfileVersions.GE_V35_11) {
					DashStyle dashStyle = _penSelection.DashStyle;
					DashStyle dashStyleFirst = _penFirstSelection.DashStyle;
					_penSelection.DashStyle = DashStyle.Dash;
					_penFirstSelection.DashStyle = DashStyle.Dash;
					g.DrawRectangle(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, rect);
					g.DrawRectangle(_bFirstSelected ? _penFirstSelection        : _penSelection       , rect);
					_penSelection.DashStyle = dashStyle;
					_penFirstSelection.DashStyle = dashStyleFirst;
				}
			}

			protected struct RotationGripPoints {
				public Point Base;
				public Point Grip;

				public RotationGripPoints(Point Base, Point Grip) {
					this.Base = Base;
					this.Grip = Grip;
				}
			}

			protected RotationGripPoints GetRotationGripPosition(Rectangle rect, Point center) {
				Point gripPoint = Point.Empty;
				GetRectModifyPoint(rect, ref gripPoint, 1);				
				// The grip sits straight above modify point 1, at 24 - 10/2 = 19 pixels from it.
				// It follows the centre of the 10-pixel circle.
				return new RotationGripPoints(gripPoint, gripPoint + new Size(0, -(ROTATION_GRIP_OFFSET - ROTATION_GRIP_DIAMETER / 2)));
			}

			// IDE

			protected bool IsClickedIntoRotationGrip(Rectangle rect, Point p) {
				if (VisualizationProfileVersions.GE_V35_11 && IsRotatable && Selected) {
					RotationGripPoints gripPoints = GetRotationGripPosition(rect, _pCenter);
				
					Rectangle gripRect = new Rectangle(gripPoints.Grip - new Size(ROTATION_GRIP_DIAMETER / 2, ROTATION_GRIP_DIAMETER / 2),
													   new Size(ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER));
					return gripRect.Contains(p);
				}
				return false;
			}

			protected bool IsClickedIntoCenter(Point p) {
				return GetCenterRect().Contains(p);
			}

            /// <summary>
            /// The angle is set before the rectangle.
            /// </summary>
            protected void SetRect(int x, int y, int width, int height, int angle)
            {
                SetAngle(angle);
                SetRect(x, y, width, height);
            }

			/// <summary>
			/// This sets the angle from where the grip started and where it is now, both taken
			/// around the centre point.
			/// </summary>
			protected void Rotate(Point centner, Point gripPos, Point newPos) {
				DrawingVector vNew  = newPos.Subtract(centner);
				// A drag onto the centre itself has no direction, so the angle stays unchanged.
				if (vNew.Length() != 0) {
					DrawingVector vGrip = gripPos.Subtract(centner);
					// Each vector's angle is taken from the downward axis, and the sign follows
					// the side of X, so the angle comes out signed over the full circle. The
					// grip's own angle is subtracted so the element turns by the drag relative to
					// the grip.
					int angle = (vNew.X  > 0 ? -1 : 1) * vNew .AngleFrom(new DrawingVector(0, 1))
							  - (vGrip.X > 0 ? -1 : 1) * vGrip.AngleFrom(new DrawingVector(0, 1));
					// The result is kept in the range 0..359 before it is stored.
					if (angle < 0) {
						angle += 360;
					}
					SetAngle(angle);
				}
			}

			protected bool IsRotationGrip(int iPoint) {
				return IsRotatable && VisualizationProfileVersions.GE_V35_11 && iPoint == RotationGripIndex;
			}

			protected abstract int RotationGripIndex { get; }

			/// <summary>
			/// Elements that are not rotatable give no position info, so callers must handle null.
			/// Rotatable ones delegate to the subclass.
			/// </summary>
			internal sealed override object CreatePositionInfoObject() {
				if (!IsRotatable) {
					return null;
				}
				return DoCreatePositionInfoObject();
			}

			protected abstract object DoCreatePositionInfoObject();

			protected virtual void FillPositionInfo(object positionInfo) {
				PositionInfoRotatable pi = (PositionInfoRotatable)positionInfo;
				pi.Center        = _pCenter;
				pi.RotationAngle = GetAngle();
			}

			/// <summary>
			/// The centre nodes are updated before the angle is set, so the angle is applied
			/// against the restored centre.
			/// </summary>
			internal override void ApplyPositionInfoObject(object positionInfo) {
				PositionInfoRotatable pi = (PositionInfoRotatable)positionInfo;
				_pCenter = pi.Center;
				UpdateCenterNodes();
				SetAngle(pi.RotationAngle);
			}

			protected static Cursor RotationCursor {
				get {
					// The cursor is loaded on first use and then shared by all instances.
					if (s_RotationCursor == null) {
						s_RotationCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(VisualElem), "PELTELOR.ElreVia.VisualElem.Resources.RotateElement.cur");
					}
					return s_RotationCursor;
				}
			}

			// --- util

			internal bool IsRotatable {
				get {
					IVisualElementIdentification5 elemIdent5 = APEnvironment.VisualElementRepository.FindInstalledElement(_owner.TypeName) as IVisualElementIdentification5;
					
					if (elemIdent5 != null && ElemHasAttributeRotatable(elemIdent5) && _bIsRotatableByTargetConstraint) // #10913
					{
						return true;
					}
					return false;
				}
			}

            /// <summary>
            /// Check whether the visual element has the attribute for rotation.
            /// </summary>
            /// <param name="elemIdent5">the element identification</param>
			private bool ElemHasAttributeRotatable(IVisualElementIdentification5 elemIdent5)
            {
                return elemIdent5.HasAttribute("VisualElem_Rotatable")||(elemIdent5.HasAttribute("VisualElem_Rotatable_Overlay") && Utilities.IsOverlayVisuActive);
			}

			IPropertyViewItem PiRotAngle {
				get {
					return GetPropertyViewItem(_vemRotAngle);
				}
			}
		}

		internal class PositionInfoRotatable {
			internal Point Center {
				get;
				set;
			}

			internal int RotationAngle {
				get;
				set;
			}
		}

		#endregion

		#region VisualElem

		// Basis-Klasse für allgemeine Elemente
		internal /* open */ abstract partial class VisualElem
		{
			public const int UNEDITABLE_FRAME = 5;

			protected GenericVisualElem	_owner;

			// Position bei Modifikation
			protected int _nXModify;
			protected int _nYModify;

			// Farben und Stifte
			protected SolidBrush _brushSelection;
			protected SolidBrush _brushSelectionTransparent;
			protected Pen _penSelection;
			protected SolidBrush _brushFirstSelection;
			protected SolidBrush _brushFirstSelectionTransparent;
			protected Pen _penFirstSelection;
			protected Pen _penFirstSelectionInverse;
			protected Pen _penSelectionInverse;
			protected Pen _pen;

			// Visuelement - Elemente-Member
			protected IVisualElemMember _vemCenterX;
			protected IVisualElemMember _vemCenterY;
			protected IVisualElemMember _vemStaticType;
			protected IVisualElemMember _vemFillColor;
			protected IVisualElemMember _vemFrameColor;

			// Flags
			protected bool _bSelected;
			protected bool _bFirstSelected;

			private const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
			private const int DRAGGING_SYMBOL_OFFSET_X = 10;
			private const int DRAGGING_SYMBOL_OFFSET_Y = -8;


            #region visual elem

            public event VisualElementDescriptionChangedHandler ElementDescriptionChanged;

            /// <summary>
			/// Holt die zum Element gehoerige Boundingbox
			/// </summary>
			/// <returns>BoundingBox</returns>
			public abstract Rectangle GetRect();

			/// <summary>
			/// Liefert ein Array der Positions-VisualElemMember im Member-Array
			/// richtig angeordnet zurueck (X, Y, Breite, Hoehe)
			/// </summary>
			public abstract IVisualElemMember[] GetPositionMembers();

			/// <summary>
			/// Hier wird die Boundingbox des VisualElemtes invalidated oder eines seines Teile
			/// </summary>
			public abstract void Invalidate(InvalidationFlags ifFlags);

			/// <summary>
			/// Verschiebt ein Element
			/// </summary>
			public abstract void Offset(int xOffset, int yOffset);

			/// <summary>
			/// Gibt die Koordinaten des fuer die Modifikation relevanten Punktes zurueck
			/// </summary>
			/// <param name="nModifyPoint"> Ergebnisseparameter - Nummer des relevanten Punktes</param>
			/// <param name="pElemPoint"> Ergebnisparameter - Koordinaten des relevanten Punktes</param>
			public abstract void GetModifyPoint(out int nModifyPoint, out Point pElemPoint);

			/// <summary>
			/// Liefert die EditPunkte des Elementes für den aktuellen Editierungsstatus (Angeklickt / nicht angeklickt)
			/// </summary>
			/// <param name="modifyPoint">The edit point, which the element is clicked.</param>
			/// <param name="elemPoint">The point, which is the base for the movement.</param>
			public abstract void GetModifyPointInfo(out ModifiablePoints modifyPoint, out Point elemPoint);

			/// <summary>
			/// Verschiebt einen Punkt eines Elementes
			/// </summary>
			/// <param name="nModifyPoint">Nummer des zu verschiebenden Punktes</param>
			/// <param name="xOffset">Offset in X-Richtung</param>
			/// <param name="yOffset">Offset in Y-Richtung</param>
			/// <param name="pElemPoint">Koordinaten des Punktes</param>
			/// <param name="modifyPointAction">Modify point action</param>
			public abstract void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction);

			/// <summary>
			/// Setzt das Element an eine neue Position (X,Y,Breite,Hoehe)
			/// </summary>
			/// <param name="x">X-Positon</param>
			/// <param name="y">Y-Positon</param>
			/// <param name="width">Breite des Elementes</param>
			/// <param name="height">Hoehe des Elementes</param>
			public abstract void SetRect(int x, int y, int width, int height);


			/// <summary>
			/// Streckt das Element in bestimmte Richtungen 
			/// </summary>
			/// <param name="xFactor">xFaktor um den gestreckt werden soll (alte Breite = 1)</param>
			/// <param name="yFactor">yFaktor um den gestreckt werden soll (alte Hoehe  = 1)</param>
			/// <param name="bForceMirrorX">Streckung wird überlagert, so dass ein Spiegeln bewirkt wird</param>
			/// <param name="bForceMirrorY">Streckung wird überlagert, so dass ein Spiegeln bewirkt wird</param>
			public abstract void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY);
			     

			public abstract bool IsClicked(int x, int y);
			public abstract bool IsClickedToEdit(int x, int y, ref Rectangle rect);
			public abstract bool IsClickedToModify(int x, int y);
			public abstract bool HandleMouse(Control control, MessageType mtType, int x, int y);
			public abstract Cursor GetModifyCursor();
			public abstract bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y);

            #endregion

		}

		#endregion

		#region GenericVisualElem specific
		/// <summary>
		/// This turns a dragged rectangle into an offset and stretch factors for StretchElem. It
		/// reads the Shift and Ctrl keys at call time, so the result depends on the keyboard state
		/// during the drag. rNew may be rewritten to fit the proportional or centred resize.
		/// </summary>
		private void GetOffsetAndStretch(Rectangle rOld, ref Rectangle rNew, out int xOff, out int yOff, out double xStretch, out double yStretch, out bool bForceMirrorX, out bool bForceMirrorY, VisualElem.RectEditPoint modifyPoint)
		{
			bool bMaintainAspectRatio = false;
			bool bStretchBothSides = false;

			if(((Control.ModifierKeys & Keys.Shift) == Keys.Shift))
			{
				bMaintainAspectRatio = true;
			}

			if(((Control.ModifierKeys & Keys.Control) == Keys.Control))
			{
				bStretchBothSides = true;
			}

			// When _bIgnoreCtrl is set, a held Ctrl is overridden, so the element never grows from
			// its centre.
			if(_bIgnoreCtrl)
				bStretchBothSides = false;
			
			xOff = rNew.X - rOld.X;
			yOff = rNew.Y - rOld.Y;
			bForceMirrorX = false;
			bForceMirrorY = false;

			// A zero old width gives no factor to divide by. The stretch stays at 1, and a
			// negative new width is passed on as a forced mirror instead.
			if(rOld.Width == 0)
			{
				if(rNew.Width < 0)
					bForceMirrorX = true;
				xStretch = 1;
			}
			else
				xStretch = (double)rNew.Width / (double)rOld.Width;

			if(rOld.Height == 0)
			{
				if(rNew.Height < 0)
					bForceMirrorY = true;
				yStretch = 1;
			}
			else
				yStretch = (double)rNew.Height / (double)(rOld.Height);

			// Shift without Ctrl keeps the proportions on corner handles only. The larger stretch
			// wins. For the top or left corners the dragged edge is then moved so the opposite
			// corner stays where it was.
			if(bMaintainAspectRatio && !bStretchBothSides)
			{
				switch (modifyPoint) 
				{
					case VisualElem.RectEditPoint.TopLeft:
					case VisualElem.RectEditPoint.TopRight:
					case VisualElem.RectEditPoint.BottomLeft:
					case VisualElem.RectEditPoint.BottomRight: 
					{
						bool bHeightNotChanged = false;
						double dNewHeight,dNewWidth;

						if(xStretch > yStretch)
						{
							bHeightNotChanged = true;
							yStretch = xStretch;
						}
						else
							xStretch = yStretch;
						// The && binds tighter than ||, so TopLeft always enters this block.
						// TopRight enters only when the width drove the stretch. Example: h=40,
						// stretch 1.5 gives a height of 60 and Y moves up by 20.
						if(bHeightNotChanged && modifyPoint == VisualElem.RectEditPoint.TopRight || (modifyPoint == VisualElem.RectEditPoint.TopLeft))
						{
							dNewHeight = rOld.Height * xStretch;
							double dHeightDiff = rOld.Height - dNewHeight;
							rNew.Y = (int)(rOld.Y + Math.Round(dHeightDiff));
							rNew.Height = (int)Math.Round(dNewHeight);
							yOff = rNew.Y - rOld.Y;
						}
				
						// TopLeft always enters this block as well. BottomLeft enters only when
						// the height drove the stretch. Here X is moved left by the width growth
						// so the right edge stays fixed.
						if(!bHeightNotChanged && modifyPoint == VisualElem.RectEditPoint.BottomLeft || (modifyPoint == VisualElem.RectEditPoint.TopLeft))
						{
							dNewWidth = rOld.Width * yStretch;
							double dWdithDiff = rOld.Width - dNewWidth;
							rNew.X = (int)(rOld.X + Math.Round(dWdithDiff));
							rNew.Width = (int)Math.Round(dNewWidth);
							xOff = rNew.X - rOld.X;
						}
						break;
					}
				}
			}
			
			if(bStretchBothSides)
			{
				if(bMaintainAspectRatio)
				{
					switch (modifyPoint) 
					{
						case VisualElem.RectEditPoint.TopLeft:
						case VisualElem.RectEditPoint.TopRight:
						case VisualElem.RectEditPoint.BottomLeft:
						case VisualElem.RectEditPoint.BottomRight: 
						{
							if(xStretch > yStretch)
								yStretch = xStretch;	
							else
								xStretch = yStretch;
							break;
						}
					}
				}
				// With Ctrl held the element grows about its centre: a stretch of s moves each
				// edge by (s-1)*h, so the height becomes (2s-1)*h. Example: h=40, s=1.25 gives
				// destHeight=20 and a new height of 60, and Y moves up by 10. A nonzero
				// rOld.Height is assumed here, since the Y stretch is recomputed by dividing by
				// it.
				double a1 = yStretch * 2 - 1;
				double destHeight = rOld.Height * a1 - rOld.Height;
				// An odd growth is bumped by one so it splits evenly above and below the centre.
				// Example: a growth of 21 becomes 22, which is 11 on each side.
				if(((int)(Math.Round(destHeight))%2 !=0 )) destHeight++;
				rNew.Height = (int)(Math.Round(rOld.Height + destHeight));
				rNew.Y = rOld.Y - (int)(Math.Round(((rNew.Height-rOld.Height)/2.0)));
				yOff = rNew.Y-rOld.Y;
				// The stretch is recomputed from the rounded integer height, so the factor handed
				// on matches the rectangle actually set.
				yStretch = (double)rNew.Height / (double)rOld.Height;

				// This is the same centre-anchored growth as for the height, applied to the width:
				// the new width is (2s-1)*w, rounded to an even growth and split on both sides.
				double a2 = xStretch * 2 - 1;
				double destWidth = rOld.Width * a2 - rOld.Width;
				if((int)(Math.Round(destWidth))%2 !=0) destWidth++;
				rNew.Width = (int)(Math.Round(rOld.Width + destWidth));
				rNew.X = rOld.X - (int)(Math.Round(((rNew.Width-rOld.Width)/2.0)));
				xOff = rNew.X-rOld.X;
				xStretch = (double)rNew.Width / (double)rOld.Width;
			}
		}

		#endregion

		#region IGenericObject Members

		private void OnFrameReferenceChanged(IBasicTypeNode tnCounter)
		{
			if (null != tnCounter)
			{
                // The member bound to the old counter node is removed before the property tree is
                // rebuilt.
                IVisualElemMember vem = GetVisualElemMember(((ITypeNode)tnCounter).CRCIdNumber, ((ITypeNode)tnCounter).CompletePath, false, null);
				if (null != vem)
					_memberList.Remove(vem);
			}
			CreatePropertyTree();
		}
		#endregion

		#region IVisualElem3 Members

		public Guid[] GetElementSpecificLanguageModelGuids()
		{
			return this._guidsLanguageModel;
		}

		public void UpdateElementSpecificLanguageModelGuids()
		{
			// Every language model GUID is replaced. Nested elements that implement IVisualElem4
			// are renewed recursively.
			for (int i = 0; i < _guidsLanguageModel.Length; i++)
				_guidsLanguageModel[i] = Guid.NewGuid();

			// neu auch für geschachtelte Elemente
			if (_veVisualElem.NestedElements != null)
				foreach (IVisualElem pubelem in _veVisualElem.NestedElements)
					if (pubelem as IVisualElem4 != null)
						((IVisualElem4)pubelem).UpdateElementSpecificLanguageModelGuids();
		}

		#endregion

		#region IVisualElem4 Members

		// Temporaerer Speicherung von Editierinformationen
		public IVisualElemEditState EditState 
		{
			get 
			{
				return new ElementEditState(this);
			}
			set 
			{
				// Only states made by this class are applied. Other values are ignored.
				if (value != null && value as ElementEditState != null)
					((ElementEditState)value).AssignToElem(this);
			}
		}

	
	
		#endregion

		#region IVisualElem5 Members


		public void SetHotkeysInformation(object availableKeysProvider, object hotkeysConfig)
		{
			_editorContext.SetHoteysInfo(availableKeysProvider as IAvailableHotkeysProvider, hotkeysConfig as IHotkeysConfiguration);
		}

		public event VisualElementHotkeyConfigurationChangedEventHandler HotkeysChanged;

        /// <summary>
		/// Invokes <see cref="HotkeysChanged"/> event
		/// </summary>
		/// <param name="eventArgs">the event arguments</param>
        internal void RaiseHotkeysChanged(VisualElementHotkeyConfigurationChangedEventArgs eventArgs)
        {
            if (null == eventArgs)
            {
                throw new ArgumentNullException("eventArgs");
            }

            if (null != HotkeysChanged)
            {
                HotkeysChanged(this, eventArgs);
            }
        }

        internal IAvailableHotkeysProvider HotkeysProvider
        {
            get
            {
                if (null != _editorContext.AvailableHotkeysProvider)
                {
                    return _editorContext.AvailableHotkeysProvider;
                }
                return APEnvironment.CreateAllStandardKeysHotkeyProvider();
            }
        }
		#endregion

		#region IVisualElemMemberProvider Members

		public IVisualElemMemberList GetMemberList(object createArguments, object visualObject)
		{
			// hier kann eine Liste abhängig vom visualObject (Target/Bibliothek/Projekt) zurückgegeben werden
			return MemberList;
		}

		#endregion

		#region IVisualElem6 Members

		public IVisualElemDelegate ElemDelegate
		{
			get { return _visualElemDelegate; }
		}

		#endregion

		#region IVisualElem7 Members


        /// <summary>
		/// Get the description tree including all nested elements.
        /// In fact the (internal) method GetDescriptionTreeWithPrefixHelp() returns the description tree but getting it
        /// involes extensive use of the project's message queue and results in a loss of perfomance when performing
        /// multiple calls in short periods. The result of the intenal method so it acts like a cache. Calling this
        /// method invalidates the cache idependend of the availability of the description tree.
        /// </summary>
        /// <param name="targetType">the type of the target to calculate the description tree for</param>
        /// <param name="stPrefix">the prefix where the ST element name should be used - must not be null</param>
        /// <returns>the typenode tree</returns>
		public ITypeNodeTree GetDescriptionTreeWithPrefix(VisualTargetType targetType, string stPrefix)
		{
            if (null == stPrefix)
            {
                throw new ArgumentNullException("stPrefix");
            }
            ITypeNodeTree result = GetDescriptionTreeWithPrefixHelp(targetType, stPrefix);

            // always to be sure that the actual description tree is calculated - doing
            // this only in refresh case obviously raises the problem that the developer
            // could think without knowing details that he always gets the updated data.
            // finally updating the description tree on demand promises more unexptected
            // behavours than only updating it in a refresh case where the developer knows
            // what he's doing
            InvalidateDescriptionTree();

            return result;
		}

        internal void InvalidateDescriptionTree()
        {
            _cachedDescriptionTree = null;
        }

		public ITypeNodeTree GetDescriptionTreeWithPrefixHelp(VisualTargetType targetType, string stPrefix)
		{
			// Any failure while building the tree returns null rather than throwing.
			try
			{
                    if (null != _cachedDescriptionTree)
                    {
                        return _cachedDescriptionTree;
                    }

						if (null != OriginalDescriptionTree)
						{
                            _cachedDescriptionTree = (TypeNodeTree)OriginalDescriptionTree.GetTypeNodeTreeByInstance(_memberList, this, targetType, stPrefix);
                            if (Utilities.IsOverlayVisuActive)
                            {
                                _cachedDescriptionTree = Utilities.OptimizeTypeNodeForOverlay(_cachedDescriptionTree);
                            }
							if (null != _cachedDescriptionTree) _cachedDescriptionTree.SetOwner(this);
						}

						return _cachedDescriptionTree;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The under laying hashtable, where the subelements are saved.
		/// </summary>
		/// <remarks>Can be null.</remarks>
		internal Hashtable SubElements {
			get {
				return _subElements;
			}
		}
		#endregion


		#region SpecialPainting implementation

		public SpecialPaintMode PaintMode 
		{
			get
			{
				IVisualElemSpecialPainting specialPaint = _veVisualElem as IVisualElemSpecialPainting;
				if (specialPaint == null)
					return SpecialPaintMode.None;

				return specialPaint.PaintMode;
			}
		}

		// IVisumObjectPainted
		public void Paint(SpecialPaintMode paintInfo, Graphics g)
		{
			IVisualElemSpecialPainting specialPaint = _veVisualElem as IVisualElemSpecialPainting;
			if (specialPaint == null)
				return; // ignore - should not be called
                


			specialPaint.Paint(paintInfo, g);

		}
		#endregion

		#region IVisualElemEditiorContext-stuff
		//IVisualElem15
		public void SetEditorContext(IVisualElemEditiorContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_editorContext = new EditorContext(context, this);
            if (null != _veVisualElem)
            {
                _veVisualElem.SetEditorContext(context);
            }
		}


		/// <summary>
		/// To give VisualTable etc. (ElementDelegate etc.) a method to access the Editor context (since Elements can not or should not be 
		/// a reference on one specific visu client object!!) 
		/// </summary>
		/// <remarks>Can be null.</remarks>
		internal EditorContext _EditorContext {
			get {
				return _editorContext;
			}
		}

		/// <summary>
		/// To evaluate the ProjectHandle from Editor context (also covers OverlayEditing)
		/// </summary>
		internal int ProjectHandleFromEditorContext
		{
			get 
			{
				// A negative handle falls back to the primary project, if one is open.
				int nProjHandle = _editorContext.ProjectHandle;
				if (nProjHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
					nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				return nProjHandle;
			}	
		}
	
		#endregion

		public IVisualElem NestedElementParent 
		{
			get 
			{
				return _veNestedElementParent;
			}
			set 
			{
				_veNestedElementParent = value;
			}
		}

		// IVisualElem21-Implementation
		public void GetRect(ref Rectangle rect, bool bOriginal, bool bNormalize, bool bAbsolutePosition)
		{
			rect = _veVisualElem.GetRect(bOriginal, bNormalize, bAbsolutePosition);
		}


        // liefert die ggf. verlinkte lokalisierte Beschreibung 
        /// <summary>
        /// find additional localizable texts in element description
        /// </summary>
        /// <returns>collection of additonal localizable texts</returns>
        public ICollection<ILocalizableTextPaths> AdditionalLocalizableTexts
        {
            get
            {
                ICollection<ILocalizableTextPaths> result = null;

                ITypeNodeTree descriptionTree = DescriptionTree;
                List<ITypeNode> i18nDescriptions = null;
                if (null != descriptionTree)
                {
                    foreach (ITypeNode tn in descriptionTree.TypeNodes)
                    {
                        ITypeNode[] i18nNodes = Utilities.FindTypeNodesByAttribute(tn, "I18N");
                        if(null != i18nNodes)
                        {
                            if (null == i18nDescriptions)
                            {
                                i18nDescriptions = new List<ITypeNode>();
                            }
                            i18nDescriptions.AddRange(i18nNodes);
                        }
                    }
                }

                if (null != i18nDescriptions)
                {
                    result = new List<ILocalizableTextPaths>();
                    foreach (ITypeNode tn in i18nDescriptions)
                    {
                        ITypeNode[] i18nIdNodes   = Utilities.FindTypeNodesByAttribute(tn, "I18nId");
                        ITypeNode[] i18nTextNodes = Utilities.FindTypeNodesByAttribute(tn, "I18nText");
                        // A text path is added only when exactly one id node and one text node are
                        // found.
                        if (null != i18nIdNodes && 1 == i18nIdNodes.Length && null != i18nTextNodes && 1 == i18nTextNodes.Length)
                        {
                            LocalizableTextPaths i18nPaths = new LocalizableTextPaths(i18nIdNodes[0].CompletePath, i18nTextNodes[0].CompletePath);
                            result.Add(i18nPaths);
                        }
                    }
                }

                // The result is null, not an empty list, when no I18N nodes exist.
                return result;
            }
        }

        public ArrayList UserMgmtAccesRights
		{
			get { return _userManagementAccessRights; }
		}

		#region IVisualClientObject Members

		public int ElementId
		{
			get { return _Id; }
		}

		#endregion

		#region IVisualElem12 Members

		public bool FirstSelected
		{
			get
			{
				return _veVisualElem.FirstSelected;
			}
			set
			{
				_veVisualElem.FirstSelected = value;
			}
		}

		#endregion

		#region IVisualElem14 Members

		public bool RectangleType
		{
			get	
			{
				if (_veVisualElem != null && _veVisualElem is VisualRectElem)
					return true;
				else
					return false;
			}
		}

		#endregion

		#region IVisualElem15 Members

        public event EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

        /// <summary>
        /// Invokes <see cref="HotkeysWithAccessRightsChanged"/> event
        /// </summary>
        /// <param name="eventArgs">the event arguments</param>
        internal void RaiseHotkeysWithAccessRighsChanged(VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights eventArgs)
        {
            if (null == eventArgs)
            {
                throw new ArgumentNullException("eventArgs");
            }

            if (null != HotkeysWithAccessRightsChanged)
            {
                HotkeysWithAccessRightsChanged(this, eventArgs);
            }
        }

		#endregion

		#region IVisualElem16 Members

		public IVisualElemMember GetVisualElemMember(long id)
		{
			return _memberList.GetVisualElemMemberByTypeNodeId(id);
		}

		#endregion

		#region IVisualElem18 Members

		public IPropertyViewNode GetPropertyRootNodeForDiff()
		{
			return GetPropertyRootNode(true);
		}

		#endregion

		#region IVisualElem19 Members

		public IVisualElem GetOwningElement(ITypeNode typeNode)
		{
			bool bIsElementId;
			return GetChangeHandlingElement(typeNode, out bIsElementId);
		}

		#endregion

		#region IVisualElem20 Members

		public void UpdateElementVersion(Version visuProfileVersion)
		{
			((ElementVersionUpdaterService)APEnvironment.ElementVersionUpdaterService).UpdateElementVersion(this, visuProfileVersion);
		}

		#endregion

		#region IVisualElem22 Members

		public int? TabOrder
		{
			get { return _tabOrder; }
			set { _tabOrder = value; }
		}

		#endregion

		#region IVisualElem23 Members

		/// <summary>
		/// Returns all subelements of nested elements recursivelly
		/// </summary>
		/// <returns>Elements</returns>
		public IVisualElemList GetAllSubElements()
		{
			return GetSubElementsIntern(true);
		}
		#endregion
		#region IVisualElem24
		internal Version ElementVersion
		{
			get { return ElementVersionUpdaterService.ToVersion(_btElementVersion); }
			set { _btElementVersion = ElementVersionUpdaterService.ToValue(value); }
		}
		#endregion
		/// <summary>
		/// Entrust Position the Element about adding values xChange/yChange/widthChange/heightChange to it members m_iX/Y/Width/Height
        /// in the IVisualElemMemberList.
		/// </summary>
		/// <param name="xChange">Value to add to members m_iX</param>
		/// <param name="yChange">Value to add to members m_iY</param>
		/// <param name="widthChange">Value to add to members m_iWidth</param>
		/// <param name="heightChange">Value to add to members m_iHeight</param>
		internal void MoveElementPositionBy(int xChange, int yChange, int widthChange, int heightChange)
		{
			ApplyPositionChangeToMember("m_StaticPosition.iX", xChange);
			ApplyPositionChangeToMember("m_StaticPosition.iY", yChange);
			ApplyPositionChangeToMember("m_StaticPosition.iWidth", widthChange);
			ApplyPositionChangeToMember("m_StaticPosition.iHeight", heightChange);		
		}

		private void ApplyPositionChangeToMember(string stVisualElemMember, int iPositionAddition)
        {
            IVisualElemMember vem = GetVisualElemMember(stVisualElemMember);
            TypeSafeInteger i = new TypeSafeInteger(vem);
            // This check never fails for a freshly constructed object.
            if (i != null)
            {
                vem.Value = i.AsInt + iPositionAddition;
            }
        }
		#region IVisualElem25
		public IClientObjectConfiguration ClientObjectConfiguration
		{
			get
			{
				// An empty or missing duration is reported as "0".
				return new VisualElemClientObjectConfiguration(String.IsNullOrEmpty(_animationDuration) ? "0" : _animationDuration, _bringToForeground);
			}
			set
			{
				this._animationDuration = value.AnimationDuration;
				this._bringToForeground = value.BringToForeground;
			}
        }
        #endregion

        #region IVisualElem26

        public IVisualElemMemberList GetMemberList()
        {
            return GetMemberList(null, null);
        }

        #endregion

        private static readonly object s_DiffPropertyMarker = new object();

        private IPropertyViewNode GetPropertyRootNode(bool forDiff)
        {
            // This brings the members in sync before the tree is read.
            AfterSerialize(); // ensure sync (FastLoad)

            // The tree is rebuilt when it is missing or empty, or when it was built for the other
            // mode. The sentinel's tag marks whether the tree was made for a diff.
            if (_sentinel == null || _sentinel.ChildCount == 0 || forDiff != PropertyTreeUsedForDiff(_sentinel))
            {
                CreatePropertyTree(forDiff);
            }
            return _sentinel;
        }

        private bool PropertyTreeUsedForDiff(IPropertyViewNode sentinel)
        {
            Debug.Assert(sentinel != null, "sentinel != null");
            return sentinel.Item.Tag == s_DiffPropertyMarker;
        }

        #endregion
    }
}
