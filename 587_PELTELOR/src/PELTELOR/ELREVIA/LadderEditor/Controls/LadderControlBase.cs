namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    using PELTELOR.ELREVIA.LadderObject;
    using PELTELOR.ELREVIA.LadderObject.Identification;
    using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
    using PELTELOR.ELREVIA.LadderEditor.Indication;
    using PELTELOR.ELREVIA.LadderEditor.Monitoring;

    using PELTELOR.ElreVia.Utilities;

    ///<summary>
    /// Abstract  base class for ladder controls.
    ///
    /// It manages the general data model for which concrete user controls provide a visualization.
    ///
    /// This control provides base functionality for managing zoom factor, inline monitoring, etc.
    ///</summary>
    ///
    public abstract class LadderControlBase : UserControl
    {
        /// <summary>
        /// Common Ladder data model for all editor and device reference controls
        /// </summary>
        protected LadderDataModel _dataModel = null;

        /// <summary>
        /// The layout container for this editor.
        /// All other visual elements get their size and location throug their layout.
        /// </summary>
        protected ILayoutElementBase _layout = null;

        /// <summary>
        /// All currently selected elements in the editor with their 'absolute' location in 
        /// the ladder editor's client coordinate system (origin is top left)
        /// </summary>
        protected Dictionary<ILayoutElementBase, PointF> _selectedElements;

        /// <summary>
        /// The current element the mouse is (or the last one the mouse moved above).
        /// </summary>
        protected ILayoutElementBase _hoveredElement = null;

        /// <summary>
        /// A hidden disabled button which represents the currently selected element in the ladder editor control and
        /// provides the current focus from a Windows Forms' point of view.
        /// Must be located at the currently selected element (or the previously selected one if there is currently
        /// no selection at all; e.g. for copy/paste when using only keyboard).
        /// </summary>
        protected Control _focusControl = null;

        /// <summary>
        /// ShouldRestore is read by UpdateSelectionFocus to decide whether the focus control may be
        /// moved.
        /// </summary>
        internal InlineEditState _focusState;

        /// <summary>Zoom factor, control extensions</summary>
        protected ControlExtensionsHandler _controlExtensionsHandler = null;

        // don't remove this; it's needed to keep a delegate
        internal WeakMulticastDelegate _ehZoomFactorChanged;

        internal abstract ILayoutElementBase[] SelectedElements();
        internal abstract ILayoutElementBase PrimarySelectedElement(out PointF locationInfo);

        internal abstract bool GetEditorStateShowPositionMarkerForPath(ILadderPath path);

        internal abstract bool GetEditorStateShowBookmarksForPath(ILadderPath path);

        internal abstract System.Drawing.Image GetBlockImage(ILadderPath path, bool outCommented);

        /// <summary>Inline monitoring support</summary>
        internal virtual InlineMonitoring InlineMonitoring { get; set; }

        /// <summary>Gets currently hovered element or null.</summary>
        internal virtual ILayoutElementBase HoveredElement { get; }

        /// <summary>
        /// Zoomhandler for this ladder control
        /// </summary>
        internal virtual ZoomHandler ZoomHandler
        {
            // Throws if _controlExtensionsHandler has not been assigned yet; several members here
            // read zoom through it.
            get { return _controlExtensionsHandler.ZoomHandler; }
        }

        /// <summary>
        /// Current displayed layout element as root element for a (potential) partial layout
        /// </summary>
        internal virtual ILayoutElementBase CurrentLayout
        {
            get
            {
                return _layout;
            }
        }

        /// <summary>
        /// Current displayed data model (database with all the ladder elements and users)
        /// </summary>
        internal virtual LadderDataModel CurrentDM
        {
            get
            {
                return _dataModel;
            }
        }

        /// <summary>
        /// Get the topmost element at specified position
        /// </summary>
        /// <param name="x">X Position in graphics coordinates</param>
        /// <param name="y">Y Position in graphics coordinates</param>
        /// <param name="queryAbsoluteXY">true, if you wish to get a value in 'absolute' coordinates</param>
        /// <param name="absX">X Position in absolute position</param>
        /// <param name="absY">Y Position in absolute position</param>
        /// <returns>Element at specified position (or null if no data available)</returns>
        internal ILayoutElementBase GetElementAtPoint(float x, float y, bool queryAbsoluteXY, out float absX, out float absY)
        {
            // default values in case the element can't be found being queried
            absX = -1;
            absY = -1;
            // With no layout yet, null is returned before the service is called.
            if (_layout == null)
            {
                return null;
            }

            IEnumerable<ILayoutElementBase> layoutElements = null;
            if (queryAbsoluteXY)
            {
                // Only the absolute lookup overwrites absX and absY; the relative lookup leaves
                // them at -1.
                layoutElements = APEnvironment.LayoutService.FindAbsolute(_layout, x, y, out absX, out absY);
            }
            else
            {
                layoutElements = APEnvironment.LayoutService.Find(_layout, x, y);
            }

            // Only the first match is returned, which the service is taken to list topmost first.
            // An empty result gives null.
            var returnValue = layoutElements.FirstOrDefault();

            return returnValue;
        }

        /// <summary>
        /// Gets the Ladder element which is located at the current mouse position robustly.
        /// </summary>
        /// <remarks>
        /// This will be tricky if the editor/contrl has space left beyond the right edge of 
        /// the diagram. In this case, some small imaginary gaps between the network frame and 
        /// the edge are interpreted as mouse positions on the network frame. 
        /// To get around the issue, we need to constrain the X position to the maximum value of the canvas.
        /// </remarks>
        /// <returns>Current element or null</returns>
        internal ILayoutElementBase GetElementFromMousePosition(System.Windows.Forms.MouseEventArgs e, bool queryAbsoluteXY, out float absX, out float absY)
        {
            // default values in case the element can't be found being queried
            absX = -1;
            // -1 is what callers receive when there is no layout or the lookup finds nothing.
            absY = -1;

            if (_layout == null)
            {
                return null;
            }
            // The mouse position is in control pixels; it is divided back by the zoom before the
            // layout lookup, which expects unzoomed coordinates.
            var c = this.ZoomHandler.PointFToCanvas(new PointF(e.X, e.Y));

            // Subtracting AutoScrollPosition (zero or negative while scrolled) moves the canvas
            // point into layout coordinates. Example: canvas X 120 with the view scrolled 80 to
            // the right gives 200.
            float dx = c.X - this.AutoScrollPosition.X;
            float dy = c.Y - this.AutoScrollPosition.Y;
                        
            // activate check for very tricky case at the right edge of the layout.
            if (e.X > (_layout.Width * this.ZoomHandler.ZoomFactor))
            {
                // reset Position to a value which delivers the network data
                dx = 10;
            }

            return GetElementAtPoint(dx, dy, queryAbsoluteXY, out absX, out absY);
        }

        /// <summary>
        /// Set new dimensions for AutoScrollMinSize
        /// </summary>
        internal void UpdateAutoScroll()
        {
            // Must be set to avoid flickering and avoid 'stretching' of the layout elements (e.g. rectangles)
            int int32TempWidth = (int)Math.Ceiling((double)(this._layout.Width
                                             - this.Width
                                             + (this.Width * this.ZoomHandler.ZoomFactor)));
            // Ceiling rounds up, so any fraction of a pixel still scrolls. Example: layout height
            // 400, control height 300, zoom 1.5 gives 400 - 300 + 450 = 550.
            int int32TempHeight = (int)Math.Ceiling((double)(this._layout.Height
                                              - this.Height
                                              + (this.Height * this.ZoomHandler.ZoomFactor)));
            Size size = new Size(int32TempWidth, int32TempHeight);
            this.AutoScrollMinSize = size;
        }

        /// <summary>
        /// Zoom factor changed event handler
        /// </summary>
        /// <remarks>
        /// OnZoomFactorChanged will be implemented in a sub control,
        /// which will call the method InformZoomFactorChanged on this
        /// LadderControlBase. This allows to change the coordinates
        /// directly in response to the Zoomfactorchanged event. Otherwise the Invalidate
        /// event will happen too early.
        /// </remarks>
        public event EventHandler ZoomFactorChanged
        {
            add
            {
                // CombineUnique keeps a handler from being added twice, so it runs once per zoom
                // change.
                _ehZoomFactorChanged = WeakMulticastDelegate.CombineUnique(_ehZoomFactorChanged, value);
            }
            remove
            {
                _ehZoomFactorChanged = WeakMulticastDelegate.Remove(_ehZoomFactorChanged, value);
            }
        }

        /// <summary>
        /// Send out a ZoomFactorChanged event related to this ladder controls
        /// </summary>
        /// <param name="e">Event arguments (data passed along)</param>
        protected virtual void OnZoomFactorChanged(EventArgs e)
        {
            // Null means no subscriber has ever been added, so there is nothing to invoke.
            if (_ehZoomFactorChanged != null)
                _ehZoomFactorChanged.Invoke(new object[] { this, e });
        }

        /// <summary>
        /// Calls OnZoomFactorChanged for the local control
        /// </summary>
        /// <param name="e">Event arguments (data passed along)</param>
        internal void InformZoomFactorChanged(EventArgs e)
        {
            // Subclasses call this after updating coordinates, so handlers run after the new zoom
            // is in place and not before repainting.
            this.OnZoomFactorChanged(e);
        }

        /// <summary>
        /// Update the currently focused control to fit at the currently selected elements.
        /// </summary>
        /// <remarks>
        /// Also invoked when the 
        /// selection is removed (used for temporary focus for 
        /// copy&amp;paste actions without mouse)
        /// </remarks>
        internal void UpdateSelectionFocus()
        {
            // The Union step in this loop needs _selectedElements to be non-null. An empty
            // dictionary leaves rect empty, so only the Focus call below runs.
            Rectangle rect = Rectangle.Empty;

            // select the smallest rectangle containing all currently selected elements
            foreach (ILayoutElementBase layoutElement in _selectedElements.Keys)
            {
                PointF position = _selectedElements[layoutElement];

                // Stored selection positions are absolute; adding AutoScrollPosition turns them
                // into the scrolled view's coordinates before zooming.
                int x = (int)(position.X + this.AutoScrollPosition.X);
                int y = (int)(position.Y + this.AutoScrollPosition.Y);

                // Selection rectangle
                Rectangle rectElement = new Rectangle(x, y, (int)layoutElement.Width, (int)layoutElement.Height);

                // Rectangle.Empty starts the union. An element at 0,0 with zero width and height
                // equals Empty too, so the next element replaces it instead of joining it.
                if (rect == Rectangle.Empty)
                {
                    rect = rectElement;
                }
                else
                {
                    rect = Rectangle.Union(rect, rectElement);
                }
            }

            // Focus bounds are left unchanged while an inline edit asks to be restored, or when
            // nothing is selected, so the button stays at the last selection for keyboard-only
            // copy and paste.
            if (!rect.IsEmpty && !_focusState.ShouldRestore)
            {
                // compensate margin used for FocusButton (see InitializeComponent)
                rect.Inflate(25, 25);

                // this also defines the current _inlineEditElement!
                _focusControl.Bounds = this.ZoomHandler.RectangleToControl(rect);

                // ensures that the focus control is visible 
                // in control (control may be invisible to the user otherwise).
                ScrollControlIntoView(_focusControl);
            }

            // set current focus back to this ladder editor (error occurs, if focus is still on the control and has been removed or changed)
            this.Focus();
        }

        /// <summary>
        /// Current message indication controller (needed for error bookmarks)
        /// </summary>
        internal MessageIndicationController MessageIndicationController
        {
            get
            {
                // Like ZoomHandler, this depends on _controlExtensionsHandler having been set.
                return _controlExtensionsHandler.MessageIndicationController;
            }
        }
    }

    /// <summary>
    /// Holds the inline edit focus state; while ShouldRestore is true, selection updates do not
    /// move the focus control.
    /// </summary>
    internal sealed class InlineEditState
    {
        internal Rectangle CurrentDisplayRectangle { get; set; }
        internal bool ShouldRestore { get; set; }
    }
}
