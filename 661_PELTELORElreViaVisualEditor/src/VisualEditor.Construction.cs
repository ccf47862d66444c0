/*
 * Builds and wires up the visual editor control, handles its zoom menu, and runs the inline text
 * box used to edit an element's text in place. Construction runs through Initialize, which checks
 * the painter assembly version, sets up double-buffered user painting, fills the zoom presets,
 * builds the coordinate matrices and creates the undo manager, renderers and helpers. The hidden
 * TextBox is opened by OpenEdit over the element being edited. Return commits a changed text as
 * one undoable action through ChangeElementText. Escape closes without committing, and FinishInput
 * hides the box and restores scrolling. UpdateMatrices keeps the canvas-to-control transform and
 * its inverse in step with scroll position, top-left extension and zoom.
 */
#region "Using" 

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.VisualStyles;

using PELTELOR.ElreVia.VisualEditor.WebBased;

#endregion

namespace PELTELOR.ElreVia.VisualEditor
{
    /////////////////////////////////////////////////////////////////////////////
    // Visual Editor

    /// <summary>
    /// The Visual Editor offers a workspace for the graphical composition of
    /// visualizations for one or several visu objects.
    /// </summary>
    [TypeGuid("{C37424E6-427E-4ac9-B51F-3F2E74B54CA3}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_editor.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_editor.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/core_visualeditor_editor_home.htm")]
    public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, IEditorView, IView, IEditor, IPropertyViewModelProvider4, IPropertyViewModelProvider3, IPropertyViewModelProvider2, IPropertyViewModelProvider, IHasOnlineMode2, IHasOnlineMode, IHasTagToolBoxItems, IHasToolBoxItems2, IHasToolBoxItems, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
    {
        public const string StaticElementMemberPath = "__StaticElementMember";
        /// <summary>
        /// Member paths looked up with GetVisualElemMember; OpenEdit reads the font and both
        /// alignment paths to size, place and align the inline text box.
        /// </summary>
        public const string PATH_INVISIBLE = "m_pStateVariables..State.bInvisible";
        public const string FONT = "m_pStaticTextProperties..Font";
        public const string HORIZONTAL_ALIGNMENT = "m_pStaticTextProperties..HorizontalAlignment";
        public const string VERTICAL_ALIGNMENT = "m_pStaticTextProperties..VerticalAlignment";
        public const string ISOTROPIC_TYPE = "m_nIsotropicType";
        public const int MONITORING_UPDATE_TIME_MS = 200;
        public const int SCREEN_LIMIT = 5000;
        public const int BACKIMG_CORRECTION = 1;
        private const int PASTE_OFFSET = 10;
        /// <summary>
        /// Alignment command ids, numbered consecutively from 0 to 5.
        /// </summary>
        public const int IDM_EXTRASALIGNLEFT = 0;
        public const int IDM_EXTRASALIGNRIGHT = 1;
        public const int IDM_EXTRASALIGNTOP = 2;
        public const int IDM_EXTRASALIGNBOTTOM = 3;
        public const int IDM_EXTRASALIGNHCENTER = 4;
        public const int IDM_EXTRASALIGNVCENTER = 5;

        CompoundVisualEditor _compoundEditor;
        private readonly WebBasedEditor _webBasedEditor;

        #region Member variables

        Hashtable _htAvailableTargetVisualElements = new Hashtable();
        Hashtable _htAdditionalAvailableTargetVisualElements = new Hashtable();
        Hashtable _htNotAvailableTargetVisualElements = new Hashtable();
        Hashtable _htInverseAvailableTargetVisualElements = new Hashtable();

        CommandBarContextMenu _zoomContextMenu = new CommandBarContextMenu();

        private IPropertyView _propertyView = null;
        private IToolBoxView _toolBoxView = null;    /* for toolbox */
        private ToolboxItems _toolBoxItems = null;

        #region Paste information
        int _iPasteOffset = 0;
        private Guid _gdLastPastedVisu = Guid.Empty;

        #endregion

        #region Privates
        OnlineRenderer _onlineRenderer = null;
        bool _bPreventModifications = false;
        OfflineRenderer _offlineRenderer = null;
        bool _bFirstInvalidation = true;

        /// <summary>
        /// Element whose text the inline TextBox edits; OpenEdit does nothing while it is null, and
        /// only elements implementing IVisualElem6 can have a changed text committed.
        /// </summary>
        IVisualElem _veEdit = null;
        IVisualElem _veModify = null;

        const int RECTANGLE_MODIFICATION_POINT = 4;

        const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
        const int DRAGGING_SYMBOL_OFFSET_X = 10;
        const int DRAGGING_SYMBOL_OFFSET_Y = -8;

        CreateElementByMouse _createElemByMouse = null;
        int _nProjectHandle = 0;


        /// <summary>
        /// Together with _nProjectHandle and _onlineState, this guid is the whole identity used by
        /// Equals and GetHashCode.
        /// </summary>
        Guid _objectGuid = Guid.Empty;
        IMetaObject _metaObject;
        int _nProjectHandleForDiff = -1;
        Guid _objectGuidForDiff = Guid.Empty;

        IVisualObject _objectCopy = null;
        bool _bDuringSave = false;

        int _nModifyPoint = -1;
        Point _pElemPoint = new Point(0, 0);

        DragInformation _dragInfo = new DragInformation();
        readonly List<Rectangle> _elemsBeforeMove = new List<Rectangle>();
        int _oldMouseX = -1;
        int _oldMouseY = -1;

        int _oldDirMouseX = -1;
        int _oldDirMouseY = -1;

        string _stMousePosition = string.Empty;

        readonly VisualEditorEventQueue _eventQueue = new VisualEditorEventQueue();
        object _eventLock = new object();

        private Guid[] _lastPropertyViewSelectedIds = null;

        #region sliding window
        uint _lastAutoScrollTime = 0;
        #endregion

        #region Monitoring-Mode

        private OnlineStateHelper _onlineStateInfo;

        private bool _bLogoutOnNextMonitoringTick = false;
        private uint _lLogoutOnNextMonitoringTickStartTime = 0;

        /// <summary>
        /// Single reusable edit box, created hidden in Initialize, shown by OpenEdit and hidden
        /// again by FinishInput.
        /// </summary>
        TextBox m_tbEdit;

        OnlineState _onlineState;

        #endregion

        #region U/R
        bool _bDuringReload = false;

        IUndoManager _undoMgr = null;
        #endregion

        #region Zoom

        /// <summary>
        /// Scale used by UpdateMatrices and by OpenEdit when sizing the edit box and its font; 1
        /// means 100%.
        /// </summary>
        float _fZoomFactor = 1f;
        /// <summary>
        /// Maps a menu label to its factor, filled from largest to smallest in Initialize.
        /// InitZoomContextMenu places a custom entry before the first smaller preset, so the menu
        /// stays descending only while entries enumerate in the order they were added.
        /// </summary>
        Dictionary<string, float> DefaultZoomValues = new Dictionary<string, float>();

        ZoomControl _zoomControl = null;
        Size _canvasSize;

        #region AutoScroll
        Dictionary<Control, bool> _currentOpenBrowserControls = new Dictionary<Control, bool>();
        Hashtable _htCurrentOpenControls = new Hashtable();

        TextBox m_tbLastOnlineEdit;

        /// <summary>
        /// The two matrices are always inverses of each other; both are rebuilt together in
        /// UpdateMatrices.
        /// </summary>
        Matrix _controlToCanvas = new Matrix();
        Matrix _canvasToControl = new Matrix();

        bool _bZoomFactorChanged = false;
        /// <summary>
        /// Extra offset added to the canvas translation and to the edit box location.
        /// </summary>
        Size _sizeExtensionTopLeft = new Size(0, 0);

        NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();
        List<string> _lstCategories = new List<string>();

        /// <summary>
        /// Holds AutoScrollPosition as last read, which WinForms reports as negative values.
        /// Setting AutoScrollPosition from the negated point therefore scrolls back to the same
        /// spot.
        /// </summary>
        Point _ptOldAutoScrollPosition = new Point(0, 0);
        Point _ptInputControlScrollPosition = new Point(0, 0);
        /// <summary>
        /// While true, UpdateMatrices forces the scroll position back to
        /// _ptInputControlScrollPosition; WndProc clears it as soon as the user scrolls.
        /// </summary>
        bool _bUseInputControlScrollPosition = false;

        bool _bUseNonCompactElementId = false;
        int _nNextElementId = 1;

        bool _bInAddVisualElement = false;

        int _iLastMouseX;
        int _iLastMouseY;

        Point _pLast = Point.Empty;
        Point _startOffset = Point.Empty;
        Point _mouseOnCanvasStart = Point.Empty;
        Size _visuSize = Size.Empty;

        #endregion

        #endregion

        #region IGenericInterfaceExtensionProvider
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        #endregion
        #endregion
        #endregion

        #region Properties
        internal ZoomControl ZoomControl { get => _zoomControl; set { _zoomControl = value; } }
        public bool IsObjectModifyDone { get; set; }
        private bool _bPreventUpdateDuringMouseEvents = false;

        VisualObjectAccess _objectAccess = null;

        IAvailableHotkeysProvider _hotkeysProvider = null;
        IAvailableTargetConstraintsProvider _targetConstraintsProvider = null;

        private IVisualElemTargetConstraint[] _targetConstraints = null;
        private VisualElemEditorContext _editorCtx = null;
        private IVisualInformationService2 _visualInformationService2 = null;
        #endregion


        /// <summary>
        /// Only this constructor stores the compound editor, creates the web-based editor and calls
        /// CreateMessageFilter. The parameterless one leaves _compoundEditor and the readonly
        /// _webBasedEditor null.
        /// </summary>
        public VisualEditor(CompoundVisualEditor compoundEditor)
        {
            _compoundEditor = compoundEditor;
            _webBasedEditor = new WebBasedEditor(this);
            Initialize();
            Utilities.CreateMessageFilter();
        }

        public VisualEditor()
        {
            Initialize();
        }
        /// <summary>
        /// Passes BeforeClose to every descendant control implementing INotifyBeforeClose, depth
        /// first, with each parent notified before its children.
        /// </summary>
        internal void BeforeClose()
        {
            foreach(Control c in Controls)
            {
                TraverseChildControlsBeforeClose(c);
            }
        }
        private void TraverseChildControlsBeforeClose(Control control)
        {
            if (control is INotifyBeforeClose childWithBeforeClose) childWithBeforeClose.BeforeClose();
            foreach(Control childControl in control.Controls)
            {
                TraverseChildControlsBeforeClose(childControl);
            }
        }

        private ITableElementDataArrayUpdater _tableElementDataArrayUpdater;

        /// <summary>
        /// Created through APEnvironment on the first get and reused on every later access.
        /// </summary>
        private ITableElementDataArrayUpdater TableElementDataArrayUpdater
        {
            get
            {
                if (_tableElementDataArrayUpdater == null)
                {
                    _tableElementDataArrayUpdater = APEnvironment.CreateTwoDimensionalArrayComplexPropertyChangeListener();
                }
                return _tableElementDataArrayUpdater;
            }
        }

        private void AssureCorrectRepositoryVersion()
        {
            try
            {
                Type repos = APEnvironment.GeneratedAssemblyBasedOfflinePainterTypeOrNull;
                if (repos != null && repos.Assembly.GetName().Version < new Version(3, 0, 8, 0))
                {
                    throw new InvalidOperationException(string.Format(Strings.InvalidVisuElemReposVersion_Pattern, "3.0.8.0"));
                }
            }
            catch (MissingVersionConstraintException)
            {
                // acceptable if the version constraint is missing
            }
            catch (TypeNotFoundException)
            {
            }
        }

        #region Zoom context menu

        /// <summary>
        /// Rebuilds the zoom menu from the presets, plus an optional custom entry rounded to two
        /// decimals, e.g. 1.234 becomes 1.23. The custom entry's label is taken from the current
        /// ZoomFactor property, not from the argument.
        /// </summary>
        private void InitZoomContextMenu(float? customZoomFactor)
        {
            float? roundedCustomZoom = null;
            if (customZoomFactor.HasValue)
            {
                roundedCustomZoom = (float)Math.Round((double)customZoomFactor.Value, 2);
            }
            _zoomContextMenu.Items.Clear();
            bool bCustomZoomAdded = false;
            foreach (KeyValuePair<string, float> zoomValue in DefaultZoomValues)
            {
                // Inserts the custom entry before the first preset it exceeds. For 1.23, it passes
                // 400%, 200% and 150% and lands just before 100%; the flag stops a second
                // insertion.
                if (roundedCustomZoom.HasValue && roundedCustomZoom.Value > zoomValue.Value && !bCustomZoomAdded)
                {
                    int nPercent = (int)Math.Round((double)(ZoomFactor * 100f));
                    CommandBarCheckBox customItem = _zoomContextMenu.Items.AddCheckBox(string.Format("{0:d}%", nPercent));
                    customItem.IsChecked = true;
                    customItem.Click += new EventHandler(OnCustomZoomClick);
                    bCustomZoomAdded = true;
                }

                CommandBarCheckBox item = _zoomContextMenu.Items.AddCheckBox(zoomValue.Key);
                item.Click += new EventHandler(OnDefaultZoomClick);

                // Without a custom value, the preset whose label equals the current zoom text is
                // checked, e.g. ZoomFactor 1.5 gives "150%".
                if (!roundedCustomZoom.HasValue)
                {
                    int nPercent = (int)Math.Round((double)(ZoomFactor * 100f));
                    string stCurrentZoom = string.Format("{0:d}%", nPercent);
                    if (item.Text == stCurrentZoom)
                    {
                        item.IsChecked = true;
                    }
                }

                // A custom value equal to a preset, e.g. 2.0, checks the existing "200%" item
                // instead of adding a duplicate.
                if (roundedCustomZoom.HasValue && roundedCustomZoom.Value == zoomValue.Value && !bCustomZoomAdded)
                {
                    bCustomZoomAdded = true;
                    item.IsChecked = true;
                }
            }

            // A custom value below every preset, e.g. 0.1, is never inserted in the loop and is
            // appended after 25%.
            if (roundedCustomZoom.HasValue && !bCustomZoomAdded)
            {
                int nPercent = (int)Math.Round((double)(ZoomFactor * 100f));
                _zoomContextMenu.Items.AddCheckBox(string.Format("{0:d}%", nPercent)).IsChecked = true;
            }

            _zoomContextMenu.Items.AddSeparator();
            _zoomContextMenu.Items.AddButton("...", new EventHandler(OnZoomArbitrary));
        }

        /// <summary>
        /// Only re-checks the clicked custom item; the zoom factor is left as it is.
        /// </summary>
        private void OnCustomZoomClick(object sender, EventArgs e)
        {
            (sender as CommandBarCheckBox).IsChecked = true;
        }

        /// <summary>
        /// Finds the factor by the item's label, e.g. "50%" gives 0.5, and applies it through
        /// ZoomFactor.
        /// </summary>
        private void OnDefaultZoomClick(object sender, EventArgs e)
        {
            CommandBarCheckBox item = sender as CommandBarCheckBox;
            item.IsChecked = true;
            float fZoom;
            DefaultZoomValues.TryGetValue(item.Text, out fZoom);
            ZoomFactor = fZoom;
        }

        #endregion

        /// <summary>
        /// The version check must come first so that an old painter assembly aborts construction
        /// before any controls or services are created.
        /// </summary>
        private void Initialize()
        {
            AssureCorrectRepositoryVersion();
            InitializeComponent();

            _penSelectionWhite.DashStyle = DashStyle.Dot;
            BackColor = Color.White;

            // UserPaint plus AllPaintingInWmPaint plus OptimizedDoubleBuffer makes all drawing
            // happen in the paint cycle into a back buffer, without a separate background erase.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Added in descending order; InitZoomContextMenu's insertion of a custom value depends
            // on this order.
            DefaultZoomValues.Add("400%", 4f);
            DefaultZoomValues.Add("200%", 2f);
            DefaultZoomValues.Add("150%", 1.5f);
            DefaultZoomValues.Add("100%", 1f);
            DefaultZoomValues.Add("50%", 0.5f);
            DefaultZoomValues.Add("25%", 0.25f);

            // Builds the initial matrices at zoom 1, before any scrolling has happened.
            bool bHasScrolled;
            UpdateMatrices(out bHasScrolled);
            UpdateAutoScroll(Rectangle.Empty);

            _undoMgr = APEnvironment.CreateUndoMgr();
            Leave += new EventHandler(OnLeaveVisualEditor);

            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

            m_tbEdit = new TextBox();
            m_tbEdit.Visible = false;
            Controls.Add(m_tbEdit);

            _visualInformationService2 = APEnvironment.CreateVisualizationInformationService();
            _onlineVisiblityInfo = new VisibilityInfoForOnlineHandling(this);
            _onlineStateInfo = new OnlineStateHelper(this);
            _offlineRenderer = new OfflineRenderer(this);
            _tabOrderManager = new TabOrderManager(this);

            // The timing measurement exists only when the primary project has an active
            // application and the named compiler define is set; otherwise
            // _optOfflineRendPerfMeasure stays null.
            if (APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty
                && Utilities.IsCompilerDefineSet("VISU_EDITOR_DUMP_OFFLINERENDER_TIME", APEnvironment.Engine.Projects.PrimaryProject.Handle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication))
            {
                _optOfflineRendPerfMeasure = new PerformanceMeasurement("Offline painting cycle", 10);
            }
        }

        internal IUndoManager UndoManager
        {
            get { return _undoMgr; }
        }

        internal OfflineRenderer OfflineRenderer
        {
            get { return _offlineRenderer; }
        }

        /// <summary>
        /// Drops every member of IVisualElem5 elements that the target-visu-light check reports as
        /// unsupported. It returns early when there is no object to modify, and it initializes the
        /// checker only when a meta object is loaded.
        /// </summary>
        public void RemoveNotSupportedTargetVisuLightProperties()
        {
            if (GetObjectToModify() == null)
                return;

            ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
            if (_metaObject != null)
            {
                targetVisuLight.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            }

            IVisualElemList elemList = CurrentVisualElemList;
            for (int i = 0; i < elemList.Count; i++)
            {
                IVisualElem elem = elemList.GetVisualElem(i);
                if (elem is IVisualElem5)
                {
                    IVisualElemMemberList memberList = ((IVisualElem5)elem).MemberList;
                    for (int j = 0; j < memberList.Count; j++)
                    {
                        IVisualElemMember member = memberList[j];
                        if (!targetVisuLight.IsSupportedElementMember(elem, member.Id, false))
                        {
                            memberList.Remove(member);
                            // Steps back after a removal so the member that moved into slot j is
                            // checked next. For members [a,b,c] with b removed at j=1, the next
                            // pass examines c at index 1.
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes all four fields into the caller's variable; the ref is needed because Rectangle
        /// is a value type.
        /// </summary>
        public static void SetRect(ref Rectangle rect, int x, int y, int width, int height)
        {
            rect.X = x;
            rect.Y = y;
            rect.Width = width;
            rect.Height = height;
        }

        /// <summary>
        /// Two editors are equal when project handle, object guid and online state all match; other
        /// editor state is ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualEditor other = obj as VisualEditor;
            return other != null
                && _nProjectHandle == other._nProjectHandle
                && _objectGuid == other._objectGuid
                && _onlineState.Equals(other._onlineState);
        }

        /// <summary>
        /// XOR of the same three fields that Equals compares, so equal editors produce equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
        }

        public IVisualObjectManager ObjectManager
        {
            get { return VisualObjectManager.Singleton; }
        }

        #region Text input

        /// <summary>
        /// Commits any changed text, then closes the box; the result is always true.
        /// </summary>
        private bool CloseEdit()
        {
            FinishEnterInput();
            return true;
        }

        /// <summary>
        /// A scroll bar or mouse wheel message means the user is scrolling, so the pinned edit
        /// scroll position is released before the message is handled normally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL || m.Msg == WM_MOUSEWHEEL)
            {
                _bUseInputControlScrollPosition = false;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns false when there is no box or element to edit, or when the box is already
        /// visible. That early return also keeps the KeyPress handler from being attached twice.
        /// </summary>
        private bool OpenEdit()
        {
            if (m_tbEdit == null || _veEdit == null)
                return false;

            if (m_tbEdit.Visible)
                return false;

            // Saves the current scroll so the box and the view stay at this position while
            // editing.
            _ptInputControlScrollPosition = _ptOldAutoScrollPosition;
            _bUseInputControlScrollPosition = true;

            SuspendLayout();

            Rectangle rectEdit = new Rectangle();
            if (_veEdit is IVisualElem13)
            {
                ((IVisualElem13)_veEdit).GetRect(ref rectEdit, true, true, true);
            }
            else
            {
                _veEdit.GetRect(ref rectEdit, true, true);
            }

            // Converts the element rectangle with the renderer's offset for the current zoom and
            // online mode.
            if (_offlineRenderer != null)
            {
                _offlineRenderer.OffsetRect(ref rectEdit, _fZoomFactor, IsOnline());
            }

            IVisualElemMember memberFont = _veEdit.GetVisualElemMember(FONT);
            IVisualElemMember memberHorizontalAlignment = _veEdit.GetVisualElemMember(HORIZONTAL_ALIGNMENT);
            IVisualElemMember memberVerticalAlignment = _veEdit.GetVisualElemMember(VERTICAL_ALIGNMENT);

            // The default height of 14 stays when there is no font member. If reading the font
            // fails, the value reached before the exception is kept, because the catch swallows
            // the error.
            int nTextHeight = 14;
            if (memberFont != null)
            {
                try
                {
                    ArrayList fontValue = memberFont.Value as ArrayList;
                    if (fontValue != null)
                    {
                        // The font value is an ArrayList. If its first item is a font description,
                        // that gives the size; for a named font, a matching Font entry of the
                        // active style takes precedence. Otherwise the second item is parsed as
                        // the size.
                        if (fontValue.Count > 0 && fontValue[0] is IFontDescription)
                        {
                            INamedFontDescription namedFont = fontValue[0] as INamedFontDescription;
                            if (namedFont != null && EditorContext.CurrentlyActiveStyle != null)
                            {
                                IVisualizationStyleEntry styleEntry;
                                if (EditorContext.CurrentlyActiveStyle.TryGetEntry(namedFont.Identifier, out styleEntry) && styleEntry.Type == VisualizationStyleEntryType.Font)
                                {
                                    nTextHeight = ((IVisualizationStyleFont)styleEntry.Value).Size;
                                }
                                else
                                {
                                    nTextHeight = ((IFontDescription)namedFont).Size;
                                }
                            }
                            else
                            {
                                nTextHeight = ((IFontDescription)fontValue[0]).Size;
                            }
                        }
                        else
                        {
                            nTextHeight = int.Parse(fontValue[1].ToString());
                        }
                    }
                }
                catch
                {
                }
            }

            // nFontSize keeps the one-line size, while nTextHeight covers every line, e.g. 14 with
            // "a\nb\nc" gives 42.
            int nFontSize = nTextHeight;
            string[] lines = _veEdit.Text.Split('\n');
            nTextHeight *= lines.Length;

            string stVerticalAlignment = "VCENTER";
            if (memberVerticalAlignment != null)
            {
                stVerticalAlignment = memberVerticalAlignment.Value.ToString();
            }

            double dHeightFactor = 1.25;
            // Half the extra height from the 1.25 factor; the cast happens before the division.
            // For 42 this is (int)10.5 = 10, then 10/2 = 5; for 14 it is 3/2 = 1.
            int nYOffset = (int)(nTextHeight * dHeightFactor - nTextHeight) / 2;

            rectEdit.X += 1;
            int nTop;
            // Bottom alignment puts the text one pixel above the bottom edge, and VCENTER centres
            // it. For example, a rect with top 100 and height 60 holding 14 px text gives top 123.
            // Any other value aligns to the top with no offset.
            if (string.Compare(stVerticalAlignment, "BOTTOM", true) == 0)
            {
                nTop = rectEdit.Top + rectEdit.Height - nTextHeight - 1;
            }
            else if (string.Compare(stVerticalAlignment, "VCENTER", true) == 0)
            {
                nTop = rectEdit.Top + (rectEdit.Height - nTextHeight) / 2;
            }
            else
            {
                nTop = rectEdit.Top + 1;
                nYOffset = 0;
            }
            rectEdit.Y = nTop;
            // Together with X += 1, this insets the box one pixel on each side; the height is the
            // text height plus 5.
            rectEdit.Width -= 2;
            rectEdit.Height = nTextHeight + 5;

            // Centered unless the member value equals "LEFT" or "RIGHT".
            m_tbEdit.TextAlign = HorizontalAlignment.Center;
            if (memberHorizontalAlignment != null)
            {
                if (memberHorizontalAlignment.Value.Equals("LEFT"))
                {
                    m_tbEdit.TextAlign = HorizontalAlignment.Left;
                }
                else if (memberHorizontalAlignment.Value.Equals("RIGHT"))
                {
                    m_tbEdit.TextAlign = HorizontalAlignment.Right;
                }
            }

            m_tbEdit.Multiline = true;
            m_tbEdit.Height = nTextHeight;

            // Pixel size becomes points at 96 DPI, scaled by zoom, e.g. zoom 2 with size 12 gives
            // 24*0.75 = 18pt; the rectangle is scaled by the same factor.
            if (_fZoomFactor != 1f)
            {
                m_tbEdit.Font = new Font("Arial", _fZoomFactor * nFontSize * 72f / 96f);
                rectEdit.X = (int)(rectEdit.X * _fZoomFactor);
                rectEdit.Y = (int)(rectEdit.Y * _fZoomFactor);
                rectEdit.Width = (int)(rectEdit.Width * _fZoomFactor);
                rectEdit.Height = (int)(rectEdit.Height * _fZoomFactor);
            }
            else
            {
                // This branch uses integer arithmetic: 12 gives 864/96 = 9, and 14 gives 1008/96 =
                // 10.
                m_tbEdit.Font = new Font("Arial", (float)(nFontSize * 72 / 96));
            }

            // Negating the saved, negative scroll point scrolls back to where editing started.
            AutoScrollPosition = new Point(_ptInputControlScrollPosition.X * -1, _ptInputControlScrollPosition.Y * -1);

            IVisualElemTransformation transformation = (_veEdit as IVisualElem20)?.Transformation;
            if (transformation != null && transformation.IsRotation)
            {
                // Rotated elements place the box around the rotated centre, see
                // CalculateRotatedEditRectLocation.
                m_tbEdit.Location = CalculateRotatedEditRectLocation(rectEdit, transformation, -nYOffset);
            }
            else
            {
                // Converts to client coordinates: the saved scroll is negative, so it shifts the
                // box by the scrolled amount. The top-left extension is added, and the vertical
                // offset lifts the box to make room for the taller box.
                m_tbEdit.Location = new Point(
                    rectEdit.Location.X + _ptInputControlScrollPosition.X + _sizeExtensionTopLeft.Width,
                    rectEdit.Location.Y + _ptInputControlScrollPosition.Y - nYOffset + _sizeExtensionTopLeft.Height);
            }

            m_tbEdit.Size = rectEdit.Size;
            // Grows the box by the same 1.25 factor used for nYOffset.
            m_tbEdit.Height = (int)(m_tbEdit.Height * dHeightFactor);
            // Attached on every open and detached in FinishInput, so one open/close pair leaves no
            // extra subscription.
            m_tbEdit.KeyPress += new KeyPressEventHandler(OnKeyPressed);
            m_tbEdit.Tag = this;
            m_tbEdit.Text = _veEdit.Text;
            m_tbEdit.SelectAll();

            // Auto-scrolling stays off while the box is visible; FinishInput turns it back on.
            AutoScroll = false;
            m_tbEdit.Visible = true;
            m_tbEdit.Focus();
            ResumeLayout(false);
            m_tbEdit.Invalidate();
            return true;
        }

        /// <summary>
        /// Rotates the box centre with the element's transformation and subtracts half the size, so
        /// the unrotated box is centred on the rotated element. For rect (100,50,40,20), the centre
        /// (120,60) is rotated. Scroll, extension and the caller's already negated y offset are
        /// then added.
        /// </summary>
        private Point CalculateRotatedEditRectLocation(Rectangle editRect, IVisualElemTransformation veTransformation, int yOffset)
        {
            Point center = editRect.Location + new Size(editRect.Width / 2, editRect.Height / 2);
            veTransformation.RotatePoint(ref center);
            return center - new Size(editRect.Width / 2, editRect.Height / 2) + (Size)_ptInputControlScrollPosition + _sizeExtensionTopLeft + new Size(0, yOffset);
        }

        /// <summary>
        /// Applies the new text as a single undoable action. It then looks the element up again by
        /// id, because only the id is carried through the action, and refreshes notifications, the
        /// property view and the painting. Nothing happens when there is no object to modify.
        /// </summary>
        private void ChangeElementText(int nElemId, string stOldText, string stNewText)
        {
            if (GetObjectToModify() == null)
                return;

            ModifyVisualElemTextAction action = new ModifyVisualElemTextAction(this, nElemId, stOldText, stNewText);
            IUndoableAction[] actions = new IUndoableAction[1];
            actions[0] = action;
            PerformUndoActions(actions, true);

            IVisualElem elem = FindElementById(nElemId);
            OnVisualElementChanged(elem, null);
            UpdatePropertyView();
            Invalidate();
        }

        /// <summary>
        /// Return commits a changed text, and Escape closes without committing. Marking the key
        /// handled keeps the TextBox from processing it. Keys are ignored here unless the edited
        /// element implements IVisualElem6.
        /// </summary>
        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            if (IsFinishInputKey(e.KeyChar) && sender is TextBox && _veEdit is IVisualElem6)
            {
                if (IsReturn(e.KeyChar))
                {
                    TextBox textBox = (TextBox)sender;
                    if (!_veEdit.Text.Equals(textBox.Text))
                    {
                        ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, textBox.Text);
                    }
                }
                FinishInput();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits only when the box is visible and its text differs from the element's text; the
        /// box is closed in every case.
        /// </summary>
        private void FinishEnterInput()
        {
            if (m_tbEdit != null && m_tbEdit.Visible && _veEdit != null && _veEdit is IVisualElem6 && !_veEdit.Text.Equals(m_tbEdit.Text))
            {
                ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, m_tbEdit.Text);
            }
            FinishInput();
        }

        /// <summary>
        /// Saves the current scroll and keeps it pinned through UpdateMatrices until the user
        /// scrolls again. It then detaches the key handler, hides the box, gives focus back to the
        /// editor and restores auto-scrolling.
        /// </summary>
        private void FinishInput()
        {
            if (m_tbEdit != null && m_tbEdit.Visible)
            {
                _ptInputControlScrollPosition = _ptOldAutoScrollPosition;
                m_tbEdit.KeyPress -= new KeyPressEventHandler(OnKeyPressed);
                m_tbEdit.Hide();
                m_tbEdit.Visible = false;
                _bUseInputControlScrollPosition = true;
                Focus();
                AutoScroll = true;
            }
        }

        private bool IsFinishInputKey(char c)
        {
            return IsEscape(c) || IsReturn(c);
        }

        private bool IsReturn(char c)
        {
            return c == '\r';
        }

        private bool IsEscape(char c)
        {
            // Character 27 is the Escape key.
            return c == (char)27;
        }

        #endregion

        public string MousePositionString
        {
            get { return _stMousePosition; }
        }

        /// <summary>
        /// Forwards unchanged to the base implementation in both directions.
        /// </summary>
        public override Point AutoScrollOffset
        {
            get { return base.AutoScrollOffset; }
            set { base.AutoScrollOffset = value; }
        }

        /// <summary>
        /// Reports whether the scroll position changed since the last call. In the matrix, the
        /// Scale is prepended, so a canvas point is scaled first and then translated. Example: zoom
        /// 2, scroll (-30,-10) and extension (5,5) map (10,10) to (20-30+5, 20-10+5) = (-5,15).
        /// </summary>
        private void UpdateMatrices(out bool bHasScrolled)
        {
            if (_bUseInputControlScrollPosition)
            {
                AutoScrollPosition = new Point(_ptInputControlScrollPosition.X * -1, _ptInputControlScrollPosition.Y * -1);
            }

            bHasScrolled = AutoScrollPosition != _ptOldAutoScrollPosition;
            _ptOldAutoScrollPosition = AutoScrollPosition;

            _canvasToControl.Reset();
            _canvasToControl.Translate(AutoScrollPosition.X + _sizeExtensionTopLeft.Width, AutoScrollPosition.Y + _sizeExtensionTopLeft.Height);
            _canvasToControl.Scale(_fZoomFactor, _fZoomFactor);

            _controlToCanvas = _canvasToControl.Clone();
            _controlToCanvas.Invert();
        }

        /// <summary>
        /// Starts from a 1x1 rectangle at the origin, so the union always includes that corner; an
        /// empty element list yields just that 1x1 rectangle.
        /// </summary>
        private void GetSurroundingRect(ref Rectangle rect)
        {
            int i = 0;
            Rectangle rectElem = Rectangle.Empty;
            rect = Rectangle.Empty;
            rect.Width = 1;
            rect.Height = 1;
            for (i = 0; i < CurrentVisualElemList.Count; i++)
            {
                CurrentVisualElemList.GetVisualElem(i).GetRect(ref rectElem, true, true);
                rect = Rectangle.Union(rect, rectElem);
            }
        }

        #region Keyboard Handling

        /// <summary>
        /// Created in Initialize with this editor as owner.
        /// </summary>
        TabOrderManager _tabOrderManager;


        #endregion


        #region Selection

        private bool _duringSelectOnlineState = false;
        #endregion

        #region OnlineStuff

        VisualEditor.VisibilityInfoForOnlineHandling _onlineVisiblityInfo;
        object _lastPositionInfo;


        volatile int _omitPainting;
        #endregion

        #region Helper functions

        int _cntMouseMoveSamePos;
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.Container components;
        #endregion
        #region OfflinePainting/SnapToElementsHelperLines

        int _snapOutPrevX, _snapOutPrevY;
        bool _snapStartDone = false;
        SnapLinesContainer _slContainer;
        SnapLinesRender _slRender;
        SnapLinesHelper _slHelper;
        private const string SNAPLINES_LINE_TYPE = "SnapLines-Line-Type";
        private const string SNAPLINES_COLOR_FIRST = "SnapLines-Color-First";
        private const string SNAPLINES_COLOR_SECOND = "SnapLines-Color-Second";
        private const string SNAPLINES_COLOR_SECOND_DEFAULT = "Visualization-Offline-First-Selection-Color";
        ModifiablePoints _modifiablePointLast;
        ModifiablePoints _modifiablePointStart;

        SnapLine _lineSnappedDirHor = null;
        SnapLine _lineSnappedDirVer = null;

        bool _isSnappingStopByKey;

        SnapActivityType _lastStartType = SnapActivityType.None;

        #endregion

        #region OfflinePainting/Performance Debug
        IVisualElem _visDummyElem;
        /// <summary>
        /// Offline rendering performance measurement
        /// Only enabled with proper plugin compiler define
        /// </summary>
        PerformanceMeasurement _optOfflineRendPerfMeasure;
        #endregion

        #region private static members
        /// <summary>
        /// Win32 message ids in decimal: 0x115, 0x114 and 0x20A, checked in WndProc.
        /// </summary>
        const int WM_VSCROLL = 277;
        const int WM_HSCROLL = 276;
        const int WM_MOUSEWHEEL = 522;
        private static bool? s_bAsyncEventOnlineHandling;
        #endregion
    }
}
