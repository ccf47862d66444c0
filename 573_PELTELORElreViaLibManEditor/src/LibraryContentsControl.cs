/*
 * Shows the contents of one library: a navigator tree of the library's objects on the left and, on
 * the right, a tab control holding one view per editor-view factory that accepts the selected
 * object. Initialize supplies the item provider and host, and OnLoad creates the navigator. After
 * that, RefillNavigator resolves the library's project handle and precompile context and loads the
 * navigator, filtered by NavigatorCallback. If the context is not ready yet, a please-wait overlay
 * is shown and a timer polls until it is. Each selection change runs RefreshViews, which rebuilds
 * the tabs and reuses the inputs/outputs view. A double-click opens an editor for the selected
 * object, and standard commands are forwarded to the focused tab's view.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor.InputsOutputsView;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using System.Linq;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region Class LibraryContentsControl

	/// <summary>
	/// A panel that displays the contents of a selected library with optional views.
	/// </summary>
    [SuppressMessage("Major Code Smell",
      "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
      Justification = "Will be fixed with FENVAVEL-79421")]
    public class LibraryContentsControl : UserControl
	{

		#region Containment

		/// <summary>
		/// Created in OnLoad, so it is null before loading and in design mode. RefillNavigator
		/// returns early while it is null.
		/// </summary>
		private INavigatorControl               _navigatorControl;
        /// <summary>
        /// Exists only when the hint caption was requested. Code that sets its text checks it for
        /// null.
        /// </summary>
        private CaptionStyleHintPanel           _hintPanelLeft;
		/// <summary>
		/// Created once in OnLoad so that every SetContent call passes the same filter delegate.
		/// </summary>
		private NavigatorControlFilterCallback  _navigatorCallback;
		/// <summary>
		/// When false, double-click actions in the navigator are ignored.
		/// </summary>
		private bool                            _bPerformActionOnDoubleClick;
		/// <summary>
		/// Filled lazily on the first RefreshViews and reused after that.
		/// </summary>
		private IEnumerable<ILibManEditorViewFactory> _viewFactories;
		/// <summary>
		/// Invoked on every refill, refresh and timer tick to get the current library item. It may
		/// return null.
		/// </summary>
		private LibManItemProviderDelegate      _libManItemProvider;
		/// <summary>
		/// May be null. The factory overloads that need a host are then skipped, and navigation
		/// history is not recorded.
		/// </summary>
		private LibManCtrl.LibManControl        _host;
		/// <summary>
		/// Holds -1 while no wait is active. EnterPleaseWait stores the handle the navigator will
		/// show once the precompile context exists.
		/// </summary>
		private int								_nPleaseWaitProjectHandle   = -1;
		/// <summary>
		/// Set after the window handle is gone so that RefreshViews stops rebuilding tabs on a
		/// destroyed control.
		/// </summary>
		private bool                            _bHandleDestroyed;
		private INavigator                      _navigator;
		/// <summary>
		/// Recomputed on every RefillNavigator. While false, IsExternalView rejects external editor
		/// factories.
		/// </summary>
		private bool                            _bVerifiedLib;
		/// <summary>
		/// When true, NavigatorCallback hides every object, because the contents may differ from
		/// what is used at compile time.
		/// </summary>
		private bool							_bIncomplete;
        private readonly bool                   _bShowHintCaption;
        /// <summary>
        /// Reentrancy guard that lets GetSelectedObject refill and retry only once per
        /// invalid-handle failure.
        /// </summary>
        private bool                            _bDuringRefillOnInvalidProjectHandle;

		#endregion

		#region Constants
		/// <summary>
		/// Returns the library item whose contents are displayed, or null when none applies.
		/// </summary>
		internal delegate ILibManItem LibManItemProviderDelegate();
		/// <summary>
		/// GUID of structured view
		/// </summary>
		private static readonly Guid            GUID_STRUCTUREDVIEW                 = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		/// <summary>
		/// Length of the "__get"/"__set" prefix. For example, "__getSpeed".Substring(5) yields the
		/// property name "Speed".
		/// </summary>
		private const           int             PROPERTY_GETTER_SETTER_PREFIX_LENGTH= 5;
		#endregion
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Overlay shown while the precompile context for the library is still missing.
        /// </summary>
        private System.Windows.Forms.Panel _pleaseWaitPanel;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.PictureBox _pleaseWaitPictureBox;
        /// <summary>
        /// Polls every 500 ms while the please-wait overlay is shown.
        /// </summary>
        private System.Windows.Forms.Timer _pleaseWaitTimer;
        private CaptionStyleHintPanel _hintPanelRight;

		#region Construction & Connection
		/// <summary>
		/// This constructor exists only for the form designer. 
		/// If you use this control, you must use the another constructor.
		/// </summary>
		internal LibraryContentsControl()
            :this(false)
        {
		}

        /// <summary>
        /// Initializes a new instance of the LibraryContentsControl class.
        /// </summary>
        /// <param name="bShowHintCaption">If true, the control will display hint area below the navigator control.</param>
        public LibraryContentsControl(bool bShowHintCaption)
        {
            // Assigned before InitializeComponent and read only in OnLoad, where it decides the
            // layout.
            _bShowHintCaption = bShowHintCaption;
            InitializeComponent();
        }

        internal INavigator Navigator
        {
            set { _navigator = value; }
        }

		/// <summary/>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // In the designer no navigator is created, so members that use it must not be reached
            // there.
            if (this.DesignMode)
                return;
			
			// Create and connect navigator control
			_navigatorControl = APEnvironment.CreateNavigatorControl();
			Debug.Assert(_navigatorControl != null);
			_navigatorControl.MultiSelect = false;
			_navigatorControl.ReadOnly = true;
			_navigatorControl.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // adjust size of navigator control
            int nHintSize = _bShowHintCaption ? 24 : 0;

			// Leaves a strip for the hint panel at the top. For example, with a Panel1 height of
			// 400 and the hint shown, the navigator is 376 high at y=24.
			_navigatorControl.Control.Size = new Size(_splitContainer.Panel1.Width, _splitContainer.Panel1.Height - nHintSize);
			_navigatorControl.Control.Location = new Point(0, nHintSize);
			_navigatorControl.SelectionChanged += OnNavigatorControlSelectionChanged;
			_navigatorControl.PerformAction += OnNavigatorControlPerformAction;
			
			// The same delegate instance is passed to every SetContent call.
			_navigatorCallback = NavigatorCallback;

            if (_bShowHintCaption)
            {
                // hint panel for left side

                _hintPanelLeft = new CaptionStyleHintPanel();
                // Anchored left, top and right so it stretches with the panel but keeps its fixed
                // height.
                _hintPanelLeft.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                _hintPanelLeft.Size = new Size(_splitContainer.Panel1.Width, nHintSize);
                _hintPanelLeft.Location = new Point(0, 0);
                _splitContainer.Panel1.Controls.Add(_hintPanelLeft);

                _hintPanelLeft.HintText = string.Empty;
            }
            else
            {
                // no right side for hint panel
                _splitContainer.Panel2.Controls.Remove(_hintPanelRight);

                // increase tab control height
                int nDsifference = _tabControl.Top;
                // Without hint captions, the tab control moves up into the space the right hint
                // panel used. For example, a Top of 24 and Height of 300 become Top 0 and Height
                // 324.
                _tabControl.Top = 0;
                _tabControl.Height += nDsifference;
            }

			// empty hint for right side (gets filled later)
			_hintPanelRight.HintText = string.Empty;

			// associate navigator control
			_splitContainer.Panel1.Controls.Add(_navigatorControl.Control);

			// load icon for wait overlay
			_pleaseWaitPictureBox.Image = Bitmap.FromHicon(SystemIcons.Information.Handle);
		}

		/// <summary>
		/// Must run before RefillNavigator or RefreshViews, because both call the provider without
		/// a null check.
		/// </summary>
		internal void Initialize(bool bPerformActionOnDoubleClick, LibManItemProviderDelegate libManItemProvider, LibManControl host)
		{
			_bPerformActionOnDoubleClick = bPerformActionOnDoubleClick;
			_libManItemProvider = libManItemProvider;
			_host = host;
		}
		#endregion


		/// <summary>
		/// Consults only the first control of the selected tab, and only if it currently holds
		/// focus. The typed extended-functions interface is preferred. Otherwise a generic provider
		/// must offer both functions; it receives
		/// &lt;Input&gt;&lt;commandGuid&gt;…&lt;/commandGuid&gt;&lt;/Input&gt; and its reply text
		/// is parsed with XmlConvert.ToBoolean. Every other case returns false.
		/// </summary>
		internal bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (_tabControl.SelectedTab != null && _tabControl.SelectedTab.Controls.Count > 0)
			{
				Control contentControl
					= _tabControl.SelectedTab.Controls[0];
				if (contentControl.ContainsFocus)
				{
					if (contentControl is ILibManEditorViewHasExtendedFunctions)
					{
						return ((ILibManEditorViewHasExtendedFunctions)contentControl).CanExecuteStandardCommand(commandGuid);
					}
					if (contentControl is IGenericInterfaceExtensionProvider
						&& ((IGenericInterfaceExtensionProvider)contentControl).IsFunctionAvailable("CanExecuteStandardCommand")
						&& ((IGenericInterfaceExtensionProvider)contentControl).IsFunctionAvailable("ExecuteStandardCommand"))
					{
						XmlDocument input = new XmlDocument();
						input.AppendChild(input.CreateElement("Input"));
						input.DocumentElement.AppendChild(input.CreateElement("commandGuid"));
						input.DocumentElement["commandGuid"].InnerText = commandGuid.ToString();
						return XmlConvert.ToBoolean(((IGenericInterfaceExtensionProvider)contentControl).CallFunction("CanExecuteStandardCommand", input).DocumentElement.InnerText);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same dispatch as CanExecuteStandardCommand. It returns true as soon as the
		/// command is handed to the view, whatever the view does with it, and does not call
		/// CanExecute first.
		/// </summary>
		internal bool ExecuteStandardCommand(Guid commandGuid)
		{
			if (_tabControl.SelectedTab != null && _tabControl.SelectedTab.Controls.Count > 0)
			{
				Control contentControl
					= _tabControl.SelectedTab.Controls[0];
				if (contentControl.ContainsFocus)
				{
					if (contentControl is ILibManEditorViewHasExtendedFunctions)
					{
						((ILibManEditorViewHasExtendedFunctions)contentControl).ExecuteStandardCommand(commandGuid);
						return true;
					}
					if (contentControl is IGenericInterfaceExtensionProvider
						&& ((IGenericInterfaceExtensionProvider)contentControl).IsFunctionAvailable("CanExecuteStandardCommand")
						&& ((IGenericInterfaceExtensionProvider)contentControl).IsFunctionAvailable("ExecuteStandardCommand"))
					{
						XmlDocument input = new XmlDocument();
						input.AppendChild(input.CreateElement("Input"));
						input.DocumentElement.AppendChild(input.CreateElement("commandGuid"));
						input.DocumentElement["commandGuid"].InnerText = commandGuid.ToString();
						((IGenericInterfaceExtensionProvider)contentControl).CallFunction("ExecuteStandardCommand", input);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the navigator first and then the tabs. The navigator must already have been
		/// created in OnLoad.
		/// </summary>
		internal Control[] Panes
		{
			get
			{
				return new Control[] {
					_navigatorControl.Control,
					_tabControl
				};
			}
		}

		/// <summary/>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Disposes every tab page together with its view, including the inputs/outputs view
			// that RefreshViews normally keeps.
			DisposeTabPages(true, true);
			
			base.OnHandleDestroyed(e);
			_bHandleDestroyed = true;
		}

		/// <summary>
		/// A control is disposed together with its parent tab page, so a view that should survive
		/// is detached first. The documentation view is only detached. The inputs/outputs view is
		/// detached and returned so RefreshViews can reuse it; with several such pages, the last
		/// one wins. Afterwards the tab collection is empty.
		/// </summary>
		private InputsOutputsView.InputsOutputsView DisposeTabPages(bool bDisposeDocumentationViewTabPage, bool bDisposeInputsOutputsViewTabPage)
		{
			InputsOutputsView.InputsOutputsView inputsOutputsView = null;
			foreach (TabPage tabPage in _tabControl.TabPages)
			{
				if (!bDisposeDocumentationViewTabPage && tabPage.Tag is DocumentationViewFactory)
					tabPage.Controls.RemoveAt(0);
				if (!bDisposeInputsOutputsViewTabPage && tabPage.Tag is InputsOutputsViewFactory)
				{
					inputsOutputsView = tabPage.Controls[0] as InputsOutputsView.InputsOutputsView;
					tabPage.Controls.RemoveAt(0);
				}
				tabPage.Dispose();
			}
			_tabControl.TabPages.Clear();
			return inputsOutputsView;
		}

		/// <summary>
		/// Managed items give their library and placeholders give their effective resolution; any
		/// other item gives null. The left hint shows the library name, or is cleared when there is
		/// no library.
		/// </summary>
		private IManagedLibrary GetManagedLibraryAndDisplayHint(ILibManItem libManItem)
		{
			IManagedLibrary managedLibrary = null;
			if (libManItem is IManagedLibManItem)
				managedLibrary = (libManItem as IManagedLibManItem).ManagedLibrary;
			else if (libManItem is IPlaceholderLibManItem)
				managedLibrary = (libManItem as IPlaceholderLibManItem).EffectiveResolution;

			if (_hintPanelLeft != null)
			{
				if (managedLibrary == null)
					_hintPanelLeft.HintText = string.Empty;
				else
					_hintPanelLeft.HintText = string.Format(Strings.HintContentsOfLibrary, managedLibrary.DisplayName); 
			}

			return managedLibrary;
		}

		#region Navigation
        [SuppressMessage("Critical Code Smell",
          "S3776:Cognitive Complexity of methods should not be too high",
          Justification = "Will be fixed with FENVAVEL-79421")]
        internal void RefreshViews(string variableToSelect)
		{
			// Once the handle is destroyed, nothing is rebuilt, which avoids touching disposed
			// tabs.
			if (_bHandleDestroyed)
				return;

			// Receives focus at the end unless a view offers a control for the requested variable.
			Control selectedControl = _navigatorControl.Control; /* fallback implementation */
			// Remembers which factory's tab was selected so the same kind of tab can be reselected
			// after the rebuild.
			ILibManEditorViewFactory selectionToKeepIfPossible = (_tabControl.SelectedTab != null) ? (_tabControl.SelectedTab.Tag as ILibManEditorViewFactory) : null;
			// Tears down all tabs now; only the inputs/outputs view instance survives for reuse
			// below.
			InputsOutputsView.InputsOutputsView inputsOutputsView = DisposeTabPages(false, false);

			if (_viewFactories == null)
			{
				_viewFactories = APEnvironment.CreateLibManEditorViewFactories();
			}
			Debug.Assert(_viewFactories != null);
			
			try
			{
				// Null unless exactly one navigator node is selected. This may refill the
				// navigator if its project handle became invalid.
				IMetaObjectStub mos = GetSelectedObject();
				ILibManItem libManItem = _libManItemProvider();

				_hintPanelRight.HintText = string.Empty;

                // Records the visited object in the host's history only when the referenced
                // library can be resolved.
                if (mos != null)
                {
                    IManagedLibraryRepository mlr;
                    IManagedLibrary mlib = Common.GetReferencedLibrary(libManItem, out mlr);
                    if (mlib != null)
                        _host?.AddToNavigationHistory(mos.ObjectGuid, mlib.DisplayName, mos.Name);
                }
				
				if (libManItem != null)
				{
					if (mos != null)
					{
						/* add selected ILibManEditorView type */
						
						LList<ILibManEditorViewFactory> possibleViewFactories = GetPossibleViewFactories(mos, libManItem);
						
                        // change view factory selection
                        foreach (ICustomizedLibManEditorViewFactorySelector viewFactorySelector in APEnvironment.CustomizedLibManEditorViewFactorySelectors)
                            viewFactorySelector.EditEditorViewFactoryList(possibleViewFactories, libManItem, mos.ProjectHandle, mos.ObjectGuid);

						// Images are cleared each time, so icon indexes always match the pages
						// created in this pass.
						ImageList imageList = _tabControl.ImageList;
						if (imageList == null)
							_tabControl.ImageList = imageList = new ImageList();
						imageList.Images.Clear();
                        TabPage selectedTabPage = null;
                        TabPage selectionToKeepTabPage = null;

                        // Factories are processed in list order, and that order decides tab order
                        // and default selection.
                        foreach (ILibManEditorViewFactory viewFactory in possibleViewFactories)
						{
                            // create tab page control
                            InputsOutputsViewFactory inputsOutputsViewFactory = viewFactory as InputsOutputsViewFactory;
                            Control tabPageControl;
                            Control variableControl;
                            // Reuses the surviving inputs/outputs view by updating it in place
                            // instead of creating a new one.
                            if (inputsOutputsViewFactory != null && inputsOutputsView != null)
                            {
                                tabPageControl = inputsOutputsView;
                                inputsOutputsViewFactory.UpdateView(
                                    inputsOutputsView,
                                    libManItem,
                                    mos,
                                    _host,
                                    variableToSelect,
                                    out variableControl);
                            }
                            else
                            {
                                tabPageControl = TryCreateTabPageControl(
                                    variableToSelect,
                                    mos,
                                    libManItem,
                                    viewFactory,
                                    out variableControl);
                            }

                            // A factory that produced no control, including one that threw, gets
                            // no tab.
                            if (tabPageControl != null)
                            {
                                /* add tab page */
                                TabPage tabPage = new TabPage();
                                tabPage.Text = viewFactory.Name;
                                if (viewFactory.SmallIcon != null)
                                {
                                    imageList.Images.Add(viewFactory.SmallIcon);
                                    // The icon just added is the last image, so its index is Count
                                    // - 1. For example, the third icon gets index 2.
                                    tabPage.ImageIndex = imageList.Images.Count - 1;
                                }
                                tabPage.Tag = viewFactory;
                                _tabControl.TabPages.Add(tabPage);

                                /* add view */
                                tabPageControl.Dock = DockStyle.Fill;
                                tabPage.Controls.Add(tabPageControl);
                                // The first page becomes the default. A later page replaces it
                                // only if it comes from the factory that was selected before the
                                // refresh.
                                if ((selectedTabPage == null) || (selectionToKeepIfPossible == viewFactory))
                                {
                                    selectedTabPage = tabPage;
                                }
                                // The first page whose view supplies a control for the requested
                                // variable wins. Its control takes focus, and its tab outranks the
                                // default selection.
                                if ((selectionToKeepTabPage == null) && (variableControl != null))
                                {
                                    selectionToKeepTabPage = tabPage;
                                    selectedControl = variableControl;
                                }
                                _hintPanelRight.HintText = string.Format(Strings.HintLibraryElement, mos.Name);
                            }
						}

						if (selectionToKeepTabPage != null)
						{
							_tabControl.SelectedTab = selectionToKeepTabPage;
						}
						else if (selectedTabPage != null)
						{
							_tabControl.SelectedTab = selectedTabPage;
						}
					}
					else if (libManItem.FileReference != null)
					{
						// With no object selected but a library file present, the library overview
						// is shown.
						_hintPanelRight.HintText = string.Format(Strings.HintLibraryElement, Strings.LibraryElementOverview);

						if (GetManagedLibraryAndDisplayHint(libManItem) != null)
						{
							/* display documentation if library name is selected */
							DocumentationViewFactory viewFactory = _viewFactories.ToList().FirstOrDefault(p => p is DocumentationViewFactory) as DocumentationViewFactory;
							// Only the documentation view is offered for the library node. It is
							// created with handle -1 and an empty GUID because no object is
							// selected.
							if (viewFactory != null)
							{
								Control viewControl = viewFactory.CreateView(libManItem, -1, Guid.Empty);
								if (viewControl != null)
								{
									/* add tab page */
									TabPage tabPage = new TabPage();
									tabPage.Text = viewFactory.Name;
									tabPage.Tag = viewFactory;
									_tabControl.TabPages.Add(tabPage);
							
									/* add view */
									viewControl.Dock = DockStyle.Fill;
									tabPage.Controls.Add(viewControl);
									_tabControl.SelectedTab = tabPage;
								}
							}
						}
					}
				}
			}
			catch (InvalidProjectHandleException)
			{
				/* ignore invalid project handles while trying to update UI */
			}
			catch (ApplicationException)
			{
				/* ignore access violations while trying to update UI */
			}

			{
				// Moves focus only when the main frame is the active form, so the control does not
				// pull focus from dialogs or other windows.
				Form activeForm = Form.ActiveForm; /* prevent focus thief */
				if (activeForm != null && APEnvironment.FrameForm.Handle == activeForm.Handle)
				{
					selectedControl.Focus();
				}
			}
		}

		/// <summary>
		/// Keeps the factories that accept the object, in their original order. A factory whose
		/// AcceptsObject throws is treated as not accepting.
		/// </summary>
		private LList<ILibManEditorViewFactory> GetPossibleViewFactories(IMetaObjectStub mos, ILibManItem libManItem)
		{
			LList<ILibManEditorViewFactory> possibleViewFactories = new LList<ILibManEditorViewFactory>();
			foreach (ILibManEditorViewFactory viewFactory in _viewFactories)
			{
				try
				{
					if (viewFactory.AcceptsObject(libManItem, mos.ProjectHandle, mos.ObjectGuid))
					{
						possibleViewFactories.Add(viewFactory);
					}
				}
				catch { /* ignore exceptions of external editors */ }
			}
			return possibleViewFactories;
		}

		/// <summary>
		/// Tries the richest factory interface first (4, then 3, 2, and the base one), and the
		/// host-taking variants only when a host exists. The library counts as selected when the
		/// host has exactly one top-level node selected. Any exception yields null, so the tab is
		/// omitted.
		/// </summary>
		private Control TryCreateTabPageControl(
			string variableToSelect,
			IMetaObjectStub mos,
			ILibManItem libManItem,
			ILibManEditorViewFactory viewFactory,
			out Control variableControlToFocus)
		{
			variableControlToFocus = null;
			try
			{
				ILibManEditorViewFactory4 viewFactory4 = viewFactory as ILibManEditorViewFactory4;
                if (viewFactory4 != null && _host != null)
				{
					// The variable-aware overload is used only when the factory supports it and a
					// variable name was actually requested. Only that overload can set the focus
					// control.
					if (viewFactory4.SupportsVariableSelection
						&& variableToSelect != null)
					{
						return viewFactory4.CreateView(
							libManItem,
                            mos.ProjectHandle,
                            mos.ObjectGuid,
							_host,
                            _host.GetSelectedTopLevelNodes().Count == 1/* bLibraryIsSelected*/,
							variableToSelect,
							out variableControlToFocus);
					}

					return viewFactory4.CreateView(
							libManItem,
							mos.ProjectHandle,
							mos.ObjectGuid,
							_host,
							_host.GetSelectedTopLevelNodes().Count == 1/* bLibraryIsSelected*/);
				}

				ILibManEditorViewFactory3 viewFactory3 = viewFactory as ILibManEditorViewFactory3;
				if (viewFactory3 != null && _host != null)
				{
					return viewFactory3.CreateView(
						libManItem, 
						mos.ProjectHandle, 
						mos.ObjectGuid,
						_host,
                        _host.GetSelectedTopLevelNodes().Count == 1/* bLibraryIsSelected*/);
				}

				ILibManEditorViewFactory2 viewFactory2 = viewFactory as ILibManEditorViewFactory2;
				if (viewFactory2 != null && _host != null)
				{
					return viewFactory2.CreateView(
						libManItem, 
						mos.ProjectHandle, 
						mos.ObjectGuid,
						_host);
				}
				else
				{
					return viewFactory.CreateView(
						libManItem, 
						mos.ProjectHandle, 
						mos.ObjectGuid);
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null for zero or several selected nodes. On an invalid project handle it refills
		/// the navigator once and retries. If the handle is still invalid during that retry, the
		/// guard flag makes it return null instead of recursing again.
		/// </summary>
		private IMetaObjectStub GetSelectedObject()
		{
			ISVNode[] nodes = _navigatorControl.SelectedSVNodes;
			Debug.Assert(nodes != null);
			if (nodes.Length == 1)
			{
				try
				{
					return APEnvironment.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
				}
                catch (InvalidProjectHandleException)
				{
					bool bFlagSetHere = false;
					try
					{
						if (!_bDuringRefillOnInvalidProjectHandle)
						{
							_bDuringRefillOnInvalidProjectHandle = true;
							bFlagSetHere = true;

							/* handle last navigator refill, so that update
							 * will occur by the caller of this function 
							 * once we have localized the external library
							 * in ExternalLibraries list */
							RefillNavigator(System.Guid.Empty);

							/* retry GetSelectedObject */
							return GetSelectedObject();	
						}
						else
							return null;
					}
					finally
					{
						if (bFlagSetHere)
							_bDuringRefillOnInvalidProjectHandle = false;
					}
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Selects the first node matching both handle and GUID, scanning every node linearly.
		/// Returns false when none matches, leaving the selection unchanged.
		/// </summary>
		internal bool SetSelectedObject(int projectHandle, Guid objectGuid)
		{
			foreach (ISVNode node in _navigatorControl.AllSVNodes)
			{
				if (node.ProjectHandle == projectHandle && (node.ObjectGuid == objectGuid))
				{
					_navigatorControl.SelectedSVNodes = new ISVNode[] { node };
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Rebuilds the navigator only when the library's project handle changed. Handle -2 stands
        /// for empty content. Any failure also empties the navigator. Afterwards it selects the
        /// requested object, or refreshes the views when the GUID is empty.
        /// </summary>
        [SuppressMessage("Critical Code Smell",
          "S3776:Cognitive Complexity of methods should not be too high",
          Justification = "Will be fixed with FENVAVEL-79421")]
        internal void RefillNavigator(Guid objectGuidToSelect)
		{
			if (_navigatorControl == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;

                int nOldHandle = _navigatorControl.ProjectHandle;
				// Stays -2 when there is no item, so an item that vanished clears the navigator.
				int nNewHandle = -2;
				_bVerifiedLib = false;

                ILibManItem il = _libManItemProvider();
				if (il != null)
				{
					// Load comes first so that FileReference is available before the handle
					// lookup.
					il.Load(); /* ensures FileReference != null if IsUserLibMan */
					if (il.FileReference != null)
					{
						nNewHandle = APEnvironment.LibraryLoader.GetProjectHandle(il.FileReference.GetAbsolutePath(false));
					}
					else
					{
						nNewHandle = (il.FileReference != null) ? il.FileReference.ProjectHandle : -1;
					}
					// Refreshes the verified and incomplete flags, which later govern external
					// editors and the navigator filter.
					Common.GetManagedLibrary(il, out _bVerifiedLib, out _bIncomplete);
				}

				if (nOldHandle != nNewHandle)
				{
					// Every negative handle is normalised to -2, so a -1 compared later still
					// means empty content.
					if (nNewHandle < 0)
					{
						nNewHandle = -2;
					}
					else
					{
						// Only real handles get their project load finished before the navigator
						// reads them.
						APEnvironment.ObjectMgr.FinishLoadProject(nNewHandle);
					}

					IManagedLibrary managedLibrary = GetManagedLibraryAndDisplayHint(il);
					ILibraryLicenseInfo libraryLicenseInfo = 
						(managedLibrary is IManagedLibrary5) ? ((IManagedLibrary5)managedLibrary).RequiredLicenseInfo : null;
					// The license counts as exceeded only when license info exists and its check
					// fails.
					bool isLicenseExceeded = 
						(libraryLicenseInfo != null) && (!libraryLicenseInfo.CheckLicense());

					IPreCompileContext pcc = (il != null) ? GetPreCompileContext(il) : null;
							
					// The context is still missing but the library could be shown, so wait. This
					// returns early, which skips both the object selection and RefreshViews below.
					if (pcc == null && nNewHandle >= 0 && !isLicenseExceeded)
					{
						/* precompile context has to be created.
						 * proceed after finishing */
						EnterPleaseWait(nNewHandle);
						return;
					}
					else if ((pcc == null && nNewHandle >= 0 && isLicenseExceeded) ||
						(pcc != null && pcc.IsEmpty()))
					{
						/* the pcc is empty or the License is exceeded, the License-Exceeded view will be shown. 
						 * Solves FENVAVEL-6935 */
						_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
						_navigatorControl.Refill();
					}
					else
					{
						/* proceed without restarting thread */
						_navigatorControl.SetContent(nNewHandle, GUID_STRUCTUREDVIEW, _navigatorCallback, pcc);
						_navigatorControl.Refill();
					}
				}
			}
			catch
			{
				// Any exception while resolving the library falls back to empty content, so stale
				// objects are never left visible.
				_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
				_navigatorControl.Refill();
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			// Only the first node with the matching GUID is selected. If none exists, the
			// selection is left untouched.
			if (objectGuidToSelect != Guid.Empty)
			{
				foreach (ISVNode node in _navigatorControl.AllSVNodes)
				{
					if (node.ObjectGuid == objectGuidToSelect)
					{
						_navigatorControl.SelectedSVNodes = new ISVNode[] { node };
						_navigatorControl.Control.Focus();
						_navigatorControl.Control.Select(); /* might be necessary to really show selection. */
						break;
					}
				}
			}
			else
			{
				RefreshViews(null);
			}
		}


		#endregion

		#region Double Click Handling
		/// <summary>
		/// Restores the previous cursor even when the action throws.
		/// </summary>
		private void RunWithCursor(Cursor newCursor, Action code)
		{
			Cursor oldCursor = Cursor;
			try
			{
				Cursor = newCursor;
				code();
			}
			finally
			{
				Cursor = oldCursor;
			}
		}

		/// <summary>
		/// determines two default-values (from current session and from the persistence), which will be used by OpenEditorForMetaObjectStub
		/// </summary>
		/// <param name="mos"></param>
		/// <param name="factoryGuid"></param>
		/// <param name="factory"></param>
		private void DetermineEditorViewFactoryAndFactoryGuid(IMetaObjectStub mos, out Guid factoryGuid, out IEditorViewFactory factory)
		{
			// Uses the registered default view for the object's type. Failing that, the frame asks
			// for one, and the returned GUID may still be empty, which leaves the factory null.
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			/* find default view / prompt for view */
			factoryGuid = GetDefaultEditorViewFactory(mos);
			if (Guid.Empty == factoryGuid)
			{
				factoryGuid = APEnvironment.Engine.Frame.SelectEditorViewFactory(mos);
			}
			
			factory = null;
			if (Guid.Empty != factoryGuid)
			{
				factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
			}
		}

		/// <summary>
		/// Checks whether the factory is an <see cref="IExternalEditorViewFactory"/>, and depending on this, 
		/// if it is verified. If this is not the case, <see cref="CannotShowExternalObjectException"/> is thrown.
		/// </summary>
		/// <param name="factory"></param>
		/// <returns></returns>
		/// <exception cref="CannotShowExternalObjectException">is thrown, if the file is not the current ExternalLibrary and probably needs to be verified</exception>
		private bool IsExternalView(IEditorViewFactory factory)
		{
			// Non-external factories pass in every case. External ones are refused with
			// CannotShowExternalObjectException while the library is not verified.
			bool bIsExternalView = factory is IExternalEditorViewFactory;
			if (factory is IExternalEditorViewFactory && !_bVerifiedLib)
			{
                throw new CannotShowExternalObjectException();
			}
			return bIsExternalView;
		}

		/// <summary>
		/// Opens the editor for a meta object stub
		/// </summary>
		/// <param name="mos">meta object stub</param>
		/// <exception cref="CannotShowExternalObjectException">is thrown, if the file is not the current ExternalLibrary and probably needs to be verified</exception>
		private void OpenEditorForMetaObjectStub(IMetaObjectStub mos)
		{
			Guid factoryGuid;
			IEditorViewFactory factory;

			// Throws ArgumentNullException when the node yielded no stub, and the double-click
			// handler reports it.
			DetermineEditorViewFactoryAndFactoryGuid(mos, out factoryGuid, out factory);

			/* open view */
			bool isExternal = IsExternalView(factory);
			IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(mos, factoryGuid);
			// A failed non-external open falls back to the source library of a compiled library.
			if (editorView == null && !isExternal)
			{
				OpenSourceLibraryForCompiledLibrary(ref mos, ref factoryGuid);
			}
		}

        /// <summary>
        /// Applies only to compiled-library projects. The source library's handle is looked up or
        /// its load requested, the stub is re-fetched there under the same object GUID, and the
        /// default editor is opened. Any failure in that step is swallowed, so nothing opens.
        /// </summary>
        private static void OpenSourceLibraryForCompiledLibrary(ref IMetaObjectStub mos, ref Guid factoryGuid)
        {
            // check the selected project for compiled library attributes
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
            if (project != null && project.HasAttribute(ProjectAttributes.CompiledLibrary))
            {
                // get a handle for the corresponding open source library
                int nNewHandle = APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandleOrAskForLoad(project.Handle);
                if (nNewHandle >= 0)
                {
                    try
                    {
                        // the old mos is invalid, update it
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nNewHandle, mos.ObjectGuid);
                        Debug.Assert(mos != null);
                        Debug.Assert(APEnvironment.Engine.Frame != null);

                        // call OpenEditorView with the new valid mos
                        factoryGuid = GetDefaultEditorViewFactory(mos);
                        APEnvironment.Engine.Frame.OpenEditorView(mos, factoryGuid);
                    }
                    catch { }
                }
            }
        }

		/// <summary>
		/// Each selected node is handled on its own. An error opening one is shown as a message and
		/// does not stop the others.
		/// </summary>
		private void OnNavigatorControlPerformAction(object o, EventArgs e)
		{
			if (!_bPerformActionOnDoubleClick)
				return;

			Debug.Assert(APEnvironment.Engine.Frame != null);
            RunWithCursor(Cursors.WaitCursor,
                () =>
                {
                    foreach (ISVNode node in _navigatorControl.SelectedSVNodes)
                    {
                        try
                        {
                            IMetaObjectStub metaObjectStub = node.GetMetaObjectStub();
                            OpenEditorForMetaObjectStub(metaObjectStub);
                        }
                        catch (Exception ex)
                        {
                            APEnvironment.Engine.MessageService.Error(ex.Message);
                        }
                    }
                });
		}
		#endregion

		#region Selection Handling

		/// <summary>
		/// Every navigator selection change rebuilds the tab views with no variable to select.
		/// </summary>
		private void OnNavigatorControlSelectionChanged(object sender, EventArgs e)
		{
			RefreshViews(null);
		}
		#endregion


		/// <summary>
		/// Determines how many visisble properties of the container object visible
		/// </summary>
		/// <param name="mos">container object (property)</param>
		/// <param name="pcc">libraray </param>
		/// <param name="signature"></param>
		/// <returns></returns>
		private int GetCountVisibilePropertyAccessors(IMetaObjectStub mos, IPreCompileContext pcc, ISignature signature)
		{
			// Counts the sub-objects whose signatures are "__get"/"__set" accessors, belong to a
			// variable of the container signature, and are not hidden under the computed flags.
			int countOfProperties = 0;

			/*providing at least one visible accessor, the container is visible*/
			foreach (Guid guid in mos.SubObjectGuids)
			{
				ISignature propertyAccessorSignature = pcc.GetSignature(guid);
				if (propertyAccessorSignature != null)
				{
					if (propertyAccessorSignature.OrgName.StartsWith("__set") ||
						propertyAccessorSignature.OrgName.StartsWith("__get"))
					{
						string propertyName = propertyAccessorSignature.OrgName.Substring(PROPERTY_GETTER_SETTER_PREFIX_LENGTH);

						IVariable propertyVariable = signature[propertyName];
						if (propertyVariable != null)
						{
							// Accessors are checked against these flags in every case.
							// Object-organizer hiding is added only when the property variable
							// itself lacks the hide attribute.
							GUIHidingFlags flags = GUIHidingFlags.HIDE_REFERENCE_TO_USEDLIBS | GUIHidingFlags.HIDE_OBJECT_EVERYWHERE | GUIHidingFlags.HIDE_OBJECT_IN_ATTRIBUTE_DIALOG;

							if (!propertyVariable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
								flags |= GUIHidingFlags.HIDE_OBJECT_IN_OBJECTORGANIZER;

							if (!PELTELOR.ElreVia.LibManEditor.VisibilityUtil.IsHiddenSignature(propertyAccessorSignature, flags))
							{
								++countOfProperties;
							}
						}
					}
				}
			}

			return countOfProperties;
		}


		/// <summary>
		/// Filter run for each navigator object, with the precompile context passed as data. It
		/// returns true to show the object. Folders recurse into their children.
		/// </summary>
		private bool NavigatorCallback(INavigatorControl control, IMetaObjectStub mos, object data)
		{
			/* Threading and DCOM Issue: It is safe to access mos properties, but not access the underlaying object. */

			bool bIsLibManObject = typeof(ILibManObject).IsAssignableFrom(mos.ObjectType);
			bool bIsDeviceObject = typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType);
			bool bIsPlcLogicObject = typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(mos.ObjectType);
			bool bIsLanguageModelProvider = typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType) ||
				typeof(PELTELOR.ElreVia.LibManObject.IEmptyObject).IsAssignableFrom(mos.ObjectType);
			bool bIsFolder = typeof(IFolderObject).IsAssignableFrom(mos.ObjectType);
			bool bIsVisibilityInfo = typeof(ILibManVisibility).IsAssignableFrom(mos.ObjectType);
			bool bIsExternalObject = typeof(PELTELOR.ElreVia.ExternalFileObject.IExternalFileObject).IsAssignableFrom(mos.ObjectType);

			// An object can pass only as a language-model provider or empty object that is not a
			// LibMan, device or PLC-logic object, or as a folder, external file or visibility
			// object. Everything else is hidden.
			if (!((!bIsLibManObject && !bIsDeviceObject && !bIsPlcLogicObject && bIsLanguageModelProvider) || bIsFolder || bIsExternalObject || bIsVisibilityInfo))
			{
				return false;
			}

			// Objects excluded from build are never shown.
			if (IsExcludedFromBuild(mos))
			{
				/* exclude objects explicitly excluded from build */
				return false;
			}

			if (_bIncomplete)
			{
				/* The content may differ from what is actually used at compile time. */
				return false;	
			}

			// The data is null when the navigator was loaded with empty content, so the signature
			// may be null.
			IPreCompileContext pcc = (IPreCompileContext)data;
			ISignature signature = (pcc != null) ? pcc.GetSignature(mos.ObjectGuid) : null;

			if (typeof(ILibManVisibility).IsAssignableFrom(mos.ObjectType))
			{
				// Visibility objects decide for themselves. If the object cannot be read as one,
				// evaluation falls through to the signature checks below.
				ILibManVisibility visibility = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as ILibManVisibility;
				if (visibility != null)
				{
					return visibility.IsVisible(signature);
				}
			}
			else if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType))
			{
				// A folder with documentation is shown even if all its children are hidden.
				IDocumentationProperty docProperty = Common.GetDocumentationProperty(mos);
				if (docProperty != null && !string.IsNullOrEmpty(docProperty.Documentation))
					return true;

				// if the folder is empty, it is directly visible, otherwise check if any child object is visible
				IPSNode[] folderSubs = APEnvironment.ObjectMgr.GetProjectStructure(mos.ProjectHandle).FindNode(mos.ObjectGuid, true).GetNodes();
				if (folderSubs != null)
				{
					foreach (IPSNode folderSub in folderSubs)
					{
						IMetaObjectStub folderSubStub = APEnvironment.ObjectMgr.GetMetaObjectStub(folderSub.ProjectHandle, folderSub.ObjectGuid);
						if (NavigatorCallback(control, folderSubStub, data))
							return true;
					}
				}
				return false;
			}

			/*visibility attributes on the object itself take precedence*/
			if (signature != null)
			{
				// An object's own signature decides outright: hidden in any of the three places
				// means not shown, otherwise shown.
				if (PELTELOR.ElreVia.LibManEditor.VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.HIDE_OBJECT_IN_ATTRIBUTE_DIALOG | GUIHidingFlags.HIDE_OBJECT_IN_OBJECTORGANIZER | GUIHidingFlags.HIDE_OBJECT_EVERYWHERE))
				{
					return false;
				}
				else
				{
					return true;
				}
			}


			/*providing at least one visible accessor, the container is visible*/
			if (pcc != null)
			{
				/*get signature of parent object (container)*/
				signature = pcc.GetSignature(mos.ParentObjectGuid);

				// Without its own signature, an object is treated as a property container. It is
				// shown only if at least one accessor is visible; for example, two accessors both
				// hidden give a count of 0 and it is hidden.
				if (signature != null)
				{
					int countOfVisibleProperties = GetCountVisibilePropertyAccessors(mos, pcc, signature);

					return (0 < countOfVisibleProperties);
				}
			}

			// Objects that have no signature and whose container signature cannot be found stay
			// visible.
			return true;
		}

		private static bool IsExcludedFromBuild(IMetaObjectStub mos)
		{
			return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>
		/// Gets the default EditorViewFactory associated with this object or <see cref="Guid.Empty"/> if no default factory exist
		/// </summary>
		/// <param name="mos">object</param>
		/// <returns>guid oh view factory</returns>
		private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			Debug.Assert(APEnvironment.Engine.Frame != null);

			// Both the main type and the embedded types decide which default editor is registered.
			Type type = mos.ObjectType;
			Type[] types = mos.EmbeddedObjectTypes;

			return APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, types);
		}

		#region Context
		
		/// <summary>
		/// Looks up the context by the managed library's name, then by the placeholder's
		/// resolution, and otherwise by the item's own name. The result may be null while the
		/// context is not yet built.
		/// </summary>
		private IPreCompileContext GetPreCompileContext(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);

			if (lmi is IManagedLibManItem && ((IManagedLibManItem)lmi).ManagedLibrary != null)
			{
				return Common.GetLibraryContext(((IManagedLibManItem)lmi).ManagedLibrary.DisplayName);
			}
			else if (lmi is IPlaceholderLibManItem && ((IPlaceholderLibManItem)lmi).EffectiveResolution != null)
			{
				return Common.GetLibraryContext(((IPlaceholderLibManItem)lmi).EffectiveResolution.DisplayName);
			}
			else if (lmi != null)
			{
				return Common.GetLibraryContext(lmi.Name);
			}
			return null; /* because FileReference is not the CurrentLibrary */
		}
		#endregion

		#region Please Wait!
		/// <summary>
		/// Shows empty content with the overlay and starts polling. The handle is kept so the
		/// library can be shown once its context appears.
		/// </summary>
		private void EnterPleaseWait(int nProjectHandle) /* project can fail to load */
		{
			_nPleaseWaitProjectHandle = nProjectHandle;
			_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
			_navigatorControl.Refill();
			_pleaseWaitPanel.Visible = true;
			_pleaseWaitTimer.Enabled = true;
		}

		/// <summary>
		/// Shows the waited-for project when a context arrived. If that handle has meanwhile become
		/// invalid, or there is no context, the content is emptied instead. The wait state is then
		/// reset.
		/// </summary>
		private void LeavePleaseWait(IPreCompileContext pcc)
		{
			if (pcc != null)
			{
				try
				{
					_navigatorControl.SetContent(_nPleaseWaitProjectHandle, GUID_STRUCTUREDVIEW, _navigatorCallback, pcc);
				}
				catch (InvalidProjectHandleException)
				{
					_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
				}
			}
			else
			{
				_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
			}
			_navigatorControl.Refill();

			_nPleaseWaitProjectHandle = -1;
			_pleaseWaitPanel.Visible = false;
			_pleaseWaitTimer.Enabled = false;
		}

		/// <summary>
		/// Ends the wait once the context exists, or with empty content once the item is gone.
		/// Otherwise it keeps polling on the next tick.
		/// </summary>
		private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
		{
			ILibManItem libManItem = _libManItemProvider();
			if (libManItem != null)
			{
				IPreCompileContext pcc = GetPreCompileContext(libManItem);
				if (pcc != null)
				{
					LeavePleaseWait(pcc);
					return;
				}
			}
			else
			{ /* no library item available any more */
				LeavePleaseWait(null);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Null until OnLoad has run.
		/// </summary>
		internal INavigatorControl NavigatorControl
		{
			get { return _navigatorControl; }
		}
		#endregion

		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes designer-owned components such as the timer. The dynamically created tab
			// pages are released separately in OnHandleDestroyed.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryContentsControl));
            this._pleaseWaitPanel = new System.Windows.Forms.Panel();
            this._pleaseWaitPictureBox = new System.Windows.Forms.PictureBox();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._pleaseWaitTimer = new System.Windows.Forms.Timer(this.components);
            this._hintPanelRight = new CaptionStyleHintPanel();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this._pleaseWaitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pleaseWaitPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _pleaseWaitPanel
            // 
            this._pleaseWaitPanel.BackColor = System.Drawing.SystemColors.Info;
            this._pleaseWaitPanel.Controls.Add(label1);
            this._pleaseWaitPanel.Controls.Add(this._pleaseWaitPictureBox);
            resources.ApplyResources(this._pleaseWaitPanel, "_pleaseWaitPanel");
            this._pleaseWaitPanel.Name = "_pleaseWaitPanel";
            // 
            // _pleaseWaitPictureBox
            // 
            resources.ApplyResources(this._pleaseWaitPictureBox, "_pleaseWaitPictureBox");
            this._pleaseWaitPictureBox.Name = "_pleaseWaitPictureBox";
            this._pleaseWaitPictureBox.TabStop = false;
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._hintPanelRight);
            this._splitContainer.Panel2.Controls.Add(this._tabControl);
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _pleaseWaitTimer
            // 
            this._pleaseWaitTimer.Interval = 500;
            this._pleaseWaitTimer.Tick += new System.EventHandler(this._pleaseWaitTimer_Tick);
            // 
            // _hintPanelRight
            // 
            resources.ApplyResources(this._hintPanelRight, "_hintPanel");
            this._hintPanelRight.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this._hintPanelRight.Name = "_hintPanel";
            // 
            // LibraryContentsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._pleaseWaitPanel);
            this.Name = "LibraryContentsControl";
            this._pleaseWaitPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pleaseWaitPictureBox)).EndInit();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

	}
	#endregion

}
