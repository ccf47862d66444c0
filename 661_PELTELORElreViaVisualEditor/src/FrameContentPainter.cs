namespace PELTELOR.ElreVia.VisualEditor
{
    #region using

    using PELTELOR.ElreVia.Core;
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using PELTELOR.ElreVia.VisualElem;
    using System.Collections;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.Core.Objects;
    #endregion using

    /// <summary>
    /// Paints the visualization referenced by a frame element, or in top-level mode a whole
    /// visualization scaled into a given rectangle.
    /// </summary>
    internal class FrameContentPainter : ScaledPainter
    {
        #region Fields (6) 

        /// <summary>
        /// The handle of the project of the visualization to paint.
        /// </summary>
        private int _nFrameVisProjectHandle;

        /// <summary>
        /// The Guid of the visualization to paint.
        /// </summary>
        private Guid _gdFrameVisualization;

        /// <summary>
        /// The Guid of the optional application to use.
        /// </summary>
        private Guid _gdOptApp;

        /// <summary>
        /// Caching for framewidth (needed for compatibility?).
        /// </summary>
        private int _iFrameWidthForCorrection;

        /// <summary>
        /// Only true if the painter is used to draw the "master" of frames (e.g. used to produce images for the frame combo box).
        /// </summary>
        private bool _toplevelScaledPainting;

        /// <summary>
        /// Only set if toplevelScaledPainting is true. Might override the size of the object.
        /// </summary>
        private Rectangle _optionalRectToDraw;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes the source type information.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="transform">Helper for the overall transformation.</param>
        /// <param name="frame">The frame for which to retrieve style data.</param>
        /// <param name="gdOptApp">GUID of the compiler used to find frame visus within project's application folder.</param>
        /// <param name="toplevelScaledPainting">Set if the method is used to paint the topmost element instead of a frame (e.g. to produce frame preview).</param>
        public FrameContentPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem frame, int nVisProjectHandle, Guid gdVisu, Guid gdOptApp, bool toplevelScaledPainting, System.Drawing.Rectangle optionalRectToDraw)
            : base(renderer, transform, frame)
        {
            if (frame.IsFrame == false && toplevelScaledPainting == false)
                throw new ArgumentException("frame");

            if (toplevelScaledPainting)
            {
                // In top-level mode the target rectangle replaces the element's own, shrunk by 2
                // in width and height, e.g. a 200x100 target yields 198x98.
                _scalingInfo.ElementRectangle = new Rectangle()
                 {
                     X = optionalRectToDraw.X,
                     Y = optionalRectToDraw.Y,
                     Width = optionalRectToDraw.Width - 2,
                     Height = optionalRectToDraw.Height - 2,
                 };
            }

            _toplevelScaledPainting = toplevelScaledPainting;
            _optionalRectToDraw = optionalRectToDraw;

            _gdOptApp = gdOptApp;

            // An unknown project handle marks the painter with -1, and PaintElement then returns
            // false instead of throwing.
            if (APEnvironment.Engine.Projects.GetProjectByHandle(nVisProjectHandle) == null)
            {
                _nFrameVisProjectHandle = -1;
            }
            else
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nVisProjectHandle, gdVisu) == false)
                    throw new ArgumentException("nVisProjectHandle, gdVisu");

                try
                {
                    if (_toplevelScaledPainting == false)
                    {
                        ScaledElementProperties prop = renderer.ScaledElementPropertiesCache[frame];
                        Debug.Assert(prop != null);
                        _iFrameWidthForCorrection = prop.FrameLineWidth;
                        // When a frame border is expected, the correction is at least 1, even if
                        // the line is thinner or not drawn.
                        if (prop.NoFrame == false && (_iFrameWidthForCorrection < 2 || prop.DrawFrame == false))
                            _iFrameWidthForCorrection = 1;
                    }
                    else
                    {
                        _iFrameWidthForCorrection = 0;
                    }
                }
                catch (ElementNotInstalledException)
                { }

                DetermineFrameContent(nVisProjectHandle, gdVisu, gdOptApp, frame);
            }
        }
        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (1) 

        /// <summary>
        /// Paints a frame tag by drawing all elements with their current viewport.
        /// </summary>
        /// <param name="gfx">The GDI+ graphics object.</param>
        /// <param name="bCaching">Whether the size of the frame reference is taken from the frames paint cache.</param>
        /// <returns>      <c>true</c> if the frame was painted.   </returns>
        public override bool PaintElement(Graphics gfx, bool bCaching)
        {
            // Set when the project was unknown in the constructor; nothing is drawn.
            if (_nFrameVisProjectHandle == -1)
                return false;

            Size szContent = Size.Empty;
            IVisualObject vo = null;
            try
            {
                IMetaObject methaVisu = APEnvironment.ObjectMgr.GetObjectToRead(_nFrameVisProjectHandle, _gdFrameVisualization);
                vo = (IVisualObject)methaVisu.Object;
                if (vo.VisualElemList == null || vo.VisualElemList.Count == 0)
                    return false;

                if (bCaching)
                {
                    string sName = methaVisu.Name;
                    if (_currentElemToDraw.FrameInformation != null)
                        sName = _currentElemToDraw.FrameInformation.ContainedVisualizations[0];
                    szContent = FramesPaintCache.Singleton.GetSizeOfReference(sName, _nFrameVisProjectHandle, _gdOptApp, this, vo);
                }
                else
                {
                    szContent = vo.Size;
                }
            }
            catch
            {
                return false;
            }

            Debug.Assert(vo != null);

            return DoDrawElement(gfx, vo, szContent);
        }

        /// <summary>
        /// Draws the frame. Asserts that the tag is of type <see cref="IVisualObject"/>.
        /// </summary>
        /// <param name="gfx">Graphics object onto which the frame content is drawn.</param>
        /// <param name="tag">The visuObject.</param>
        /// <returns>true if painting was done.</returns>
        protected override bool PaintContent(Graphics gfx, object tag)
        {
            Debug.Assert(tag != null);
            IVisualObject visuObj = tag as IVisualObject;
            Debug.Assert(visuObj != null);

            return DrawFrameContent(gfx, visuObj);
        }

        /// <summary>
        /// Gets the size of the visu object.
        /// </summary>
        /// <param name="tag">The visu object.</param>
        /// <returns>The size of the visu object.</returns>
        internal override Size GetContentSize(object tag)
        {
            return ((IVisualObject)tag).Size;
        }

        internal override bool RequiresCompatibilityMode(object tag)
        {
            // Visualizations with size algorithm version 0 are drawn in compatibility mode; the
            // tag must implement IVisualObject8 or the cast throws.
            return ((IVisualObject8)tag).EffectiveVisuSizeAlgorithmVersion == 0;
        }

        /// <summary>
        /// Gets the collection of element's contained in the paint element (used to determine the size of the content of an element).
        /// </summary>
        /// <param name="tag">The visu.</param>
        /// <returns>IEnumerable with the elements of the visu.</returns>
        protected override IEnumerable GetContentElements(object tag)
        {
            Debug.Assert(tag != null, "tag != null");
            IVisualObject visu = tag as IVisualObject;
            Debug.Assert(visu != null, "vo != null");
            return visu.VisualElemList;
        }

        protected override bool AlwaysUseFramecorrection
        {
            get
            {
                // Lines thinner than 2 pixels always get the frame correction, even when no frame
                // is drawn.
                return _iFrameWidthForCorrection < 2;
            }
        }

        #endregion Methods 

        #region Properties (2) 

        public bool ToplevelScaledPainting
        {
            get { return _toplevelScaledPainting; }
        }
        /// <summary>
        /// Gets the size of the frame for clipping the image of the frame's visu.
        /// </summary>
        protected override int FrameWidth
        {
            get { return _iFrameWidthForCorrection; }
        }

        #endregion Properties

       
        #region Internals (2)

        /// <summary>
        /// Helper method to draw the contents of a frame.
        /// </summary>
        /// <param name="g">The Graphics object to draw with.</param>
        /// <param name="vo">The frame object that is the source of the frame.</param>
        /// <returns>true if the content was drawn.</returns>
        private bool DrawFrameContent(Graphics g, IVisualObject vo)
        {
            bool bDrewFrameContent = false;

            Debug.Assert(vo != null);

            IVisualObject visuOld = null;
            int nOldProjectHandle = -1;
            bool bOldArtificial = false;

            try
            {
                IVisualObject9 visuObj9 = vo as IVisualObject9;
                if (visuObj9 != null && visuObj9.FrameInterfaceConfiguration == null)
                {
                    Renderer.AssignUpdateStatements = false;
                }
                else
                {
                    Renderer.AssignUpdateStatements = true;
                }

                // Renderer state is swapped for the nested visualization and restored in finally,
                // so nested frames can reenter Paint2 and the outer drawing continues with its own
                // state.
                Renderer.ElementStack.Push(this.ElemToDraw);
                visuOld = Renderer.OverrideVisualObjectToPaint;
                Renderer.OverrideVisualObjectToPaint = vo;

                bOldArtificial = Renderer.ArtificialToplevelFrame;
                Renderer.ArtificialToplevelFrame = this.ToplevelScaledPainting;

                nOldProjectHandle = Renderer.ProjectHandle;
                Renderer.ProjectHandle = vo.MetaObject.ProjectHandle;
                Renderer.FramePlaceholderResolver.Resolve(Renderer.ElementStack, this.ElemToDraw, vo, Renderer.VisualObject, _scalingInfo, Renderer);

                bDrewFrameContent = Renderer.Paint2(g, true, true);
            }
            finally
            {
                // AssignUpdateStatements is not restored here; it keeps the value set for this
                // frame.
                Renderer.ElementStack.Pop();
                Renderer.ArtificialToplevelFrame = bOldArtificial;
                Renderer.OverrideVisualObjectToPaint = visuOld;
                Renderer.ProjectHandle = nOldProjectHandle;
            }

            return bDrewFrameContent;
        }

        private void DetermineFrameContent(int nVisProjectHandle, Guid gdVisu, Guid gdOptApp, IVisualElem frame)
        {
            if (_toplevelScaledPainting)
            {
                _nFrameVisProjectHandle = nVisProjectHandle;
                _gdFrameVisualization = gdVisu;
                return;
            }

            // Frames draw the first valid reference from the paint cache instead of the passed
            // gdVisu, which was only checked for existence.
            ObjectEntry objectEntry = FramesPaintCache.Singleton.GetFirstValidFrameReference(frame, nVisProjectHandle, gdOptApp);
            _nFrameVisProjectHandle = objectEntry.ProjectHandle;
            _gdFrameVisualization = objectEntry.ObjectGuid;
        }
        #endregion Internals
    } // class FrameContentPainter closed
}
