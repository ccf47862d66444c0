/*
 * Combines a graphical visualization editor with a tabbed top panel of four helper editors
 * (interface text, hotkeys, element list and frame configuration) in one split view, and acts as a
 * single editor toward the host framework. Selection, marking, standard commands and key handling
 * are routed either to the visual editor or to the selected tab page, depending on focus and the
 * shared _bTopPanelActive flag. The constructor builds the controls, while SetObject,
 * SetObjectDirect and Reload bind them to an object and initialize the tab editors. _bDuringSave
 * blocks re-entrant reloads and selections while a save runs, and the splitter layout is stored
 * per object unless online mode forces the top panel closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualEditor.Print;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{99A95778-BF27-435A-9CB5-D7435DE47C0B}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_editor.htm")]	// old online help
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_editor.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/core_visualeditor_editor_home.htm")]
	public class CompoundVisualEditor : UserControl, ICompoundVisualEditor2, IEditor, IKeyHandlingView, IViewHasMovableSplitter, IRefactoringCommandContext, INotifyOnVisibilityChanged, IViewSupportsBeforeClose, IPrintable, IHasAssociatedOnlineHelpTopic, IPropertyViewModelProviderSaveWhenFocusedConditionally, IHierarchicalEditorHostSupportsBaseEditor, IHierarchicalPropertiesEditorHost, IHierarchicalEditorHostSupportsNodeState, IPropertyView2Support, IVisualCurrentObjectProvider
	{

		#region Refactoring

		/// <summary>
		/// Finds the word under the caret of the interface text editor and reports it as a
		/// signature context when it matches, ignoring case, the OrgName of a variable in the
		/// object's signature. Otherwise it returns None. The out parameters stay Guid.Empty and
		/// null unless a match is found.
		/// </summary>
		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
		{
			// The out values are set first so that every early return leaves them defined.
			signatureGuid = Guid.Empty;
			stDescription = null;
			long nPos = 0;
			int nLength = -1;
			// The selection start is a packed position. SplitPosition separates it into the text
			// line id and the column.
			_interfaceEditorView.GetSelection(out nPos, out nLength);
			long nLine = -1;
			short nColumn = -1;
			PositionHelper.SplitPosition(nPos, out nLine, out nColumn);
			IMetaObject mo = GetObjectToRead();
			if (mo == null)
			{
				return RefactoringContextType.None;
			}
			string word = null;
			// The interface text is read from the object's text document through the shared
			// provider, not from the editor control, so the line id from the selection must be
			// mapped to a line index first.
			ITextDocument tdVisuInterface = TEXT_DOCUMENT_PROVIDER.GetTextDocument(mo.Object);
			if (tdVisuInterface != null && !string.IsNullOrEmpty(tdVisuInterface.Text))
			{
				int nInterfaceLine = tdVisuInterface.FindLineById(nLine);
				string stInterfaceLine = tdVisuInterface.GetLineText(nInterfaceLine);
				// The word spans from FindWordStart at the caret column to FindWordEnd from the
				// next column, so the word is found even when the caret sits on its last
				// character.
				int wordStart = TextUtilities.FindWordStart(stInterfaceLine, nColumn);
				int wordEnd = TextUtilities.FindWordEnd(stInterfaceLine, nColumn + 1);
				word = stInterfaceLine.Substring(wordStart, wordEnd - wordStart);
			}
			if (string.IsNullOrEmpty(word))
			{
				return RefactoringContextType.None;
			}
			IPreCompileContext preCompileContext = null;
			// preCompileContext is only needed as an out argument here. Only the signature's
			// variables are compared.
			ISignature signature = APEnvironment.LanguageModelMgr.FindSignature(ObjectGuid, out preCompileContext);
			if (signature != null)
			{
				// The first variable whose name matches ends the search, so duplicate names in the
				// signature all resolve to the same Signature result.
				List<IVariable> allSignatureVariables = new List<IVariable>(signature.All);
				foreach (IVariable variable in allSignatureVariables)
				{
					if (string.Equals(word, variable.OrgName, StringComparison.OrdinalIgnoreCase))
					{
						signatureGuid = ObjectGuid;
						stDescription = variable.OrgName;
						return RefactoringContextType.Signature;
					}
				}
			}
			return RefactoringContextType.None;
		}

		/// <summary>
		/// Forwards the framework's before-close notification to the visual editor only. The tab
		/// editors get no such call here.
		/// </summary>
		public void BeforeClose()
		{
			_visualEditor.BeforeClose();
		}

		#endregion


		#region Construction & Destruction

		/// <summary>
		/// Shared by every instance. It supplies the interface text document both to the interface
		/// editor and to GetRefactoringContext.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new VisualTextDocumentProvider();
        private static readonly IHotkeysConfigurationProvider VISU_OBJECT_HOTKEYS_CONFIGPROVIDER = new VisualObjectHotkeyConfigurationProvider();

        /// <summary>
        /// Not readonly because CreateInterfaceEditor assigns it after the constructor has started.
        /// Several methods still check it for null before use.
        /// </summary>
        private IIECTextEditor2 _interfaceEditorView;
        private readonly IHotkeysConfigurationEditor2 _hotKeysEditor;
        private readonly VisualElemListEditor _visualElemListEditor;
        private readonly VisualEditor _visualEditor;
        /// <summary>
        /// Re-entrancy guard set only inside Save. While it is true, Select and Reload return early
        /// and GetObjectToModify returns null.
        /// </summary>
        private bool _bDuringSave;
        private readonly HierarchicalPropertiesEditor.HierarchicalPropertiesEditor _hierarchicalPropertiesEditor;
        /// <summary>
        /// Built as the last step of the constructor, with this control as host. Reload passes it
        /// to the hierarchical properties editor.
        /// </summary>
        private readonly HierarchicalPropertertiesProvider VISU_HIERARCHICAL_PROPERTIES_CONFIGPROVIDER;
        /// <summary>
        /// May be null when the environment offers no implementation. In that case the generic
        /// event methods throw NotSupportedException.
        /// </summary>
        private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        public CompoundVisualEditor()
		{
			// Must run first, because it creates _splitContainer and _tabTopPanel, which the rest
			// of the constructor fills.
			InitializeComponent();
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
            // The visual editor gets this compound control as its owner. Its Enter and Click
            // events both clear _bTopPanelActive, so command routing follows the canvas once it is
            // used.
            _visualEditor = new VisualEditor(this);
            APEnvironment.DpiAdapter.AdaptControl(_visualEditor.Control);
			_visualEditor.Dock = DockStyle.Fill;
            _visualEditor.Resize += OnResize;
            _visualEditor.Enter += OnEnterVisualEditor;
            _visualEditor.Click += OnEnterVisualEditor;
			_visualEditor.HotkeysReload += OnVisualEditorHotkeysReload;
            _visualEditor.OnlineModeChanged += OnVisualEditorOnlineModeChanged;

			//Add zoom button
			var zoomControl = new ZoomControl();
			// The zoom control starts with the editor's zoom button bounds and zoom factor.
			// OnResize later repositions it relative to those bounds.
			zoomControl.Initialize(_visualEditor, Font, _visualEditor.ZoomButtonBounds);
			zoomControl.ZoomFactor = _visualEditor.ZoomFactor;
			_visualEditor.ZoomControl = zoomControl;
        	// Added before the fill-docked visual editor, so it has the lower index in Panel2's
        	// collection and stays in front of it in the z-order.
        	_splitContainer.Panel2.Controls.Add(zoomControl);

        	_splitContainer.Panel2.Controls.Add(_visualEditor);

			// Must run before the interface tab page is built, because that page hosts
			// _interfaceEditorView.Control.
			CreateInterfaceEditor();
			_tabTopPanel.Enter += OnEnterTopTab;
            _tabTopPanel.SelectedIndexChanged += OnEnterTopTab;  // make sure always the tab gets activated which is selected for keyboard support
            _tabTopPanel.Selecting += OnSelectingTopTab;
			_tabTopPanel.Leave += OnLeaveTopTab;

			// Pages are added in the order interface, hotkeys, element list, frame configuration.
			// IsTabPageShown compares SelectedIndex with the int value of CompoundEditorTabPages,
			// and OnSelectingTopTab tests indexes 0 and 3, so this order must match that enum.
			var pageInterface = new TabPage
			                    	{
			                    		ImageIndex = 0,
			                    		Text = Strings.VisualShowInterface_Name
			                    	};
			pageInterface.Controls.Add(_interfaceEditorView.Control);
			// Each page's Tag holds an ITabPageEditorAccess wrapper. CanExecuteStandardCommand,
			// ExecuteStandardCommand and Reload reach the page's editor through this Tag.
			pageInterface.Tag = new TabPageIViewEditorAccess(_interfaceEditorView);
			_tabTopPanel.TabPages.Add(pageInterface);

			//Hotkeys Editor
			_hotKeysEditor = new HotkeysEditor();
            // Edits in the hotkeys editor raise ModificationDone, which is forwarded to the visual
            // editor as HotkeysModified.
            APEnvironment.DpiAdapter.AdaptControl(_hotKeysEditor.Control);
            _hotKeysEditor.Control.Dock = DockStyle.Fill;
			_hotKeysEditor.ModificationDone += OnHotKeysEditorModificationDone;

			var pageHotkeys = new TabPage
			                  	{
			                  		ImageIndex = 1,
			                  		Text = Strings.Hotkey_Configuration
			                  	};
			pageHotkeys.Controls.Add(_hotKeysEditor.Control);
			pageHotkeys.Tag = new TabPageHotKeyEditorAccess(_hotKeysEditor);
			_tabTopPanel.TabPages.Add(pageHotkeys);

			//VisuElemList Editor
            _visualElemListEditor = new VisualElemListEditor();
            // The element list editor gets no object here. Reload initializes it with the visual
            // editor.
            APEnvironment.DpiAdapter.AdaptControl(_visualElemListEditor.Control);
            _visualElemListEditor.Control.Dock = DockStyle.Fill;

			var pageVisuElemList = new TabPage
			                       	{
			                       		ImageIndex = 2,
			                       		Text = Strings.Elementlist_Configuration
			                       	};
			pageVisuElemList.Controls.Add(_visualElemListEditor.Control);
			pageVisuElemList.Tag = new TabPageVisualElemListEditorAccess(_visualElemListEditor);
			_tabTopPanel.TabPages.Add(pageVisuElemList);

			//Frame Configuration
            _hierarchicalPropertiesEditor = new HierarchicalPropertiesEditor.HierarchicalPropertiesEditor();
            // The frame configuration page reuses image index 0, the same icon as the interface
            // page.
            APEnvironment.DpiAdapter.AdaptControl(_hierarchicalPropertiesEditor.Control);
            _hierarchicalPropertiesEditor.Dock = DockStyle.Fill;

			var pageHierarchicalEditor = new TabPage
											{
												Dock = DockStyle.Fill,
												ImageIndex = 0,
												Text = Strings.FrameConfiguration_Title,
											};
			pageHierarchicalEditor.Controls.Add(_hierarchicalPropertiesEditor.Control);
			pageHierarchicalEditor.Tag = new TabPageFrameInterfaceEditorAccess(_hierarchicalPropertiesEditor);
			_tabTopPanel.TabPages.Add(pageHierarchicalEditor);

			VISU_HIERARCHICAL_PROPERTIES_CONFIGPROVIDER = new HierarchicalPropertertiesProvider(this);
		}

		/// <summary>
		/// Creates the interface text editor with precompile error display turned off before
		/// Initialize. The Trace.Assert afterwards checks that Initialize did not turn it back on.
		/// Only editors that implement IIECTextEditor6 get this check.
		/// </summary>
		private void CreateInterfaceEditor()
		{
			_interfaceEditorView = APEnvironment.CreateIECTextEditor();
		    Debug.Assert(_interfaceEditorView != null);
            IIECTextEditor6 ed6 = _interfaceEditorView as IIECTextEditor6;
            if (ed6 != null)
            {
                ed6.ShowPrecompileErrors = false;
            }

		    // Uses this control's icons, the shared text document provider and no monitoring. The
		    // editor is bound to an object later by SetObject.
		    _interfaceEditorView.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, MonitoringMode.NoMonitoring, false);
            if (ed6 != null)
            {
                // The test above can not detect goto online changes => assert during runtime
                Trace.Assert(!ed6.ShowPrecompileErrors, "ed6.ShowPrecompileErrors  became enabled which is unexpected");
            }
            APEnvironment.DpiAdapter.AdaptControl(_interfaceEditorView.Control);
            _interfaceEditorView.Control.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Keeps all four top-panel editors read-only exactly while the visual editor is online,
		/// and editable again when it goes offline.
		/// </summary>
		private void OnVisualEditorOnlineModeChanged(object sender, EventArgs e)
		{
            //Read only in online case
			_interfaceEditorView.ReadOnly = _visualEditor.IsOnline();
			_hotKeysEditor.ReadOnly = _visualEditor.IsOnline();
		    _visualElemListEditor.ReadOnly = _visualEditor.IsOnline();
            _hierarchicalPropertiesEditor.ReadOnly = _visualEditor.IsOnline();
	    }

		/// <summary>
		/// The backup exists only while the browser online view replaces Panel2's content.
		/// Disposing it disposes the controls it took out, which at that time are no longer
		/// children of this control. Otherwise child controls are disposed by the base UserControl.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _visualEditorBackup != null)
			{
				_visualEditorBackup.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Subscribes when the window handle is created and unsubscribes in OnHandleDestroyed, so
		/// the singleton holds a reference to this view only while it has a handle.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			ComponentManager.Singleton.EffectiveCultureChanged += OnEffectiveCultureChanged;
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			ComponentManager.Singleton.EffectiveCultureChanged -= OnEffectiveCultureChanged;
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Canvas size of the inner visual editor, not the size of this compound control.
		/// </summary>
		internal Size VisuEditorSize
		{
			get { return _visualEditor.CanvasSize; }
		}

		/// <summary>
		/// Changing the effective culture closes this view through the frame, instead of updating
		/// the captions of the existing tab pages.
		/// </summary>
		private void OnEffectiveCultureChanged(object sender, EventArgs e)
		{
			APEnvironment.Engine.Frame.CloseView(this);
		}

		#endregion

		#region ICompoundVisualEditor2 Members

		/// <summary>
		/// True only when the top panel is not minimized and the given page is selected. For
		/// example, the hotkeys page selected while Panel1 is minimized yields false.
		/// </summary>
		public bool IsTabPageShown(CompoundEditorTabPages tabPage)
		{
			return !_splitContainer.Panel1Minimized && _tabTopPanel.SelectedIndex == (int) tabPage;
		}

		/// <summary>
		/// Minimizes the top panel without storing the layout. Only ShowTopPanelEditor and
		/// OnSplitterMoved persist it.
		/// </summary>
		public void HideTopPanel()
		{
			if (!_splitContainer.Panel1Minimized)
			{
				_splitContainer.MinimizePanel1();
			}
		}

		/// <summary>
		/// Restores both panels, selects the page and marks the top panel active, then stores the
		/// new splitter and tab state for this object.
		/// </summary>
		public void ShowTopPanelEditor(CompoundEditorTabPages tabPage)
		{
			_splitContainer.RestorePanels();
			_tabTopPanel.SelectedIndex = (int) tabPage;
			_bTopPanelActive = true;

			OptionHelper.StoreSplitContainerExState(_visualEditor.ObjectGuid, _splitContainer, _tabTopPanel);
		}

		/// <summary>
		/// Active means that the visual editor control itself has the first focus, or that its
		/// web-based editor reports focus. Key handling and command routing depend on this.
		/// </summary>
		public bool VisualEditorActive
		{
			get
			{
				if (_visualEditor != null)
				{
					if (UIHelper.GetFirstFocusedUiElement<VisualEditor>() == _visualEditor)
					{
						return true;
					}
					if (_visualEditor.WebBasedEditorIf != null && _visualEditor.WebBasedEditorIf.IsFocused)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Equality and GetHashCode both delegate to the inner visual editor, so two compound
		/// editors count as equal exactly when their visual editors do.
		/// </summary>
		public override bool Equals(object obj)
		{
			CompoundVisualEditor other = obj as CompoundVisualEditor;
			if (other == null)
			{
				return false;
			}
			return _visualEditor.Equals(other._visualEditor);
		}

		public override int GetHashCode()
		{
			Debug.Assert(_visualEditor != null);
			return _visualEditor.GetHashCode();
		}

		public IEditorView InterfaceEditorView
		{
			get { return _interfaceEditorView; }
		}

		public VisualEditor VisualEditor
		{
			get { return _visualEditor; }
		}

		IVisualEditor ICompoundVisualEditor.VisualEditor
		{
			get { return _visualEditor; }
		}

		#endregion

		#region ICompoundVisualEditor Members

		/// <summary>
		/// Precedence: the browser online control when that mode is active, then the browser
		/// control of the web-based editor if one exists, and the visual editor itself otherwise.
		/// </summary>
		public Control CurrentControl
		{
			get
			{
                if (IsWebbrowserOnlineMode())
			    {
			        return _browserOnline.Control;
			    }
			    if (_visualEditor.WebBasedEditorIf != null)
			    {
			        Control browser = _visualEditor.WebBasedEditorIf.GetBrowserAsControl();
			        if (browser != null)
			        {
			            return browser;
			        }
			    }
			    return _visualEditor;
			}
		}

		#endregion

		#region IPropertyViewModelProvider Members

		public PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode GetPropertyRootNode()
		{
			return _visualEditor.GetPropertyRootNode();
		}

		public string ProviderName
		{
			get { return _visualEditor.ProviderName; }
		}

		public IPropertyViewNode[] PropertyRootNodes
		{
			get { return _visualEditor.PropertyRootNodes; }
		}

		public IPropertyViewComparer PropertyComparer
		{
			get { return _visualEditor.PropertyComparer; }
		}

		public IPropertyViewFilter PropertyFilter
		{
			get { return _visualEditor.PropertyFilter; }
		}

		/// <summary>
		/// Required by the property view model interface. The private method below is the only
		/// place that raises it.
		/// </summary>
		public event PropertyViewModelEventHandler ChangedProperties;
		// ReSharper disable UnusedPrivateMember
		// ReSharper disable EventNeverSubscribedTo.Local
		// ReSharper disable ExplicitCallerInfoArgument
		private void DummyMethod()
		{
            if (ChangedProperties != null)
            {
                ChangedProperties(this, null);
            }
        }
        // ReSharper restore ExplicitCallerInfoArgument
        // ReSharper restore EventNeverSubscribedTo.Local
        // ReSharper restore UnusedPrivateMember
		#endregion

		#region IPropertyViewModelProvider2 Members

		public bool ShowExpert
		{
			get { return _visualEditor.ShowExpert; }
		}

		public string CategoryFilter
		{
			get { return _visualEditor.CategoryFilter; }
			set { _visualEditor.CategoryFilter = value; }
		}

		public string DefaultCategory
		{
			get { return _visualEditor.DefaultCategory; }
		}

		#endregion

		#region ICodeVisualPositionProvider Members

		/// <summary>
		/// Orders hotkey positions before all other positions. Two hotkey positions are ordered by
		/// the hotkeys editor, and all other pairs by their numeric difference. Example: a hotkey
		/// position compared with a non-hotkey one gives -1, whatever the numeric values are.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			IVisualSourcePosition3 oPos1 = APEnvironment.CreateVisualSourcePosition();
			IVisualSourcePosition3 oPos2 = APEnvironment.CreateVisualSourcePosition();
			oPos1.Position = nPosition1;
			oPos2.Position = nPosition2;
			if (oPos1.HotkeyPosition
				&& (!oPos2.HotkeyPosition))
			{
				return -1;
			}
			else if ((!oPos1.HotkeyPosition)
				&& oPos2.HotkeyPosition)
			{
				return 1;
			}
			else if (oPos1.HotkeyPosition
				&& oPos2.HotkeyPosition)
			{
				return _hotKeysEditor.ComparePositions(nPosition1, nPosition2);
			}
			
			// Neither position is a hotkey position. For example, 10 and 4 give 6, a positive
			// result that sorts 10 after 4.
			return (int) (nPosition1 - nPosition2);
		}

		/// <summary>
		/// Reports the selection of the top-panel editor that is both shown and active. Otherwise
		/// it reports the selection of the visual editor. The interface case converts the text
		/// position into a visual source position.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			if (IsTabPageShown(CompoundEditorTabPages.Hotkeys)
				&& _bTopPanelActive)
			{
				_hotKeysEditor.GetSelection(out nPosition, out nLength);
				return;
			}
			if (IsTabPageShown(CompoundEditorTabPages.FrameInterface)
				&& _bTopPanelActive)
			{
				_hierarchicalPropertiesEditor.GetSelection(out nPosition, out nLength);
				return;
			}
			// When no current visual object exists, this case falls through to the visual editor's
			// selection.
			if (IsTabPageShown(CompoundEditorTabPages.Interface)
				&& _bTopPanelActive)
			{
				IVisualObject oVisual = _visualEditor.CurrentVisualObject;
				if (oVisual != null)
				{
					// The selection's line id is mapped to the line index in the object's
					// interface document. That index is packed into a visual source position
					// marked as a visu input line with the compile flag set, and the original
					// column is combined back in.
					_interfaceEditorView.GetSelection(out nPosition, out nLength);
					long nInterfaceLine;
					short nColumn;
					PositionHelper.SplitPosition(nPosition, out nInterfaceLine, out nColumn);
					int nProjectLine = oVisual.Interface.FindLineById(nInterfaceLine);
					IVisualSourcePosition8 oVisuSrcPos = APEnvironment.CreateVisualSourcePosition();
					oVisuSrcPos.SetVisuInputLine(nProjectLine);
					oVisuSrcPos.SetCompilePosition(true);
					nPosition = PositionHelper.CombinePosition(oVisuSrcPos.Position, nColumn);
					return;
				}
			}
			_visualEditor.GetSelection(out nPosition, out nLength);
		}

		/// <summary>
		/// Reverse of the interface case of GetSelection. It unpacks a combined position into an
		/// interface line index and a column, converts the index back into the text document's line
		/// id, and selects that range in the interface editor.
		/// </summary>
		private void SelectInInterfaceEditor(long nPosition, int nLength)
		{
			long nInterfaceLine;
			short nColumn;
			PositionHelper.SplitPosition(nPosition, out nInterfaceLine, out nColumn);
			// Reads the interface through GetObjectToRead, the same source that
			// GetRefactoringContext uses.
			ITextDocument tdInterface = ((IVisualObject)GetObjectToRead().Object).Interface;
			if (tdInterface != null)
			{
				// The line index is taken from the bits above the low 16 bits of the line part,
				// masked as shown.
				int nLineNumber = (int) ((nInterfaceLine >> 16) & 0x00000FFFFF);
				long nLogicalLine = tdInterface.GetLineId(nLineNumber);
				// A column equal to this marker is replaced by a column counted back from the line
				// end. Example: a line length of 30 and a selection length of 5 give column 24. A
				// selection length of 40 gives -11, which falls back to column 0.
				if (nColumn == POS_COMPILED_POSITION)
				{
					int nLineLength = tdInterface.GetLineLength(nLineNumber);
					nColumn = (short)(nLineLength - nLength - 1);
					if (nColumn < 0 || nColumn > nLineLength)
					{
						nColumn = 0;
					}
				}
				long nPos = PositionHelper.CombinePosition(nLogicalLine, nColumn);
				_interfaceEditorView.Select(nPos, nLength);
			}
		}

		/// <summary>
		/// Marker column value compared in SelectInInterfaceEditor. The value is only a marker
		/// there and is not used as a real column.
		/// </summary>
		private const short POS_COMPILED_POSITION = 13;

		/// <summary>
		/// Decodes the position kind and shows the matching top-panel page before selecting in that
		/// editor. Positions of any other kind go to the visual editor and clear _bTopPanelActive,
		/// so later commands and help follow the canvas.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			// Selections that arrive while a save is running are dropped.
			if (_bDuringSave)
			{
				return;
			}
           
			try
			{
				IVisualSourcePosition11 oPos = APEnvironment.CreateVisualSourcePosition();
				oPos.Position = nPosition;
				if (oPos.VisuInputdefinition)
				{
					ShowTopPanelEditor(CompoundEditorTabPages.Interface);
					SelectInInterfaceEditor(nPosition, nLength);
				}
				else if (oPos.HotkeyPosition)
				{
					ShowTopPanelEditor(CompoundEditorTabPages.Hotkeys);
					_hotKeysEditor.Select(nPosition, nLength);
				}
                else if (oPos.HierarchicalPropertyEditorPosition)
                {
                    ShowTopPanelEditor(CompoundEditorTabPages.FrameInterface);
                    _hierarchicalPropertiesEditor.Select(nPosition, nLength);
                }
				else
				{
					Debug.Assert(_visualEditor != null);
                    _bTopPanelActive = false;
					_visualEditor.Select(nPosition, nLength);
				}
			}
			catch
			{
				// can not select, means, that editor is closing
				return;
			}
		}

		#endregion

		#region ICodeMarker Members

		public void UnmarkAll(object tag)
		{
			_interfaceEditorView.UnmarkAll(tag);
			Debug.Assert(_visualEditor != null);
			_visualEditor.UnmarkAll(tag);
		}

		/// <summary>
		/// Marks are sent both to the interface editor, when it exists, and to the visual editor,
		/// with the same position. UnmarkAll clears the tag in both.
		/// </summary>
		public void Mark(long nPosition, int nLength, object tag)
		{
			if (_interfaceEditorView != null)
			{
				_interfaceEditorView.Mark(nPosition, nLength, tag);
			}
			Debug.Assert(_visualEditor != null);
			_visualEditor.Mark(nPosition, nLength, tag);
		}

		#endregion

		#region IEditorView Members

		public IEditor Editor
		{
			get { return this; }
		}

		/// <summary>
		/// No standard command is allowed while the visual editor has an online application.
		/// Otherwise the check goes to the visual editor when it is focused or no tab is selected,
		/// and to the selected page's access object in all other cases.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_visualEditor != null);
			if (_visualEditor.OnlineState.OnlineApplication != Guid.Empty)
			{
				return false;
			}

			if (VisualEditorActive
				|| _tabTopPanel.SelectedTab == null)
			{
				return _visualEditor.CanExecuteStandardCommand(commandGuid);
			}

			// A page without an ITabPageEditorAccess tag allows no command.
			var access = _tabTopPanel.SelectedTab.Tag as ITabPageEditorAccess;
			return access != null && access.CanExecuteStandardCommand(commandGuid);
		}

		#endregion

		#region View Members

		/// <summary>
		/// Only the visual editor while the top panel is minimized, and both the tab control and
		/// the visual editor otherwise.
		/// </summary>
		public Control[] Panes
		{
			get
			{
                return _splitContainer.Panel1Minimized ?
                  new Control[] { _visualEditor } : new Control[] { _tabTopPanel, _visualEditor };
			}
		}

		public Control Control
		{
			get { return this; }
		}

		public Icon LargeIcon
		{
			get { return _visualEditor.LargeIcon; }
		}

		public string Description
		{
			get { return _visualEditor.Description; }
		}

		public string Caption
		{
			get { return _visualEditor.Caption; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Bottom; }
		}

		/// <summary>
		/// Uses the same routing as CanExecuteStandardCommand, but without the online check, and
		/// does nothing when the selected page has no access tag.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_visualEditor != null);
			if (VisualEditorActive
				|| _tabTopPanel.SelectedTab == null)
			{
				_visualEditor.ExecuteStandardCommand(commandGuid);
			}
			else
			{
				var access = _tabTopPanel.SelectedTab.Tag as ITabPageEditorAccess;
				if (access != null)
				{
					access.ExecuteStandardCommand(commandGuid);
				}
			}
		}

		public Icon SmallIcon
		{
			get { return _visualEditor.SmallIcon; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Bottom; }
		}

		#endregion

		#region IEditor Members

		public IMetaObject GetObjectToRead()
		{
			return _visualEditor.GetObjectToRead();
		}

		public Guid ObjectGuid
		{
			get { return _visualEditor.ObjectGuid; }
		}

		/// <summary>
		/// Skipped during a save. Target providers are derived first and given to the visual editor
		/// before it reloads. Then the interface editor reloads and all tab editors are
		/// re-initialized.
		/// </summary>
		public void Reload()
		{
		    if (_bDuringSave)
			{
				return;
		    }

		    IAvailableTargetProvider[] aATPs = GetCurrentAvailableTargetProviders();
		    Debug.Assert(aATPs != null);

			_visualEditor.AssignAvailableTargetProviders(aATPs);
			_visualEditor.Reload();
			if (_interfaceEditorView != null)
			{
				_interfaceEditorView.Reload();
			}

			// Every provider that is a hotkeys provider re-initializes the hotkeys editor, so with
			// several of them the last one in the array is the one in effect.
			foreach (IAvailableTargetProvider aATP in aATPs)
			{
				if (aATP is IAvailableHotkeysProvider)
				{
					_hotKeysEditor.Initialize(this, VISU_OBJECT_HOTKEYS_CONFIGPROVIDER, (IAvailableHotkeysProvider)aATP);
				}
			}
			
			_visualElemListEditor.Initialize(_visualEditor, _visualEditor); // only visualEditor supports interface

            // Hierarchical editor
            _hierarchicalPropertiesEditor.Initialize(VISU_HIERARCHICAL_PROPERTIES_CONFIGPROVIDER, this);

			// Tabpages for Frame- or Runtime-Visu are not needed
			bool bIsTargetVuseLightObj = false;
			// For target visu light objects, every tab page whose access object is neither the
			// element list nor the interface editor is removed, here the hotkeys and frame
			// configuration pages. Pages without an access tag are kept.
			ITargetVisuLight vtargVisuLight = APEnvironment.CreateTargetVisuLight();
			vtargVisuLight.Initialize(_visualEditor.ProjectHandle, _visualEditor.ObjectGuid);
			if (vtargVisuLight.IsTargetVisuLight())
			{
				bIsTargetVuseLightObj = true;
			}

			foreach (TabPage page in _tabTopPanel.TabPages)
			{
				var access = page.Tag as ITabPageEditorAccess;
				if (access != null)
				{
					if (bIsTargetVuseLightObj)
					{
						if ((!(access is TabPageVisualElemListEditorAccess)) && (!(access is TabPageIViewEditorAccess))) // Ensure support for element list and fameline editor gets working
						{
							_tabTopPanel.TabPages.Remove(page);
						}
					}
				}
			}
		}
        
		/// <summary>
		/// Binds the interface editor first, when it exists, and then the visual editor, to the
		/// same project handle and object.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			if (_interfaceEditorView != null)
			{
				_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
			}
			_visualEditor.SetObject(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Like SetObject, but it also assigns fresh target providers to the visual editor before
		/// the direct set, which carries the copy flag and the diff object.
		/// </summary>
		internal void SetObjectDirect(int nProjectHandle, Guid objectGuid, bool bCopy, int nProjectHandleForDiff, Guid objectGuidForDiff)
		{
			if (_interfaceEditorView != null)
			{
				_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
			}
			_visualEditor.SetObject(nProjectHandle, objectGuid);
            IAvailableTargetProvider[] aATPs = GetCurrentAvailableTargetProviders();
            Debug.Assert(aATPs != null);
            _visualEditor.AssignAvailableTargetProviders(aATPs);
		    _visualEditor.SetObjectDirect(nProjectHandle, objectGuid, bCopy, nProjectHandleForDiff, objectGuidForDiff);
		}

		public int ProjectHandle
		{
			get { return _visualEditor.ProjectHandle; }
		}

		/// <summary>
		/// The flag is set inside the try and cleared in finally, so an exception from DoSave
		/// cannot leave Select, Reload and GetObjectToModify blocked. A nested Save during the save
		/// returns at once.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_bDuringSave)
			{
				return;
			}
			try
			{
                _bDuringSave = true;
				_visualEditor.DoSave(bCommit, this);
			}
			finally
			{
				_bDuringSave = false;
			}
		}

		/// <summary>
		/// Returns null during a save, so callers cannot start a modification of the object while
		/// it is being written.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			if (_bDuringSave)
			{
				return null;
			}
			return _visualEditor.GetObjectToModify();
		}

		#endregion

		#region Windows-Forms-Designer

		private IContainer components;
		private ImageList _iconImages;
		private TabControl _tabTopPanel;
		private SplitContainerEx _splitContainer;
        /// <summary>
        /// True while focus or selection belongs to the top tab panel. It is set by tab enter, tab
        /// selection change and ShowTopPanelEditor, and cleared by canvas enter or click and by
        /// selections in the visual editor.
        /// </summary>
        private bool _bTopPanelActive;
        /// <summary>
        /// Set only by MinimizePanel1WithoutStoring, so that OnSplitterMoved does not persist the
        /// layout that online mode forces.
        /// </summary>
        private bool _dontStoreSplitterPosition;
	    /// <summary>
	    /// Non-null only between SwitchToWebbrowserOnlineMode and SwitchToWebbrowserOfflineMode. It
	    /// holds Panel2's original controls.
	    /// </summary>
	    private ControlsReplacement _visualEditorBackup;
	    /// <summary>
	    /// Browser online view. Non-null only during webbrowser online mode.
	    /// </summary>
	    private OnlineModeSwitcher _browserOnline;
        private const string ONLINE_HELP_VISUALIZATION_EDITOR = "core_visualization.chm::/_visu_editor.htm";
        private const string ONLINE_HELP_INTERFACE_EDITOR = "core_visualization.chm::/_visu_cmd_interface_editor";
        private const string ONLINE_HELP_HOTKEYS_CONFIGURATION = "core_visualization.chm::/_visu_cmd_hotkeys_editor.htm";
        private const string ONLINE_HELP_ELEMENT_PROPERTIES = "core_visualization.chm::/_visu_view_element_properties.htm";

        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CompoundVisualEditor));
			this._iconImages = new System.Windows.Forms.ImageList(this.components);
			this._tabTopPanel = new System.Windows.Forms.TabControl();
			this._splitContainer = new SplitContainerEx();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// _iconImages
			// 
			this._iconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_iconImages.ImageStream")));
			this._iconImages.TransparentColor = System.Drawing.Color.Transparent;
			this._iconImages.Images.SetKeyName(0, "InterfaceEditor.ico");
			this._iconImages.Images.SetKeyName(1, "KeyboardUsageSmall.ico");
			this._iconImages.Images.SetKeyName(2, "ShowVisualElemListSmall.ico");
			// 
			// _tabTopPanel
			// 
			resources.ApplyResources(this._tabTopPanel, "_tabTopPanel");
			this._tabTopPanel.ImageList = this._iconImages;
			this._tabTopPanel.Name = "_tabTopPanel";
			this._tabTopPanel.SelectedIndex = 0;
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._tabTopPanel);
			// 
			// CompoundVisualEditor
			// 
			this.Controls.Add(this._splitContainer);
			this.Name = "CompoundVisualEditor";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.OnLoad);
			this._splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The stored layout for this object is restored before the SplitterMoved handler is
		/// attached, so restoring it does not write it straight back.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
            OptionHelper.RestoreSplitContainerExState(_visualEditor.ObjectGuid, _splitContainer, _tabTopPanel);
            _splitContainer.SplitterMoved += OnSplitterMoved;
        }

        /// <summary>
        /// Persists every user splitter move per object, except moves made while
        /// _dontStoreSplitterPosition is set.
        /// </summary>
        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!_dontStoreSplitterPosition)
            {
                OptionHelper.StoreSplitContainerExState(_visualEditor.ObjectGuid, _splitContainer, _tabTopPanel);
            }
        }

        #endregion

        #region EventHandler

        
		private void OnVisualEditorHotkeysReload(object sender, EventArgs e)
		{
			_hotKeysEditor.Reload();
		}

		/// <summary>
		/// Forwards hotkey edits to the visual editor, so the visual object learns of the change.
		/// </summary>
		private void OnHotKeysEditorModificationDone(object sender, EventArgs e)
		{
			_visualEditor.HotkeysModified();
		}

		/// <summary>
		/// The zoom control is placed 45 pixels left of the zoom button's X position, 65 wide and
		/// 20 high. Example: button bounds at X=500, Y=10 give a control from X=455 to X=520.
		/// </summary>
		private void OnResize(object sender, EventArgs e)
		{
			var zoomButtonBounds = _visualEditor.ZoomButtonBounds;
			_visualEditor.ZoomControl.Bounds = new Rectangle(zoomButtonBounds.X - 45, zoomButtonBounds.Y, 65, 20);
		}

		/// <summary>
		/// Event-handler for visualization editor's enter and click events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnEnterVisualEditor(object sender, EventArgs e)
		{
            // HACK: for the VisualElemList editor the overall initialization is calling the interface
            // editor leave event indirectly (by calling .Select() or .Focus() methods)
            _bTopPanelActive = false;
            // Click also routes here, so clicking an already focused canvas only clears the flag.
            if (!_visualEditor.Focused)
            {
                _visualEditor.Focus();
            }
		}

        /// <summary>
        /// Handles both Enter and SelectedIndexChanged, so changing the page by keyboard also marks
        /// the top panel active.
        /// </summary>
        private void OnEnterTopTab(object sender, EventArgs e)
		{
			_bTopPanelActive = true;
		}

        private void OnLeaveTopTab(object sender, EventArgs e)
		{
            // Posts the language model update to the primary thread asynchronously instead of
            // running it inside the Leave handler.
            Utilities.InvokeInPrimaryAsync(new Action(PutLanguageModelIfInterfaceHasChanged));
		}

        /// <summary>
        /// Updates the language model before the first or the fourth tab gets selected,
        /// if the interface or the frame configuration has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectingTopTab(object sender, TabControlCancelEventArgs e)
        {
            if (e.Action == TabControlAction.Selecting)
            {
                // Indexes 0 and 3 are the interface and frame configuration pages in constructor
                // order. The update runs before such a page becomes selected, whichever page is
                // being left.
                if (e.TabPageIndex == 0  || e.TabPageIndex == 3)
                {
                    PutLanguageModelIfInterfaceHasChanged();
                }
            }
        }

        /// <summary>
        /// Only for an object opened for modification. When the current interface text or frame
        /// configuration differs from the stored read copy, the language model is put from the
        /// current visual object and the object is written back through the object manager.
        /// </summary>
        private void PutLanguageModelIfInterfaceHasChanged()
        {
	        IMetaObject metaObject = _visualEditor.CurrentVisualMetaObject;
            if (metaObject != null && metaObject.IsToModify)
            {
                if (InterfaceHasChanged(metaObject) ||
                    FrameInterfaceHasChanged(metaObject))
                {
                    APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)_visualEditor.CurrentVisualObject, false);
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, this);
                }
            }
        }

        /// <summary>
        /// False when either interface document is missing, for example when the object manager
        /// returns no read copy. Otherwise the full texts are compared.
        /// </summary>
        private bool InterfaceHasChanged(IMetaObject mo)
        {
            ITextDocument currentInterface = _visualEditor.CurrentVisualObject.Interface;
            ITextDocument storedInterface = (APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid)?.Object as IVisualObject)?.Interface;
            return currentInterface != null && storedInterface != null && currentInterface.Text != storedInterface.Text;
        }

	    /// <summary>
	    /// Only visual objects that implement IVisualObject9 can report a frame configuration
	    /// change. Others always return false.
	    /// </summary>
	    private bool FrameInterfaceHasChanged(IMetaObject mo)
	    {
	        var currentVisualObject = _visualEditor.CurrentVisualObject as IVisualObject9;
	        if (currentVisualObject != null)
	        {
                IHierarchicalProperties currentConfiguration = currentVisualObject.FrameInterfaceConfiguration;
                IHierarchicalProperties storedConfiguration = (APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid)?.Object as IVisualObject9)?.FrameInterfaceConfiguration;
                // Changed when exactly one configuration is null, or when both exist and are not
                // equal. Example: both null gives false, while current null with a stored
                // configuration gives true.
                return Fun.XorP(currentConfiguration == null, storedConfiguration == null) ||
                    currentConfiguration != null && !currentConfiguration.IsEqual(storedConfiguration);
            }
	        return false;
	    }

        /// <summary>
        /// Derives the target providers fresh for the current project handle and object on every
        /// call. Reload and SetObjectDirect both use it.
        /// </summary>
        private IAvailableTargetProvider[] GetCurrentAvailableTargetProviders()
        {
            ITargetProvidersSearcher oSearcher = APEnvironment.CreateTargetProvidersSearcher();
            oSearcher.Initialize(ProjectHandle, ObjectGuid);
            return oSearcher.DeriveCurrentTargetProviders();
        }

        /// <summary>
        /// The flag is reset in finally, so a failed minimize cannot stop later splitter moves from
        /// being stored.
        /// </summary>
        private void MinimizePanel1WithoutStoring()
        {
            try
            {
                _dontStoreSplitterPosition = true;
                if (!_splitContainer.Panel1Minimized)
                {
                    _splitContainer.MinimizePanel1();
                }
            }
            finally
            {
                _dontStoreSplitterPosition = false;
            }
        }

        #endregion

	    #region Implementation of IHierarchicalPropertiesEditor

   	    /// <summary>
   	    /// Collects the expanded nodes of the frame configuration editor and stores them per object
   	    /// through SetHierarchicalNodeStates.
   	    /// </summary>
   	    internal void SaveFrameInterfaceNodeStates()
   	    {
	        SetHierarchicalNodeStates(_hierarchicalPropertiesEditor.CollectExpandedNodes());
	    }

        #endregion

        #region IHierarchicalEditorHostSupportsNodeState

        /// <summary>
        /// Node states are kept in the options under this editor's object guid, so they are shared
        /// by all editors of the same object.
        /// </summary>
        public List<long> GetStoredHierarcicalNodeStates()
        {
            return OptionHelper.GetHierarchicalPropertiesNodeStates(ObjectGuid);
		}

        public void SetHierarchicalNodeStates(List<long> nodes)
        {
            OptionHelper.SetHierarchicalPropertiesNodeState(ObjectGuid, nodes);
		}

	    #endregion

	    #region IOnlineModeSupport Members

        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            return _visualEditor.SelectOnlineState(uiServices, out onlineState);
        }

        /// <summary>
        /// The setter minimizes the top panel without storing when the visual editor becomes
        /// online. When it goes offline, the layout stored before is restored.
        /// </summary>
        public OnlineState OnlineState
        {
            get
            {
                return _visualEditor.OnlineState;
            }
            set
            {
                _visualEditor.OnlineState = value;
                if (_visualEditor.IsOnline())
                {
                    MinimizePanel1WithoutStoring();
                }
                else
                {
                    OptionHelper.RestoreSplitContainerExState(_visualEditor.ObjectGuid, _splitContainer, _tabTopPanel);
                }
            }
        }

        #endregion

        #region IOnlineModeSupport2 Members

        public bool NotifyOnly()
        {
            return _visualEditor.NotifyOnly();
        }

        #endregion

		#region IGenericInterfaceExtensionProvider Members

		/// <summary>
		/// The three event methods forward to the environment's base provider and throw
		/// NotSupportedException when none was created.
		/// </summary>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
				return;
			}
			throw new NotSupportedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
				return;
			}
			throw new NotSupportedException();
		}

		public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
				return;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Lists the function names accepted by CallFunction. Any other name, including a case
		/// variant, returns false. A null name throws.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}
			switch (stFunction)
			{
				case "GetExpansionType":
				case "GetPersistenceGuid":
				case "GetExpandedNodes":
                case "SetExpandedNodes":
				case "SetTopmostNode":
				case "GetTopmostNode":
				case "DoNotSaveProvider":
					return true;
				default:
					break;
			}
			return false;
		}

		/// <summary>
		/// Every function answers with an XML document. Unknown names, and known names the visual
		/// editor does not support, get an empty Output element.
		/// </summary>
		public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}
			if (functionData == null)
			{
				throw new ArgumentNullException("functionData");
			}
			// The default answer, with an empty root element named Output.
			System.Xml.XmlDocument stOutput = new System.Xml.XmlDocument();
			stOutput.AppendChild(stOutput.CreateElement("Output"));
			// The same object as _visualEditor, only typed as the interface. The topmost-node
			// functions call it through this variable.
			IGenericInterfaceExtensionProvider declarationEditor = _visualEditor;
			switch (stFunction)
			{
				// Not forwarded directly. It asks the visual editor with a fresh Input document,
				// parses the boolean from the reply's root text, and writes it back as XML text.
				// The default is false.
				case "DoNotSaveProvider":
                    bool doNotSave = false;
                    if (_visualEditor != null && _visualEditor.IsFunctionAvailable("DoNotSaveProvider"))
                    {
						var input = new System.Xml.XmlDocument();
						input.AppendChild(input.CreateElement("Input"));
						doNotSave = XmlConvert.ToBoolean(_visualEditor.CallFunction("DoNotSaveProvider", input).DocumentElement.InnerText);
                    }
                    stOutput.DocumentElement.InnerText = XmlConvert.ToString(doNotSave);
					break;
                // The remaining functions pass the caller's functionData on unchanged and return
                // the visual editor's own result document.
                case "GetExpansionType":
					if (_visualEditor != null && _visualEditor.IsFunctionAvailable("GetExpansionType"))
                    {
						return _visualEditor.CallFunction("GetExpansionType", functionData);
					}
					break;
                case "GetPersistenceGuid":
					if (_visualEditor != null && _visualEditor.IsFunctionAvailable("GetPersistenceGuid"))
                    {
						return _visualEditor.CallFunction("GetPersistenceGuid", functionData);
					}
					break;
				case "GetExpandedNodes":
					if (_visualEditor != null && _visualEditor.IsFunctionAvailable("GetExpandedNodes"))
					{
						return _visualEditor.CallFunction("GetExpandedNodes", functionData);
					}
					break;
				case "SetExpandedNodes":
					if (_visualEditor != null && _visualEditor.IsFunctionAvailable("SetExpandedNodes"))
					{
						return _visualEditor.CallFunction("SetExpandedNodes", functionData);
					}
					break;
				case "GetTopmostNode":
					if (declarationEditor != null && declarationEditor.IsFunctionAvailable("GetTopmostNode"))
					{
						return declarationEditor.CallFunction("GetTopmostNode", functionData);
					}
					break;
				case "SetTopmostNode":
					if (declarationEditor != null && declarationEditor.IsFunctionAvailable("SetTopmostNode"))
					{
						return declarationEditor.CallFunction("SetTopmostNode", functionData);
					}
					break;
				default:
					break;
			}
			return stOutput;
		}
		#endregion

		#region IKeyHandlingView Members

		/// <summary>
		/// Key interception and key handling happen only while the visual editor is active. The tab
		/// editors receive keys through normal focus.
		/// </summary>
		public bool InterceptKeys
		{
			get { return VisualEditorActive && _visualEditor.InterceptKeys; }
		}

		public bool HandleKeyDown(KeyEventArgs key)
		{
			return VisualEditorActive && _visualEditor.HandleKeyDown(key);
		}

		public bool HandleKeyUp(KeyEventArgs key)
		{
			return VisualEditorActive && _visualEditor.HandleKeyUp(key);
		}

		#endregion

		internal VisualElemListEditor ElementListEditor
		{
			get { return _visualElemListEditor; }
		}
		#region Implementation of IViewHasMovableSplitter

		/// <summary>
		/// Panel1 is checked first, so when both panels report minimized the result is
		/// Pane1Minimized. The setter ignores values outside the three cases.
		/// </summary>
		public MovableSplitterPosition MovableSplitterPosition
		{
			get
			{
									if (_splitContainer.Panel1Minimized)
									{
										return MovableSplitterPosition.Pane1Minimized;
									}
				else if (_splitContainer.Panel2Minimized)
				{
					return MovableSplitterPosition.Pane2Minimized;
				}
									return MovableSplitterPosition.Restored;
			}
			set
			{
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

		#endregion

		#region IVisualCurrentObjectProvider Members

		public IVisualizationStyle CurrentlyActiveStyle
		{
			get { return _visualEditor.EditorContext.CurrentlyActiveStyle; }
		}

		#endregion

		#region Implementation of IPropertyViewModelProviderSaveWhenFocusedConditionally

		public IEditor BaseEditor
		{
			get { return Editor; }
		}

        public IUndoManager UndoManager
        {
            get
            {
                return _visualEditor.UndoManager;
            }
        }

        /// <summary>
        /// Returns the editor's working copy when the requested handle and guid match the edited
        /// object, and the object manager's read copy otherwise.
        /// </summary>
        public IMetaObject GetWorkingVisualObject(int nProjHandle, Guid gdObj)
        {
            var mo = _visualEditor.GetObjectToRead();
            if (mo.ProjectHandle == nProjHandle && mo.ObjectGuid == gdObj)
            {
                return mo;
            }
            return APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, gdObj);
        }

		#endregion


	    #region Implementation of INotifyOnVisibilityChanged
	    /// <summary>
	    /// Forwards visibility to the browser online view, if present, and always to the visual
	    /// editor.
	    /// </summary>
	    public void OnVisibilityChanged(bool bVisible)
	    {
	        if (_browserOnline != null)
	        {
	            _browserOnline.OnVisibilityChanged(bVisible);
	        }
	        _visualEditor.OnVisibilityChanged(bVisible);
	    }

	    public void EnableVisibilityChangeNotification()
	    {
	        _visualEditor.EnableVisibilityChangeNotification();
	    }

	    #endregion

		#region IPrintable Members

		/// <summary>
		/// Prints the current visual object as a whole. The position and length arguments are not
		/// used.
		/// </summary>
		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return new VisualPrintPainter(_visualEditor.CurrentVisualObject);
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Read Online help context for visualization editor
        /// </summary>
        /// <returns>null</returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Read URL for online help of visualization editor with regard to the current cursor
        /// focus within the editor.
        /// </summary>
        /// <returns>URL to help</returns>
        public string GetOnlineHelpUrl()
        {
            // Topics depend on the selected page only while the top panel is active. The frame
            // configuration page and an inactive top panel both fall through to the general editor
            // topic.
            if (_bTopPanelActive)
            {
                if (IsTabPageShown(CompoundEditorTabPages.Interface))
                {
                    return ONLINE_HELP_INTERFACE_EDITOR;
                }
                if (IsTabPageShown(CompoundEditorTabPages.Hotkeys))
                {
                    return ONLINE_HELP_HOTKEYS_CONFIGURATION;
                }
                if (IsTabPageShown(CompoundEditorTabPages.VisualElemList))
                {
                    return ONLINE_HELP_ELEMENT_PROPERTIES;
                }
            }
            return ONLINE_HELP_VISUALIZATION_EDITOR;
        }

        #endregion

        /// <summary>
        /// Both the switcher and the backup must still be null. All Panel2 controls, including the
        /// visual editor and zoom control, are swapped for the browser control and kept in the
        /// backup.
        /// </summary>
        internal void SwitchToWebbrowserOnlineMode(Guid onlineApp)
        {
            System.Diagnostics.Debug.Assert(_browserOnline == null, "_browserOnline == null");
            System.Diagnostics.Debug.Assert(_visualEditorBackup == null, "_visualEditorBackup = null");
            _browserOnline = new OnlineModeSwitcher(this, onlineApp);
            _visualEditorBackup = new ControlsReplacement(_splitContainer.Panel2.Controls, _browserOnline.Control);
            // The browser starts at the same zoom factor as the visual editor.
            _browserOnline.ZoomFactor = _visualEditor.ZoomFactor;
            System.Diagnostics.Debug.Assert(IsWebbrowserOnlineMode(), "IsWebbrowserOnlineMode()");
        }

        /// <summary>
        /// Does nothing unless the browser control is actually in Panel2. Otherwise the original
        /// Panel2 controls are restored, the backup is dropped, and the browser switcher is
        /// disposed.
        /// </summary>
        internal void SwitchToWebbrowserOfflineMode()
        {
            if (IsWebbrowserOnlineMode())
            {
                System.Diagnostics.Debug.Assert(_visualEditorBackup != null, "_visualEditorBackup != null");
                _visualEditorBackup.Restore();
                _visualEditorBackup = null;
	            if (IsHandleCreated)
	            {
                    // workaround for problem within CefSharp
	                var tempForm = new WorkaroundForClosingParkingWindowForm();
	                // Before the switcher is disposed, its control is moved onto a hidden
	                // temporary form, but only if this control already has a handle.
	                tempForm.Add(_browserOnline.Control);
                    tempForm.Show();
	            }
                _browserOnline.Dispose();
                _browserOnline = null;
            }
        }

        /// <summary>
        /// Invisible host form: zero size, borderless, minimized and not shown in the taskbar. It
        /// closes itself about five seconds after loading.
        /// </summary>
        private class WorkaroundForClosingParkingWindowForm : Form
        {
            private readonly Timer _assureShutdownTimer = new Timer();

            internal WorkaroundForClosingParkingWindowForm()
            {
                Size = new Size(0, 0);
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                _assureShutdownTimer.Interval = 5000;
                _assureShutdownTimer.Start();
                // The timer starts before the handler is attached. Both run in the load handler on
                // the UI thread, so no tick can be missed.
                _assureShutdownTimer.Tick += (s, ev) => Close();
            }

            /// <summary>
            /// Stops the timer on closing, so no further tick calls Close.
            /// </summary>
            protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
            {
                _assureShutdownTimer.Stop();
            }

            internal void Add(Control c)
            {
                Controls.Add(c);
            }
        }

        /// <summary>
        /// Swaps the entire content of a control collection for one replacement control and can put
        /// the original content back. On dispose it disposes the controls it took out.
        /// </summary>
        private class ControlsReplacement : IDisposable
        {
            private readonly Control.ControlCollection _destination;
            private readonly List<Control> _storedControls = new List<Control>();
            private bool _disposed;

            internal ControlsReplacement(Control.ControlCollection coll, Control replacement)
            {
                Debug.Assert(coll != null, "coll != null");
                Debug.Assert(replacement != null, "replacement != null");
                _destination = coll;
                // Copies the current controls in collection order before clearing, so Restore can
                // re-add them in the same z-order.
                _storedControls.AddRange(_destination.Cast<Control>());
                _destination.Clear();
                _destination.Add(replacement);
            }

            /// <summary>
            /// Removes the replacement from the collection without disposing it. The caller owns
            /// and disposes it.
            /// </summary>
            internal void Restore()
            {
                _destination.Clear();
                _destination.AddRange(_storedControls.ToArray());
            }

            #region IDisposable Members

            /// <summary>
            /// Disposes only the stored original controls, and only once. Later calls do nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        foreach (Control c in _storedControls)
                        {
                            c.Dispose();
                        }
                    }

                    _disposed = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            #endregion
        }

        /// <summary>
        /// Always reports that nothing was saved for the property view.
        /// </summary>
        public bool SaveEditor(IPropertyView propertyView)
        {
            return false;
        }

        /// <summary>
        /// True only while a browser switcher exists and one of Panel2's current controls is its
        /// browser control.
        /// </summary>
        private bool IsWebbrowserOnlineMode()
        {
            if (_browserOnline != null)
            {
                foreach (Control c in _splitContainer.Panel2.Controls)
                {
                    if (_browserOnline.IsBrowserControl(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

	    #region Implementation of IHierarchicalEditorHostSupportsBaseEditor

        /// <summary>
        /// The frame configuration editor is exposed only while its page is shown, and null is
        /// returned otherwise.
        /// </summary>
        public IHierarchicalPropertiesEditor GetHierarchicalPropertiesEditor()
        {
            return IsTabPageShown(CompoundEditorTabPages.FrameInterface) ? _hierarchicalPropertiesEditor : null;
        }

	    #endregion

        #region IPropertyView2Support
		private const int WM_GETOBJECT = 0x003D;
		private const int UIA_ROOT_OBJECT_ID = -25;

		/// <summary>
		/// WM_GETOBJECT with the UI Automation root object id is answered with this control's own
		/// automation provider. All other messages go through the normal handling.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_GETOBJECT && m.LParam == new IntPtr(UIA_ROOT_OBJECT_ID))
			{
				m.Result = AutomationInteropProvider.ReturnRawElementProvider(this.Handle, m.WParam, m.LParam, Provider);
				return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Created on the first automation request and reused after that.
		/// </summary>
		private UIAProvider Provider 
		{
			get
			{
				if (_uiaProvider == null)
				{
					_uiaProvider = new UIAProvider(this);
				}
				return _uiaProvider;
			}
		}

		private UIAProvider _uiaProvider;
		#endregion
	}
}
