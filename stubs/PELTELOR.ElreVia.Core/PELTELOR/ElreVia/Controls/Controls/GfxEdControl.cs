// Stand-in for the platform's graphical editor control library (PELTELOR.ElreVia.Controls.Controls: GfxEdControl, a
// scrollable canvas holding a tree of GfxCell cells, each painted in its own layer, with cell attributes and the cell
// events), a host control framework that no part holds. Written from the safety NWL editor's (640) calls: called members
// only; the cells keep their bounds relative to their parent and the control paints and hit-tests them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A cell whose visible content UI automation reads as key/value pairs.</summary>
    public interface IUiaVisibleContentProvider
    {
        Dictionary<string, string> GetSerializedRepresentation();
    }

    /// <summary>The keys of the standard values a GfxCellAttributes set defines.</summary>
    public static class StandardCellAttributes
    {
        public const string FORE_COLOR = "ForeColor";
        public const string BACK_COLOR = "BackColor";
        public const string FONT = "Font";
    }

    /// <summary>A set of named cell attributes (colours, font); a cell without a value takes its control's.</summary>
    public class GfxCellAttributes
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Define(string stKey, object value)
        {
            _values[stKey] = value;
        }

        /// <summary>The colour the set defines under the key (FORE_COLOR, BACK_COLOR); Color.Empty where it defines none.</summary>
        public Color this[string stKey]
        {
            get { object value = GetValue(stKey); return value is Color ? (Color)value : Color.Empty; }
        }

        internal object GetValue(string stKey)
        {
            object value;
            return _values.TryGetValue(stKey, out value) ? value : null;
        }
    }

    /// <summary>Asked before a click or key changes the selection; false leaves the selection to the control.</summary>
    public delegate bool CellSelectionHandler(GfxCell lastFocusedCell, GfxCell clickedCell, bool bShift, bool bCtrl, GfxSelectionEvent selectionEvent);

    /// <summary>Asked for the neighbor of a cell in the direction of a key; null lets the control choose.</summary>
    public delegate GfxCell NeighborCellHandler(GfxCell cell, Keys keyDirection);

    /// <summary>What a mouse drag on the canvas does.</summary>
    public enum MouseTool
    {
        Select,
        Move
    }

    public enum GfxSelectionEvent
    {
        LeftSingleClick
    }

    public class GfxCellEventArgs : EventArgs
    {
        public GfxCellEventArgs(GfxCell cell)
        {
            Cell = cell;
        }

        public GfxCell Cell { get; private set; }
    }

    public delegate void GfxCellEventHandler(object sender, GfxCellEventArgs e);

    public class GfxCellTextChangedEventArgs : GfxCellEventArgs
    {
        public GfxCellTextChangedEventArgs(GfxCell cell, string stOldText) : base(cell)
        {
            OldText = stOldText;
        }

        public string OldText { get; private set; }
    }

    /// <summary>The child cells of a cell or of the control; adding sets the child's parent and raises CellAdded.</summary>
    public class GfxCellCollection : Collection<GfxCell>
    {
        private readonly GfxCell _owner;
        private readonly GfxEdControl _control;

        public GfxCellCollection()
        {
        }

        internal GfxCellCollection(GfxCell owner, GfxEdControl control)
        {
            _owner = owner;
            _control = control;
        }

        /// <summary>A collection made by a caller (a result list) holds cells without becoming their parent.</summary>
        private bool IsOwning
        {
            get { return _owner != null || _control != null; }
        }

        public void AddRange(IEnumerable<GfxCell> cells)
        {
            foreach (GfxCell cell in new List<GfxCell>(cells))
                Add(cell);
        }

        protected override void InsertItem(int index, GfxCell item)
        {
            base.InsertItem(index, item);
            if (!IsOwning)
                return;
            item.SetParent(_owner, _control ?? (_owner != null ? _owner.Control : null));
            Raise(item, true);
        }

        protected override void RemoveItem(int index)
        {
            GfxCell item = this[index];
            base.RemoveItem(index);
            if (!IsOwning)
                return;
            Raise(item, false);
            item.SetParent(null, null);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }

        private void Raise(GfxCell cell, bool bAdded)
        {
            if (_owner != null)
                _owner.RaiseCellEvent(cell, bAdded);
            GfxEdControl control = _control ?? (_owner != null ? _owner.Control : null);
            if (control != null)
            {
                control.RaiseCellEvent(cell, bAdded);
                control.Invalidate();
            }
        }
    }

    /// <summary>One element of the canvas: bounds relative to its parent, attributes, text, child cells and its paint layer.</summary>
    public class GfxCell : IDisposable
    {
        private Rectangle _bounds;
        private GfxCellAttributes _attributes;
        private GfxCellCollection _cells;
        private string _stText = string.Empty;
        private bool _bSelected;

        public event GfxCellEventHandler CellAdded;
        public event GfxCellEventHandler CellRemoved;
        public event EventHandler<GfxCellTextChangedEventArgs> TextChanged;
        public event EventHandler DoubleClick;

        public GfxCell()
        {
            _cells = new GfxCellCollection(this, null);
        }

        public GfxCell(GfxCellAttributes attributes) : this()
        {
            _attributes = attributes;
        }

        public GfxCell Parent { get; private set; }

        public GfxEdControl Control { get; private set; }

        public GfxCellCollection Cells
        {
            get { return _cells; }
        }

        public GfxCellAttributes Attributes
        {
            get { return _attributes; }
            set { _attributes = value; Invalidate(); }
        }

        public virtual string Text
        {
            get { return _stText; }
            set
            {
                string stOld = _stText;
                _stText = value ?? string.Empty;
                Invalidate();
                if (stOld != _stText && TextChanged != null)
                    TextChanged(this, new GfxCellTextChangedEventArgs(this, stOld));
            }
        }

        /// <summary>False hides the cell and its children.</summary>
        public bool Visible { get; set; } = true;

        /// <summary>The outermost cell above this one (the cell itself at the top).</summary>
        public GfxCell TopLevelParent
        {
            get
            {
                GfxCell cell = this;
                while (cell.Parent != null)
                    cell = cell.Parent;
                return cell;
            }
        }

        /// <summary>Makes this the focused cell of its control.</summary>
        public void Focus()
        {
            if (Control != null)
                Control.FocusedCell = this;
        }

        /// <summary>Repaints the cell now.</summary>
        public void Update()
        {
            if (Control != null)
            {
                Control.Invalidate();
                Control.Update();
            }
        }

        internal void RaiseDoubleClick()
        {
            if (DoubleClick != null)
                DoubleClick(this, EventArgs.Empty);
        }

        public object Tag { get; set; }

        public bool Selected
        {
            get { return _bSelected; }
            set { _bSelected = value; Invalidate(); }
        }

        public bool Focused
        {
            get { return Control != null && Control.FocusedCell == this; }
        }

        public Color ForeColor
        {
            get { return AttributeColor(StandardCellAttributes.FORE_COLOR, Control != null ? Control.ForeColor : Color.Black); }
        }

        public Color BackColor
        {
            get { return AttributeColor(StandardCellAttributes.BACK_COLOR, Color.Transparent); }
        }

        public Font Font
        {
            get
            {
                Font font = _attributes != null ? _attributes.GetValue(StandardCellAttributes.FONT) as Font : null;
                return font ?? (Control != null ? Control.Font : DefaultCellFont);
            }
        }

        private static Font DefaultCellFont
        {
            get { return System.Windows.Forms.Control.DefaultFont; }
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; InvalidateBounds(); }
        }

        public Point Location
        {
            get { return _bounds.Location; }
            set { Bounds = new Rectangle(value, _bounds.Size); }
        }

        public Size Size
        {
            get { return _bounds.Size; }
            set { Bounds = new Rectangle(_bounds.Location, value); }
        }

        public int Left { get { return _bounds.Left; } }

        public int Top { get { return _bounds.Top; } }

        public int Right { get { return _bounds.Right; } }

        public int Bottom { get { return _bounds.Bottom; } }

        public int Width
        {
            get { return _bounds.Width; }
            set { Size = new Size(value, _bounds.Height); }
        }

        public int Height
        {
            get { return _bounds.Height; }
            set { Size = new Size(_bounds.Width, value); }
        }

        /// <summary>The bounds in canvas coordinates: the cell's bounds offset by those of its parents.</summary>
        public Rectangle AbsoluteBounds
        {
            get
            {
                Rectangle rect = _bounds;
                for (GfxCell parent = Parent; parent != null; parent = parent.Parent)
                    rect.Offset(parent._bounds.Location);
                return rect;
            }
        }

        /// <summary>The top left corner in canvas coordinates.</summary>
        public Point AbsoluteLocation
        {
            get { return AbsoluteBounds.Location; }
        }

        public virtual Size PreferredSize
        {
            get { return _bounds.Size; }
        }

        /// <summary>The size the cell's text takes in the given graphics, with a small margin.</summary>
        public virtual Size GetPreferredSize(Graphics g)
        {
            SizeF size = g.MeasureString(string.IsNullOrEmpty(_stText) ? " " : _stText, Font);
            return new Size((int)Math.Ceiling(size.Width) + 2, (int)Math.Ceiling(size.Height) + 2);
        }

        public virtual Rectangle DisplayRectangle
        {
            get { return new Rectangle(Point.Empty, _bounds.Size); }
        }

        public virtual bool UserCanMove
        {
            get { return false; }
        }

        public virtual bool UserCanResize
        {
            get { return false; }
        }

        public virtual bool UserCanSelect
        {
            get { return true; }
        }

        public virtual bool CanDelete
        {
            get { return true; }
        }

        public virtual bool Contains(Point ptCanvas)
        {
            return AbsoluteBounds.Contains(ptCanvas);
        }

        public virtual void Move(int dx, int dy)
        {
            Location = new Point(_bounds.X + dx, _bounds.Y + dy);
        }

        public virtual void InvalidateBounds()
        {
            Invalidate();
        }

        public void Invalidate()
        {
            if (Control != null)
                Control.Invalidate();
        }

        /// <summary>Paints the cell's own layer: its back colour and its text.</summary>
        protected virtual void OnPaintCellLayer(PaintEventArgs e)
        {
            Rectangle rect = AbsoluteBounds;
            Color back = BackColor;
            if (back.A != 0)
            {
                using (Brush brush = new SolidBrush(back))
                    e.Graphics.FillRectangle(brush, rect);
            }
            if (!string.IsNullOrEmpty(_stText))
            {
                using (Brush brush = new SolidBrush(ForeColor))
                    e.Graphics.DrawString(_stText, Font, brush, rect.Location);
            }
        }

        /// <summary>Paints over the cell layers of all cells (selection marks and the like).</summary>
        protected virtual void OnPaintAboveCellLayer(PaintEventArgs e)
        {
        }

        /// <summary>The mouse went up over the cell (the control hands it to the innermost cell at the point).</summary>
        protected virtual void OnMouseUp(MouseEventArgs e)
        {
        }

        internal void RaiseMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        internal void PaintCellLayer(PaintEventArgs e)
        {
            if (!Visible)
                return;
            OnPaintCellLayer(e);
            foreach (GfxCell cell in _cells)
                cell.PaintCellLayer(e);
        }

        internal void PaintAboveCellLayer(PaintEventArgs e)
        {
            if (!Visible)
                return;
            OnPaintAboveCellLayer(e);
            foreach (GfxCell cell in _cells)
                cell.PaintAboveCellLayer(e);
        }

        /// <summary>The innermost cells at the canvas point, deepest last.</summary>
        internal void CollectCellsAt(Point ptCanvas, GfxCellCollection result)
        {
            if (!Visible || !Contains(ptCanvas))
                return;
            result.Add(this);
            foreach (GfxCell cell in _cells)
                cell.CollectCellsAt(ptCanvas, result);
        }

        internal void SetParent(GfxCell parent, GfxEdControl control)
        {
            Parent = parent;
            SetControl(control);
        }

        private void SetControl(GfxEdControl control)
        {
            Control = control;
            foreach (GfxCell cell in _cells)
                cell.SetControl(control);
        }

        internal void RaiseCellEvent(GfxCell cell, bool bAdded)
        {
            GfxCellEventHandler handler = bAdded ? CellAdded : CellRemoved;
            if (handler != null)
                handler(this, new GfxCellEventArgs(cell));
        }

        private Color AttributeColor(string stKey, Color colorDefault)
        {
            object value = _attributes != null ? _attributes.GetValue(stKey) : null;
            return value is Color ? (Color)value : colorDefault;
        }

        public virtual void Dispose()
        {
            foreach (GfxCell cell in _cells)
                cell.Dispose();
        }
    }

    /// <summary>A cell that only groups its child cells.</summary>
    public class GfxContainerCell : GfxCell
    {
        public GfxContainerCell(GfxCellAttributes attributes) : base(attributes)
        {
        }
    }

    /// <summary>The canvas: a scrollable control that paints its cells and keeps the focused and selected cells.</summary>
    public class GfxEdControl : UserControl
    {
        private readonly GfxCellCollection _cells;
        private GfxCell _focusedCell;
        private int _nUpdateLevel;
        private float _fZoomFactor = 1F;

        public event EventHandler ZoomFactorChanged;
        public event PaintEventHandler PaintOverlay;
        public event GfxCellEventHandler CellAdded;
        public event GfxCellEventHandler CellRemoved;
        public event GfxCellEventHandler CellChanged;
        public event EventHandler SelectionChanged;

        public GfxEdControl()
        {
            _cells = new GfxCellCollection(null, this);
            DoubleBuffered = true;
            AutoScroll = true;
        }

        public GfxCellCollection Cells
        {
            get { return _cells; }
        }

        public CellSelectionHandler CellSelectionHandler { get; set; }

        public NeighborCellHandler NeighborCellHandler { get; set; }

        public MouseTool MouseTool { get; set; }

        /// <summary>The cell under the mouse, if any.</summary>
        public GfxCell HoveredCell { get; private set; }

        /// <summary>The cell that holds cells without a place in the layout, if any.</summary>
        public GfxCell DanglingCellsArea { get; set; }

        public bool ZoomButtonVisible { get; set; }

        public bool AutoUpdateCanvasSize { get; set; }

        public Size MinimumCanvasSize { get; set; }

        public Point CenterPoint { get; set; }

        /// <summary>The size of the canvas; the scroll range follows it.</summary>
        public Size CanvasSize
        {
            get { return AutoScrollMinSize; }
            set { AutoScrollMinSize = value; }
        }

        public float ZoomFactor
        {
            get { return _fZoomFactor; }
            set
            {
                if (_fZoomFactor == value)
                    return;
                _fZoomFactor = value;
                Invalidate();
                if (ZoomFactorChanged != null)
                    ZoomFactorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Paints the cells into the given graphics (a printed page), without scrolling or zoom.</summary>
        public void Print(PaintEventArgs e)
        {
            PaintCells(e);
        }

        public GfxCell GetSelectableLeftNeighborCell(GfxCell cell)
        {
            return GetSelectableNeighborCell(cell, Keys.Left);
        }

        public GfxCell GetSelectableRightNeighborCell(GfxCell cell)
        {
            return GetSelectableNeighborCell(cell, Keys.Right);
        }

        public GfxCell GetSelectableTopNeighborCell(GfxCell cell)
        {
            return GetSelectableNeighborCell(cell, Keys.Up);
        }

        public GfxCell GetSelectableBottomNeighborCell(GfxCell cell)
        {
            return GetSelectableNeighborCell(cell, Keys.Down);
        }

        /// <summary>The handler's neighbor, else the nearest selectable cell whose centre lies in the key's direction.</summary>
        private GfxCell GetSelectableNeighborCell(GfxCell cell, Keys key)
        {
            if (cell == null)
                return null;
            if (NeighborCellHandler != null)
            {
                GfxCell neighbor = NeighborCellHandler(cell, key);
                if (neighbor != null)
                    return neighbor;
            }
            Rectangle from = cell.AbsoluteBounds;
            Point ptFrom = new Point(from.X + from.Width / 2, from.Y + from.Height / 2);
            GfxCell best = null;
            long nBest = long.MaxValue;
            List<GfxCell> all = new List<GfxCell>();
            CollectAll(_cells, all);
            foreach (GfxCell candidate in all)
            {
                if (candidate == cell || !candidate.UserCanSelect || !candidate.Visible)
                    continue;
                Rectangle to = candidate.AbsoluteBounds;
                int dx = to.X + to.Width / 2 - ptFrom.X;
                int dy = to.Y + to.Height / 2 - ptFrom.Y;
                bool bInDirection = key == Keys.Left ? dx < 0 && Math.Abs(dx) >= Math.Abs(dy)
                    : key == Keys.Right ? dx > 0 && Math.Abs(dx) >= Math.Abs(dy)
                    : key == Keys.Up ? dy < 0 && Math.Abs(dy) >= Math.Abs(dx)
                    : dy > 0 && Math.Abs(dy) >= Math.Abs(dx);
                long nDistance = (long)dx * dx + (long)dy * dy;
                if (bInDirection && nDistance < nBest)
                {
                    best = candidate;
                    nBest = nDistance;
                }
            }
            return best;
        }

        private static void CollectAll(GfxCellCollection cells, List<GfxCell> all)
        {
            foreach (GfxCell cell in cells)
            {
                all.Add(cell);
                CollectAll(cell.Cells, all);
            }
        }

        public GfxCell FocusedCell
        {
            get { return _focusedCell; }
            set
            {
                _focusedCell = value;
                Invalidate();
            }
        }

        /// <summary>The selected cells, in tree order.</summary>
        public GfxCellCollection SelectedCells
        {
            get
            {
                GfxCellCollection selected = new GfxCellCollection();
                CollectSelected(_cells, selected);
                return selected;
            }
        }

        public void SelectCell(GfxCell cell, bool bSelect)
        {
            cell.Selected = bSelect;
            OnSelectionChanged();
        }

        public void DeselectAll()
        {
            foreach (GfxCell cell in SelectedCells)
                cell.Selected = false;
            OnSelectionChanged();
        }

        /// <summary>All cells that contain the canvas point, outer cells first.</summary>
        public GfxCellCollection GetAllCellsAt(Point ptCanvas)
        {
            GfxCellCollection result = new GfxCellCollection();
            foreach (GfxCell cell in _cells)
                cell.CollectCellsAt(ptCanvas, result);
            return result;
        }

        public Point PointToCanvas(Point ptClient)
        {
            return new Point((int)((ptClient.X - AutoScrollPosition.X) / _fZoomFactor), (int)((ptClient.Y - AutoScrollPosition.Y) / _fZoomFactor));
        }

        public Rectangle RectangleToCanvas(Rectangle rectClient)
        {
            return new Rectangle(PointToCanvas(rectClient.Location), new Size((int)(rectClient.Width / _fZoomFactor), (int)(rectClient.Height / _fZoomFactor)));
        }

        public Rectangle RectangleToControl(Rectangle rectCanvas)
        {
            return new Rectangle((int)(rectCanvas.X * _fZoomFactor) + AutoScrollPosition.X, (int)(rectCanvas.Y * _fZoomFactor) + AutoScrollPosition.Y,
                (int)(rectCanvas.Width * _fZoomFactor), (int)(rectCanvas.Height * _fZoomFactor));
        }

        public void BeginUpdate()
        {
            _nUpdateLevel++;
        }

        public void EndUpdate()
        {
            if (_nUpdateLevel > 0 && --_nUpdateLevel == 0)
                Invalidate();
        }

        public void EnsureVisible(GfxCell cell)
        {
            if (cell != null)
                EnsureVisible(cell.AbsoluteBounds);
        }

        /// <summary>Scrolls so that the canvas rectangle is in view.</summary>
        public void EnsureVisible(Rectangle rectCanvas)
        {
            Rectangle rect = RectangleToControl(rectCanvas);
            if (!ClientRectangle.Contains(rect))
                AutoScrollPosition = new Point(Math.Max(0, (int)(rectCanvas.X * _fZoomFactor)), Math.Max(0, (int)(rectCanvas.Y * _fZoomFactor)));
        }

        internal void RaiseCellEvent(GfxCell cell, bool bAdded)
        {
            GfxCellEventHandler handler = bAdded ? CellAdded : CellRemoved;
            if (handler != null)
                handler(this, new GfxCellEventArgs(cell));
        }

        protected virtual void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            GfxCellCollection cells = GetAllCellsAt(PointToCanvas(e.Location));
            if (cells.Count > 0)
                cells[cells.Count - 1].RaiseMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_nUpdateLevel > 0)
                return;
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            e.Graphics.ScaleTransform(_fZoomFactor, _fZoomFactor);
            PaintCells(e);
            if (PaintOverlay != null)
                PaintOverlay(this, e);
        }

        private void PaintCells(PaintEventArgs e)
        {
            foreach (GfxCell cell in _cells)
                cell.PaintCellLayer(e);
            foreach (GfxCell cell in _cells)
                cell.PaintAboveCellLayer(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            GfxCellCollection cells = GetAllCellsAt(PointToCanvas(e.Location));
            HoveredCell = cells.Count > 0 ? cells[cells.Count - 1] : null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GfxCellCollection cells = GetAllCellsAt(PointToCanvas(e.Location));
            if (cells.Count > 0)
                cells[cells.Count - 1].RaiseDoubleClick();
        }

        private static void CollectSelected(GfxCellCollection cells, GfxCellCollection selected)
        {
            foreach (GfxCell cell in cells)
            {
                if (cell.Selected)
                    selected.Add(cell);
                CollectSelected(cell.Cells, selected);
            }
        }
    }
}


// The language model manager calls of the safety NWL editor (640), made on the version it asks the component manager for
// (ILanguageModelManager19): handed on to the host manager's versions that hold them.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    using System;

    public static class SafetyNWLEditorLanguageModelMembers
    {
        extension(ILanguageModelManager19 manager)
        {
            public ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidObject, string stName)
                => ((ILanguageModelManager21)manager).FindSignaturesByName(nProjectHandle, guidObject, stName);

            public ISignature[] FindSignaturesByName(int nProjectHandle, Guid guidApplication, Guid guidObject, string stName)
                => ((ILanguageModelManager21)manager).FindSignaturesByName(nProjectHandle, guidApplication, guidObject, stName);

            public ISignature2 GetBaseSignature(ISignature signature)
                => ((ILanguageModelManager21)manager).GetBaseSignature(signature) as ISignature2;

            public IVariable[] GetAllVariables(ISignature signature, Guid guidApplication)
                => ((ILanguageModelManager21)manager).GetAllVariables(signature as ISignature2, guidApplication);

            public IVariable2[] GetAllVariables(ISignature2 signature)
                => ((ILanguageModelManager21)manager).GetAllVariables(signature, Guid.Empty);

            public void ProcessQueuedLibraryPreCompileContexts(bool bWait)
                => ((ILanguageModelManager21)manager).ProcessQueuedLibraryPreCompileContexts(bWait);
        }

        extension(ILanguageModelManager manager)
        {
            /// <summary>The raw value conversion in the controllers' usual byte order (least significant byte first).</summary>
            public bool CanConvertRaw(byte[] raw, IType type, Guid guidApplication)
                => manager.CanConvertRaw(raw, type, guidApplication, ByteOrder.LSBFirst);

            public object ConvertRaw(byte[] raw, IType type, Guid guidApplication)
                => manager.ConvertRaw(raw, type, guidApplication, ByteOrder.LSBFirst);

            /// <summary>The reference of an expression within an instance: the expression qualified with the instance path.</summary>
            public IVarRef GetVarReference(string stExpression, string stInstancePath)
                => ((ILanguageModelManager14)manager).GetVarReference(stInstancePath + "." + stExpression);
        }

        extension(ILanguageModelManager12 manager)
        {
            /// <summary>The reference of a flow control variable; the stand-in has no flow control engine, so it is the
            /// expression's own reference within the instance.</summary>
            public IVarRef GetFlowVarReference(string stExpression, string stInstancePath, long lPosition)
                => ((ILanguageModelManager14)manager).GetVarReference(stInstancePath + "." + stExpression);
        }
    }
}

// The online and precompile calls of the safety NWL editor (640) in the form it makes them.
namespace PELTELOR.ElreVia.Core.Online
{
    using System.Linq;

    public static class SafetyNWLEditorOnlineMembers
    {
        extension(IOnlineManager manager)
        {
            /// <summary>The monitoring expressions of the references (null for a reference that has none).</summary>
            public IMonitoringExpression3[] GetMonitoringExpressions(IOnlineVarRef[] varRefs)
                => varRefs.Select(varRef => (varRef as IOnlineVarRef6)?.GetMonitoringExpression()).ToArray();
        }
    }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A library that a precompile context references: its identification and namespace.</summary>
    public interface IPrecompileLibInfo
    {
        string Identification { get; }

        string Namespace { get; }
    }

    public static class SafetyNWLEditorPreCompileMembers
    {
        extension(IPreCompileContext4 context)
        {
            /// <summary>The libraries the context references; the stand-in's contexts are made without the library
            /// manager (not rebuilt), so they reference none.</summary>
            public IPrecompileLibInfo[] ReferencedLibraries => new IPrecompileLibInfo[0];
        }
    }
}
