using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Objects; // IEditor
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using System.Diagnostics.CodeAnalysis;



namespace PELTELOR.ElreVia.VisualEditor
{
    #region VisualEditor class

    /*
        CLASS VisualEditor

        DESCRIPTION
            This class implements the visual editor.        

    */
    public partial class VisualEditor : UserControl, 
    IVisualEditor3, IVisualEditor2, IVisualEditor,
    IEditorView, IView, IEditor, IPropertyViewModelProvider,
    IPropertyViewModelProvider2, IPropertyViewModelProvider3, IPropertyViewModelProvider4, IHasOnlineMode,
    IHasOnlineMode2, IHasTagToolBoxItems, IHasToolBoxItems, IHasToolBoxItems2,
    IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider,
    IHasAssociatedOnlineHelpTopic, IHasAssociatedOnlineHelpTopic2, INotifyOnVisibilityChanged, 
    IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter,
    PELTELOR.ElreVia.PropertyView2.IPropertyView2Support

    {


        #region Zoom

        /// <summary>
        /// Derive the Canvas window size from the picture to be displayed. Update AutoScrollMinSize.
        /// </summary>
        /// <param name="optCurrentlyVisible">Display rectangle if known, null otherwise.</param>
        public void UpdateAutoScroll(
            Rectangle optCurrentlyVisible )
        {
            // get bounding rect of all displayed elements
            Rectangle actSize = Rectangle.Empty;    // absolute
            if (_metaObject != null
            &&  CurrentVisualElemList != null)
            {
                GetSurroundingRect(
                    ref actSize);                   // absolute
            }

            // Special-case: online
            if (this._onlineRenderer != null 
            &&  this._onlineRenderer.Online)
            {   // if online: left top is always the left top
                // Online, the picture is anchored at the canvas origin, so the top-left offset is
                // folded into the size. For example, X=100 and Width=200 become X=0 and Width=300,
                // and the right edge stays at 300.
                actSize.Width  += actSize.X;
                actSize.Height += actSize.Y;
                actSize.X = 0;
                actSize.Y = 0;
            }

            // now, limit the extensions.
            int extensionlimit = (int)(5000 * this._fZoomFactor);

            // Content further left than the limit is cut off. At zoom 1 the limit is 5000, so
            // X=-6000 with Width=7000 becomes X=-5000 with Width=6000. The right edge stays at
            // 1000.
            if (actSize.X < -extensionlimit)
            {
                actSize.Width -= -extensionlimit - actSize.X;
                actSize.X = -extensionlimit;
            }
            if (actSize.Y < -extensionlimit)
            {
                actSize.Height -= -extensionlimit - actSize.Y;
                actSize.Y = -extensionlimit;
            }

            // is within limits - store
            this._sizeExtensionTopLeft.Width  = -actSize.X;
            // The stored extension is the negated origin. It is positive when content reaches left
            // of or above zero, and negative when all content starts to the right of or below
            // zero.
            this._sizeExtensionTopLeft.Height = -actSize.Y;

            // now calculate scrolling sides
            // first, calculate intersection between container size and actsize
            Rectangle intersect = Rectangle.Empty;
            // DeriveOnlineCurrentlyVisibleRect returns Rectangle.Empty when offline. In that case
            // no intersection is taken and the default canvas size below is used.
            if (optCurrentlyVisible != Rectangle.Empty)
            {
                intersect = Rectangle.Intersect(actSize, optCurrentlyVisible);
            }

            if (intersect != Rectangle.Empty)
            {
                // The canvas grows to cover both the visible area and the content, so scrolling
                // never cuts off either one.
                this._canvasSize.Width  = Math.Max(
                    optCurrentlyVisible.Right, actSize.Width);
                this._canvasSize.Height = Math.Max(
                    optCurrentlyVisible.Bottom, actSize.Height);
            }
            else
            {   // set default canvas size
                // The default minimum canvas is 1600 x 1200 scaled by the zoom. At zoom 0.5 this
                // gives 800 x 600, unless the content is larger.
                this._canvasSize.Width  = Math.Max(
                    (int)(1600 * this._fZoomFactor), actSize.Width);
                this._canvasSize.Height = Math.Max(
                    (int)(1200 * this._fZoomFactor), actSize.Height);
            }

            int maxwidth  = this._canvasSize.Width ;
            int maxheight = this._canvasSize.Height;

            if (  this._onlineRenderer  != null
            &&    this._onlineRenderer.Online)
            {   // if online: use the visual object
                // Online, the scroll extent is capped to the size of the visual object, so the
                // user cannot scroll past the device picture.
                if (maxwidth  > this.CurrentVisualObject.Size.Width)
                {
                    maxwidth  = this.CurrentVisualObject.Size.Width;
                }
                if (maxheight > this.CurrentVisualObject.Size.Height)
                {
                    maxheight = this.CurrentVisualObject.Size.Height;
                }
            }

            // add scrolling space around the picture
            this._canvasSize += new Size(32, 32);


            // set size and scrolling window
            this.AutoScrollMinSize = new Size(
                (int)Math.Ceiling((double)(maxwidth * this._fZoomFactor)),
                (int)Math.Ceiling((double)(maxheight * this._fZoomFactor)));
        }   // UpdateAutoScroll


        /// <summary>
        /// Returns the scrollable Size of this visual object. This is derived from the
        /// size of the VisualObject, and the zoom factor.
        /// </summary>
        public Size CanvasSize
        {
            get => this._canvasSize;
        }    // CanvasSize


        #region Container for open controls 
        // Handling of open controls.

        /// <summary>
        /// Add a control to open-controls.
        /// </summary>
        /// <param name="control">Control to be added to scrolling.</param>
        /// <param name="stControlName">The name of the control.</param>
        public void AddControl(
            Control control,
            string stControlName)
        {
            // Adding the same control twice has no effect. The stored value stays null until
            // SetBoundsOfControl gives it unzoomed bounds. UpdateOpenControls skips controls whose
            // value is null.
            if (!_htCurrentOpenControls.Contains(control))
            {
                _htCurrentOpenControls.Add(control, null);
                Controls.Add(control);

                // Only controls with this exact name are treated as browsers. Their flag starts as
                // false, meaning the zoom has not yet been applied to the document.
                // DoOnlineRenderForOpenBrowser retries until it succeeds.
                if (stControlName == "Shell.Explorer.2")
                {       // This is a browser control
                    _currentOpenBrowserControls.Add(control, false);
                }
            }
        }   // AddControl

        /// <summary>
        /// Remove a control from open-controls.
        /// </summary>
        /// <param name="control">Control to be deleted.</param>
        public void RemoveControl(
            Control control)
        {
            if (_htCurrentOpenControls.Contains(control))
            {
                _htCurrentOpenControls.Remove(control);
                Controls.Remove(control);
            }

            // This is checked separately from the open-controls table, so a browser entry is
            // dropped even if the control is no longer in that table.
            if (_currentOpenBrowserControls.TryGetValue(control, out bool bZoomIsSet))
            {   // Remove the browser control
                _currentOpenBrowserControls.Remove(control);
            }
        }   // RemoveControl

        public void ClearControls()
        {
            // Only controls still parented here are removed. Both tables are emptied afterwards in
            // any case.
            foreach (Control control in _htCurrentOpenControls.Keys)
            {
                if (Controls.Contains(control))
                {
                    Controls.Remove(control);
                }
            }

            _htCurrentOpenControls.Clear();
            _currentOpenBrowserControls.Clear();
        }

        public void SetBoundsOfControl(
            Control control, 
            int x, int y, int width, int height)
        {
            // Bounds are ignored for a control that was never added with AddControl.
            if (_htCurrentOpenControls.Contains(control))
            {
                // The rectangle is kept in unzoomed canvas units. All later repositioning rescales
                // it with the current zoom factor.
                _htCurrentOpenControls[control] =
                    new Rectangle(x, y, width, height);
                // At zoom 2, x=10 and width=50 give location 20 and width 100. The scroll position
                // is not added here. UpdateOpenControls adds it.
                control.Location = new Point(
                    (int)(x * this._fZoomFactor), 
                    (int)(y * this._fZoomFactor));
                control.Size = new Size(
                    (int)(width * this._fZoomFactor),
                    (int)(height * this._fZoomFactor));
            }
        }

        /// <summary>
        /// We introduce this auxiliarry function, because accessing the 'Zoom' of
        /// the browser by dynamic cast causes a problem in FXCop (Microsoft.Design).
        /// </summary>
        /// <param name="control">The control where the 'Zoom' should be set.</param>
        /// <returns>true if set correctly and false otherwise.</returns>
        [SuppressMessage("Microsoft.Maintainability", 
            "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Performance", 
            "CA1804:RemoveUnusedLocals", 
            Justification = "Reviewed. Suppression is OK here.")]
        public bool SetZoomOnBrowserControl(
            Control control)
        {
            if (control is AxHost)
            {
                // The zoom is truncated to a whole percent. For example, 1.25 gives "zoom:125%;"
                // and 0.333 gives "zoom:33%;".
                string stParameter = String.Format("zoom:{0}%;", (int)(this._fZoomFactor * 100));

                try
                {
                    // The document is reached late-bound through COM. Any failure along the chain,
                    // for example a document that has not loaded yet, yields false, so the caller
                    // can try again on a later paint.
                    dynamic doc_generic2 = ((AxHost)control).GetOcx();

                    doc_generic2.Document.Body.Style.cssText = stParameter;
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }

            // Controls that are not ActiveX hosts are never zoomed this way and always report
            // false.
            return false;
        }   // SetZoomOnBrowserControl


        public void UpdateOpenControls(bool bOnlyNativeControls)
        {
            if (_htCurrentOpenControls.Count > 0)
            {
                // These start as a large sentinel and end as the smallest unzoomed X and Y of all
                // native controls with bounds. They decide when _bZoomFactorChanged is cleared.
                int xValue = 10000;
                int yValue = 10000;

                // Get the rect that was visible before. Only controls under this rect need
                // a position change
                Rectangle visibleRect = this.DeriveOnlineCurrentlyVisibleRect();

                foreach (Control control in _htCurrentOpenControls.Keys)
                {
                    object obj = _htCurrentOpenControls[control];

                    // With bOnlyNativeControls, only ActiveX hosts are touched. Every other
                    // control keeps its bounds until the next full update.
                    if (bOnlyNativeControls)
                    {
                        if (control is AxHost)
                        {
                            ((AxHost)control).Invalidate();

                            if (obj != null && obj is Rectangle)
                            {
                                Rectangle rectangle = (Rectangle)obj;
                                xValue = Math.Min(xValue, rectangle.X);
                                yValue = Math.Min(yValue, rectangle.Y);

                                // A native control is moved only if its stored origin lies at or
                                // beyond the visible rect corner, or if the zoom has changed since
                                // the last full pass.
                                if ((visibleRect.X + this.AutoScrollPosition.X) <= ((Rectangle)obj).X ||
                                    (visibleRect.Y + this.AutoScrollPosition.Y) <= ((Rectangle)obj).Y || _bZoomFactorChanged)
                                {
                                    // The bounds are first set 1 pixel smaller on each side and
                                    // then to the real size. Because of this, the second SetBounds
                                    // always differs from the first and is applied as a real move
                                    // and resize.
                                    Rectangle zoomAwareRectangle = new Rectangle(
                                        (int)(rectangle.X * this._fZoomFactor + this.AutoScrollPosition.X) + 1,
                                        (int)(rectangle.Y * this._fZoomFactor + this.AutoScrollPosition.Y) + 1,
                                        (int)(rectangle.Width * this._fZoomFactor) - 2,
                                        (int)(rectangle.Height * this._fZoomFactor) - 2);

                                    control.SetBounds(
                                        zoomAwareRectangle.X,
                                        zoomAwareRectangle.Y, zoomAwareRectangle.Width, zoomAwareRectangle.Height);

                                    zoomAwareRectangle = new Rectangle(
                                        (int)(rectangle.X * this._fZoomFactor + this.AutoScrollPosition.X),
                                        (int)(rectangle.Y * this._fZoomFactor + this.AutoScrollPosition.Y),
                                        (int)(rectangle.Width * this._fZoomFactor),
                                        (int)(rectangle.Height * this._fZoomFactor));

                                    control.SetBounds(
                                        zoomAwareRectangle.X,
                                        zoomAwareRectangle.Y, zoomAwareRectangle.Width, zoomAwareRectangle.Height);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (obj != null && obj is Rectangle)
                        {
                            Rectangle rectangle = (Rectangle)obj;
                            Rectangle zoomAwareRectangle = new Rectangle(
                                (int)(rectangle.X * this._fZoomFactor + this.AutoScrollPosition.X),
                                (int)(rectangle.Y * this._fZoomFactor + this.AutoScrollPosition.Y),
                                (int)(rectangle.Width * this._fZoomFactor),
                                (int)(rectangle.Height * this._fZoomFactor));
                            
                            // Browser controls get their CSS zoom reapplied on every full update.
                            // The return value is not stored here.
                            if (_currentOpenBrowserControls.TryGetValue(control,out bool bZoomIsSet))
                            {
                                SetZoomOnBrowserControl(control);
                            }

                            // The minimum size follows the zoomed size so the control cannot be
                            // laid out smaller than the scaled element.
                            control.MinimumSize = zoomAwareRectangle.Size;
                            if (control is TextBox)
                            {
                                // special workings for the textbox of the iec watch window:
                                // zoom should influence the font size too.
                                TextBox tb = control as TextBox;
                                // The font size is 60 % of the zoomed height. For example, a
                                // height of 20 gives size 12. A height of 1 gives size 0.
                                int fontsize = (int)(zoomAwareRectangle.Height * 0.6);
                                tb.Font = new Font(tb.Font.FontFamily, fontsize, tb.Font.Style);
                            }
                            control.SetBounds(
                                zoomAwareRectangle.X,
                                zoomAwareRectangle.Y, zoomAwareRectangle.Width, zoomAwareRectangle.Height);
                        }
                    }
                }

                // The zoom-changed flag stays set, so native controls keep being repositioned,
                // until the visible rect lies above and left of every native control.
                if (bOnlyNativeControls && _bZoomFactorChanged)
                {
                    if (visibleRect.X < xValue && visibleRect.Y < yValue)
                    {
                        _bZoomFactorChanged = false;
                    }
                }
            }
        }   // UpdateOpenControls

        #endregion


        /// <summary>
        /// Return the current zoom factor. 1.0F is default. If less then default,
        /// objects are so small, they each only occupy one pixel.
        /// values smaller than 0.0625 (62,5%) yield the same picture.
        /// </summary>
        public float ZoomFactor
        {
            get => this._fZoomFactor;

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Zoom factor must be positive.");
                }

                // Setting the same value again does nothing. No update, repaint or event follows.
                if (value != this._fZoomFactor)
                {
                    // The flag must be set before UpdateOpenControls, so that later scroll-driven
                    // passes still reposition native controls at the new scale.
                    this._bZoomFactorChanged = true;
                    this._fZoomFactor = value;
                    UpdateOpenControls(false);
                    this._zoomControl.ZoomFactor = _fZoomFactor;
                    this.Invalidate();
                    OnZoomFactorChanged(EventArgs.Empty);
                    InitZoomContextMenu(this._fZoomFactor);
                }
            }
        }   // ZoomFactor


        protected virtual void OnZoomFactorChanged(EventArgs e)
        {
            // A non-null _objectCopy means a preview is shown. Its zoom is not written into the
            // options of the object.
            if (_objectCopy == null)    // don't affect the original when previewing
            {
                OptionHelper.SetZoomFactor(
                    this.ObjectGuid,
                    this._fZoomFactor);
            }
            // Subscribers are notified after the option is stored and the controls have been
            // rescaled.
            ZoomFactorChanged?.Invoke(this, e);
        }   // OnZoomFactorChanged 


        /// <summary>
        /// This event handling method will be raised whenever the client has scrolled.
        /// Scrolling is done either via scroll bars (vertical or horizontal) or by
        /// scrolling with the keyboard.
        /// </summary>
        /// <param name="se">A <see cref="System.Windows.Forms.ScrollEventArgs"/> that contains key arguments.</param>
        protected virtual void OnScrolled(ScrollEventArgs se)
        {
            Scrolled?.Invoke(this, se);
        }

        /// <summary>
        /// Called whenever the zoom factor changes.
        /// </summary>
        public event EventHandler ZoomFactorChanged;

        /// <summary>
        /// Called whenever the client has scrolled.
        /// </summary>
        public event ScrollEventHandler Scrolled;


        /// <summary>
        /// The button with the magnifying glass may cover the lower right part
        /// of the visual element. Get its area to draw.
        /// </summary>
        internal Rectangle ZoomButtonBounds
        {
            get
            {
                // This is a 20 x 20 square in the lower right corner. It is shifted up or left by
                // the width of any visible scroll bar, so it is never drawn under the bars.
                Rectangle bounds = new Rectangle(
                    this.Width - 20, this.Height - 20, 20, 20);

                if (this.HScroll)
                {   // ahoi, horizontal scroll bar, watch out
                    bounds.Offset(0, -SystemInformation.HorizontalScrollBarHeight);
                }
                if (this.VScroll)
                {   // ahoi, vertical scroll bar, watch out
                    bounds.Offset(-SystemInformation.VerticalScrollBarWidth, 0);
                }

                return bounds;
            }
        }


        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 400 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom400(object sender, EventArgs e)
        {
            this.ZoomFactor = 4;
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 200 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom200(object sender, EventArgs e)
        {
            this.ZoomFactor = 2;
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 150 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom150(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(1.5);
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 125 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom125(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(1.25);
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 100 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom100(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(1);
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 75 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom75(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(0.75);
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 50 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom50(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(0.5);
        }

        /// <summary>
        /// Event handler of the zoom menu: Zoom factor 25 %
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoom25(object sender, EventArgs e)
        {
            this.ZoomFactor = (float)(0.25);
        }

        /// <summary>
        /// Event handler of the zoom menu: Choose arbitrary zoom factor
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Unused</param>
        private void OnZoomArbitrary(object sender, EventArgs e)
        {
            PELTELOR.ElreVia.PrintEngine.ZoomDialog zoomDialog =
                new PELTELOR.ElreVia.PrintEngine.ZoomDialog();
            zoomDialog.ZoomFactor = this.ZoomFactor;

            // The zoom changes only when the dialog is confirmed. Cancel leaves the factor as it
            // is.
            if (zoomDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.ZoomFactor = zoomDialog.ZoomFactor;
            }
        }   // OnZoomArbitrary


        /// <summary>
        /// Given a point in control coordinates, return its equivalent in canvas coordinates.
        /// </summary>
        /// <param name="pointControl">a point in control coordinates</param>
        /// <returns>a point in canvas coordinates</returns>
        public Point PointToCanvas(Point pointControl)
        {
            // TransformPoints works on arrays, so the single point is wrapped in one.
            Point[] pointConverter = new Point[] { pointControl };
            this._controlToCanvas.TransformPoints(pointConverter);

            return pointConverter[0];
        }   // PointToCanvas


        public Point PointToControl(Point pointCanvas)
        {
            Point[] pointConverter = new Point[] { pointCanvas };
            this._canvasToControl.TransformPoints(pointConverter);

            return pointConverter[0];
        }   // PointToControl



        /// <summary>
        /// Given client rectangle, return transformed version.
        /// </summary>
        public Rectangle TransformedRectangle
        {
            get
            {
                // The corners of the whole control are mapped into canvas space. The width and
                // height are the differences between the two transformed corners, so they already
                // include the zoom.
                Point[] pointArray = new Point[2];
                pointArray[0].X = 0;
                pointArray[0].Y = 0;
                pointArray[1].X = this.Size.Width;
                pointArray[1].Y = this.Size.Height;

                this._controlToCanvas.TransformPoints(pointArray);

                return new Rectangle(
                    pointArray[0].X, pointArray[0].Y,
                    pointArray[1].X - pointArray[0].X, pointArray[1].Y - pointArray[0].Y);
            }
        }   // TransformedRectangle


        /// <summary>
        /// Set to true to prevent the instance from updating matrices and screen while mouse
        /// is moved or clicked. Set to false to allow the instance to update.
        /// 
        /// Used for pop-up menus - clicking on "Rotate" invalidates visual elements - unfortunately,
        /// invalidation is being done with the old matrix.
        /// </summary>
        internal bool PreventUpdateDuringMouseEvents
        {
            get 
            {
                return this._bPreventUpdateDuringMouseEvents; 
            }
            set 
            { 
                this._bPreventUpdateDuringMouseEvents = value; 
            }
        }   // PreventUpdateDuringMouseEvents


        #endregion

        #region KeyboardUsageActive


        /// <summary>
        /// Check for availability of option "KeyboardUsageActive" by quering
        /// OptionHelper. This is an acquired property.
        /// </summary>
        internal bool KeyboardUsageActive
        {
            get => OptionHelper.KeyboardUsageActive;

            set => OptionHelper.KeyboardUsageActive = value;
        }   // KeyboardUsageActive

        #endregion

        /// <summary>
        /// Set an input control obtained by the back end to be active and to retrieve the input.
        /// The input control will be transparent until the 'Enter' key is hit. In this case the
        /// input will be passed to the back end. The input control will then be invisible until
        /// further used.
        /// </summary>
        /// <param name="editControl">The control to be set.</param>
        /// <param name="bOpen">If true, control will be shown, otherwise it will be hidden.</param>
        public void SetInputControl(
            Control editControl,
            bool bOpen)
        {
            // The scroll position from the last matrix update is kept. SetInputControl uses it to
            // shift the control into canvas position.
            this._ptInputControlScrollPosition = this._ptOldAutoScrollPosition;
            this._bUseInputControlScrollPosition = true;

            // When a different edit control arrives, the previous text box is taken out of the
            // open controls. A control that is not a TextBox is stored as null.
            if (this.m_tbLastOnlineEdit != editControl && editControl != null)
            {
                if (this.m_tbLastOnlineEdit != null
                &&  this.m_tbLastOnlineEdit is TextBox)
                {
                    RemoveControl(m_tbLastOnlineEdit);
                }
                this.m_tbLastOnlineEdit = editControl as TextBox;
            }

            if (bOpen)
            {
                // Opening with a null control does nothing further. The scroll position above is
                // still recorded.
                if (editControl == null)
                {
                    return;
                }
                this.SuspendLayout();

                // move the location according to the autoscroll position before adding the wants-to-be-visible control
                editControl.Location = new Point(
                    editControl.Location.X + this._ptInputControlScrollPosition.X,
                    editControl.Location.Y + this._ptInputControlScrollPosition.Y);

                // The control stays hidden while it is added and sized, so it does not appear at
                // an intermediate position.
                editControl.Hide();
                AddControl(editControl, "EditControl");

                // Dividing by the zoom turns the bounds into canvas units, and SetBoundsOfControl
                // multiplies them back. At zoom 2, X=40 is stored as 20 and placed at 40 again.
                SetBoundsOfControl(
                    editControl,
                    (int)(editControl.Bounds.X / this._fZoomFactor),
                    (int)(editControl.Bounds.Y / this._fZoomFactor),
                    (int)(editControl.Bounds.Width / this._fZoomFactor),
                    (int)(editControl.Bounds.Height / this._fZoomFactor));

                editControl.Show();
                editControl.Focus();
                this.ResumeLayout();
                editControl.Show();

                UpdatePropertyView();
                this.Invalidate();
            }
        }   // SetInputControl


        #region WebBased Editor



        /// <summary>
        /// Returns true only if a web based editor exists and is currently active, i. e.
        /// shown on the canvas.
        /// </summary>
        internal bool WebBasedEditorActive
        {
            get
            {
                if (WebBasedEditorState.IsActive
                &&  this._webBasedEditor.IsShown)
                {
                    return true;
                }

                return false;
            }
        }   // WebBasedEditorActive


        internal WebBasedEditor WebBasedEditorIf
        {
            get
            {
                if (this.WebBasedEditorActive)
                {
                    return this._webBasedEditor;
                }

                return null;
            }
        }   // WebBasedEditorIf

        #endregion

        #region Painting
        /// <summary>
        /// Set fonts in visu renderer if available.
        /// </summary>
        void SetTargetFonts(IVisualEditorRenderer renderer)
        {
            if (renderer != null
            && renderer.VisuState is IVisuState2
            && this._targetConstraintsProvider != null
            && this._targetConstraintsProvider is PELTELOR.ElreVia.VisualObject.IAvailableTargetConstraintsProvider2)
            {
                PELTELOR.ElreVia.VisualObject.IVisualTargetFonts fnts =
                    ((PELTELOR.ElreVia.VisualObject.IAvailableTargetConstraintsProvider2)
                    (this._targetConstraintsProvider)).TargetFonts;
                if (fnts != null
                && fnts.TargetFonts != null
                && fnts.TargetFonts.Length > 0)
                {
                    ((VisuState)renderer.VisuState).TargetFonts = fnts;
                }
            }
        }   // SetTargetFonts


        /// <summary>
        /// We overwrite this method of the user control to derive a scroll event.
        /// The user control does no handle this (in contrast to e.g. ListBox, which
        /// provides an event Scrolled). 
        /// </summary>
        /// <param name="se"></param>
        /// <remarks>
        /// This event is needed to move controls contained by browser controls.
        /// </remarks>
        protected override void OnScroll(
            ScrollEventArgs se)
        {
            base.OnScroll(se);

            OnScrolled(se);
        }   // OnScroll


        /// <summary>
        /// This method is called whenever the control is to be painted 
        /// (i.e. initially drawn or redrawn).
        /// </summary>
        /// <param name="pea">a <see cref="System.Windows.Forms.PaintEventArgs"/> that contains key information about the control to be painted</param>
        protected override void OnPaint(PaintEventArgs pea)
        {
            // Do nothing if there is no project open but the VE is drawn nevertheless.
            // Is the case e.g. when a xml project is opened: After the project has been
            // closed. Do nothing therefore.

            if (APEnvironment.Engine.Projects.PrimaryProject == null
                || this._webBasedEditor.IsShown)
            {
                return;
            }

            // create a graphics, use options.
            base.OnPaint(pea);

            // A positive _omitPainting suppresses painting after the background has been drawn.
            if (this._omitPainting > 0)
            {
                return;
            }

            Debug.Assert(pea != null);
            Graphics grfx = pea.Graphics;

            bool hasScrolled = false;

            // With best fit online, scrolling is switched off and the renderer paints without the
            // canvas transform. Scroll handling and the browser zoom pass are skipped.
            if (OptionHelper.BestFit
            && this._onlineRenderer != null
            && this._onlineRenderer.Online)
            {
                if (this.AutoScroll)
                {
                    this.AutoScroll = false;
                }
                SetTargetFonts(_onlineRenderer);
                this._onlineRenderer.Paint(grfx);
                return;
            }
            else
            {   // either, is offline or not best fit

                // All other modes need scrolling, so AutoScroll is turned back on if best fit had
                // switched it off.
                if (!this.AutoScroll)
                {
                    this.AutoScroll = true;
                }

                // The matrices must be current before the scroll extent, the visible rect and the
                // graphics transform are used. hasScrolled comes from this update.
                this.UpdateMatrices(out hasScrolled);

                // need to update auto scroll in case it is online now
                Rectangle visibleRect = DeriveOnlineCurrentlyVisibleRect();
                UpdateAutoScroll(visibleRect);

                // now, apply control transforms to Graphics object
                Matrix savedGraphicsMatrix = grfx.Transform;

                try
                {
                    // apply transformations and draw. The device matrix is being re-set after
                    // the renderings. This assures correct pasting of the client picture and
                    // handing over the screshot clip to the webbased editor.
                    grfx.Transform = this._canvasToControl;

                    if (this._onlineRenderer != null && this._onlineRenderer.Online)
                    {   // if online, use separate renderer
                        // Online, the renderer receives the visible rect. Selection and snap lines
                        // are drawn only offline.
                        DoOnlineRender(
                            hasScrolled,
                            visibleRect,
                            grfx);
                    }
                    else
                    {
                        DoOfflineRender(grfx);
                        // however: offline rendering
                        this._dragInfo.DrawSelectionRectangleIfNecessary(
                            grfx, _penSelectionBlack, _penSelectionWhite);

                        // and snap lines if forced visible
                        DoSnapLines(grfx);
                    }
                }
                finally
                {
                    grfx.Transform = savedGraphicsMatrix;
                }
            }

            // Check if there was a scroll for readjustment of open controls
            DoIfScrolled(hasScrolled);

            // Check if all browser controls have their Zoom from the visual editor
            DoOnlineRenderForOpenBrowser();
        }   // OnPaint


        /// <summary>
        /// Do the online rendering.
        /// </summary>
        private void DoOnlineRender(
            bool hasScrolled,
            Rectangle displayRect,
            Graphics grfx)
        {
            // The device is told the display location only on the first paint and after scrolling,
            // not on every repaint.
            if (hasScrolled || this._bFirstInvalidation)
            {
                this._onlineRenderer.SpecialEventQueue.DisplayLocationChanged(displayRect);
                this._bFirstInvalidation = false;
            }

            this.SetTargetFonts(_onlineRenderer);
            this._onlineRenderer.Paint(grfx);
        }


        /// <summary>
        /// Do the online rendering for open browser controls.
        /// </summary>
        private void DoOnlineRenderForOpenBrowser()
        {
            if (this._onlineRenderer != null
            && _currentOpenBrowserControls.Count > 0)
            {
                try
                {
                    // The keys are copied because the loop writes flags back into the same
                    // dictionary.
                    foreach (Control control in new List<Control>(_currentOpenBrowserControls.Keys))
                    {
                        bool bZoomIsSet = _currentOpenBrowserControls[control];

                        if (!bZoomIsSet)
                        {
                            // A failed attempt leaves the flag false, so the zoom is tried again
                            // on the next paint.
                            _currentOpenBrowserControls[control] = this.SetZoomOnBrowserControl(control);
                        }
                    }
                }
                catch (Exception)
                { }
            }

        }   // DoOnlineRenderForOpenBrowser


        /// <summary>
        /// Do the offline rendering.
        /// </summary>
        /// <param name="grfx">Graphics object to be used for painting</param>
        private void DoOfflineRender(Graphics grfx)
        {
            if (this.CurrentVisualElemList != null)
            {
                this._optOfflineRendPerfMeasure?.StartMeasure();

                // pre-calculate extensions to adapt panning
                Rectangle rectExt = new Rectangle();
                // The union starts from an empty rectangle at 0,0, so the result always includes
                // the origin.
                foreach (IVisualElem elem in (IEnumerable)this.CurrentVisualElemList)
                {
                    Rectangle rect = new Rectangle();
                    elem.GetRect(
                        ref rect, true, true);

                    rectExt = Rectangle.Union(rectExt, rect);
                }

                // set extensions in one, calculate panning when painted later
                if (rectExt.X >= 0)
                {
                    this._sizeExtensionTopLeft.Width = 0;

                }
                if (rectExt.Y >= 0)
                {
                    this._sizeExtensionTopLeft.Height = 0;
                }

                this.PaintElementsOffline(grfx);

                // paint additional painting for all elements implementing IVisualElemList4 interface
                if (this.CurrentVisualElemList is IVisualElemList4)
                {
                    ((IVisualElemList4)this.CurrentVisualElemList).DoAdditionalPainting(grfx);
                }

                // paint selection.
                this.CurrentVisualElemList.PaintSelection(grfx);

                // measure duration
                this._optOfflineRendPerfMeasure?.StopMeasure();
            }
        }   // DoOfflineRender


        /// <summary>
        /// Handling of snap lines.
        /// </summary>
        private void DoSnapLines(Graphics grfx)
        {
            if (OptionHelper.SnapsForceVisible
            && this.CurrentVisualElemList != null)
            {
                SnapLinesHelper slh = new SnapLinesHelper(this._offlineRenderer);
                SnapLinesContainer lc = new SnapLinesContainer(slh);

                slh.PrepareElementList(
                    this.CurrentVisualElemList, false, true, null);

                lc.GridLinesCol = OptionHelper.SnapsGridLineCol;
                lc.GridLinesRow = OptionHelper.SnapsGridLineRow;
                lc.SnappingDistance = OptionHelper.SnapsSnappingDistance;
                lc.SnappingBorderDistance = OptionHelper.SnapsBorderDistance;
                lc.SnappingElementDistance = OptionHelper.SnapsElementDistance;

                // determine selected element
                IVisualElem canditate = null;
                // Snapping is computed against the first selected element only. With no selection,
                // the candidate is null.
                if (this.CurrentVisualElemList.SelectedElements != null
                &&  this.CurrentVisualElemList.SelectedElements.Length != 0)
                {
                    canditate = this.CurrentVisualElemList.SelectedElements[0];
                }

                lc.Elaborate(
                    slh.SnapLineVisualElement, canditate, slh.SnapOptions, false, null);

                // derive color from theme
                if (lc.Lines.Count > 0)
                {
                    Color colFirst, colSecond;
                    SnapLineDrawType type;
                    this.GetSnapLinesColor(out colFirst, out colSecond, out type);

                    SnapLinesRender renderer = new SnapLinesRender(lc.Lines);
                    HandleSnapInWebBasedEditor(renderer);
                    renderer.Paint(grfx, colFirst, colSecond, type);
                }
            }

            // paint snap lines received from the web based editor trigger, if any.
            if (this._slRender != null)
            {
                Color colFirst, colSecond;
                SnapLineDrawType type;
                this.GetSnapLinesColor(out colFirst, out colSecond, out type);

                this._slRender.Paint(grfx, colFirst, colSecond, type);
            }
        }   // DoSnapLines


        private void GetSnapLinesColor(out Color colFirst, out Color colSecond, out SnapLineDrawType type)
        {
            // These defaults apply when the style has no entries: dashed white and black lines.
            type = SnapLineDrawType.Dash;
            colFirst = Color.White;
            colSecond = Color.Black;

            PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style = 
                EditorContext.CurrentlyActiveStyle;
            if (Utilities.GetDintStyleEntry(
                style, VisualEditor.SNAPLINES_LINE_TYPE, out int typeOut))
            {   // found type
                type = (SnapLineDrawType)typeOut;
            }

            // Dashed lines use two colors. The second color falls back first to a default style
            // entry and then to black.
            if (type == SnapLineDrawType.Dash)
            {   // dash paints white and black lines
                if (!Utilities.GetColorStyleEntry(
                    style, VisualEditor.SNAPLINES_COLOR_FIRST, out colFirst))
                {   // take standard known from old visu versions
                    colFirst = Color.White;
                }

                if (!Utilities.GetColorStyleEntry(
                    style, VisualEditor.SNAPLINES_COLOR_SECOND, out colSecond))
                {   // this is default from earlier versions
                    if (!Utilities.GetColorStyleEntry(
                        style, VisualEditor.SNAPLINES_COLOR_SECOND_DEFAULT, out colSecond))
                    {   // take standard known from old visu versions
                        colSecond = Color.Black;
                    }
                }
            }
            else if (type == SnapLineDrawType.Solid)
            {
                // Solid lines use only the first color, with violet as the fallback.
                if (!Utilities.GetColorStyleEntry(
                    style, VisualEditor.SNAPLINES_COLOR_FIRST, out colFirst))
                {
                    colFirst = Color.Violet;
                }
            }
        }   // GetSnapLinesColor


        /// <summary>
        /// Handle if a scroll has happened.
        /// </summary>
        /// <param name="hasScrolled">Flag indicating if scroll has happened.</param>
        private void DoIfScrolled(bool hasScrolled)
        {
            if (hasScrolled)
            {
                if (this._onlineRenderer != null)
                {
                    this._onlineRenderer.SpecialEventQueue.WasScrolled();
                }
                // After a scroll, the whole control is repainted and only native controls are
                // repositioned.
                this.Invalidate();

                // Reposition open controls
                this.UpdateOpenControls(true);
            }
        }   // DoIfScrolled


        /// <summary>
        /// Derive the visible part of the display.
        /// </summary>
        /// <returns>Currently visible rect depending on scroll positions.</returns>
        private Rectangle DeriveOnlineCurrentlyVisibleRect()
        {
            if (this._onlineRenderer != null
            && this._onlineRenderer.Online)
            {
                // Online, the client rectangle is moved into canvas coordinates.
                // AutoScrollPosition is zero or negative, so subtracting it shifts the rect right
                // and down. Offline, the result is Rectangle.Empty.
                Rectangle rect = this.ClientRectangle;
                rect.X -= this.AutoScrollPosition.X;
                rect.Y -= this.AutoScrollPosition.Y;

                return rect;
            }

            return Rectangle.Empty;
        }   // DeriveOnlineCurrentlyVisibleRect


        // paint the elements, graphics already set
        void PaintElementsOffline(
            Graphics grfx)
        {
            bool showsCursor = false;

            // try to paint the element
            try
            {
                // The wait cursor is reset in finally. Exceptions from the offline renderer are
                // swallowed, so painting continues with the selection and overlays.
                if (this._offlineRenderer.ShowWaitCursor)
                {
                    showsCursor = true;
                    this.Cursor = Cursors.WaitCursor;
                }
                this._offlineRenderer.SetElementToPaint(
                    this.CurrentVisualElemList, this.CurrentVisualObject, this._objectCopy != null);

                SetTargetFonts(this._offlineRenderer);
                this._offlineRenderer.Paint(grfx);
            }
            catch (Exception)
            { }
            finally
            {
                if (showsCursor)
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }   // PaintElementsOffline


        #endregion

        /// <summary>
        /// Every character and key is claimed as input, so arrow keys, tab and similar keys reach
        /// the key handlers instead of being used for dialog navigation.
        /// </summary>
        protected override bool IsInputChar(char c)
        {
            return true;    // request all chars
        }   // IsInputChar

        protected override bool IsInputKey(Keys key)
        {
            return true;    // request all chars
        }   // IsInputKey


        internal void PostKey(string type, KeyEventArgs args)
        {
            // Only "keydown" and "keyup" are recognised. Any other type is ignored.
            switch (type)
            {
                case "keydown":
                    OnKeyDown(args);
                    break;
                case "keyup":
                    OnKeyUp(args);
                    break;
            }
        }   // PostKey


        protected override void OnKeyUp(KeyEventArgs e)
        {
            try
            {
                base.OnKeyUp(e);
                // Key up passes KeyData, which includes modifier flags. Key down passes KeyCode
                // only.
                HandleKeyQueued(false, e.KeyData, e.Modifiers);
            }
            catch (Exception ex)
            {
                // Exceptions from key handling are reported as error messages and not rethrown.
                APEnvironment.MessageStorage.AddMessage(
                    new VisualMessageCategory(),
                    new VisualMessage(Severity.Error, "Exception during KeyUp: " + ex.ToString()));
            }
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                base.OnKeyDown(e);
                HandleKeyQueued(true, e.KeyCode, e.Modifiers);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageStorage.AddMessage(
                    new VisualMessageCategory(),
                    new VisualMessage(Severity.Error, "Exception during KeyDown: " + ex.ToString()));
            }
        }
    }   // VisualEditor
    #endregion
}   // PELTELOR.ElreVia.VisualEditor
