/*
 * Hosts the editor for a property accessor as two stacked text panes: the interface (declaration)
 * view in the upper panel of a split container and an optional implementation view in the lower
 * panel, both inside an info bar that shows the online instance path. The constructor creates only
 * the interface pane. Initialize must then be called to add the implementation pane or to collapse
 * the lower panel, and SetObject supplies the project handle and object guid that object access,
 * caption and splitter persistence rely on. Most editor, view, online, find/replace, breakpoint,
 * localization and printing calls are forwarded to one pane or to both. The shared
 * _bInterfaceActive flag, set when a pane's control is entered, decides which pane single-target
 * calls such as command execution and selection reads go to. A selection can be frozen as a
 * snapshot and is released again when a pane is entered, on reload, or when a caret move looks
 * user-made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectLocalization;

using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.PropertyEditor
{
    #region PropertyAccessorEditor

    /// <summary>
    /// Implements every listed contract by forwarding to the interface view, the implementation
    /// view or both, keeping its own state only for object identity, the cached meta object, the
    /// active pane, the online state, localization and the selection snapshot.
    /// </summary>
    [TypeGuid("{b6fb6fda-a458-444f-90cb-87b48fe9bade}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_property.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.frame.overview.chm::/properties.htm")]
    public class PropertyAccessorEditor : UserControl, IPropertyAccessorEditor, IEditorView, IView, IEditor,
        IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace,
        INotifyOnVisibilityChanged, IHasModifiableBreakpoints, IPrintableEx, ISupportsMultiSelection,
        IViewHasMovableSplitter2, IViewHasMovableSplitter, IRefactoringCommandContext, ILocalizableEditor,
        ISupportOnlineInstancePreselection2, ISupportOnlineInstancePreselection, IView3, IView2,
        IFreezableSelection, IContextBasedSelection
    {
        #region Constructors

        /// <summary>
        /// Builds the control tree. The info bar fills this control, the split container is its
        /// content, and the interface editor fills Panel1. Panel2 stays empty until Initialize
        /// runs.
        /// </summary>
        public PropertyAccessorEditor()
        {                            
            InitializeComponent();

            // The header starts hidden and is shown only once an online state with a non-empty
            // application guid is set (see UpdateInfoBarControl).
            _infoBarControl = new InfoBarControl();
            _infoBarControl.Dock = DockStyle.Fill;
            _infoBarControl.HeaderClick += OnInfoBarHeaderClick;
            _infoBarControl.HeaderVisible = false;
            Controls.Add(_infoBarControl);

            _splitContainer = new SplitContainerEx();
            _splitContainer.Orientation = Orientation.Horizontal;
            _splitContainer.SplitterWidth = 6;
            _splitContainer.Dock = DockStyle.Fill;
            _infoBarControl.ContentControl = _splitContainer;

            // The interface pane always exists after construction; later members assert it is
            // non-null and then call it without further checks.
            _interfaceEditorView = APEnvironment.CreateIECTextEditor();
            Debug.Assert(_interfaceEditorView != null);
            // Entering the interface control marks it as the active pane, which routes command
            // execution and selection reads to it and releases any frozen selection.
            _interfaceEditorView.Control.Enter += new EventHandler(OnInterfaceControlEnter);
            _interfaceEditorView.Control.Dock = DockStyle.Fill;
            // SmallIcon and LargeIcon are read while no implementation view is set yet, so both
            // resolve to the embedded PropertySmall.ico resource. The static document provider
            // shared by all instances and the PropertyInterface monitoring mode are passed along.
            _interfaceEditorView.Initialize(
                this,
                this.SmallIcon,
                this.LargeIcon,
                TEXT_DOCUMENT_PROVIDER,
                MonitoringMode.PropertyInterface,
                false);
            _splitContainer.Panel1.Controls.Add(_interfaceEditorView.Control);

            // May return null. In that case RaiseEvent, AttachToEvent and DetachFromEvent throw
            // NotSupportedException.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        #endregion

        #region IPropertyAccessorEditor members

        /// <summary>
        /// Completes setup after construction. A non-null view must have both a Control and an
        /// Editor, or ArgumentException is thrown before any state changes. A null view collapses
        /// Panel2, and every member that checks _implementationEditorView then works on the
        /// interface pane alone.
        /// </summary>
        public void Initialize(IEditorView implementationEditorView)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            if (implementationEditorView != null)
            {
                if (implementationEditorView.Control == null)
                    throw new ArgumentException("The control of the sub-editor view is null.");
                if (implementationEditorView.Editor == null)
                    throw new ArgumentException("The editor of the sub-editor view is null.");

                _implementationEditorView = implementationEditorView;
                _implementationEditorView.Control.Dock = DockStyle.Fill;
                // From now on, entering the implementation control makes it the active pane; the
                // handler first saves the editor if focus came from the interface.
                _implementationEditorView.Control.Enter += new EventHandler(OnImplementationControlEnter);

                // Themes are switched on for both panes only when both controls implement
                // IIECTextEditor8. If only the interface control does, its themes are switched
                // off. In any other case neither pane is touched.
                IIECTextEditor8 ieImpl = implementationEditorView.Control as IIECTextEditor8;
                IIECTextEditor8 ieIT = _interfaceEditorView.Control as IIECTextEditor8;
                if (ieImpl != null && ieIT != null)
                {
                    ieImpl.EnableThemes = true;
                    ieIT.EnableThemes = true;
                }
                else if (ieIT != null)
                {
                    ieIT.EnableThemes = false;
                }

                // Both panes report caret moves to OnCaretUpdated, which can release a frozen
                // selection when the move looks user-made. InterfaceEditorView returns the same
                // object as _interfaceEditorView.
                IIECTextEditor9 ieITC = InterfaceEditorView.Control as IIECTextEditor9;
                if (ieITC != null)
                {
                    ieITC.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);
                }

                IIECTextEditor9 ieIMC = implementationEditorView.Control as IIECTextEditor9;
                if (ieIMC != null)
                {
                    ieIMC.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);
                }
                // The control is added to Panel2 only after its handlers are attached and its
                // docking is set.
                _splitContainer.Panel2.Controls.Add(_implementationEditorView.Control);
            }
            else
            {
                // Collapsing rather than minimizing hides the lower panel entirely when there is
                // no implementation pane.
                _splitContainer.Panel2Collapsed = true;
            }
        }
        #endregion

        #region IEquatable<IEditor> Members

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary> 
        public override bool Equals(object obj)
        {
            // Identity is the project handle, object guid and online state together. Two editors
            // for the same object with different online states therefore compare unequal, and
            // GetHashCode combines the same three values so equal editors hash alike.
            PropertyAccessorEditor other = obj as PropertyAccessorEditor;
            return  other != null && 
                    this._nProjectHandle == other._nProjectHandle && 
                    this._objectGuid == other._objectGuid && 
                    this._onlineState.Equals(other._onlineState);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the three hash codes matches the fields compared in Equals.
            return this._nProjectHandle.GetHashCode() ^ this._objectGuid.GetHashCode() ^ this._onlineState.GetHashCode();
        }

        #endregion

        #region static properties
        /// <summary>Specifies the unique identifier of this object within this context (the containing assembly).</summary>
        public static Guid TypeGuid
        {
            get
            {
                // Reads the TypeGuid attribute placed on this class; index 0 is the single
                // attribute found, since inheritance is not searched.
                object[] tgas = typeof(PropertyAccessorEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return ((TypeGuidAttribute)tgas[0]).Guid;
            }
        }
        #endregion

        #region IPropertyAccessorEditor members

        /// <summary>
        /// Exposes the interface pane, which is always present.
        /// </summary>
        public IEditorView InterfaceEditorView
        {
            get
            {
                return _interfaceEditorView;
            }
        }

        /// <summary>
        /// Null when Initialize was given no implementation view or has not been called.
        /// </summary>
        public IEditorView ImplementationEditorView 
        {
            get
            {
                return _implementationEditorView;
            }
        }
        #endregion

        #region IEditorView members

        /// <summary>
        /// Non-empty selections are remembered for the currently active pane so
        /// SelectionTriggeredByUser can later tell this programmatic selection apart from one made
        /// by the user. Zero or negative lengths are not remembered.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            if (nLength > 0)
            {
                if (_bInterfaceActive)
                    this._lastSelectionItf = new Tuple<long, int>(nPosition, nLength);
                else
                    this._lastSelectionImpl = new Tuple<long, int>(nPosition, nLength);
            }

            // The same combined position goes to both panes; each pane is expected to act only on
            // positions that fall into its own text.
            _interfaceEditorView.Select(nPosition, nLength);
            if (_implementationEditorView != null)
                _implementationEditorView.Select(nPosition, nLength);
            
            //Restore panels if selection position is within Interface or Implementation section
            if (_splitContainer.Panel1Minimized)
            {
                long nIniPosition; int nIniLength;
                _interfaceEditorView.GetSelection(out nIniPosition, out nIniLength);
                if (nPosition == nIniPosition)
                    _splitContainer.RestorePanels();
            }
            if (_splitContainer.Panel2Minimized && _implementationEditorView != null)
            {
                long nImplPosition; int nImplLength;
                _implementationEditorView.GetSelection(out nImplPosition, out nImplLength);
                if (nPosition == nImplPosition)
                    _splitContainer.RestorePanels();
            }
        }

        /// <summary>
        /// Always try to select text from the Interface section,
        /// because emptyness of selection is not detected correctly otherwise.
        /// </summary>
        public void Select(IEnumerable<SourceRange> selection)
        {
            // Both panes receive the same range list, interface first, without checking which pane
            // is active.
            MultiSelectionHelper.Select(_interfaceEditorView, selection);
            MultiSelectionHelper.Select(_implementationEditorView, selection);
        }

        /// <summary>Removes all highlight markers in this editor.</summary>
        /// <remarks>
        /// Since a view supports only one overall marker this will remove the marker completely.
        /// </remarks>
        public void UnmarkAll(object tag)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            // Markers are removed from both panes under the same tag.
            _interfaceEditorView.UnmarkAll(tag);
            if (_implementationEditorView != null)
                _implementationEditorView.UnmarkAll(tag);
        }

        /// <summary>
        /// Returns this control, so Reload, SetObject and Save compare a sub-view's Editor with
        /// this to avoid calling back into themselves.
        /// </summary>
        public IEditor Editor
        {
            get 
            {
                return this;
            }
        }

        /// <summary>Highlights the specified range.</summary>
        /// <param name="nPosition">Some representation of a position in the model. Corresponds to the results of the LanguageModelManager's functions.</param>
        /// <param name="nLength">Length of the passage. Lengths, that have already been there, will be assumed to stay constant.</param>
        /// <param name="tag">Identifier for the current markers.</param> 
        public void Mark(long nPosition, int nLength, object tag)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            // Marks are placed in both panes with the same position and tag, as with Select.
            _interfaceEditorView.Mark(nPosition, nLength, tag);
            if (_implementationEditorView != null)
                _implementationEditorView.Mark(nPosition, nLength, tag);
        }

        /// <summary>
        /// Prefers the context-aware selection when the interface view supports
        /// IContextBasedSelection, otherwise falls back to the plain selection.
        /// </summary>
        void GetSelectionInterface(SelectionContext sc, out long nPosition, out int nLength)
        {
            IContextBasedSelection cb = _interfaceEditorView as IContextBasedSelection;
            if (cb != null)
            {
                cb.GetSelection(sc, out nPosition, out nLength);
            }
            else
            {
                _interfaceEditorView.GetSelection(out nPosition, out nLength);
            }
        }

        /// <summary>
        /// Same choice as GetSelectionInterface, applied to the implementation view. Callers check
        /// that the view exists before calling.
        /// </summary>
        void GetSelectionImplementation(SelectionContext sc, out long nPosition, out int nLength)
        {
            IContextBasedSelection cb = _implementationEditorView as IContextBasedSelection;
            if (cb != null)
            {
                cb.GetSelection(sc, out nPosition, out nLength);
            }
            else
            {
                _implementationEditorView.GetSelection(out nPosition, out nLength);
            }
        }

        /// <summary>
        /// Gets actual selection in both sub views, but does not take _bInterfaceActive into account
        /// </summary>
        public void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
        {
            // Ignores any frozen snapshot and reads the live views.
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            // With the interface active, it is read directly. With the implementation active, a
            // position of -1 there (no selection) falls back to the interface. Without an
            // implementation view, the interface is the only source.
            if (_bInterfaceActive)
            {
                this.GetSelectionInterface(sc, out nPosition, out nLength);
            }
            else if (_implementationEditorView != null)
            {
                this.GetSelectionImplementation(sc, out nPosition, out nLength);
                if (nPosition == -1)
                    this.GetSelectionInterface(sc, out nPosition, out nLength);
            }
            else
            {
                this.GetSelectionInterface(sc, out nPosition, out nLength);
            }
        }

        /// <summary>
        /// Distributes the call to the underlying views.
        /// </summary>
        public void Select(SelectionContext sc, long nPosition, int nLength)
        {
            // The context is not used. The call goes to Select(long, int), which also remembers
            // the selection and may restore minimized panels.
            Select(nPosition, nLength);
        }

        /// <summary>
        /// Distributes the call to the underlying views.
        /// </summary>
        public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
        {
            // While frozen, returns the snapshot stored for whichever pane is active now. A pane
            // without a captured snapshot holds (-1, -1).
            if (_selectionFreeze)
            {
                if (_bInterfaceActive)
                {
                    nPosition = _freezeSelectionItf.Item1;
                    nLength = _freezeSelectionItf.Item2;
                }
                else
                {
                    nPosition = _freezeSelectionImpl.Item1;
                    nLength = _freezeSelectionImpl.Item2;
                }
            }
            else
            {
                // Not frozen: the live selection with the interface fallback described in
                // GetSelectionReal.
                GetSelectionReal(sc, out nPosition, out nLength);
            }
        }

        /// <summary>
        /// Distributes the call to the underlying views.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // Uses SelectionContext.None, so context-aware views report their default selection.
            GetSelection(SelectionContext.None, out nPosition, out nLength);
        }

        /// <summary>
        /// Multi-range counterpart of GetSelection. It returns the frozen ranges while frozen,
        /// otherwise the active pane's ranges, and falls back to the interface when the
        /// implementation's ranges are empty, mirroring the -1 fallback in GetSelectionReal.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
        {
            if (_selectionFreeze)
            {
                return _freezeSelectionRange;
            }
            else if (_bInterfaceActive)
            {
                return MultiSelectionHelper.GetSelection(_interfaceEditorView);
            }
            else if (_implementationEditorView != null)
            {
                IEnumerable<SourceRange> sr = MultiSelectionHelper.GetSelection(_implementationEditorView);
                if (MultiSelectionHelper.IsSelectionEmpty(sr))
                    return MultiSelectionHelper.GetSelection(_interfaceEditorView);
                else
                    return sr;
            }
            else
            {
                return MultiSelectionHelper.GetSelection(_interfaceEditorView);
            }
        }

        /// <summary>
        /// Positions are sorted by part first. A position is an implementation position when the
        /// implementation object returns text for it. Every implementation position sorts after
        /// every interface position: if nPosition1 is in the implementation and nPosition2 in the
        /// interface, the result is 1, and in the reverse case -1. Two positions in the same part
        /// are compared by that part's view.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            Debug.Assert(_interfaceEditorView != null);
            if (_implementationEditorView != null)
            {
                // Reads the object through the cache. It is expected to be an
                // IPropertyAccessorObject, whose Implementation is asked about each position.
                IMetaObject mo = GetObjectToRead();
                Debug.Assert(mo != null);
                IPropertyAccessorObject pao = mo.Object as IPropertyAccessorObject;
                Debug.Assert(pao != null);
                bool bImpl1 = pao.Implementation.GetPositionText(nPosition1) != null;
                bool bImpl2 = pao.Implementation.GetPositionText(nPosition2) != null;

                if (bImpl1)
                {
                    if (bImpl2)
                    {
                        return _implementationEditorView.ComparePositions(nPosition1, nPosition2);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (bImpl2)
                    {
                        return -1;
                    }
                    else
                    {
                        return _interfaceEditorView.ComparePositions(nPosition1, nPosition2);
                    }
                }
            }
            else
            {
                // Without an implementation view, every position is compared by the interface
                // view.
                return _interfaceEditorView.ComparePositions(nPosition1, nPosition2);
            }
        }

        /// <summary>
        /// Is the specified guid supported in this context?
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            // Command availability follows the active pane. It is false when the implementation is
            // active but no implementation view exists, which is the case before the interface is
            // first entered, since _bInterfaceActive starts false.
            if (_bInterfaceActive)
                return _interfaceEditorView.CanExecuteStandardCommand(commandGuid);
            else
                return _implementationEditorView != null && _implementationEditorView.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>Gets the native control of this IView implementation.</summary>
        public Control Control
        {
            get 
            {
                // This UserControl is itself the view's native control.
                return this;
            }
        }

        /// <summary>Gets a list of child controls that this view consists of.</summary>
        public Control[] Panes
        {
            get
            {
                // Order is interface then implementation, matching ActivePaneIndex values 0 and 1.
                if (_implementationEditorView != null)
                    return new Control[] { _interfaceEditorView.Control, _implementationEditorView.Control };
                return new Control[] { _interfaceEditorView.Control };
            }
        }

        /// <summary>Gets the large view icon.</summary>
        /// <remarks>
        /// Icon should have the following sizes: 16x16, 32x32, 48x48. Format 32-bit (RGBA).
        /// </remarks>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                // Without an implementation view, the large icon is SmallIcon, that is the 16x16
                // PropertySmall.ico resource.
                if (_implementationEditorView != null)
                    return _implementationEditorView.LargeIcon;
                else
                    return this.SmallIcon;
            }
        }

        public string Caption
        {
            get
            {
                // The title is the object's name prefixed with up to two ancestor names. For an
                // object named Get under a parent Speed under a grandparent Motor, it is
                // Motor.Speed.Get; ancestors above the grandparent are not included.
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                System.Diagnostics.Debug.Assert(mos != null);

                if(mos.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, mos.ParentObjectGuid);
                    System.Diagnostics.Debug.Assert(mosParent != null);

                    string expression = String.Empty;
                    if (mosParent.ParentObjectGuid != Guid.Empty)
                    {
                        IMetaObjectStub mosGrandParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, mosParent.ParentObjectGuid);
                        System.Diagnostics.Debug.Assert(mosGrandParent != null);
                        expression = String.Format("{0}.{1}.{2}", mosGrandParent.Name, mosParent.Name, mos.Name); 

                        // Localization applies only when a localization manager exists and
                        // SetLocalizedObject enabled it. Dotted paths go through
                        // GetLocalizedExpression, while a lone name goes through GetLocalization.
                        if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
                            return APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(expression);
                        else
                            return expression;
                    }
                    else
                    {
                        expression = String.Format("{0}.{1}", mosParent.Name, mos.Name);

                        if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
                            return APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(expression);
                        else
                            return expression;
                    }
                }
                else
                {
                    if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
                        return APEnvironment.LocalizationManagerOrNull.GetLocalization(mos.Name);
                    else
                        return mos.Name;
                }
            }
        }

        public string Description
        {
            get
            {
                // Two lines separated by CRLF: the object's full name, then the online application
                // and instance path as formatted by StringHelper.
                string stDescription = String.Format("{0}\r\n{1}",
                    APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
                    StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
                
                return stDescription;
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            get
            {
                // Document is both the default and the only docking position offered.
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Executes the standard command with the given guid.
        /// </summary>
        /// <param name="commandGuid">The command unqiue identifier.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            Debug.Assert(_interfaceEditorView != null);
            Debug.Assert(_interfaceEditorView.Control != null);

            // Runs on the active pane only. If the implementation is active but absent, the
            // command is dropped without notice.
            if (_bInterfaceActive)
                _interfaceEditorView.ExecuteStandardCommand(commandGuid);
            else if (_implementationEditorView != null)
                _implementationEditorView.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Gets the small view icon.
        /// </summary>
        /// <remarks>
        /// Icon should have the size 16x16. Format 32-bit (RGBA).
        /// </remarks>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Takes the implementation view's icon when there is one; otherwise loads the
                // embedded resource icon.
                if (_implementationEditorView != null)
                    return _implementationEditorView.SmallIcon;
                else
                    return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyEditor.Resources.PropertySmall.ico");
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        #endregion

        #region IEditor Members

        /// <summary>
        /// Lazily loads and caches the read object. Reload and SetObject clear the cache, Save
        /// clears it after writing, and GetObjectToModify replaces it with a modifiable object.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        /// <summary>
        /// Drops the cached object so the next read fetches fresh data, then reloads the panes. The
        /// implementation pane's editor is skipped when it is this control, which would otherwise
        /// call Reload again.
        /// </summary>
        public void Reload()
        {
            _metaObject = null;

            Debug.Assert(_interfaceEditorView != null);
            _interfaceEditorView.Reload();
            if (_implementationEditorView != null && _implementationEditorView.Editor != this)
                _implementationEditorView.Editor.Reload();

            // The info bar is refreshed, and the selection is unfrozen because a snapshot's
            // positions refer to the text before the reload.
            UpdateInfoBarControl();
            SetSelectionFreeze(false, SelectionContext.None);
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        /// <summary>
        /// Must be called before members that use the handle or guid, such as Caption, Description,
        /// the object getters and splitter state in OnLoad. The cached object of the previous
        /// identity is discarded.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _metaObject = null;

            Debug.Assert(_interfaceEditorView != null);
            _interfaceEditorView.SetObject(nProjectHandle, _objectGuid);
            // As in Reload, the implementation's editor is skipped when it is this control.
            if (_implementationEditorView != null && _implementationEditorView.Editor != this)
                _implementationEditorView.Editor.SetObject(nProjectHandle, _objectGuid);
        }

        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Saves only when the cached object was obtained for modification. With nothing cached, or
        /// only a read copy, the call does nothing.
        /// </summary>
        public void Save(bool bCommit)
        {
            if ((_metaObject != null) && (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject)))
            {
                Debug.Assert(_interfaceEditorView != null);
                // The panes save before the object is passed to the object manager.
                _interfaceEditorView.Save(bCommit);
                if (_implementationEditorView != null && _implementationEditorView.Editor != this)
                    _implementationEditorView.Editor.Save(bCommit);

                // This editor is passed as the source of the change, and the cache is cleared
                // afterwards so the next access fetches the stored state.
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
                _metaObject = null;
            }
        }

        /// <summary>
        /// Reuses the cached object when it is already modifiable; otherwise requests one and
        /// caches it, replacing a read-only copy.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                {
                    return _metaObject;
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                    return _metaObject;
                }
            }
            catch
            {
                // Any exception yields null; the cache then keeps whatever it held before, because
                // the assignment never happened.
                return null;
            }
        }

        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Applies the resource entries for "$this" and sets the control name, with layout
        /// suspended while doing so.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyAccessorEditor));
            this.SuspendLayout();
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PropertyAccessorEditor";
            this.ResumeLayout(false);

        }
        #endregion

        private void OnInfoBarHeaderClick(object sender, EventArgs e)
        {
            // Clicking the header opens an editor view for the same object through the frame,
            // passing an empty guid and no further data.
            IMetaObjectStub imos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            Debug.Assert(imos != null);

            APEnvironment.Engine.Frame.OpenEditorView(imos, Guid.Empty, null);
        }

        void OnInterfaceControlEnter(object sender, EventArgs e)
        {
            // Entering the interface makes it the active pane and releases any frozen selection.
            _bInterfaceActive = true;
            SetSelectionFreeze(false, SelectionContext.None);
        }

        /// <summary>
        /// When focus moves from the interface to the implementation, the editor is saved with
        /// commit first, and any exception from that save is swallowed so the focus change still
        /// completes.
        /// </summary>
        void OnImplementationControlEnter(object sender, EventArgs e)
        {
            if (_bInterfaceActive)
            {
                try
                {
                    APEnvironment.Engine.EditorManager.SaveEditor(this.Editor, true);
                }
                catch { }
            }
            // Set after the save, so the save above still runs while the interface counts as
            // active.
            _bInterfaceActive = false;
            SetSelectionFreeze(false, SelectionContext.None);
        }

        #region IOnlineServices members

        /// <summary>
        /// Throws for a null service. The out value is pre-set to the current state and then
        /// overwritten by the service, whose result is returned unchanged; this method does not
        /// apply the chosen state.
        /// </summary>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
                throw new ArgumentNullException("uiServices");
            
            onlineState = _onlineState;
            return uiServices.SelectOnlineState(
                Editor.ProjectHandle,
                Editor.ObjectGuid,							
                out onlineState);
        }

        void UpdateInfoBarControl()
        {
            // An empty application guid means offline, and the header is hidden. Otherwise the
            // instance path is shown, localized under the same conditions as Caption.
            if (OnlineState.OnlineApplication == Guid.Empty)
            {
                _infoBarControl.HeaderVisible = false;
            }
            else
            {
                _infoBarControl.HeaderText =
                    APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive
                        ? APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath)
                        : OnlineState.InstancePath;
                _infoBarControl.HeaderVisible = true;
            }
        }

        public OnlineState OnlineState
        {
            get { return _onlineState; }
            // The new state is passed to both panes before being stored here.
            set
            {
                Debug.Assert(_interfaceEditorView != null);
                if (_interfaceEditorView is IHasOnlineMode)
                    ((IHasOnlineMode)_interfaceEditorView).OnlineState = value; // transmit the online state to the underlying function block editor.
                if (_implementationEditorView != null && _implementationEditorView is IHasOnlineMode)
                    ((IHasOnlineMode)_implementationEditorView).OnlineState = value; // transmit the online state to the underlying function block editor.

                // Implementation themes are on only while offline (empty application guid). This
                // overrides what Initialize set for that pane.
                IIECTextEditor8 ie8 = _implementationEditorView != null ? _implementationEditorView.Control as IIECTextEditor8 : null;
                if (ie8 != null)
                    ie8.EnableThemes = value.OnlineApplication == System.Guid.Empty;
                
                // Stored before UpdateCaption and UpdateInfoBarControl, which read the new state
                // through this editor.
                _onlineState = value;
                APEnvironment.Engine.Frame.UpdateCaption(this);

                UpdateInfoBarControl();
            }
        }
        #endregion

        #region IGenericInterfaceExtensionProvider

        /// <summary>
        /// The three event members delegate to the provider created in the constructor, or throw
        /// NotSupportedException when none was created.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
            {
                throw new NotSupportedException();
            }
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
            {
                throw new NotSupportedException();
            }
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only UndoableReplace is offered, matched ordinally and case-sensitively. A null name
        /// throws ArgumentNullException.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            if (String.Equals(stFunction, "UndoableReplace"))
                return true;

            return false;
        }

        /// <summary>
        /// Both arguments are required. The result always has an Output root; for any function
        /// other than UndoableReplace it stays empty.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument functionOutput = new XmlDocument();
            functionOutput.AppendChild(functionOutput.CreateElement("Output"));

            if (String.Equals(stFunction, "UndoableReplace"))
            { 
                // Reads the nPosition, nLength and stReplacement children of the input root. For
                // input with nPosition 42, nLength 3 and stReplacement abc, the output root holds
                // "true" or "false" depending on whether UndoableReplace(42, 3, "abc") succeeded.
                long lPosition = Int64.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int lLength = Int32.Parse(functionData.DocumentElement["nLength"].InnerText);
                string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;

                // XmlConvert writes the boolean in lowercase XML form, which Boolean.Parse in
                // UndoableReplace accepts.
                functionOutput.DocumentElement.InnerText = 
                    XmlConvert.ToString(
                        UndoableReplace(lPosition, lLength, stReplacement)
                        );
            }

            return functionOutput;
        }
        #endregion

        #region IEditorBasedFindReplace

        /// <summary>
        /// Replaces the occurrence of a previously found instance.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // Tries the interface pane first, then the implementation pane. For each pane it tries
            // the direct IEditorBasedFindReplace call first, then the generic "UndoableReplace"
            // function. The first success returns true; false means no pane accepted the
            // replacement.
            if (_interfaceEditorView != null)
            {
                if (_interfaceEditorView is IEditorBasedFindReplace)
                {
                    if (((IEditorBasedFindReplace)_interfaceEditorView).UndoableReplace(nPosition, nLength, stReplacement))
                        return true;
                }
                if (_interfaceEditorView is IGenericInterfaceExtensionProvider)
                {
                    // try to use IGenericInterfaceExtensionProvider
                    IGenericInterfaceExtensionProvider giep = _interfaceEditorView as IGenericInterfaceExtensionProvider;
                    if (giep.IsFunctionAvailable("UndoableReplace"))
                    {
                        // Builds an Input document with the same child names that CallFunction
                        // reads, so any provider following that layout can parse it.
                        XmlDocument functionInput = new XmlDocument();
                        functionInput.AppendChild(functionInput.CreateElement("Input"));
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("nPosition"));
                        functionInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("nLength"));
                        functionInput.DocumentElement["nLength"].InnerText = nLength.ToString();
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("stReplacement"));
                        functionInput.DocumentElement["stReplacement"].InnerText = stReplacement;

                        XmlDocument functionOutput = giep.CallFunction("UndoableReplace", functionInput);

                        // A null output counts as failure, and the output root's text must parse
                        // as a boolean.
                        if (functionOutput != null && Boolean.Parse(functionOutput.DocumentElement.InnerText))
                        {
                            return true;
                        }
                    }
                }
            }

            if (_implementationEditorView != null)
            {
                if (_implementationEditorView is IEditorBasedFindReplace)
                {
                    if (((IEditorBasedFindReplace)_implementationEditorView).UndoableReplace(nPosition, nLength, stReplacement))
                        return true;
                }
                // For the implementation, the generic provider is looked up on its Editor, not on
                // the view as for the interface pane.
                if (_implementationEditorView.Editor is IGenericInterfaceExtensionProvider)
                {
                    // try to use IGenericInterfaceExtensionProvider
                    IGenericInterfaceExtensionProvider giep = _implementationEditorView.Editor as IGenericInterfaceExtensionProvider;
                    if (giep.IsFunctionAvailable("UndoableReplace"))
                    {
                        XmlDocument functionInput = new XmlDocument();
                        functionInput.AppendChild(functionInput.CreateElement("Input"));
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("nPosition"));
                        functionInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("nLength"));
                        functionInput.DocumentElement["nLength"].InnerText = nLength.ToString();
                        functionInput.DocumentElement.AppendChild(functionInput.CreateElement("stReplacement"));
                        functionInput.DocumentElement["stReplacement"].InnerText = stReplacement;

                        XmlDocument functionOutput = giep.CallFunction("UndoableReplace", functionInput);

                        if (functionOutput != null && Boolean.Parse(functionOutput.DocumentElement.InnerText))
                        {
                            return true;
                        }
                    }
                }
            }

            // Reached when neither pane handled the replacement.
            return false;
        }
        #endregion

        #region INotifyOnVisibilityChanged Members

        /// <summary>
        /// Both notifications reach each pane that supports them. The `is` test is false for a null
        /// implementation view, so no separate null check is needed.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (_interfaceEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_interfaceEditorView).OnVisibilityChanged(bVisible);

            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).OnVisibilityChanged(bVisible);
        }

        public void EnableVisibilityChangeNotification()
        {
            if (_interfaceEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_interfaceEditorView).EnableVisibilityChangeNotification();

            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).EnableVisibilityChangeNotification();
        }
        #endregion

        #region IHasModifiableBreakpoints

        /// <summary>
        /// Only the implementation pane may adjust a breakpoint position, and only while it is the
        /// active pane; in every other case the position comes back unchanged.
        /// </summary>
        public long ModifyPositionForBreakpoint(long nPosition)
        {
            long nTemp = nPosition;
            if (_implementationEditorView is IHasModifiableBreakpoints && !_bInterfaceActive)
            {
                nTemp = ((IHasModifiableBreakpoints)_implementationEditorView).ModifyPositionForBreakpoint(nPosition);
            }
            return nTemp;
        }

        public void SelectPositionForBreakpoint(long nPosition, int nLength)
        {
            // Delegates to the implementation pane when it supports breakpoints; otherwise selects
            // the range through this editor, which forwards it to both panes.
            if (_implementationEditorView is IHasModifiableBreakpoints)
            {
                ((IHasModifiableBreakpoints)_implementationEditorView).SelectPositionForBreakpoint(nPosition, nLength);
            }
            else
            {
                this.Select(nPosition, nLength);
            }
        }
        #endregion

        #region IFlowControlSupport Members

        public bool FlowControlEnabled
        {
            get
            {
                // Flow control is reported as enabled only when the implementation view supports
                // IHasOnlineMode3 and has it on; the interface pane is never consulted.
                return _implementationEditorView is IHasOnlineMode3
                    && ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled;
            }
            set
            {
                // Without such an implementation view, setting the value has no effect.
                if (_implementationEditorView is IHasOnlineMode3)
                {
                    ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled = value;
                }
            }
        }
        #endregion

        #region IPrintableEx Members

        public bool NotifyOnly()
        {
            return false;  // we need the rendering
        }

        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The painter receives both views, with the implementation possibly null, along with
            // the requested range.
            return new AccessorPrintPainter(_interfaceEditorView, _implementationEditorView, nPosition, nLength);
        }
        #endregion

        #region UI access


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Restores the splitter layout stored under the object guid, so SetObject must have
            // run before load. The handler is attached after the restore, so moves caused by
            // restoring are not written back.
            LocalOptionsHelper.RestoreSplitContainerExState(_objectGuid, this, _splitContainer);
            _splitContainer.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);
        }

        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {   //Store LocalOption
            // Each move stores the current layout under the object guid for the next time the
            // editor opens.
            LocalOptionsHelper.StoreSplitContainerExState(_objectGuid, this, _splitContainer);
        }
        #region ISplitContainerProvider

        public MovableSplitterPosition MovableSplitterPosition
        {
            get
            {
                // Panel1 is checked first, so if both panels reported minimized the result would
                // be Pane1Minimized.
                if (_splitContainer.Panel1Minimized)
                    return MovableSplitterPosition.Pane1Minimized;
                else if (_splitContainer.Panel2Minimized)
                    return MovableSplitterPosition.Pane2Minimized;
                else
                    return MovableSplitterPosition.Restored;
            }
            set
            {
                // Values other than the three listed are ignored.
                switch (value)
                {
                    case MovableSplitterPosition.Pane1Minimized:
                        _splitContainer.MinimizePanel1();
                        break;
                    case MovableSplitterPosition.Pane2Minimized:
                        _splitContainer.MinimizePanel2();
                        break;
                    case MovableSplitterPosition.Restored:    
                        _splitContainer.RestorePanels();
                        break;
                }
            }
        }

        public double RestoredSplitterRatio
        {
            // Passes through to the split container's ratio used when both panels are shown.
            get { return _splitContainer.RestoredSplitterRatio; }
            set { _splitContainer.RestoredSplitterRatio = value; }
        }
        #endregion
        public int ActivePaneIndex
        {
            get
            {
                // 0 is the interface pane, 1 the implementation pane, matching the order of Panes.
                return _bInterfaceActive ? 0 : 1;
            }
            set
            {
                // Values outside 0 and 1 throw. Setting 1 without an implementation view changes
                // nothing.
                if ((value < 0) || (value > 1)) throw new ArgumentOutOfRangeException("The value has to within a range between 0 and 1");
                if (value == 0)
                {
                    _bInterfaceActive = true;
                    // Focusing the control can also raise its Enter event, whose handler sets the
                    // same flag and releases a frozen selection; for the implementation that
                    // handler can also save first.
                    _interfaceEditorView.Control.Focus();
                }
                else if (_implementationEditorView != null)
                {
                    _bInterfaceActive = false;
                    _implementationEditorView.Control.Focus();
                }
            }
        }
        #endregion

        public bool CollapseByDefault
        {
            get
            {
                // The lower panel is not collapsed by default; only Initialize collapses it, when
                // there is no implementation view.
                return false;
            }
        }

        /// <summary>
        /// Refactoring works only from the interface pane. With the implementation active, or no
        /// readable object, the result is None and the out values stay empty.
        /// </summary>
        public RefactoringContextType GetRefactoringContext(out Guid objectGuid, out string stDescription)
        {
            objectGuid = Guid.Empty;
            stDescription = null;

            if (!_bInterfaceActive)
                return RefactoringContextType.None;

            long nPosition;
            int nLength;
            // Uses the frozen snapshot when the selection is frozen.
            GetSelection(out nPosition, out nLength);
            
            // The local shadows the field of the same name; GetObjectToRead still fills the
            // field's cache.
            IMetaObject _metaObject = GetObjectToRead();
            if (_metaObject == null)
                return RefactoringContextType.None;

            // The content string call may widen or move the range through the ref arguments before
            // returning the text. Empty or null text is ordinary text.
            string stText = _metaObject.Object.GetContentString(ref nPosition, ref nLength, true);
            if (string.IsNullOrEmpty(stText))
                return RefactoringContextType.OrdinaryText;

            IPreCompileContext precomp;
            ISignature signature = APEnvironment.LanguageModelMgr.FindSignature(ObjectGuid, out precomp);

            // Matching ignores case, and the description takes the declared spelling: selected
            // text speed matching variable Speed returns VariableName with description Speed. The
            // object's own name is checked before any variable.
            if (string.Equals(stText, signature.OrgName, StringComparison.OrdinalIgnoreCase))
            {
                objectGuid = ObjectGuid;
                stDescription = signature.OrgName;
                return RefactoringContextType.PouName;
            }

            // Variables are checked in the order the signature lists them, and the first match
            // wins.
            foreach (IVariable v in new LList<IVariable>(signature.All))
            {
                if (string.Equals(stText, v.OrgName, StringComparison.OrdinalIgnoreCase))
                {
                    objectGuid = ObjectGuid;
                    stDescription = v.OrgName;
                    return RefactoringContextType.VariableName;
                }
            }

            return RefactoringContextType.OrdinaryText;       
        }

        #region ILocalizableEditor

        /// <summary>
        /// The flag drives localization in Caption and the info bar header. The header text changes
        /// only on the next UpdateInfoBarControl call, not here.
        /// </summary>
        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            _bLocalizationActive = bLocalizationActive;

            ILocalizableEditor itfacle = _interfaceEditorView as ILocalizableEditor;
            ILocalizableEditor implacle = _implementationEditorView as ILocalizableEditor;

            if (itfacle != null)
            {
                itfacle.SetLocalizedObject(obj, bLocalizationActive);
            }

            if (implacle != null)
            {
                implacle.SetLocalizedObject(obj, bLocalizationActive);
            }
        }

        /// <summary>
        /// True when either pane reports a comment at the combined position. Both panes are asked,
        /// and a pane without the interface contributes false.
        /// </summary>
        public bool IsComment(long nPositionCombined, string stText)
        {
            ILocalizableEditor itfacle = _interfaceEditorView as ILocalizableEditor;
            ILocalizableEditor implacle = _implementationEditorView as ILocalizableEditor;

            bool bis = false;
            if (itfacle != null)
            {
                bis |= itfacle.IsComment(nPositionCombined, stText);
            }

            if (implacle != null)
            {
                bis |= implacle.IsComment(nPositionCombined, stText);
            }
            return bis;
        }
        #endregion

        #region ISupportOnlineInstancePreselection Members
        /// <summary>
        /// Retrieves the type of the online instance for the URL of
        /// currently open editor at the specified position from 
        /// the project database. If no appropriate value is found, the method 
        /// returns null. In this case the dialog for selecting an online instance
        /// should be opened.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        public string GetPreselectedType(long nPosition)
        {
            // The interface answer is preferred. The implementation is asked only when the
            // interface gave null or empty, and String.Empty comes back when neither pane supports
            // the interface.
            ISupportOnlineInstancePreselection ieSel = _interfaceEditorView as ISupportOnlineInstancePreselection;
            ISupportOnlineInstancePreselection implSel = _implementationEditorView as ISupportOnlineInstancePreselection;

            string preselectedType = String.Empty;
            if (ieSel != null)
            {
                preselectedType = ieSel.GetPreselectedType(nPosition);
            }
            // try implementation
            if (String.IsNullOrEmpty(preselectedType) && implSel != null)
            {
                preselectedType = implSel.GetPreselectedType(nPosition);
            }
            return preselectedType;
        }

        /// <summary>
        /// Retrieves the online instance (URL) for currently open editor at the specified position.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        public string GetInstancePath(long nPosition)
        {
            // Same order and fallback as GetPreselectedType, applied to the instance path.
            ISupportOnlineInstancePreselection ieSel = _interfaceEditorView as ISupportOnlineInstancePreselection;
            ISupportOnlineInstancePreselection implSel = _implementationEditorView as ISupportOnlineInstancePreselection;

            string instancePath = String.Empty;
            if (ieSel != null)
            {
                instancePath = ieSel.GetInstancePath(nPosition);
            }
            // try implementation
            if (String.IsNullOrEmpty(instancePath) && implSel != null)
            {
                instancePath = implSel.GetInstancePath(nPosition);
            }
            return instancePath;
        }
        #endregion

        #region IFreezableSelection Members

        /// <summary>
        /// Freezing captures the active pane's selection and the range list through GetSelection.
        /// If the selection is already frozen, those calls return the existing snapshot, so
        /// re-freezing keeps the earlier values.
        /// </summary>
        public void SetSelectionFreeze(bool freeze, SelectionContext sc)
        {
            int length = -1;
            if (freeze)
            {
                long pos;
                GetSelection(sc, out pos, out length);
                if (_bInterfaceActive)
                    _freezeSelectionItf = new Tuple<long,int>(pos, length);
                else
                    _freezeSelectionImpl = new Tuple<long,int>(pos, length);
                _freezeSelectionRange = GetSelection();
            }

            // A freeze request is refused when the captured length is 0. For example, a bare caret
            // at position 50 yields (50, 0), and all snapshots are reset to (-1, -1) with an empty
            // range list and left unfrozen. Unfreezing resets them the same way.
            if (!freeze || length == 0)    // we need multiselection because this implementation does not handle empty selection
            {
                _freezeSelectionImpl = new Tuple<long,int>(-1, -1);
                _freezeSelectionItf = new Tuple<long,int>(-1, -1);
                _freezeSelectionRange = new SourceRange[0];
                freeze = false;
            }
            _selectionFreeze = freeze;
        }

        public bool IsSelectionFrozen(SelectionContext sc)
        {
            // The context is not used; there is a single freeze state for the whole editor.
            return _selectionFreeze;
        }

        // this is just an approximate check but probably ok
        bool SelectionTriggeredByUser()
        {
            // Compares the live selection of the active pane with the last selection set through
            // Select and with the frozen snapshot for that pane.
            long lastSelPos = _bInterfaceActive ? _lastSelectionItf.Item1 : _lastSelectionImpl.Item1;
            int lastSelLen = _bInterfaceActive ? _lastSelectionItf.Item2 : _lastSelectionImpl.Item2;
            long freezSelPos = _bInterfaceActive ? _freezeSelectionItf.Item1 : _freezeSelectionImpl.Item1;
            int freezSelLen = _bInterfaceActive ? _freezeSelectionItf.Item2 : _freezeSelectionImpl.Item2;

            long pos;
            int len;
            // Reads the live views with the UpdateFinished context, bypassing the snapshot.
            GetSelectionReal(SelectionContext.UpdateFinished, out pos, out len);

            // Not user-made when the live selection equals the last programmatic one, shares its
            // position or its length with the snapshot, or has no length. For a snapshot (100, 8)
            // and a last Select of (100, 8), a new selection (300, 4) counts as user-made.
            return !(
                lastSelPos == pos && lastSelLen == len    // it wa our selection
                || pos == freezSelPos || len == freezSelLen   // we are attached to the given selection
                || len <= 0 // no selection
                );
        }

        /// <summary>
        /// Raised by caret moves in either pane. A frozen selection is released only when the move
        /// counts as user-made.
        /// </summary>
        public void OnCaretUpdated(object sender, int iCaretPosition)
        {
            if (_selectionFreeze && SelectionTriggeredByUser())
                this.SetSelectionFreeze(false, SelectionContext.None);
        }

        #endregion

        /// <summary>
        /// stInstancePath - Has to be _InstancePath from decorated OnlineState property
        /// </summary>                                                                       
        public void SetInstancePath(string stInstancePath, bool bClickable)
        {
            // Sets the header text and clickability directly without changing HeaderVisible. The
            // next UpdateInfoBarControl call overwrites the text with the online state's instance
            // path.
            if (_infoBarControl != null)
            {
                _infoBarControl.HeaderText = stInstancePath;
                _infoBarControl.HeaderClickable = bClickable;
            }
        }
       
        #region Member variables
        /// <summary>
        /// Fills this control and hosts the split container as its content.
        /// </summary>
        InfoBarControl _infoBarControl;
        /// <summary>
        /// Horizontal orientation puts the interface pane in Panel1 above the implementation pane
        /// in Panel2.
        /// </summary>
        SplitContainerEx _splitContainer;
        
        /// <summary>
        /// Created in the constructor and never replaced; members assert it is non-null.
        /// </summary>
        IIECTextEditor _interfaceEditorView;
        /// <summary>
        /// Set only by Initialize, and null when no implementation view was supplied.
        /// </summary>
        IEditorView _implementationEditorView;

        /// <summary>
        /// A single provider instance is shared by the interface panes of all editors of this type.
        /// </summary>
        readonly static ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new AccessorTextDocumentProvider();

        /// <summary>
        /// Together with _objectGuid, set only by SetObject. Both identify the edited object for
        /// the object manager and local options.
        /// </summary>
        int _nProjectHandle;
        Guid _objectGuid;
        /// <summary>
        /// Cached meta object, either a read copy or a modifiable one. Null means the next access
        /// fetches it.
        /// </summary>
        IMetaObject _metaObject;

        /// <summary>
        /// Starts false, so the implementation counts as active until the interface control is
        /// first entered or ActivePaneIndex is set to 0.
        /// </summary>
        bool _bInterfaceActive;

        /// <summary>
        /// Holds the default value until the OnlineState setter runs, and is part of Equals and
        /// GetHashCode.
        /// </summary>
        OnlineState _onlineState;
        /// <summary>
        /// Optional base provider that receives the generic event calls; null makes those calls
        /// throw.
        /// </summary>
        IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        /// <summary>
        /// Set by SetLocalizedObject and read by Caption and UpdateInfoBarControl.
        /// </summary>
        bool _bLocalizationActive;

        /// <summary>
        /// True only while a snapshot with non-zero length is held, see SetSelectionFreeze.
        /// </summary>
        bool _selectionFreeze;
        // should only be used in non-edit-changing events, otherwise the result is unreliable!
        Tuple<long, int> _freezeSelectionItf = new Tuple<long, int>(-1, -1);
        /// <summary>
        /// (-1, -1) marks an empty snapshot; only the tuple for the pane active at freeze time is
        /// filled.
        /// </summary>
        Tuple<long, int> _freezeSelectionImpl = new Tuple<long, int>(-1, -1);
        Tuple<long, int> _lastSelectionItf = new Tuple<long, int>(-1, -1);
        /// <summary>
        /// The last non-empty selections made through Select, one per pane, read by
        /// SelectionTriggeredByUser.
        /// </summary>
        Tuple<long, int> _lastSelectionImpl = new Tuple<long, int>(-1, -1);
        /// <summary>
        /// Range list captured at freeze time; empty when not frozen.
        /// </summary>
        IEnumerable<SourceRange> _freezeSelectionRange = new SourceRange[] {};
        #endregion
    }

    #endregion
}
