/*
 * Paints a visualization's elements offline onto a GDI+ Graphics and keeps the per-element paint
 * commands it generates. A paint pass runs Paint or PaintScaled into Paint2, which draws the
 * device image, the background color and bitmap, and the target-size frame and grid.
 * ObjectIsPainted then guards against recursion with a stack of object guids before PaintElements
 * walks the list. For each element, GetOfflinePaintCommandStream serves commands from
 * PaintingCache or has the lazily built OfflinePaintHelper generate them. The commands are then
 * run by a ScaledPainter or executed directly. The Invalidate methods drop cache entries per
 * element, per frame or all at once. Initialize or SetElementToPaint must supply the element list
 * first, or Paint2 returns without drawing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Holds the render state for one visualization: scale factors, caches, the override object and
    /// the recursion stack. An instance built with the parameterless constructor has no
    /// VisualEditor, so InvalidateAndUpdatePaintCache updates the cache but triggers no editor
    /// repaint.
    /// </summary>
    [TypeGuid("{B383568C-993A-4E2E-9E63-DE47EB704BE9}")]
    [StorageVersion("3.3.0.0")]
    public class OfflineRenderer : BaseRenderer, IOfflineEditorRenderer4, IOfflineEditorRenderer3, IOfflineEditorRenderer2, IOfflineEditorRenderer,
        ITransformingRenderer2, ITransformingRenderer, IVisuUsageChecker, IVisualizationRenderer
    {
        /// <summary>
        /// These four ids are compared with IAssignment.Id in ReplaceContainerSizePlaceholders. A
        /// matching frame assignment feeds the X offset, Y offset, width offset or height offset of
        /// FrameContainerSizeSettings; the values are used only as ids.
        /// </summary>
        private const long MovementX = 3560616238L;
        private const long MovementY = 2738717112L;
        private const long RightEdge = 874137650L;
        private const long BottomEdge = 1126004900L;

        /// <summary>
        /// Starts as opaque black. PaintGrid replaces it with the inverted style background color
        /// whenever the style defines one, and the replacement stays in use for later passes.
        /// </summary>
        private System.Drawing.SolidBrush _brushGrid = new System.Drawing.SolidBrush(Color.FromArgb(0xFF, 0x0, 0x0, 0x0));
        /// <summary>
        /// List painted when no override object is set; while it is null, Paint2 returns false at
        /// once without drawing anything.
        /// </summary>
        private IVisualElemList _elements;
        /// <summary>
        /// True only for the duration of PaintScaled. It suppresses device image, target frame and
        /// grid drawing in Paint2, and it is forwarded to the scaled painter factory when no
        /// override object is active.
        /// </summary>
        private bool _toplevelScaledPainting;
        /// <summary>
        /// Display rectangle last handed to PaintScaled; it is passed to every scaled painter the
        /// factory creates.
        /// </summary>
        private Rectangle _displayRect;
        private Guid _parentGuid = Guid.Empty;
        /// <summary>
        /// Snapshot of _projectHandle taken in DetermineParentObject. It builds the
        /// OfflinePaintHelper and is reported as TopLevelProjectHandle.
        /// </summary>
        private int _originalProjectHandle;
        private TransformationHelper _transformation = new TransformationHelper();
        private NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();
        private ScaledElementPropertiesCache _scaledElementsPropertiesCache = new ScaledElementPropertiesCache();
        /// <summary>
        /// While set, this object supplies the element list, the ObjectGuid and the size used for
        /// background and recursion rectangles in place of the main visual object.
        /// </summary>
        private IVisualObject _overridePaintObject;
        /// <summary>
        /// Created on first use by the PaintHelper property and set back to null by
        /// InvalidatePaintCacheAndStyles. ReplaceContainerSizePlaceholders reads this field
        /// directly, so it resolves nothing until a helper exists.
        /// </summary>
        private OfflinePaintHelper _paintHelper;
        /// <summary>
        /// Color.Empty means the style color has not been derived yet. PaintBackgroundColor fills
        /// it from the style and falls back to white.
        /// </summary>
        private Color _bgColorStyle = Color.Empty;
        private TemporaryUngroupingInfo _ungroupingInfo = new TemporaryUngroupingInfo();
        /// <summary>
        /// When it has a value, this color beats both the style color and the frame rule in
        /// PaintBackgroundColor.
        /// </summary>
        private Color? _bgColorOverride = null;

        public bool AssignUpdateStatements { get; set; } = true;

        /// <summary>
        /// The same instance is handed to PaintingCache. Its string form at the moment of each
        /// lookup becomes part of the cache key, so one element under different stacks gets
        /// separate entries.
        /// </summary>
        private readonly ElementStack _elementStack = new ElementStack();
        private readonly FrameParameterPlaceholderResolver _frameParameterPlaceholderResolver =
            new FrameParameterPlaceholderResolver();

        /// <summary>
        /// Constraints passed to OfflinePaintHelper when it is created; the setter below forces a
        /// rebuild.
        /// </summary>
        private IVisualElemTargetConstraint[] _targetConstraints;

        private readonly PaintingCache _paintCache;

        private VisualEditor _visualEditor;
        /// <summary>
        /// Set to true after the first recursion error message, so that message is posted at most
        /// once until this field is cleared again; in this class only the constructor clears it.
        /// </summary>
        private bool _errAlreadyDisp;
        /// <summary>
        /// Guids of the visual objects whose elements are currently being painted. ObjectIsPainted
        /// pushes before painting and pops after, so painting that reaches the same object again
        /// finds its guid here.
        /// </summary>
        private Stack<Guid> _objInPaint = new Stack<Guid>();
        private bool _artificialToplevelFrame;

        public OfflineRenderer()
        {
            // The cache receives the renderer's own ElementStack reference, so keys follow
            // whatever has been pushed on it at lookup time.
            _paintCache = new PaintingCache(_elementStack);
        }

        public OfflineRenderer(VisualEditor visualEditor)
        {
            _visualEditor = visualEditor;
            _errAlreadyDisp = false;
            _objInPaint.Clear();
            _paintCache = new PaintingCache(_elementStack);
        }

        #region Public properties

        /// <summary>
        /// Exposes the resolver whose placeholders ReplaceContainerSizePlaceholders turns into
        /// frame offsets.
        /// </summary>
        public FrameParameterPlaceholderResolver FramePlaceholderResolver
        {
            get
            {
                return _frameParameterPlaceholderResolver;
            }
        }

        public VisualEditor VisualEditor
        {
            get
            {
                return _visualEditor;
            }
        }

        internal IVisualElemTargetConstraint[] TargetConstraints
        {
            set
            {
                // Changing the constraints invalidates all cached commands and drops the paint
                // helper, so the next pass regenerates everything under the new constraints.
                _targetConstraints = value;

                InvalidatePaintCacheAndStyles();
            }
        }

        #endregion

        #region Public interface implementation

        /// <summary>
        /// Replaces the painted object and list and empties the recursion stack. The renderer's own
        /// PaintingCache is left as it is. When bObjectCopy is set, the global frame paint cache
        /// singleton is cleared instead, which affects every user of that singleton.
        /// </summary>
        public void SetElementToPaint(IVisualElemList visualElemList, IVisualObject visualObject, bool bObjectCopy)
        {
            this.VisualObject = visualObject;
            _elements = visualElemList;
            _objInPaint.Clear();

            if (bObjectCopy)
            {
                FramesPaintCache.Singleton.Clear();
            }
        }

        public override void ClearToBackground(Rectangle rect)
        {
            System.Diagnostics.Debug.Assert(false, "TODO");
        }

        public override void AddInvalidRect(Rectangle rect)
        {
            System.Diagnostics.Debug.Assert(false, "TODO");
        }

        public override void UnClipRect(Rectangle rect)
        {
            System.Diagnostics.Debug.Assert(false, "TODO");
        }

        public override void ClipRect(Rectangle rect)
        {
            System.Diagnostics.Debug.Assert(false, "TODO");
        }

        public override void Paint(Graphics g)
        {
            // Plain paint: the style background applies because bFromFrame is false, and scaled
            // painters may use their caches.
            Paint2(g, false);
        }

        public int TopLevelProjectHandle
        {
            get
            {
                return _originalProjectHandle;
            }
        }

        public Guid TopLevelObjectGuid
        {
            get
            {
                // Returns the stored guid directly, unlike ObjectGuid, which prefers the override
                // object.
                return _objectGuid;
            }
        }

        #endregion

        public OfflineEditorRendererOptionalActivities EditorRendererOptionalActivities { get; set; }

        /// <summary>
        /// Bytes collected from the paint helper while MaintainPaintBuffer is set, with
        /// _paintStreamCmd counting the commands. Both are reset at the start of every
        /// PaintElements pass, and only cache misses add to them, so a fully cached pass leaves
        /// them empty.
        /// </summary>
        private ArrayList _paintStream = new ArrayList();
        private int _paintStreamCmd = 0;


        /// <summary>
        /// Copies the collected bytes into a new array together with the command count from the
        /// last pass.
        /// </summary>
        public byte[] GetPaintBuffer(out int cmdCount)
        {
            cmdCount = _paintStreamCmd;
            return (byte[])_paintStream.ToArray(typeof(byte));
        }

        #region Public properties - IOfflineEditorRenderer3

        public Color BackGroundColor
        {
            get;
            set;
        }

        public string BackgroundBitmapId
        {
            get;
            set;
        }

        public ByteOrder ByteOrderUsed
        {
            get;
            set;
        }

        #endregion

        #region Public methods - IOfflineEditorRenderer3

        /// <summary>
        /// IVisualElem26 elements use their own rectangle when the line width should be excluded
        /// and exceeds 1, and HTML5 elements always do. An unrotated element gives that rectangle
        /// as is; a rotated one gives the bounding box of its rotated corners. All other elements
        /// ask the painter. A non-IVisualElem object gives an empty rectangle.
        /// </summary>
        public Rectangle GetCompleteSurroundingRect(object elem, bool lineWidthExcluded)
        {
            Rectangle rect = new Rectangle();
            IVisualElem visElem = elem as IVisualElem;
            if (visElem != null)
            {
                var visuElemDescription = APEnvironment.VisualElementRepository.FindInstalledElement(visElem.TypeName);
                bool isHtml5 = visuElemDescription is IHtml5VisualElementIdentification;
                IVisualElem26 elem26 = elem as IVisualElem26;
                if (elem26 != null)
                {
                    if ((lineWidthExcluded && elem26.GetLineWidth() > 1) || isHtml5)
                    {
                        if (elem26.GetAngle() == 0)
                        {
                            elem26.GetRect(ref rect, true, true);
                        }
                        else
                        {
                            // A nonzero angle whose Transformation is missing or not a rotation
                            // yields Rectangle.Empty from GetRotateRect.
                            rect = GetRotateRect(elem26);
                        }
                        return rect;
                    }
                }
                rect = PaintHelper.Painter.CallGetCompleteSurroundingRect2(visElem);
            }
            return rect;
        }

        /// <summary>
        /// Rotates the four corners of the element's rectangle through its transformation, in
        /// clockwise order from top-left, and hands them to GetRotateRectSurround for the bounding
        /// box.
        /// </summary>
        private Rectangle GetRotateRect(IVisualElem26 elem)
        {
            Rectangle rect = Rectangle.Empty;
            IVisualElemTransformation trans = elem.Transformation;
            if (trans != null)
            {
                if (trans.IsRotation)
                {
                    Rectangle rectOrg = Rectangle.Empty;
                    elem.GetRect(ref rectOrg, true, true);
                    List<Point> lp = new List<Point>(4);
                    Point p = new Point(rectOrg.Left, rectOrg.Top);
                    trans.RotatePoint(ref p);
                    lp.Add(p);
                    p = new Point(rectOrg.Right, rectOrg.Top);
                    trans.RotatePoint(ref p);
                    lp.Add(p);
                    p = new Point(rectOrg.Right, rectOrg.Bottom);
                    trans.RotatePoint(ref p);
                    lp.Add(p);
                    p = new Point(rectOrg.Left, rectOrg.Bottom);
                    trans.RotatePoint(ref p);
                    lp.Add(p);
                    rect = GetRotateRectSurround(lp);
                }
            }
            return rect;
        }

        /// <summary>
        /// Takes the minimum and maximum X and Y over the points and builds the box with right and
        /// bottom reduced by one. Example: corners (10,20), (50,20), (50,80), (10,80) give
        /// FromLTRB(10, 20, 49, 79), a 39 by 59 rectangle at (10,20).
        /// </summary>
        private Rectangle GetRotateRectSurround(List<Point> lp)
        {
            int minX = 999999, maxX = 0, minY = 999999, maxY = 0;
            foreach (Point p in lp)
            {
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }
            return Rectangle.FromLTRB(minX, minY, maxX - 1, maxY - 1);
        }

        public Size GetTargetDisplaySize(bool defaultIfEmpty)
        {
            // Target display size is provided and cached by the base class; Size.Empty means none
            // is known.
            Size sizeTarget = CachedTargetDisplaySize();

            if (defaultIfEmpty && sizeTarget == Size.Empty)
            {
                // Substitutes the base class default only when the caller asks for it, so callers
                // can still detect the unknown case.
                sizeTarget = DEFAULT_TARGET_SIZE;
            }

            return sizeTarget;
        }

        #endregion

        /// <summary>
        /// Pads to a 4-byte boundary, then writes low byte first. Example: with 5 bytes present,
        /// Align adds 3 zeros and 0x11223344 is appended as 44 33 22 11.
        /// </summary>
        private void WriteDWord(List<byte> cmd, uint val)
        {
            Align(cmd, 4);
            cmd.Add((byte)(val & 0xFF));
            cmd.Add((byte)((val & 0xFF00) >> 8));
            cmd.Add((byte)((val & 0xFF0000) >> 16));
            cmd.Add((byte)((val & 0xFF000000) >> 24));
        }

        /// <summary>
        /// Pads to an even count, then writes the low byte before the high byte, so 0xABCD becomes
        /// CD AB.
        /// </summary>
        private void WriteWord(List<byte> cmd, ushort val)
        {
            Align(cmd, 2);
            cmd.Add((byte)(val & 0xFF));
            cmd.Add((byte)((val & 0xFF00) >> 8));
        }

        private void Align(List<byte> cmd, int alignBase)
        {
            // Number of zero bytes needed to reach the next multiple of alignBase. Count 6 with
            // base 4 gives 2, and count 8 gives 0.
            int n = (cmd.Count) % alignBase != 0 ? (alignBase - cmd.Count % alignBase) : 0;
            for (int i = 0; i < n; i++)
                cmd.Add(0);
        }

        #region Internal methods and properies

        public override Size Size
        {
            get
            {
                // This renderer always reports an empty size; target dimensions come from
                // GetTargetDisplaySize instead.
                return Size.Empty;
            }
        }

        /// <summary>
        /// Draws only when the settings enable a background bitmap. The id is recorded in
        /// BackgroundBitmapId before the emptiness check, so an empty id is still reported. The
        /// image is placed at the origin with its pool size, which is empty when it cannot be
        /// found. Both scale factors go in as the raw bytes of the floats from BitConverter.
        /// </summary>
        public void PaintBackgroundBitmap(Graphics g, IBackgroundSettings bgSettings)
        {
            if (bgSettings != null && bgSettings.UseBackgroundBitmap)
            {
                BackgroundBitmapId = bgSettings.BackgroundBitmapId;
                string imageId = BackgroundBitmapId;
                if (imageId != null && imageId.Length > 0)
                {
                    IOfflinePaintCommandFactoryEx3 factory = APEnvironment.CreateFirstVisualPaintCommandFactory();
                    IVisualPaintCommand drawableImageCommand;
                    Rectangle imageRect = new Rectangle(0, 0, 0, 0);
                    imageRect.Size = GetImageSize(imageId);
                    byte[] arrayHorz = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
                    byte[] arrayVert = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
                    drawableImageCommand = factory.CreateDrawBitmap(imageId, imageRect, 4u,
                                                                    (uint)System.Drawing.Color.Black.ToArgb(),
                                                                    arrayHorz, arrayVert);
                    drawableImageCommand.Execute(g, this);
                }
            }
        }

        /// <summary>
        /// Builds a one-command stream that draws a fixed image id over the element's rectangle.
        /// DrawVisualElement returns it when the element type is not installed or painting throws,
        /// so the element still shows up in the editor.
        /// </summary>
        private IOfflinePaintCommandStream CreateInvalidElement(IVisualElem elem)
        {
            Debug.Assert(elem != null, "");

            Rectangle rect = new Rectangle(0, 0, 0, 0);
            elem.GetRect(ref rect, true, true);
            Guid g = new Guid("{C14F2200-4A8E-4520-8730-3505CF19C4A6}");
            IOfflinePaintCommandFactoryEx3 factory = APEnvironment.CreateFirstVisualPaintCommandFactory();
            IVisualPaintCommand drawableImageCommand;

            string sgId = g.ToString();
            byte[] arrayHorz = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
            byte[] arrayVert = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
            drawableImageCommand = factory.CreateDrawBitmap(sgId, rect, 1u, 0,
                                                            arrayHorz, arrayVert);
            return new OfflinePaintCommandStream(new IVisualPaintCommand[] { drawableImageCommand });
        }

        /// <summary>
        /// The image pool search is scoped to the current project and to ObjectGuid, which follows
        /// the override object. The result is Size.Empty for an empty id, when no pool holds the
        /// id, or when the pool returns no image.
        /// </summary>
        private Size GetImageSize(string stId)
        {
            if (stId != null && stId.Length > 0)
            {
                IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
                
                searcher.Initialize(ProjectHandle, ObjectGuid, false);
                IImagePoolObject bitmap = searcher.SearchForImagePool(stId);
                if (bitmap != null)
                {
                    System.Drawing.Image image = bitmap.GetImageFromID(stId);
                    if (image != null)
                        return image.Size;
                }
            }
            return Size.Empty;
        }

        /// <summary>
        /// Looks up the named background entry in the cached style for this project and object. It
        /// returns Color.Empty when there is no style, no such entry, or the entry is not a color;
        /// PaintTargetSize, PaintGrid and PaintBackgroundColor all treat Empty as no style color.
        /// </summary>
        private Color GetBackgroundColorStyleEntry()
        {
            IVisualizationStyle style = Utilities.DeriveStyleCached(this.ProjectHandle, this.ObjectGuid);
            IVisualizationStyleEntry entryBkColor = null;
            if (style != null)
            {
                style.TryGetEntry("Visualization-Background-Color", out entryBkColor);
            }
            if (entryBkColor != null && entryBkColor.Type == VisualizationStyleEntryType.Color)
            {
                return (Color)entryBkColor.Value;
            }
            return Color.Empty;
        }

        /// <summary>
        /// The getter returns the override object's guid while one is set, so style derivation,
        /// image lookups and missing-element reports refer to the object actually being painted.
        /// </summary>
        public override Guid ObjectGuid
        {
            get
            {
                if (_overridePaintObject != null)
                {
                    return _overridePaintObject.MetaObject.ObjectGuid;
                }
                return _objectGuid;
            }
            set
            {
                _objectGuid = value;
            }
        }

        /// <summary>
        /// Order matters: the device image is drawn first so everything lands on top of it, then
        /// the background color and bitmap. The target frame and grid follow, then the clip to the
        /// device display, and the elements come last. bFromFrame suppresses the style background,
        /// and bCaching goes through to the scaled painters. The result is false when there are no
        /// elements or recursion is detected.
        /// </summary>
        public bool Paint2(Graphics g, bool bFromFrame, bool bCaching = true)
        {
            bool bPainted = false;

            // Clears the reported background values so they describe only this pass.
            BackgroundBitmapId = "";
            BackGroundColor = Color.Empty;

            if (_elements == null)
            {
                return bPainted;
            }

            IVisualElemList elements = _elements;

            // If set, use override object
            if (_overridePaintObject != null)
            {
                elements = _overridePaintObject.VisualElemList;
            }
            IVisualElemList3 visuElemList3 = elements as IVisualElemList3;

            Size size = CachedTargetDisplaySize();
            // The device image belongs to the top-level editor view only, never to override
            // objects or scaled frame content.
            if (_overridePaintObject == null && !_toplevelScaledPainting)
            {
                if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(false) && size != Size.Empty)
                {
                    Size sizeTarget = CachedTargetDisplaySize();
                    Rectangle rect = new Rectangle(0, 0, sizeTarget.Width, sizeTarget.Height);
                    _deviceImageRenderer.DrawDeviceImageAndTransformOrigin(g, false, false, Rectangle.Empty, rect);
                }
            }

            PaintBackgroundColor(g, bFromFrame, visuElemList3);

            if (_overridePaintObject == null && !_toplevelScaledPainting)
            {
                // The visible clip bounds are the area the target frame and the grid must cover.
                Rectangle rectVisu = Rectangle.Round(g.VisibleClipBounds);
                PaintTargetSize(g, rectVisu);
                PaintGrid(g, rectVisu);
            }

            // Modify clipping region if device image is used
            if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(false))
            {
                // Restricts element drawing to the target display rectangle while a device image
                // is shown; with an unknown target size the clip stays unchanged. This clip is set
                // after PaintTargetSize because that method calls ResetClip.
                Size sizeTarget = CachedTargetDisplaySize();
                if (sizeTarget != Size.Empty)
                {
                    Rectangle rect = new Rectangle(0, 0, sizeTarget.Width, sizeTarget.Height);
                    _deviceImageRenderer.SetClippingRegion(g, false, false, Rectangle.Empty, rect);
                }
            }

            bPainted = ObjectIsPainted(g, elements, bCaching);

            return bPainted;
        }

        /// <summary>
        /// Picks the override object's meta object, or else the main one. If its guid is already on
        /// the recursion stack and the ArtificialToplevelFrame flag is not set, the object's area
        /// is replaced by a marker box and the method returns false. Otherwise the guid is pushed,
        /// the elements are painted, and the guid is popped. A null meta object skips the check and
        /// the push and pop.
        /// </summary>
        private bool ObjectIsPainted(Graphics g, IVisualElemList elements, bool bCaching)
        {
            IMetaObject metaObject = null;
            if (_overridePaintObject != null)
                metaObject = _overridePaintObject.MetaObject;
            else if (this.VisualObject != null)
                metaObject = this.VisualObject.MetaObject;

            if ((metaObject != null && _objInPaint.Contains(metaObject.ObjectGuid) && !ArtificialToplevelFrame))
            {
                Rectangle rectVisu;
                if (_overridePaintObject != null)
                {
                    // The override object's untransformed rectangle is scaled so the marker covers
                    // the painted area.
                    Rectangle rectOrg = CalculateCurrentVisuRectangle();
                    rectVisu = _transformation.TransformRectangleExact(rectOrg);
                }
                else
                {
                    rectVisu = Rectangle.Round(g.VisibleClipBounds);
                }

                // Draws a one-pixel white border, a one-pixel black border inside it, and a white
                // fill; each Inflate(-1,-1) moves one pixel inward on every side.
                Pen pen = new Pen(Color.White, 1);
                pen.DashStyle = DashStyle.Solid;
                g.DrawRectangle(pen, rectVisu);
                rectVisu.Inflate(-1, -1);

                pen.Color = Color.Black;
                g.DrawRectangle(pen, rectVisu);
                rectVisu.Inflate(-1, -1);

                SolidBrush brush = new System.Drawing.SolidBrush(Color.White);
                g.FillRectangle(brush, rectVisu);
                brush.Color = System.Drawing.Color.Black;

                System.Drawing.Font font = new System.Drawing.Font("Arial", 10);
                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                stringFormat.Alignment = System.Drawing.StringAlignment.Center;
                stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                g.DrawString("RECURSION !!", font, brush, (System.Drawing.RectangleF)rectVisu, stringFormat);

                // The box is drawn on every pass, but the error message goes to the message
                // storage only once per renderer.
                if (!_errAlreadyDisp)
                {
                    _errAlreadyDisp = true;
                    string sRecursion = string.Format(Strings.UpdatingElementError_Recursion, metaObject.Name);
                    APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, sRecursion));
                }

                return false;
            }
            if (metaObject != null)
            {
                _objInPaint.Push(metaObject.ObjectGuid);
            }
            PaintElements(g, elements, bCaching);
            if (metaObject != null)
            {
                _objInPaint.Pop();
            }
            return true;
        }

        /// <summary>
        /// Picks the fill color and then paints the background bitmap. The cached style color falls
        /// back to white. When painting from a frame, or when a device image shows and the style
        /// has no background entry, the style color is dropped, so nothing is filled unless the
        /// element list enables its own color or an override is set. Example: frame content without
        /// its own color leaves BackGroundColor as Empty and lets the parent show through.
        /// </summary>
        private void PaintBackgroundColor(Graphics g, bool bFromFrame, IVisualElemList3 elems)
        {
            IBackgroundSettings bgSettings = elems == null ? null : elems.Background;

            if (_bgColorStyle == Color.Empty)
            {
                _bgColorStyle = GetBackgroundColorStyleEntry();
                if (_bgColorStyle == Color.Empty)
                {
                    _bgColorStyle = Color.White;
                }
            }

            Rectangle rectVisu;
            Color colorStyle = _bgColorStyle;
            // The style entry is read again here rather than from _bgColorStyle, because the
            // cached value has already fallen back to white.
            if (bFromFrame || (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(false) && GetBackgroundColorStyleEntry() == Color.Empty))
            {
                colorStyle = Color.Empty;
            }
            if (_bgColorOverride.HasValue)
            {
                colorStyle = _bgColorOverride.Value;
            }
            BackGroundColor = colorStyle;
            // The fill covers the override object's transformed rectangle, or else the whole
            // visible clip area.
            if ((bgSettings != null && bgSettings.UseBackgroundColor) || colorStyle != Color.Empty)
            {
                if (_overridePaintObject != null)
                {
                    Rectangle rectOrg = CalculateCurrentVisuRectangle();
                    rectVisu = _transformation.TransformRectangleExact(rectOrg);
                }
                else
                {
                    rectVisu = Rectangle.Round(g.VisibleClipBounds);
                }

                Color colorBg = GetBackgroundColor(bgSettings, colorStyle);
                Brush brush = new SolidBrush(colorBg);
                g.FillRectangle(brush, rectVisu);
                BackGroundColor = colorBg;
            }
            PaintBackgroundBitmap(g, bgSettings);
        }

        /// <summary>
        /// Precedence: a named color on the list is resolved through the style. If the style lacks
        /// that name, the list's stored ARGB value is used, and that plain value is also used when
        /// no name is given. Without the list's own color, the passed style color applies.
        /// </summary>
        private Color GetBackgroundColor(IBackgroundSettings bgSettings, Color colorStyle)
        {
            Color colorBg;
            if (bgSettings != null && bgSettings.UseBackgroundColor && bgSettings is IBackgroundSettings2 && ((IBackgroundSettings2)bgSettings).NamedBackgroundColor != null &&
                                                                  NamedColorHelper.IsNamedColor(((IBackgroundSettings2)bgSettings).NamedBackgroundColor))
            {
                IVisualizationStyle style = Utilities.DeriveStyleCached(this.ProjectHandle, this.ObjectGuid);
                object namedColor = ((IBackgroundSettings2)bgSettings).NamedBackgroundColor;
                IVisualizationStyleEntry entry;
                // The named color value is cast to object[] before its canonical name is built for
                // the style lookup.
                if (style != null && style.TryGetEntry(NamedColorHelper.GetCanonicalName((object[])namedColor), out entry)
                    && entry.Type == VisualizationStyleEntryType.Color)
                {
                    colorBg = (Color)entry.Value;
                }
                else
                {
                    colorBg = Color.FromArgb(bgSettings.BackgroundColor);
                }
            }
            else
            {
                colorBg = bgSettings != null && bgSettings.UseBackgroundColor ? Color.FromArgb(bgSettings.BackgroundColor) : colorStyle;
            }

            return colorBg;
        }

        /// <summary>
        /// Shades the area outside the target display while no device image is shown. With an
        /// unknown target size, nothing is drawn when the visible area starts at non-negative
        /// coordinates; otherwise the default size is assumed.
        /// </summary>
        private void PaintTargetSize(Graphics g, Rectangle rect)
        {
            if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(false))
            {
                return;
            }

            Size sizeTarget = CachedTargetDisplaySize();
            if (sizeTarget == Size.Empty)
            {
                if (rect.X >= 0 && rect.Y >= 0)
                {
                    return;
                }
                sizeTarget = DEFAULT_TARGET_SIZE;
            }

            Color colorStyle = GetBackgroundColorStyleEntry();
            if (colorStyle != Color.Empty)
            {
                // Inverts the style color's RGB and forces alpha 0x88. Example: opaque white
                // 0xFFFFFFFF becomes 0x00000000 after inversion, keeps RGB 0 after masking, and
                // ends as 0x88000000, a half-transparent black.
                int nClrArgb = ~(colorStyle.ToArgb());
                nClrArgb &= 0xFFFFFF;
                nClrArgb |= unchecked((int)0x88000000);
                _brushTargetFrame = new System.Drawing.SolidBrush(Color.FromArgb(nClrArgb));
            }
            else
            {
                _brushTargetFrame = new System.Drawing.SolidBrush(Color.FromArgb(0xFF, 0x80, 0x80, 0x80));
            }

            Rectangle rectTargetFrame = new Rectangle(0, 0, sizeTarget.Width, sizeTarget.Height);
            // Excluding the target rectangle makes the fill land only outside it. ResetClip
            // afterwards removes every clip on g, not just this exclusion.
            g.ExcludeClip(rectTargetFrame);
            // first paint rectangle backside to the big background size, without maximum size (background rect is still empty)
            g.FillRectangle(_brushTargetFrame, rect);
            g.ResetClip();
        }

        /// <summary>
        /// Draws one-pixel dots every GridSize pixels, never closer than 10, when the grid option
        /// is on and the area is not empty. The start is rounded down to a grid multiple, so rect.X
        /// 25 with size 10 starts at 20. With a style color, the dots use its full inversion at
        /// full alpha, so white gives black.
        /// </summary>
        private void PaintGrid(Graphics g, Rectangle rect)
        {
            if (OptionHelper.GridVisible && !rect.IsEmpty)
            {
                Color colorStyle = GetBackgroundColorStyleEntry();
                if (colorStyle != Color.Empty)
                {
                    int nClrArgb = ~(colorStyle.ToArgb());
                    nClrArgb |= unchecked((int)0xFF000000);
                    _brushGrid = new System.Drawing.SolidBrush(Color.FromArgb(nClrArgb));
                }

                int nGridSize = OptionHelper.GridSize;
                if (nGridSize < 10)
                {
                    nGridSize = 10;
                }

                int nGridStartX = (rect.X / nGridSize) * nGridSize;
                int nGridStartY = (rect.Y / nGridSize) * nGridSize;
                for (int nX = nGridStartX; nX < (rect.X + rect.Width); nX += nGridSize)
                    for (int nY = nGridStartY; nY < (rect.Y + rect.Height); nY += nGridSize)
                    {
                        g.FillRectangle(_brushGrid, nX, nY, 1, 1);
                    }
            }
        }

        internal bool PaintElements(System.Drawing.Graphics g, IVisualElem[] elements)
        {
            Debug.Assert(elements != null);
            return PaintElements(g, elements, true);
        }

        internal bool PaintElements(System.Drawing.Graphics g, IVisualElemList elements)
        {
            Debug.Assert(elements != null);
            return PaintElements(g, elements, true);
        }

        /// <summary>
        /// True while nothing is cached, meaning the next pass has to generate commands for every
        /// element.
        /// </summary>
        internal bool ShowWaitCursor
        {
            get { return _paintCache.Empty; }
        }


        /// <summary> Actually displays a list of visual elements on the graphics object. </summary>
        private bool PaintElements(System.Drawing.Graphics g, System.Collections.IEnumerable elements, bool bCaching)
        {
            // Resets the collected paint buffer so GetPaintBuffer reflects only this pass.
            _paintStream.Clear();
            _paintStreamCmd = 0;

            foreach (IVisualElem elem in elements)
            {
                // Commands are fetched or generated for every element, even for those the scaled
                // painter handles, so the cache and the paint buffer are filled either way.
                IOfflinePaintCommandStream pcs = GetOfflinePaintCommandStream(elem);
                ScaledPainter scaledPainter = CreateScaledPainter(elem);

                // Elements named TabControl or GroupBox have their commands executed here in
                // addition to the scaled or direct paint below.
                if (elem.ElementName.Equals("TabControl") || elem.ElementName.Equals("GroupBox"))
                {
                    PaintElementToScreen(elem, pcs, g);
                }

                // A null painter, or one that reports it did not paint, falls back to executing
                // the cached commands directly.
                if (scaledPainter != null && scaledPainter.PaintElement(g, bCaching))
                {
                    if (scaledPainter is FrameContentPainter && ((FrameContentPainter)scaledPainter).ToplevelScaledPainting)
                    {
                        // A frame content painter doing top-level scaled painting ends the loop,
                        // so later elements in the list are not drawn in that pass.
                        break;
                    }
                }
                else
                {
                    PaintElementToScreen(elem, pcs, g);
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the frame container size placeholders before the painter exists. The factory
        /// gets the top-level flag only when no override object is active. Offsets are applied only
        /// if at least one of the four is nonzero.
        /// </summary>
        private ScaledPainter CreateScaledPainter(IVisualElem elem)
        {
            ScaledPainter.FrameContainerSizeSettings frameContainerSizeSettings = new ScaledPainter.FrameContainerSizeSettings();
            ReplaceContainerSizePlaceholders(elem, frameContainerSizeSettings);

            ScaledPainter scaledPainter = ScaledElementPainterFactory.Create(
                this,
                _transformation,
                elem,
                _toplevelScaledPainting && _overridePaintObject == null,
                _displayRect);
            if (frameContainerSizeSettings.OffsetX != 0 || frameContainerSizeSettings.OffsetY != 0 || frameContainerSizeSettings.OffsetWidth != 0 || frameContainerSizeSettings.OffsetHeight != 0)
            {
                scaledPainter.UpdateScalingInfo(frameContainerSizeSettings);
            }

            return scaledPainter;
        }

        #region Element painting

        /// <summary>
        /// On a cache miss, commands are generated with URL handling and stored, and only then are
        /// paint buffer bytes appended. An entry marked for update is regenerated for this pass
        /// without touching the cache, so it is redrawn on each pass until Update clears the mark.
        /// </summary>
        private IOfflinePaintCommandStream GetOfflinePaintCommandStream(IVisualElem elem)
        {
            IOfflinePaintCommandStream pcs;

            if (!_paintCache.TryGetPaintComands(elem, out pcs))
            {
                pcs = AnalizeAndDrawVisualElement(elem);
                _paintCache.Add(elem, pcs);

                if ((EditorRendererOptionalActivities & OfflineEditorRendererOptionalActivities.MaintainPaintBuffer) != 0)
                {
                    int cmdCount;
                    _paintStream.AddRange(PaintHelper.GetPaintBuffer(out cmdCount));
                    _paintStreamCmd += cmdCount;
                }
            }

            bool markedForUpdate;
            if (_paintCache.TryGetMarkedForUpdate(elem, out markedForUpdate) && markedForUpdate)
            {
                pcs = DrawVisualElement(elem);
            }

            return pcs;
        }

        /// <summary>
        /// Acts only when the assignment id matches and its value is a string containing container
        /// size placeholders; the setter then receives the integer those placeholders resolve to.
        /// Non-string values and strings without placeholders leave the setting at its default.
        /// </summary>
        private void CheckAndSetContainerSizeSetting(IAssignment assign, long setting,
            Dictionary<string, object> dictParameterMapping, Action<int> setter)
        {
            if (assign.Id == setting)
            {
                string sContainer = assign.Value as string;
                if (sContainer != null)
                {
                    if (Utilities.ContainsContainerSizePlaceholders(sContainer))
                    {
                        setter(Utilities.ReplaceContainerSizePlaceholders(sContainer,
                            _paintHelper.Painter.CreateArguments, this, dictParameterMapping));
                    }
                }
            }
        }

        /// <summary>
        /// Needs resolver placeholders, an existing paint helper with a painter, and a frame
        /// element; otherwise all offsets stay zero. Assignments are collected from the element's
        /// description tree, and a later assignment with the same id overwrites an earlier one.
        /// </summary>
        private void ReplaceContainerSizePlaceholders(IVisualElem elem, ScaledPainter.FrameContainerSizeSettings frameContainerSizeSettings)
        {
            var dictParameterForPlaceholders = FramePlaceholderResolver.GetPlaceholders();
            if (dictParameterForPlaceholders.Count > 0 && _paintHelper != null && _paintHelper.Painter != null && elem.IsFrame)
            {
                IFrameAssignmentsCollector frameAssignmentsCollector = APEnvironment.CreateFrameAssignmentsCollector();
                frameAssignmentsCollector.Initialize(_paintHelper.Painter.CreateArguments, elem.DescriptionTree);

                foreach (var assign in frameAssignmentsCollector.FrameAssignments)
                {
                    CheckAndSetContainerSizeSetting(assign, MovementX, dictParameterForPlaceholders,
                        assignment => frameContainerSizeSettings.OffsetX = assignment);
                    CheckAndSetContainerSizeSetting(assign, MovementY, dictParameterForPlaceholders,
                        assignment => frameContainerSizeSettings.OffsetY = assignment);
                    CheckAndSetContainerSizeSetting(assign, RightEdge, dictParameterForPlaceholders,
                        assignment => frameContainerSizeSettings.OffsetWidth = assignment);
                    CheckAndSetContainerSizeSetting(assign, BottomEdge, dictParameterForPlaceholders,
                        assignment => frameContainerSizeSettings.OffsetHeight = assignment);
                }
            }
        }

        /// <summary>
        /// With URL evaluation on, an IVisualElem24 element whose inputs contain a navigate action
        /// gets a marker text during command generation, and the finally block restores it even if
        /// generation throws. Example: text Help with snippets ' a ' and '_blank' yields
        /// $URL$Help$a$_blank$ after trimming spaces and quotes.
        /// </summary>
        private IOfflinePaintCommandStream AnalizeAndDrawVisualElement(IVisualElem elem)
        {
            IOfflinePaintCommandStream pcs = null;
            IVisualElem24 visuClient = null;

            if ((EditorRendererOptionalActivities & OfflineEditorRendererOptionalActivities.UrlEvaluation) != 0)
            {
                visuClient = elem as IVisualElem24;
                if (visuClient != null)
                {
                    string urllink, urltarget;
                    IInputConfiguration inputs = visuClient.GetInputConfiguration(elem.DescriptionTree);
                    bool bFound = TraverseInputTreeForURL(inputs, out urllink, out urltarget);
                    if (bFound)
                    {
                        char[] charsToTrim = { ' ', '\'' };
                        urllink = urllink.Trim(charsToTrim);
                        urltarget = urltarget.Trim(charsToTrim);
                        string stNotPrintable = $"$URL${elem.Text}${urllink}${urltarget}$";
                        visuClient.SetTemporaryText(stNotPrintable, false);
                    }
                    else
                    {
                        // Cleared so the finally block does not reset text that was never
                        // replaced.
                        visuClient = null;
                    }
                }
            }

            try
            {
                pcs = DrawVisualElement(elem);
            }
            finally
            {
                if (visuClient != null)
                    visuClient.SetTemporaryText("", true);         // Clean temporary text anyway
            }
            return pcs;
        }

        /// <summary>
        /// The search stops at the first action that matches; both loops break so later events are
        /// not examined.
        /// </summary>
        private bool TraverseInputTreeForURL(IInputConfiguration inputs, out string param1, out string param2)
        {
            bool bFound = false;
            param1 = "";
            param2 = "";
            foreach (IInputEvent inputEvent in inputs.InputEvents)
            {
                foreach (IInputAction action in inputEvent.Actions)
                {
                    bFound = ElabAction(action, out param1, out param2);
                    if (bFound)
                        break;
                }
                if (bFound)
                    break;
            }
            return bFound;
        }

        /// <summary>
        /// Matches on the action's string form starting with NavigateURL. A match that is not
        /// IInputAction4 still counts as found, but with empty link and target.
        /// </summary>
        private bool ElabAction(IInputAction action, out string param1, out string param2)
        {
            bool bFound = false;
            param1 = "";
            param2 = "";

            string urlStart = "NavigateURL";
            string stAction = action.ToString();
            if (!string.IsNullOrEmpty(stAction) && stAction.StartsWith(urlStart))
            {
                IInputAction4 action4 = action as IInputAction4;
                if (action4 != null)
                {
                    string[] param = GetSnippet(action4.STSnippets);
                    param1 = param[0] != null ? param[0] : "";
                    param2 = param[1] != null ? param[1] : "";
                }
                bFound = true;
            }
            return bFound;
        }

        /// <summary>
        /// Returns the code of the first two snippets at most. Missing entries stay null, and
        /// ElabAction turns them into empty strings.
        /// </summary>
        private string[] GetSnippet(IEnumerable<IInputCodeSnippet> stSnippets)
        {
            string[] st = new string[2];
            int i = 0;
            foreach (var stSnippet in stSnippets)
            {
                st[i++] = stSnippet.Code;
                if (i >= 2)
                    break;
            }

            return st;
        }

        /// <summary>
        /// Elements without special painting, or with mode None, just execute their commands.
        /// Otherwise Before runs first, then Simulate instead of the commands when that flag is
        /// set, then After.
        /// </summary>
        private void PaintElementToScreen(IVisualElem elem, IOfflinePaintCommandStream pcs, Graphics g)
        {
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(pcs != null, "pcs != null");
            Debug.Assert(g != null, "g != null");

            IVisualElemSpecialPainting special = elem as IVisualElemSpecialPainting;
            if (special == null || special.PaintMode == SpecialPaintMode.None)
            {
                pcs.Execute(g, this);
                return;
            }

            Debug.Assert(special != null, "special != null");

            if ((special.PaintMode & SpecialPaintMode.Before) != SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.Before, g);
            }

            if ((special.PaintMode & SpecialPaintMode.Simulate) != SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.Simulate, g);
            }
            else
            {
                pcs.Execute(g, this);
            }

            if ((special.PaintMode & SpecialPaintMode.After) != SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.After, g);
            }
        }

        /// <summary>
        /// Uninstalled element types are reported as missing and drawn as the placeholder. Any
        /// exception while painting is reported with the type name and message, and the placeholder
        /// is drawn too, so one broken element does not stop the pass.
        /// </summary>
        private IOfflinePaintCommandStream DrawVisualElement(IVisualElem elem)
        {
            try
            {
                if (!Utilities.IsElementInstalled(elem.TypeName))
                {
                    _missingElementsReporting.ReportMissing(elem.ElementName, ProjectHandle, ObjectGuid, Severity.Error);
                    return CreateInvalidElement(elem);
                }

                // The current scale factors go to the helper so the generated commands match the
                // present zoom.
                SizeF scale = new SizeF(_transformation.HorizontalScaleFactor, _transformation.VerticalScaleFactor);
                return PaintHelper.PaintElement(elem, scale);
            }
            catch (Exception e)
            {
                string sMes = string.Format(Strings.UpdatingElementError_Pattern, elem.TypeName, e.Message);
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, sMes));
                return CreateInvalidElement(elem);
            }
        }

        /// <summary>
        /// Same checks as DrawVisualElement, but failures return null instead of the placeholder
        /// stream.
        /// </summary>
        internal IGeneratedPaintResult2 DrawVisualElementRaw(IVisualElem elem)
        {
            try
            {
                if (!Utilities.IsElementInstalled(elem.TypeName))
                {
                    _missingElementsReporting.ReportMissing(elem.ElementName, ProjectHandle, ObjectGuid, Severity.Error);
                    return null;
                }

                SizeF scale = new SizeF(_transformation.HorizontalScaleFactor, _transformation.VerticalScaleFactor);
                return PaintHelper.PaintVisuElementRaw(elem, scale);
            }
            catch (Exception e)
            {
                string sMes = string.Format(Strings.UpdatingElementError_Pattern, elem.TypeName, e.Message);
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, sMes));
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gives the override object's rectangle at the origin in untransformed units; callers
        /// scale it with the transformation themselves.
        /// </summary>
        private Rectangle CalculateCurrentVisuRectangle()
        {
            Debug.Assert(_overridePaintObject != null);
            return new Rectangle(new Point(0, 0), _overridePaintObject.Size);
        }

        /// <summary>
        /// Builds the same painter CreateScaledPainter would, without placeholder offsets. It
        /// pushes the transform for the element's content size, clones the transformation while
        /// that transform is active, then pops it so the painter is left unchanged.
        /// </summary>
        internal TransformationHelper WebBasedEditorScaledTransformationHelper(IVisualElem elem)
        {
            var painter = ScaledElementPainterFactory.Create(this, _transformation, elem, _toplevelScaledPainting && _overridePaintObject == null, _displayRect);
            Size elemSize = painter.GetContentSize(elem);
            painter.PushTransform(elemSize, painter.RequiresCompatibilityMode(elem));
            TransformationHelper calculatedTransformation = (TransformationHelper)painter.Transformation.Clone();
            painter.PopTransform(elemSize, painter.RequiresCompatibilityMode(elem));
            return calculatedTransformation;
        }

        /// <summary>
        /// Built with the original project handle and the stored object guid, not the override
        /// guid, and with the constraints current at creation time.
        /// </summary>
        private OfflinePaintHelper PaintHelper
        {
            get
            {
                if (_paintHelper == null)
                {
                    _paintHelper = new OfflinePaintHelper(_originalProjectHandle, _objectGuid, _targetConstraints, this);
                }
                return _paintHelper;
            }
        }

        public IVisualObject OverrideVisualObjectToPaint
        {
            get
            {
                return _overridePaintObject;
            }
            set
            {
                _overridePaintObject = value;
            }
        }

        internal bool ArtificialToplevelFrame
        {
            get
            {
                return _artificialToplevelFrame;
            }
            set
            {
                _artificialToplevelFrame = value;
            }
        }

        public Size DeviceImageSize
        {
            get
            {
                // Empty when no device image renderer is attached.
                Size sizeImage = Size.Empty;
                if (_deviceImageRenderer != null)
                {
                    sizeImage = _deviceImageRenderer.TargetDisplaySize;
                }
                return sizeImage;
            }
        }

        public bool IsDeviceImageLimit
        {
            get
            {
                // True only when a device image exists and is shown and the base class limit flag
                // is set.
                return _deviceImageRenderer != null && _deviceImageRenderer.DeviceImage != null
                    && _deviceImageRenderer.ShowDeviceImage(false)
                    && _bDeviceImageLimit;
            }
        }

        internal ScaledElementPropertiesCache ScaledElementPropertiesCache
        {
            get { return _scaledElementsPropertiesCache; }
        }

        public Rectangle TransformRectangle(Rectangle rectOrg)
        {
            return _transformation.TransformRectangle(rectOrg);
        }

        public Point[] TransformPoints(Point[] pointsOrg)
        {
            return _transformation.TransformPoints(pointsOrg);
        }

        public int TransformInt(int iOrg)
        {
            return _transformation.TransformInt(iOrg);
        }

        public double TransformDouble(double dOrg)
        {
            return _transformation.TransformDouble(dOrg);
        }
        public Guid RootVisuParentObjectGuid
        {
            get
            {
                return _parentGuid;
            }
        }

        /// <summary>
        /// Requires _projectHandle and _objectGuid to be set already. It records the parent
        /// object's guid and freezes the project handle used for the paint helper, and it gives the
        /// scaled property cache its style context.
        /// </summary>
        internal void DetermineParentObject()
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
            _parentGuid = stub.ParentObjectGuid;
            _originalProjectHandle = _projectHandle;
            _scaledElementsPropertiesCache.SetStyleContext(_originalProjectHandle, _objectGuid);
        }

        /// <summary>
        /// Clears cached commands, the cached style data, the placeholder object information and
        /// the background style color, and drops the paint helper. The next pass derives everything
        /// again.
        /// </summary>
        internal void InvalidatePaintCacheAndStyles()
        {
            _paintCache.Invalidate();
            _scaledElementsPropertiesCache.InvalidateStyle();
            _frameParameterPlaceholderResolver.InvalidateObjectInformation();
            _paintHelper = null;
            _bgColorStyle = Color.Empty;
        }

        /// <summary>
        /// Stores the new commands, which also clears any update mark, and asks the editor to
        /// repaint. A null element does nothing.
        /// </summary>
        internal void InvalidateAndUpdatePaintCache(IVisualElem elem, IOfflinePaintCommandStream pcs)
        {
            if (elem != null)
            {
                _paintCache.Update(elem, pcs);
                if (_visualEditor != null)
                {
                    _visualEditor.Invalidate();
                }
            }
        }

        /// <summary>
        /// A frame showing contained visualizations goes through InvalidateFrame and returns early.
        /// A group recurses into its grouped elements before removing itself. With positionOnly,
        /// only the element's own entry is removed. Removal uses the element stack as it is at call
        /// time.
        /// </summary>
        internal void InvalidatePaintCache(IVisualElem elem, bool positionOnly = false)
        {
            if (elem == null)
            {
                return;
            }

            if (!positionOnly)
            {
                if (Utilities.IsFrameElement(elem) && elem.FrameInformation.ContainedVisualizations.Length > 0)
                {
                    _paintCache.InvalidateFrame(elem as IVisualElem6);
                    return;
                }

                IVisualElem[] groupedElems;
                IVisualElem5 group;
                if (Utilities.IsGroupElement(elem, out group, out groupedElems, true))
                {
                    foreach (IVisualElem groupedElement in groupedElems)
                    {
                        InvalidatePaintCache(groupedElement, positionOnly);
                    }
                }
            }
            _paintCache.Invalidate(elem);
        }

        internal void InvalidateTargetDisplaySize()
        {
            // Sets the base class flag so the cached target display size is determined again on
            // next use.
            _bDetermineTargetDisplaySize = true;
        }

        internal TemporaryUngroupingInfo UngroupingInfo
        {
            get
            {
                return _ungroupingInfo;
            }
        }

        public IVisualObject VisualObject { get; set; }

        public ElementStack ElementStack
        {
            get
            {
                return _elementStack;
            }
        }

        internal PaintingCache PaintCache
        {
            get { return _paintCache; }
        }

        #region IVisualizationRenderer

        /// <summary>
        /// Throws when the meta object is null or does not hold a visual object. Project handle,
        /// object guid and parent data are filled only when the visual object has a meta object.
        /// </summary>
        public void Initialize(IMetaObject metaObjectToVisual)
        {
            if (metaObjectToVisual == null)
            {
                throw new ArgumentNullException("metaObjectToVisual");
            }

            // get the visual Element List from the meta object
            VisualObject = metaObjectToVisual.Object as IVisualObject;
            if (VisualObject == null)
            {
                throw new ArgumentException("metaObject does not point to an IVisualObject", "metaObjectToVisual");
            }

            _elements = VisualObject.VisualElemList;

            if (VisualObject.MetaObject != null)
            {
                _projectHandle = VisualObject.MetaObject.ProjectHandle;
                _objectGuid = VisualObject.MetaObject.ObjectGuid;
                DetermineParentObject();
            }
        }
        #endregion

        public void SetOverrideBackgroundColor(Color? c)
        {
            // Null removes the override, and style-based coloring applies again.
            _bgColorOverride = c;
        }

        /// <summary>
        /// Paints with bFromFrame true, so no style background is filled, and with caching off. The
        /// flag is restored in finally, so a nested call hands back the outer value even on
        /// exceptions.
        /// </summary>
        public void PaintScaled(Graphics g, Rectangle rect)
        {
            bool bTopScaled = _toplevelScaledPainting;
            try
            {
                _toplevelScaledPainting = true;
                _displayRect = rect;
                Paint2(g, true, false);
            }
            finally
            {
                _toplevelScaledPainting = bTopScaled;
            }
        }
        public RectangleF TransformRectangle(RectangleF rectOrg)
        {
            return _transformation.TransformRectangle(rectOrg);
        }

        public PointF[] TransformPoints(PointF[] pointsOrg)
        {
            return _transformation.TransformPoints(pointsOrg);
        }

        internal override bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer)
        {
            // Asks the given renderer with false, the same argument used everywhere else in this
            // class.
            return deviceImageRenderer.ShowDeviceImage(false);
        }

        #endregion

        #region Nested Classes

        #region Logic related

        /// <summary> Implements a cache which caches painting commands of the visualization elements. </summary>
        internal sealed class PaintingCache
        {
            /// <summary>
            /// Read at every key creation, so a lookup matches only entries stored under the same
            /// stack contents.
            /// </summary>
            private readonly ElementStack _elementStackRef;
            /// <summary>
            /// Commands per element id and visu stack string.
            /// </summary>
            private readonly Dictionary<PaintingCacheKey, PaintingCacheEntry> _dictElem2Commands
                = new Dictionary<PaintingCacheKey, PaintingCacheEntry>();
            /// <summary>
            /// Memoized results per element reference, independent of the stack.
            /// </summary>
            private readonly Dictionary<IVisualElem, bool> _dictRootElem2UsingGfxTransform
                        = new Dictionary<IVisualElem, bool>();

            /// <param name="elementStackRef">This reference neither must be, nor will be changed by the PaintingCache instance!</param>
            public PaintingCache(ElementStack elementStackRef)
            {
                _elementStackRef = elementStackRef;
            }

            #region Public interface

            /// <summary>
            /// Dictionary.Add throws on an existing key, so callers check TryGetPaintComands first
            /// or go through Update.
            /// </summary>
            public void Add(IVisualElem elem, IOfflinePaintCommandStream pcs)
            {
                _dictElem2Commands.Add(new PaintingCacheKey(elem, _elementStackRef), new PaintingCacheEntry(pcs));
            }

            public bool Empty
            {
                get { return _dictElem2Commands.Count == 0; }
            }

            public void Invalidate()
            {
                _dictElem2Commands.Clear();
                _dictRootElem2UsingGfxTransform.Clear();
            }

            /// <summary>
            /// Adds the entry if it is missing; otherwise replaces the stream in place and clears
            /// the update mark.
            /// </summary>
            public void Update(IVisualElem elem, IOfflinePaintCommandStream pcs)
            {
                Debug.Assert(elem != null, "elem != null");

                PaintingCacheEntry entry;
                TryGetValue(elem, out entry);

                if (entry == null)
                {
                    Add(elem, pcs);
                    return;
                }

                entry.Pcs = pcs;
                entry.MarkedForUpdate = false;
            }

            /// <summary>
            /// With markForUpdate and an existing entry, the old commands stay and are flagged for
            /// regeneration. In every other case the entry and its memoized transform flag are
            /// removed. A null element does nothing.
            /// </summary>
            public void Invalidate(IVisualElem elem, bool markForUpdate = false)
            {
                if (elem != null)
                {
                    PaintingCacheEntry entry;
                    bool storedCacheEntry = TryGetValue(elem, out entry);
                    if (markForUpdate && storedCacheEntry)
                    {
                        entry.MarkedForUpdate = true;
                        return;
                    }
                    Remove(elem);
                }
            }

            /// <summary>
            /// Builds the frame id from instance name and id, then removes every entry whose stack
            /// string starts with that id as its first token, followed by the frame's own entry.
            /// Example: a stack Frame1_7.Inner_3 gives the token Frame1_7. The keys are copied to
            /// an array first because removing while enumerating Keys would throw.
            /// </summary>
            public void InvalidateFrame(IVisualElem6 elem)
            {
                if (elem != null)
                {
                    string frameId = elem.InstanceName + "_" + elem.Id;

                    // A framed visu can have several containers with the same frame, but the currently selected container
                    // displays its size and position or "zoom" in the open visu. So an entry with this frame name have to be
                    // deleted in dict. Other names are not allowed to be deleted.
                    // containername -> id_guid -> framename
                    foreach (var dictRow in _dictElem2Commands.Keys.ToArray())
                    {
                        var csv = dictRow.CurrentVisuStack;
                        if (string.IsNullOrWhiteSpace(csv))
                            continue;
                        var lastToken = GetFirsttElemStackToken(csv);
                        if (lastToken != frameId)
                            continue;

                        _dictElem2Commands.Remove(dictRow);
                    }

                    Remove(elem);
                }
            }

            /// <summary>
            /// Returns the text before the first dot, or the whole string when there is none.
            /// </summary>
            private string GetFirsttElemStackToken(string entry)
            {
                var seek1 = entry.IndexOf('.');
                if (seek1 >= 0)
                {
                    return entry.Substring(0, seek1);
                }
                return entry;
            }

            /// <summary>
            /// Gives null commands when no entry exists for the current stack.
            /// </summary>
            public bool TryGetPaintComands(IVisualElem elem, out IOfflinePaintCommandStream pcs)
            {
                Debug.Assert(elem != null, "elem != null");

                PaintingCacheEntry entry;
                bool bGot = TryGetValue(elem, out entry);
                pcs = null;
                if (bGot)
                {
                    pcs = entry.Pcs;
                }
                return bGot;
            }

            /// <summary>
            /// The result tells whether an entry exists; markedForUpdate is false whenever there is
            /// none.
            /// </summary>
            public bool TryGetMarkedForUpdate(IVisualElem elem, out bool markedForUpdate)
            {
                Debug.Assert(elem != null, "elem != null");

                PaintingCacheEntry entry;
                bool bGot = TryGetValue(elem, out entry);
                markedForUpdate = false;
                if (bGot)
                {
                    markedForUpdate = entry.MarkedForUpdate;
                }

                return bGot;
            }

            private bool TryGetValue(IVisualElem elem, out PaintingCacheEntry entry)
            {
                PaintingCacheKey key = new PaintingCacheKey(elem, _elementStackRef);
                return _dictElem2Commands.TryGetValue(key, out entry);
            }

            /// <summary>
            /// Removes the memoized transform flag as well, so it is derived again on next request.
            /// </summary>
            private void Remove(IVisualElem elem)
            {
                _dictRootElem2UsingGfxTransform.Remove(elem);
                _dictElem2Commands.Remove(new PaintingCacheKey(elem, _elementStackRef));
            }


            /// <summary>
            /// The derived answer is stored per element reference and reused until Invalidate or
            /// Remove clears it.
            /// </summary>
            public bool RequiresGfxTransformedDrawing(IVisualElem elem, int projectHandle, Guid optAppGuid)
            {
                bool isAnIGfxTransformedDrawing;

                if (!_dictRootElem2UsingGfxTransform.TryGetValue(elem, out isAnIGfxTransformedDrawing))
                {
                    isAnIGfxTransformedDrawing = DeriveGfxTransformedDrawing(elem, projectHandle, optAppGuid);
                    _dictRootElem2UsingGfxTransform.Add(elem, isAnIGfxTransformedDrawing);
                }

                return isAnIGfxTransformedDrawing;
            }

            private bool DeriveGfxTransformedDrawing(IVisualElem elem, int projectHandle, Guid optAppGuid)
            {
                // Without overlay generation, no element ever needs transformed drawing.
                if (Utilities.GenerateOverlayVisu == false)
                {
                    return false;
                }
                else
                {
                  
                    return DeriveGfxTransformedDrawingOnElem(elem, projectHandle, optAppGuid);
                }
            }

            /// <summary>
            /// performance relevated: not only called for root itself but also for children
            /// </summary>
            private bool DeriveGfxTransformedDrawingOnElem(IVisualElem elem, int projectHandle, Guid optAppGuid)
            {
                // A frame rotated by an angle that is not a multiple of 360 needs transformed
                // drawing: 90 or -90 does, 720 does not. An unrotated frame depends on its
                // referenced visualization, a group on its children, and any other element returns
                // false.
                if (elem.IsFrame)
                {
                    var api26 = elem as IVisualElem26;
                    if (api26 != null && api26.GetAngle() % 360 != 0)
                    {
                        return true;
                    }
                    return IsFrameRequiringGfxTransformedDrawing(elem, projectHandle, optAppGuid);
                }

                IVisualElem[] groupedElems;
                IVisualElem5 group;
                if (Utilities.IsGroupElement(elem, out group, out groupedElems, false))
                {
                    return IsGroupRequiringGfxTransformedDrawing(groupedElems, projectHandle, optAppGuid);
                }

                return false;
            }

            private bool IsFrameRequiringGfxTransformedDrawing(IVisualElem frame, int projectHandle, Guid optAppGuid)
            {
                Debug.Assert(frame != null, "frame != null");
                Debug.Assert(frame.FrameInformation != null, "FrameInformation != null");

                // Only the first valid frame reference is examined; an invalid one counts as not
                // requiring transformation.
                var target = FramesPaintCache.Singleton.GetFirstValidFrameReference(frame, projectHandle, optAppGuid);
                if (target.Invalid)
                {
                    return false;
                }

                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(target.ProjectHandle, target.ObjectGuid);
                var targetvisu = metaObject.Object as IVisualObject;
                if (targetvisu != null)
                {
                    foreach (var targetelem in targetvisu.VisualElemList.Cast<IVisualElem>())
                    {
                      
                        // Recursion uses the target object's project handle, so nested frames
                        // resolve within the referenced project.
                        if (DeriveGfxTransformedDrawingOnElem(targetelem, metaObject.ProjectHandle, optAppGuid))
                            return true;
                    }
                }

                return false;
            }

            private bool IsGroupRequiringGfxTransformedDrawing(IVisualElem[] children, int projectHandle, Guid optAppGuid)
            {
                // A single child that needs transformed drawing is enough.
                foreach (var child in children)
                {
                  
                    if (DeriveGfxTransformedDrawingOnElem(child, projectHandle, optAppGuid))
                        return true;
                }

                return false;
            }

            #endregion
        }
        
        /// <summary>
        /// Identifies cached commands by element id plus visu stack string; stacks are compared
        /// case-insensitively in Equals.
        /// </summary>
        [DebuggerDisplay("PaintingCacheKey: {CurrentVisuStack} -> {VisualElemId}")]
        private sealed class PaintingCacheKey // Key used to access the paint command cache.
        {
            /// <summary>
            /// Stays empty when no element stack is given.
            /// </summary>
            internal string CurrentVisuStack { get; } = "";

            internal PaintingCacheKey(IVisualElem visualElem, ElementStack elementStack)
            {
                // Elements must implement IVisualElem6, or building the key throws
                // InvalidCastException.
                VisualElemId = ((IVisualElem6)visualElem).Id;
                if (elementStack != null)
                {
                    CurrentVisuStack = elementStack.ToString();
                }
            }

            private int VisualElemId { get; }

            public override bool Equals(object obj)
            {
                PaintingCacheKey other = obj as PaintingCacheKey;

                if (other != null)
                {
                    if (VisualElemId != other.VisualElemId)
                    {
                        return false;
                    }

                    return CurrentVisuStack.Equals(other.CurrentVisuStack, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return VisualElemId.GetHashCode() * 17 + CurrentVisuStack.GetHashCode();
            }
        }
        /// <summary>
        /// Kept mutable so Update and Invalidate can change commands and the update mark without
        /// re-adding the dictionary key.
        /// </summary>
        private class PaintingCacheEntry
        {
            private IOfflinePaintCommandStream _pcs;
            private bool _forUpdateMarked;

            public PaintingCacheEntry(IOfflinePaintCommandStream pcs)
            {
                Pcs = pcs;
            }

            public IOfflinePaintCommandStream Pcs
            {
                get
                {
                    return _pcs;
                }
                set
                {
                    _pcs = value;
                }
            }

            public bool MarkedForUpdate
            {
                get
                {
                    return _forUpdateMarked;
                }
                set
                {
                    _forUpdateMarked = value;
                }
            }
        }

        #endregion

        #endregion
    }
}
