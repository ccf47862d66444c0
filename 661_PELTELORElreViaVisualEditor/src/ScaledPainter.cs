namespace PELTELOR.ElreVia.VisualEditor
{
    #region using

    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;
    #endregion using

    /// <summary>
    /// Used to supply information about the frame of a given element, from the style data of the element.
    /// </summary>
    internal abstract class ScaledPainter
    {
        #region Fields (4)

        /// <summary>
        /// Information about displaying the element.
        /// </summary>
        protected readonly ScalingInfo _scalingInfo;

        /// <summary>
        /// The renderer.
        /// </summary>
        private readonly OfflineRenderer _renderer;

        /// <summary>
        /// Helper class for the overall transformation.
        /// </summary>
        private readonly TransformationHelper _transform;

        /// <summary>
        /// The current element to draw.
        /// </summary>
        protected readonly IVisualElem _currentElemToDraw;

        #endregion Fields

        #region Methods (12)

        /// <summary>
        /// Paints the content of the element.
        /// </summary>
        /// <param name="gfx">Graphics object into which the element is painted.</param>
        /// <param name="tag">Optional parameter (is the visualization object in case of frames).</param>
        /// <returns>true if the content was painted; false otherwise.</returns>
        protected abstract bool PaintContent(Graphics gfx, object tag);

        /// <summary>
        /// Gets an enumerable object with the sub-elements of the content. This can be used to calculated the size of the entire content, 
        /// including elements which are not shown (because their position is beyond the clipping area).
        /// </summary>
        /// <param name="tag">Optional parameter (is the visualization object in case of frames).</param>
        /// <returns>an enumerable with the sub-elements of the content</returns>
        protected abstract System.Collections.IEnumerable GetContentElements(object tag);

        /// <summary>
        /// Initializes the input settings.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="transform">Helper for the overall transformation.</param>
        /// <param name="elem">The element for which to retrieve style data.</param>
        protected ScaledPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
        {
            if (renderer == null) throw new ArgumentNullException("renderer");
            if (transform == null) throw new ArgumentNullException("transform");
            if (elem == null) throw new ArgumentNullException("elem");
            _renderer = renderer;
            _transform = transform;
            _currentElemToDraw = elem;

            // An element that is not installed leaves _scalingInfo null; DoDrawElement then
            // returns false, and the members that read _scalingInfo must not be called.
            try
            {
                _scalingInfo = new ScalingInfo(elem, _renderer.ScaledElementPropertiesCache[elem]);
            }
            catch (ElementNotInstalledException)
            { }
        }

        /// <summary>
        /// Paints an element which is painted through its properties, by drawing different shapes and specific properties.
        /// </summary>
        /// <param name="gfx">Graphics object into which the element is painted.</param>
        /// <param name="bCaching">If the element is a frame, should caching be used.</param>
        /// <returns>true if the element was painted; false otherwise.</returns>
        /// <remarks>This methods basically calls <see cref="PaintContent"/>.</remarks>
        public virtual bool PaintElement(Graphics gfx, bool bCaching)
        {
            return DoDrawElement(gfx, null, new Size());
        }

        /// <summary>
        /// Updates the scaling settings
        /// </summary>
        /// <param name="frameContainerSizeSettings"></param>
        internal void UpdateScalingInfo(FrameContainerSizeSettings frameContainerSizeSettings)
        {
            // Rectangle is a struct, so the changes act on a copy and only take effect once it is
            // assigned back below.
            Rectangle modifiedRect = _scalingInfo.ElementRectangle;

            if (frameContainerSizeSettings.OffsetX != 0)
                modifiedRect.X += frameContainerSizeSettings.OffsetX;
            if (frameContainerSizeSettings.OffsetY != 0)
                modifiedRect.Y += frameContainerSizeSettings.OffsetY;
            if (frameContainerSizeSettings.OffsetWidth != 0)
                modifiedRect.Width += frameContainerSizeSettings.OffsetWidth;
            if (frameContainerSizeSettings.OffsetHeight != 0)
                modifiedRect.Height += frameContainerSizeSettings.OffsetHeight;

            _scalingInfo.ElementRectangle = modifiedRect;
            _scalingInfo.FrameContainerSizeSettings = frameContainerSizeSettings;
        }

        /// <summary>
        /// Internal helper for drawing.
        /// </summary>
        /// <param name="gfx">The Graphics object into which the element is painted.</param>
        /// <param name="tag">The tag for <see cref="PaintContent"/>.</param>
        /// <param name="szContentIn">An artificial size of the content. An empty/default size means no artificial size to use.</param>
        /// <returns>true if drawing happened.</returns>
        protected bool DoDrawElement(Graphics gfx, object tag, Size szContentIn)
        {
            // Null when the element's properties could not be loaded in the constructor; nothing
            // is drawn and the caller sees false.
            if (_scalingInfo == null)
                return false;

            Size szContent;
            // Frames take the size passed in by the caller, which may be empty, instead of
            // measuring their content elements.
            if (_currentElemToDraw.IsFrame)
                szContent = szContentIn;
            else
                szContent = GetContentSize(tag);

            bool bRequiresCompatibilityMode = RequiresCompatibilityMode(tag);

            Rectangle rElemTransformed = _transform.TransformRectangle(_scalingInfo.ElementRectangle);
            System.Drawing.Drawing2D.GraphicsState gfxState;
            System.Drawing.Drawing2D.Matrix transformMatrix;
            CheckSaveGraphicState(gfx, rElemTransformed, szContent, bRequiresCompatibilityMode, out gfxState, out transformMatrix);

            Region oldRegion = null;
            bool bDrewContent = false;

            try
            {
                // if the clip flag is set or the content is scrollable, the area where the nested element is painted in is clipped
                // to the inner rectangle of the frame
                if (_scalingInfo.Clipped || _scalingInfo.Type == ScaleType.Scrollable || _scalingInfo.Type == ScaleType.ScrollableAuto)
                {
                    // The clip is cloned because the Region returned by Graphics.Clip is restored
                    // in the finally block after the content has narrowed it.
                    oldRegion = gfx.Clip.Clone();
                    Rectangle clipRect = rElemTransformed;
                    // Widening by one pixel on each axis keeps the right and bottom border lines
                    // inside the clip, e.g. a 100x50 element clips to 101x51.
                    clipRect.Width++;
                    clipRect.Height++;  // because Intersect enlarges exclude by (1,1) and excluded elements are painted without clipping
                    gfx.IntersectClip(clipRect);
                }

                // Exactly one of the two transform paths runs: the Graphics matrix when a
                // rotation-capable transform was built, otherwise the helper stack that the
                // finally block pops.
                if (transformMatrix != null)
                {
                    gfx.MultiplyTransform(transformMatrix);
                }
                else
                {
                    PushTransform(szContent, bRequiresCompatibilityMode);
                }

                // paint the content of the element
                bDrewContent = PaintContent(gfx, tag);

                if (transformMatrix != null)
                {
                    // Inverting and multiplying again undoes the content transform, so the arrows
                    // and the border are drawn in element coordinates.
                    transformMatrix.Invert();
                    gfx.MultiplyTransform(transformMatrix);
                }

                if (_scalingInfo.Type == ScaleType.Scrollable || _scalingInfo.Type == ScaleType.ScrollableAuto)
                {
                    PaintArrows(gfx, szContent, rElemTransformed);
                }
            }
            finally
            {
                // Runs even when PaintContent throws, so the helper's Push/Pop pairs stay balanced
                // for the elements that follow.
                if (transformMatrix == null)
                {
                    PopTransform(szContent, bRequiresCompatibilityMode);
                }

                if (oldRegion != null)
                {
                    gfx.Clip = oldRegion;
                    oldRegion.Dispose();
                }
            }

            // frame?
            if (bDrewContent == true)
            {
                // Drawn after the clip is restored, so the border and text are never cut off by
                // the content clip.
                PaintFrameBorderandText(gfx, rElemTransformed);
            }

            // Restoring last drops the rotation that CheckSaveGraphicState applied before the
            // border was drawn.
            if (gfxState != null)
                gfx.Restore(gfxState);
            return true;
        }

        private bool IsGroupElem
        {
            get
            {
                // Group elements are compared by element name; only these two names count.
                return (_currentElemToDraw.ElementName == "Group") || (_currentElemToDraw.ElementName == "GroupBox");
            }
        }

        /// <summary>
        /// Builds a Graphics transform matrix only for frames or groups that the paint cache marks
        /// as needing transformed drawing; otherwise both outputs stay null.
        /// </summary>
        private void CheckSaveGraphicState(Graphics gfx, 
                    Rectangle rElemTransformed, Size szContent, bool bRequiresCompatibilityMode, 
                    out GraphicsState gfxState, out Matrix transformMatrix)
        {
            transformMatrix = null;
            gfxState = null;

            // if the element has an angle != 0, the element will be rotated -> multiply with the rotation matrix
            if ((_currentElemToDraw.IsFrame || IsGroupElem)
                && _renderer.PaintCache.RequiresGfxTransformedDrawing(_currentElemToDraw, _renderer.ProjectHandle, _renderer.RootVisuParentObjectGuid))
            {
                IVisualElem26 visuElem26 = _currentElemToDraw as IVisualElem26;
                if (visuElem26 != null)
                {
                    transformMatrix = _transform.GetTransformationMatrix(new Point(szContent.Width, szContent.Height), rElemTransformed, _scalingInfo.TransformationFlags, FrameWidthToUse, bRequiresCompatibilityMode);
                    int angle = visuElem26.GetAngle();
                    // Whole turns need no rotation, e.g. 360 or -720; the state is saved only when
                    // a rotation is actually applied.
                    if (angle % 360 != 0)
                    {
                        gfxState = gfx.Save();
                        var rotationMatrix = new Matrix();
                        rotationMatrix.RotateAt(angle, visuElem26.Center);
                        gfx.MultiplyTransform(rotationMatrix);
                    }
                }
            }   // if (_currentElemToDraw.IsFrame || IsGroupElem)
        }

        internal virtual bool RequiresCompatibilityMode(object tag)
        {
            return true;
        }

        /// <summary>
        /// Paints light gray arrows to indicate that the frame content is in fact bigger than is visible due to the frame's
        /// size (which is the case for frames).
        /// </summary>
        /// <param name="gfx">The graphics object into which the frame content is painted.</param>
        /// <param name="szContent">The total size of the frame content.</param>
        /// <param name="rElemTransformed">The rectangle of the frame (before scrollbars etc. are applied).)</param>
        private void PaintArrows(Graphics gfx, Size szContent, Rectangle rElemTransformed)
        {
            bool bNeedHorizontalScroll = false;
            bool bNeedVerticalScroll = false;
            // -2 means the scroll bar size could not be determined; in that case the check below
            // is skipped and 20 pixels is used for drawing.
            int iScrollBarSize = _renderer.ScaledElementPropertiesCache.DetermineScrollBarSize(_currentElemToDraw);
            if (rElemTransformed.Width < szContent.Width)
                bNeedHorizontalScroll = true;
            if (rElemTransformed.Height < szContent.Height)
                bNeedVerticalScroll = true;

            if ((bNeedHorizontalScroll || bNeedVerticalScroll) && iScrollBarSize != -2)    // add scroll bar size when determined
            {
                // Once one scroll bar is needed, it takes space from the other axis, so content
                // that fits by less than the bar size still needs scrolling on that axis.
                if (rElemTransformed.Width < szContent.Width + iScrollBarSize)
                    bNeedHorizontalScroll = true;
                if (rElemTransformed.Height < szContent.Height + iScrollBarSize)
                    bNeedVerticalScroll = true;
            }

            // paint the arrows
            if (iScrollBarSize == -2)
                iScrollBarSize = 20;

            Pen gray_2 = new Pen(Color.Gray, 2);
            Point[] points;
            if (bNeedVerticalScroll && bNeedHorizontalScroll)
            {
                // =! : ==
                Point Corner = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height - iScrollBarSize);
                points = CalculateArrowPoints(Corner, true, iScrollBarSize);
                gfx.DrawLines(gray_2, points);
                Corner = new Point(rElemTransformed.X + rElemTransformed.Width - iScrollBarSize, rElemTransformed.Y + rElemTransformed.Height);
                points = CalculateArrowPoints(Corner, false, iScrollBarSize);
                gfx.DrawLines(gray_2, points);
            }
            else if (bNeedVerticalScroll)
            {
                // =!
                Point Corner = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
                points = CalculateArrowPoints(Corner, true, iScrollBarSize);
                gfx.DrawLines(gray_2, points);
            }
            else if (bNeedHorizontalScroll)
            {
                // !
                // =
                Point Corner = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
                points = CalculateArrowPoints(Corner, false, iScrollBarSize);
                gfx.DrawLines(gray_2, points);
            }
        }

        /// <summary>
        /// An auxiliary method for PaintArrows. Calculates the points for the arrows to be painted.
        /// </summary>
        /// <param name="Corner">The corner of the frame.</param>
        /// <param name="bVertical">true for the arrow of the vertical scroll direction.</param>
        /// <param name="iScrollBarSize">The size of the scroll bar.</param>
        /// <returns>The calculated points for the arrows.</returns>
        private Point[] CalculateArrowPoints(Point Corner, bool bVertical, int iScrollBarSize)
        {
            // Three points form an open V: the tip sits 5 pixels in from the corner edge and
            // halfway across the bar, e.g. with size 20 and corner (100,100) the vertical arrow is
            // (80,80),(90,95),(100,80).
            Point[] points = new Point[3];
            if (bVertical)
            {
                //   /\
                //  /  \
                //  ----
                points[0].X = Corner.X - iScrollBarSize;
                points[0].Y = Corner.Y - iScrollBarSize;
                points[1].X = Corner.X - iScrollBarSize / 2;
                points[1].Y = Corner.Y - 5;
                points[2].X = Corner.X;
                points[2].Y = Corner.Y - iScrollBarSize;
            }
            else
            {
                //  --
                //   |\
                //    >
                //   |/
                //  --
                points[0].X = Corner.X - iScrollBarSize;
                points[0].Y = Corner.Y - iScrollBarSize;
                points[1].X = Corner.X - 5;
                points[1].Y = Corner.Y - iScrollBarSize / 2;
                points[2].X = Corner.X - iScrollBarSize;
                points[2].Y = Corner.Y;
            }
            return points;
        }

        /// <summary>
        /// Paints the frame border and optionally a text onto a frame.
        /// </summary>
        /// <param name="gfx">The graphics object.</param>
        /// <param name="rElemTransformed">The element's rectangle.</param>
        private void PaintFrameBorderandText(Graphics gfx, Rectangle rElemTransformed)
        {
            if (_scalingInfo.DrawFrame)
            {
                Pen framePen = new Pen(_scalingInfo.FrameColor, _scalingInfo.FrameLineWidth);
                framePen.DashStyle = _scalingInfo.DashStyle;
                gfx.DrawRectangle(framePen, rElemTransformed);
            }

            if (_scalingInfo.DrawText)
            {
                Brush fontBrush = new SolidBrush(_scalingInfo.FontColor);
                Font fontInstance = _scalingInfo.Font;

                // Zoom the font size - only if size >= 1
                int iFontSize = Math.Max(_transform.TransformInt((int)(fontInstance.Size + 0.5)), 1);

                Font zoomedFont = new Font(fontInstance.Name, iFontSize, fontInstance.Style, fontInstance.Unit);

                gfx.DrawString(_scalingInfo.Text, zoomedFont, fontBrush, rElemTransformed, _scalingInfo.TextFormat);
            }
        }

        /// <summary>
        /// Pops the transformation of the element's content from the transformation helper.
        /// </summary>
        /// <param name="szContent">The total size of the content.</param>
        /// <param name="compatibilityMode">Whether the compatibility mode is used.</param>
        internal void PopTransform(Size szContent, bool compatibilityMode)
        {
            _transform.Pop(new Point(szContent.Width, szContent.Height), _scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags, FrameWidthToUse, compatibilityMode);
        }

        /// <summary>
        /// Pushes the transformation of the element's content onto the transformation helper.
        /// </summary>
        /// <param name="szContent">The total size of the content.</param>
        /// <param name="compatibilityMode">Whether the compatibility mode is used.</param>
        internal void PushTransform(Size szContent, bool compatibilityMode)
        {
            _transform.Push(new Point(szContent.Width, szContent.Height), _scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags, FrameWidthToUse, compatibilityMode);
        }

        #endregion Methods

        #region Properties (6)

        /// <summary>
        /// Gets the renderer used for drawing.
        /// </summary>
        protected OfflineRenderer Renderer
        {
            get { return _renderer; }
        }

        /// <summary>
        /// Gets the width of the frame.
        /// </summary>
        protected virtual int FrameWidth
        {
            get { return _scalingInfo.FrameLineWidth; }
        }

        /// <summary>
        /// Gets the transformation helper.
        /// </summary>
        internal TransformationHelper Transformation
        {
            get { return _transform; }
        }

        /// <summary>
        /// Helper method to compute and return the size of the content of an element.
        /// </summary>
        /// <param name="tag">The tag (passed to <see cref="ScaledPainter.GetContentElements"/>.</param>
        /// <returns>The total size of the content of an element.</returns>
        internal virtual Size GetContentSize(object tag)
        {
            System.Collections.IEnumerable contElems = GetContentElements(tag);
            System.Diagnostics.Debug.Assert(contElems != null);
            // The union starts from an empty rectangle at (0,0), so the resulting size is measured
            // from the origin rather than from the leftmost element.
            Rectangle rElemAll = new Rectangle();
            foreach (IVisualElem elem in contElems)
            {
                Rectangle rElem = new Rectangle();
                elem.GetRect(ref rElem, true, true);
                rElemAll = Rectangle.Union(rElemAll, rElem);
            }

            // if the tag is a visualization, its size is used as the size of the content
            if (tag is IVisualObject)
                rElemAll.Size = ((IVisualObject)tag).Size;
            return rElemAll.Size;
        }

        /// <summary>
        /// Gets the frame width to use when compatibility mode is off.
        /// </summary>
        private int FrameWidthToUse
        {
            get
            {
                // Without a drawn frame the correction is 0 unless the subclass forces it.
                if (_scalingInfo.DrawFrame == false && AlwaysUseFramecorrection == false)
                    return 0;
                else
                    return FrameWidth;
            }
        }

        protected virtual bool AlwaysUseFramecorrection
        {
            get { return false; }
        }

        /// <summary>
        /// Getter for _currentElemToDraw.
        /// </summary>
        public IVisualElem ElemToDraw
        {
            get { return _currentElemToDraw; }
        }

        #endregion Properties

        #region InnerTypes (3) 

        internal class FrameContainerSizeSettings
        {
            public FrameContainerSizeSettings()
            {
                this.OffsetX = 0;
                this.OffsetY = 0;
                this.OffsetWidth = 0;
                this.OffsetHeight = 0;
            }

            public int OffsetX { get; set; }
            public int OffsetY { get; set; }
            public int OffsetWidth { get; set; }
            public int OffsetHeight { get; set; }
        }

        internal class ScalingInfo
        {

            #region Constructors (1) 

            public ScalingInfo(IVisualElem element, ScaledElementProperties prop)
            {
                // The name passed to the exception is "frame", not "element".
                if (element == null) throw new ArgumentNullException("frame");
                if (prop == null) throw new ArgumentNullException("prop");

                element.GetRect(ref _rElement, true, true);

                // Moves the content area below the caption and inside the border; an OffsetY of -1
                // derives the caption height, e.g. a 12pt font with text border 2 gives 16.
                if (prop.PaintOffsetDirection == PaintOffsetDirection.TopRightCorner)    // position _rElement at bottom!
                {
                    int iOffset = prop.OffsetY;
                    if (iOffset == -1)
                        iOffset = (int)prop.Font.Size + prop.ControlTextFrameBorder * 2;
                    _rElement.Y += iOffset;
                    _rElement.Height -= iOffset;
                    _rElement.X += prop.ControlFrameBorder;
                    _rElement.Y += prop.ControlFrameBorder;
                    _rElement.Width -= (prop.ControlFrameBorder * 2);
                    _rElement.Height -= (prop.ControlFrameBorder * 2);
                }

                _prop = prop;
            }

            #endregion Constructors 

            private Rectangle _rElement;
            private ScaledElementProperties _prop;

            public FrameContainerSizeSettings FrameContainerSizeSettings { get; set; }

            public Rectangle ElementRectangle { get { return _rElement; } set { _rElement = value; } }

            public ScaleType Type { get { return _prop.ScaleType; } }

            public bool Clipped { get { return _prop.Clipped; } }
            
            public bool DrawFrame { get { return _prop.DrawFrame; } }

            public bool DrawText { get { return _prop.Text.Length > 0; } }

            public string Text { get { return _prop.Text; } }

            public Font Font { get { return _prop.Font; } }

            public Color FontColor { get { return _prop.FontColor; } }

            public StringFormat TextFormat { get { return _prop.TextFormat; } }

            public Color FrameColor { get { return _prop.FrameColor; } }

            public int FrameLineWidth { get { return _prop.FrameLineWidth; } }

            public DashStyle DashStyle { get { return _prop.DashStyle; } }

            public TransformationHelper.TransformationFlags TransformationFlags
            {
                get
                {
                    switch (this.Type)
                    {
                        case ScaleType.Anisotropic:
                            return TransformationHelper.TransformationFlags.Anisotropic;
                        case ScaleType.Fixed:
                            return TransformationHelper.TransformationFlags.Fixed;
                        case ScaleType.Isotropic:
                            return TransformationHelper.TransformationFlags.Isotropic;
                        case ScaleType.Scrollable:
                        case ScaleType.ScrollableAuto:
                            return TransformationHelper.TransformationFlags.Scrollable;
                        default:
                            return TransformationHelper.TransformationFlags.Anisotropic;
                    }
                }
            }
        }

        /// <summary>
        /// Helper class which disables clipping until &lt;this&gt; is disposed.
        /// Usage:
        /// <code>
        ///     using (new TempClippingDisablerIfNecessary(g,g.Clip))
        ///     {
        ///         // Drawing not clipped
        ///     }
        /// 
        /// </code>
        /// </summary>
        private class TempClippingDisablerIfNecessary : IDisposable
        {
            private readonly Graphics _g;
            private readonly Region _rToRestore;

            internal TempClippingDisablerIfNecessary(Graphics g, Region newClipping)
            {
                _g = g;
                _rToRestore = newClipping;
                // The clip in effect is captured before the reset, and assigning it back in
                // Dispose restores it.
                _g.ResetClip();
            }

            public void Dispose()
            {
                if (_rToRestore != null)
                    _g.Clip = _rToRestore;
            }

        }
        #endregion InnerTypes 

        protected IDisposable TemporarilyDisableClipping(Graphics g)
        {
            return new TempClippingDisablerIfNecessary(g, g.Clip);
        }
    }
}
