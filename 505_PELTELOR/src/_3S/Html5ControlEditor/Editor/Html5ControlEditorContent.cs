using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using _3S.Html5ControlEditor.Editor;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualStyles.Editor;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using TD.SandDock.Rendering;
using _3S.Html5ControlEditor.Properties;
using TabControl = TD.SandDock.TabControl;
using TabPage = TD.SandDock.TabPage;
using TabLayout = TD.SandDock.TabLayout;

//////////////////////////////////
//      Strings localized:      //
//      Tab-Page Captions       //
//////////////////////////////////

namespace _3S.Html5ControlEditor.Editor
{
	/// <summary>
	/// Provides the editor content as a descendant from <see cref="UserControl"/>.
	/// </summary>
	[TypeGuid("{A64D7E3A-74FE-499A-8D22-AB1BA7F10AD6}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_visu_html5_control_editor.html")]
	public class Html5ControlEditorContent : UserControl, IHtml5ControlContentControl, IHierarchicalPropertiesEditorHost, IHostLocalizationControl, IHostControl
	{

		#region member fields

		/// <summary>
		/// The tab control holding the different views.
		/// </summary>
		private TabControl _tabControl;

		/// <summary>
		/// Tab-page holding "General".
		/// </summary>
		private TabPage _tpGeneral;

		/// <summary>
		/// Tab-page holding hierarchical property view
		/// </summary>
		private TabPage _tpHierarchicalProperties;

		/// <summary>
		/// Tab-page holding "Strings".
		/// </summary>
		private TabPage _tpStrings;

		/// <summary>
		/// Tab-page that can be forced to be selected initially.
		/// </summary>
		private Html5ControlContentPage m_override;

		/// <summary>
		/// The control used as content of the hierarchical property view.
		/// </summary>
		private IHierarchicalPropertiesEditor _hierarchicalPropertiesControl;

		/// <summary>
		/// The localization control for the string table.
		/// </summary>
		private LocalizationControl _localizationControl;

		/// <summary>
		/// The currently associated model.
		/// </summary>
		private IHtml5ControlDataModel _model;

		/// <summary>
		/// The undo manager.
		/// </summary>
		private readonly IUndoManager _undoManager;

		/// <summary>
		/// The controller instance managing the general tab.
		/// </summary>
		private readonly Html5ControlGeneralController _html5ControlGeneralController;

		/// <summary>
		///  Reference to handle used for an instance of Html5ControlContentControlEventListener
		/// </summary>
		private Html5ControlEditorContentEventListener _htmlControlEditorContentEventListener;

		private System.ComponentModel.IContainer components;

		#endregion

		#region constructors

		/// <summary>
		/// Standard constructor of this class.
		/// </summary>
		public Html5ControlEditorContent()
		{
			// The undo manager must exist before the general controller, which receives it. The
			// same instance is exposed through UndoManager and serves undo and redo on the General
			// and Strings pages.
			_undoManager = Common.CreateUndoManager();
			_html5ControlGeneralController = new Html5ControlGeneralController(_undoManager, Common.CreateHtml5ControlDataModelChecker(), null);

			// InitializeComponent reads Html5ControlEditorContentEventListener to hook Load, so
			// the listener is created here through the lazy getter. The tab pages subscribe to
			// that same instance afterwards.
			InitializeComponent();
			InitializeTabControlGeneral();

			// SetModel must come after InitializeTabControlGeneral, because it calls into
			// _hierarchicalPropertiesControl and _localizationControl, which are only created
			// there.
			SetModel(Common.CreateHtml5ControlDataModel());
		}

		private void UpdateModifiedState()
		{
			// The model's modified flag is taken from the undo manager's Dirty state instead of
			// being set directly by the editing code.
			DataModel.SetModified(_undoManager.Dirty);
		}

		#endregion

		#region initialization

		/// <summary>
		/// Initializes the main tab control.
		/// </summary>
		private void InitializeTabControlGeneral()
		{
			// Initialize tab control:
			_tabControl = new TabControl();
			_tabControl.Renderer = new WhidbeyRenderer(); // Use the same look and feel as the device editor has
			_tabControl.TabLayout = TabLayout.SingleLineFixed;
			_tabControl.Dock = DockStyle.Fill;
			_tabControl.Name = "_tabControl";

			// Initialize tab page General:
			_tpGeneral = new TabPage();
			_tpGeneral.Text = Resources.General;
			_tpGeneral.BackColor = SystemColors.Control;

			UserControl generalTabContent = _html5ControlGeneralController.Control;
			_tpGeneral.Controls.Add(generalTabContent);
			generalTabContent.Dock = DockStyle.Fill;

			_tabControl.TabPages.Add(_tpGeneral);

			// Initialize tab page Hierarchical Properties:
			_tpHierarchicalProperties = new TabPage();
			_tpHierarchicalProperties.Text = Resources.HierarchicalProperties;

			_hierarchicalPropertiesControl = Common.CreateHierarchicalPropertiesEditor();
			_hierarchicalPropertiesControl.NodeModified += Html5ControlEditorContentEventListener.OnNodeModified;
			_hierarchicalPropertiesControl.NodeAdded += Html5ControlEditorContentEventListener.OnNodeAdded;
			_hierarchicalPropertiesControl.NodeRemoved += Html5ControlEditorContentEventListener.OnNodeRemoved;
				
			// The editor returned by Common.CreateHierarchicalPropertiesEditor must derive from
			// UserControl, or this cast throws InvalidCastException.
			var ctrl = (UserControl) _hierarchicalPropertiesControl;	// cast to control to set its parent layout
			_tpHierarchicalProperties.Controls.Add(ctrl);
			_tpHierarchicalProperties.Dock = DockStyle.Fill;
			ctrl.Dock = DockStyle.Fill;

			_tabControl.TabPages.Add(_tpHierarchicalProperties);

			// Initialize tab page Strings:
			_tpStrings = new TabPage();
			_tpStrings.Text = Resources.Localization;

			_localizationControl = new LocalizationControl(this);
			_tpStrings.Controls.Add(_localizationControl);
			_localizationControl.Dock = DockStyle.Fill;
			// During construction _model is still unset here, so this passes null. The real model
			// arrives with the SetModel call at the end of the constructor.
			_localizationControl.SetModel(_model as IHostContentModel);

			_tabControl.TabPages.Add(_tpStrings);

			// Add tab control to dialog:
			Controls.Add(_tabControl);

			// It is OK now to listen to SelectedPageChanged:
			_tabControl.SelectedPageChanged += OnSelectedPageChanged;
		}

		/// <summary>
		/// Called, when a localization key changes.
		/// </summary>
		/// <param name="stOldKey">the old key</param>
		/// <param name="stNewKey">the new key</param>
		public void UpdateLocalizationTableKey(string stOldKey, string stNewKey)
		{
			_model.UpdateLocalizationTableKey(stOldKey, stNewKey);
		}

		/// <summary>
		/// Called, when the user switches the tab page.
		/// </summary>
		/// <param name="sender">the sender</param>
		/// <param name="e">the arguments</param>
		private void OnSelectedPageChanged(object sender, EventArgs e)
		{
			// The last tab index is kept in the shared OptionsHelper instance, so every editor
			// instance sees it. When the new index equals the stored one, the Strings refresh
			// below is skipped.
			if (OptionsHelper.Instance.LastSelectedTabIndex != _tabControl.SelectedIndex)
			{
				OptionsHelper.Instance.LastSelectedTabIndex = _tabControl.SelectedIndex;

				// -- this occurs on focus on other tabPages, but does not happen when clicking directly on string table
				if (ActiveContentPage == Html5ControlContentPage.Strings)
				{
					// Reload the string table so that keys changed from the property tree while
					// another page was shown appear.
					_localizationControl.SetModel(DataModel as IHostContentModel);
				}
			}
		}

		#endregion

		#region IHost Property

		/// <summary>
		/// Retrieves the associated control.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Checks, if the given editor command is supported by this host.
		/// </summary>
		/// <param name="commandGuid">The ID of the command to execute.</param>
		/// <returns><code>true</code>, iff the command is supported.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Routing order matters. The property tree page answers every command itself,
			// including undo and redo. The Strings page answers everything but undo and redo,
			// which fall through to this host's undo manager. On the General page only undo and
			// redo are supported.
			if(_tabControl.SelectedPage == _tpHierarchicalProperties
				&& _hierarchicalPropertiesControl != null)
			{
				// We do not handle Undo and Redo directly, but let the hierarchical control handle it itself:
				return _hierarchicalPropertiesControl.CanExecuteStandardCommand(commandGuid);
			}
			
			// don't let the string table control perform undo and redo
			if (_tabControl.SelectedPage == _tpStrings 
				&& _localizationControl != null 
				&& commandGuid != Guids.EditRedo
				&& commandGuid != Guids.EditUndo)
			{
				return _localizationControl.CanExecuteStandardCommand(commandGuid);
			}
			
			if(commandGuid == Guids.EditRedo)
			{
				return _undoManager.CanRedo;
			}
			if(commandGuid == Guids.EditUndo)
			{
				return _undoManager.CanUndo;
			}

			return false;
		}

		/// <summary>
		/// Execute the command with the given command ID.
		/// </summary>
		/// <param name="commandGuid">The ID of the command to execute.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// This mirrors the routing in CanExecuteStandardCommand. Commands other than undo and
			// redo that reach the end are ignored.
			if (_tabControl.SelectedPage == _tpHierarchicalProperties)
			{
				_hierarchicalPropertiesControl.ExecuteStandardCommand(commandGuid);
				return;
			}

				if (_tabControl.SelectedPage == _tpStrings && _localizationControl != null
				&& commandGuid != Guids.EditRedo
				&& commandGuid != Guids.EditUndo)
			{
				_localizationControl.ExecuteStandardCommand(commandGuid);
				return;
			}

			if (commandGuid == Guids.EditRedo)
			{
				// BeginUpdate sits inside try so that EndUpdate still resumes every display
				// control if Redo throws.
				try
				{
					BeginUpdate();

					_undoManager.Redo();
				}
				finally
				{
					EndUpdate();
				}
			}
			else if (commandGuid == Guids.EditUndo)
			{
				// The same suspend and resume pairing as for redo.
				try
				{
					BeginUpdate();

					_undoManager.Undo();
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		// update display controls after something was undone or redone
		private void EndUpdate()
		{
			// Deferred actions run while the display controls are still suspended. Each control
			// then refreshes once when EndUpdate follows.
			ExecuteOptionalDeferredActions();

			ForEachHostModelDisplayControlBlockOperations<IHostModelDisplayControlBlockOperations>(control => control.EndUpdate());
		}

		// Notify display controls that they should not update themselves for now
		private void BeginUpdate()
		{
			ForEachHostModelDisplayControlBlockOperations<IHostModelDisplayControlBlockOperations>(control => control.BeginUpdate());
		}

		// executes the given method for all controls in all tab pages of the host, which support the given interface
		private void ForEachHostModelDisplayControlBlockOperations<T>(Action<T> action)
			where T : class
		{
			// Only direct children of each tab page are visited. A control implementing T must be
			// added straight to a page, as the general, property tree and localization controls
			// are.
			foreach (TabPage page in _tabControl.TabPages)
			{
				foreach (Control control in page.Controls)
				{
					var operations = control as T;
					if (operations != null)
					{
						action(operations);
					}
				}
			}
		}

		// execute operations on te host, which are just allowed after all other operations have been executed
		private void ExecuteOptionalDeferredActions()
		{
			ForEachHostModelDisplayControlBlockOperations<IHostModelDisplayControlBlockOperations>(control => control.ExecuteOptionalDeferredActions());
		}

		#endregion

		#region ControlEditor interface implementation

		#region IHierarchicalPropertiesEditorHost members

		/// <summary>
		/// Returns the visualization style currently loaded in the visualization environment.
		/// </summary>
		public IVisualizationStyle CurrentlyActiveStyle => null;

		/// <summary>
		/// Retrieves the UndoManager.
		/// </summary>
		public IUndoManager UndoManager => _undoManager;

		/// <summary>
		/// Returns the logical tab page to show, if a specific tab page
		/// is desired.
		/// </summary>
		public Html5ControlContentPage Override => m_override;

		/// <summary>
		/// Retrieves the localization control.
		/// </summary>
		public LocalizationControl LocalizationControl => _localizationControl;

		/// <summary>
		/// Retrieves the event-handler for this content
		/// </summary>
		public Html5ControlEditorContentEventListener Html5ControlEditorContentEventListener
		{
			get
			{
				// The listener is created on first access, so all handlers hooked up during
				// construction share one listener, whichever code reads it first.
				if(_htmlControlEditorContentEventListener == null)
				{
					_htmlControlEditorContentEventListener = new Html5ControlEditorContentEventListener(this);
				}

				return _htmlControlEditorContentEventListener;
			}
		}

		#endregion

		/// <summary>
		/// Sets initially focused tab page.
		/// </summary>
		/// <param name="page">the page to focus.</param>
		public void SetInitiallyFocusedPage(Html5ControlContentPage page)
		{
			m_override = page;
		}

		/// <summary>
		/// Retrieves the hierarchical properties editor.
		/// </summary>
		/// <returns>the hierarchical properties editor.</returns>
		/// <seealso cref="IHierarchicalPropertiesEditorHost.GetHierarchicalPropertiesEditor"/>
		public IHierarchicalPropertiesEditor GetHierarchicalPropertiesEditor()
		{
			return _hierarchicalPropertiesControl;
		}

		/// <summary>
		/// Sets the associated model.
		/// </summary>
		/// <param name="model">the underlying model</param>
		public void SetModel(IHtml5ControlDataModel model)
		{
			// The casts yield null when the model does not implement
			// IHierarchicalPropertiesProvider or IHostContentModel, and that null is passed on as
			// is.
			_model = model;
			_html5ControlGeneralController.SetModel(model);
			_hierarchicalPropertiesControl.Initialize(_model as IHierarchicalPropertiesProvider, this, HierarchicalPropertiesEditorMode.HTML5ControlEditor);
			_localizationControl.SetModel(_model as IHostContentModel);
		}

		/// <summary>
		/// Retrieves the currently active page.
		/// </summary>
		public Html5ControlContentPage ActiveContentPage
		{
			get
			{
				if (_tabControl.SelectedPage == _tpGeneral)
				{
					return Html5ControlContentPage.General;
				}

				if (_tabControl.SelectedPage == _tpHierarchicalProperties)
				{
					return Html5ControlContentPage.HierarchicalProperties;
				}

				if (_tabControl.SelectedPage == _tpStrings)
				{
					return Html5ControlContentPage.Strings;
				}

				// This is reached when the selected page is none of the three pages, for example
				// when nothing is selected.
				return Html5ControlContentPage.Default;
			}
		}

		#region ControlEditor - dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Html5ControlEditorContent));
			this.SuspendLayout();
			// 
			// Html5ControlContentControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Name = "Html5ControlContentControl";
			resources.ApplyResources(this, "$this");
			this.Load += Html5ControlEditorContentEventListener.Html5ControlContentControl_Load;
			this.ResumeLayout(false);

		}

		#endregion

		#endregion

		#region ControlEditor - additional public properties

		/// <summary>
		/// Holds the currently selected page of this host or sets the specified page as selected
		/// </summary>
		public ControlPageType SelectedPageType
		{
			get
			{
				if (_tabControl.SelectedPage == _tpGeneral)
				{
					return ControlPageType.General;
				}
				if (_tabControl.SelectedPage == _tpHierarchicalProperties)
				{
					return ControlPageType.Hierarchical;
				}
				// Unlike ActiveContentPage, any other selection, including none, reports
				// StringTable.
				return ControlPageType.Strings;
			}
			set
			{
				if (value == ControlPageType.General)
				{
					_tabControl.SelectedPage = _tpGeneral;
				}
				else if (value == ControlPageType.Hierarchical)
				{
					_tabControl.SelectedPage = _tpHierarchicalProperties;
				}
				else
				{
					// Any value other than General or HierarchicalProperties selects the Strings
					// page.
					_tabControl.SelectedPage = _tpStrings;
				}
			}
		}

		#endregion

		#endregion

		#region Interface implementations

		#region IHostLocalizationControl implementation

		/// <summary>
		/// Invokes the given method in the primary thread.
		/// </summary>
		/// <param name="dlgt">method to invoke</param>
		/// <param name="args">arguments to use on method invocation</param>
		/// <param name="bAsync">true, if the method should be invoked asynchronously, false otherwise</param>
		public void InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync)
		{
			Engine.InvokeInPrimaryThread(dlgt, args, bAsync);
		}

		/// <summary>
		/// Returns the renderer used for table cells. An instance of <see cref="LabelTreeTableViewRenderer"/> is
		/// returned.
		/// </summary>
		public ITreeTableViewRenderer Renderer
		{
			get
			{
				// Use the standard renderer here:
				return new LabelTreeTableViewRenderer(true);
			}
		}

		/// <summary>
		/// Returns the localization option to act on changes.
		/// </summary>
		public IHostLocalizationOptions LocalizationOptions => OptionsHelper.Instance;

		/// <summary>
		/// Returns the <see cref="ILocalizationDataModel"/> from the current model.
		/// </summary>
		public ILocalizationDataModel LocalizationDataModel => _model as ILocalizationDataModel;

		/// <summary>
		/// Returns the data model currently associated with this content.
		/// </summary>
		public IHtml5ControlDataModel DataModel => _model;

		/// <summary>
		/// Performs the given action using an undo-manager. At least one redo is performed at once.
		/// </summary>
		/// <param name="action">the undo-able to perform</param>
		/// 
		/// <returns>object returned by call to action's Redo() </returns>
		public object PerformUndoAction(IUndoableActionGAC action)
		{
			Debug.Assert(action != null, "action != null");

			// The wrapper is what goes into the history. The action itself is applied first, so if
			// its Redo throws, nothing is recorded.
			var undoableAction = new UndoableActionWrapper(action);

			// perform undo action
			object oRedoResult = action.Redo();

			// add the operation to the undo-manager's history
			_undoManager.AddAction(undoableAction);
			// Inside a compound action, deferred actions wait until the outermost
			// EndCompoundAction.
			if (!_undoManager.InCompoundAction)
			{
				ExecuteOptionalDeferredActions();
			}

			UpdateModifiedState();

			return oRedoResult;
		}

		public void BeginCompoundAction()
		{
			// Compound actions may nest. Deferred actions and the modified state are settled only
			// when the outermost one ends, in EndCompoundAction.
			_undoManager.BeginCompoundAction(string.Empty);
		}

		public void EndCompoundAction()
		{
			_undoManager.EndCompoundAction();

			// This is still true after leaving a nested compound action, so only the outermost end
			// continues.
			if (!_undoManager.InCompoundAction)
			{
				ExecuteOptionalDeferredActions();

				// "Savepoint" must be initialized after ExecuteOptionalDeferredActions is called
				UpdateModifiedState();
			}
		}
		#endregion

		#endregion
	}
}
