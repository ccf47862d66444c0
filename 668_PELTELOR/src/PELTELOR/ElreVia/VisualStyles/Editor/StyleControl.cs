/*
 * Hosts three tabs (general, style properties and localization) that edit one style model, and
 * sends every edit and every undo or redo through a single undo manager. Edits come in through
 * PerformUndoAction, which applies the action, records it, runs the tab controls' deferred actions
 * unless a compound action is open, and then copies the undo manager's dirty state to the model's
 * modified flag. SetModel detaches from the old model's events, clears the undo history and hands
 * the new model to each tab's display control. CheckModified dereferences _model, so a model must
 * be set before any action is performed. ActionLogger traces actions to diagnostics output only
 * when a command-line switch is present.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using TD.SandDock;
using TD.SandDock.Rendering;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
	#region ActionLogger

	/// <summary>
	/// Writes one trace line per event, indented by one space for each open compound action.
	/// </summary>
	class ActionLogger
	{
		internal void LogActionExecution(IUndoableAction action)
		{
			// The line is the action's runtime type name followed by its Description in
			// parentheses.
			Log(action.GetType().Name + " (" + action.Description + ")");
		}

		internal void LogBeginCompound()
		{
			Log("Compound action");
			// The header is logged before the indentation grows, so the actions inside the
			// compound appear one level beneath it.
			++_indentation;
		}

		internal void LogEndCompound()
		{
			// Writes nothing and only restores the indentation; it must be paired with
			// LogBeginCompound, and nothing stops the count going below zero.
			--_indentation;
		}

		internal void LogUndo()
		{
			Log("Undo");
		}

		internal void LogRedo()
		{
			Log("Redo");
		}

		private void Log(string st)
		{
			// When the switch is absent nothing is written, but the indentation is still tracked.
			if (s_bActive.Value == false)
			{
				return;
			}

			for (int i = 0; i < _indentation; ++i)
			{
				System.Diagnostics.Trace.Write(" ");
			}

			System.Diagnostics.Trace.WriteLine(st);
		}

		int _indentation = 0;
		/// <summary>
		/// Lazy, so the command-line check runs once per process, at the first log call.
		/// </summary>
		static readonly Lazy<bool> s_bActive = new Lazy<bool>(() => APEnvironment.Engine.CommandLineManager.HasSwitch("styleseditoractiondebuglog"));
	}

	#endregion

	[TypeGuid("{E5A4A9F3-449E-41d6-BC76-7766FE97E319}")]
	public class StyleControl : UserControl, IStyleContentControl2, IHostLocalizationControl
	{
		public StyleControl()
		{
			InitializeComponent();
			InitializeTabControlGeneral();
		}

		public ControlPageType SelectedPageType
		{
			get
			{
				// No selection, or any page other than general or style, reads as Localization.
				if (_tabControl.SelectedPage == _tpGeneral)
				{
					return ControlPageType.General;
				}
				else if (_tabControl.SelectedPage == _tpStyle)
				{
					return ControlPageType.Style;
				}
				return ControlPageType.Localization;
			}
			set
			{
				// Any value other than General or Style selects the strings tab.
				if (value == ControlPageType.General)
				{
					_tabControl.SelectedPage = _tpGeneral;
				}
				else if (value == ControlPageType.Style)
				{
					_tabControl.SelectedPage = _tpStyle;
				}
				else
				{
					_tabControl.SelectedPage = _tpStrings;
				}
			}
		}

		#region IHostControl, IHostLocalizationControl Members (for use by LocalizationControl)

		/// <summary>
		/// A new options object is created on every access; the Renderer property below does the
		/// same.
		/// </summary>
		public IHostLocalizationOptions LocalizationOptions => new LocalizationOptions();

		public ILocalizationDataModel LocalizationDataModel => _model.LocalizationDataModel;

		public void InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync)
		{
			APEnvironment.Engine.InvokeInPrimaryThread(dlgt, args, bAsync);
		}

		public ITreeTableViewRenderer Renderer => new BaseStyleAwareLocalizationRenderer();

		public object PerformUndoAction(IUndoableActionGAC action)
		{
			// Wraps the external action so it follows the same log, apply, record and
			// modified-check path as internal actions.
			return PerformUndoAction(new UndoableActionWrapper(action));
		}

		public void BeginCompoundAction()
		{
			_actionsLogger.LogBeginCompound();
			_undoManager.BeginCompoundAction("");
		}

		public void EndCompoundAction()
		{
			_actionsLogger.LogEndCompound();
			_undoManager.EndCompoundAction();

			// Compound actions can nest, so deferred actions and the modified check run only when
			// the outermost compound closes.
			if (_undoManager.InCompoundAction == false)
			{
				this.ExecuteOptionalDeferredActions();
				this.CheckModified();
			}
		}

		#endregion

		#region Event Handlers

		void StyleControl_Load(object sender, EventArgs e)
		{
			// _focusOverride comes from SetInitiallyFocusedPage before the control loads.
			switch (_focusOverride)
			{
				case StyleContentPageFocus.General:
					SelectedPageType = ControlPageType.General;
					break;
				case StyleContentPageFocus.Style:
					SelectedPageType = ControlPageType.Style;
					break;
				case StyleContentPageFocus.Localization:
					SelectedPageType = ControlPageType.Localization;
					break;
				default:
					// The stored index is used only if it is in range; for example, a stored 5
					// with three tabs is ignored and the default selection is kept.
					if ((EditorOptions.LastSelectedTabIndex >= 0) && (EditorOptions.LastSelectedTabIndex < _tabControl.TabPages.Count))
					{
						_tabControl.SelectedIndex = EditorOptions.LastSelectedTabIndex;
					}

					break;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes the visual components.
		/// </summary>
		void InitializeTabControlGeneral()
		{
			// Tabs are added in a fixed order, so the indices are 0 for general, 1 for style and 2
			// for strings; LastSelectedTabIndex depends on this order.
			_tabControl = new TD.SandDock.TabControl();

			_tabControl.Renderer = new WhidbeyRenderer();
			_tabControl.TabLayout = TabLayout.ScrollingTabs;
			_tabControl.Dock = DockStyle.Fill;

			_tpGeneral = new TD.SandDock.TabPage();
			_tpGeneral.Text = Resources.Strings.General;
			_tpGeneral.BackColor = SystemColors.Control;
			StyleControlGeneral generalTabPage = new StyleControlGeneral(this);
			_tpGeneral.Controls.Add(generalTabPage);
			generalTabPage.Dock = DockStyle.Fill;
			_tabControl.TabPages.Add(_tpGeneral);

			_tpStyle = new TD.SandDock.TabPage();
			_tpStyle.Text = Resources.Strings.StyleProperties;
			StyleControlStyles styleTabPage = new StyleControlStyles(this);
			_tpStyle.Controls.Add(styleTabPage);
			styleTabPage.Dock = DockStyle.Fill;
			_tabControl.TabPages.Add(_tpStyle);

			_tpStrings = new TD.SandDock.TabPage();
			_tpStrings.Text = Resources.Strings.Localization;
			// The localization control receives this control as its host and calls back through
			// the IHostLocalizationControl members above.
			LocalizationControl stringsTabPage = new LocalizationControl((IHostControl)this);
			this._tpStrings.Controls.Add(stringsTabPage);
			stringsTabPage.Dock = DockStyle.Fill;
			_tabControl.TabPages.Add(_tpStrings);

			this.Controls.Add(_tabControl);

			_tabControl.SelectedPageChanged += OnSelectedPageChanged;
		}

		void OnSelectedPageChanged(object sender, EventArgs e)
		{
			// Saves the index on every selection change, including the one made while loading.
			EditorOptions.LastSelectedTabIndex = _tabControl.SelectedIndex;
		}

		public void SetModel(IStyleContentModel model)
		{
			// Null is allowed: it clears the history and passes null to the tabs. A model of any
			// other type throws before any state changes.
			var newModel = model as StyleModel;
			if (model != null && newModel == null)
			{
				throw new ArgumentException("Unexpected implementation of IStyleContentModel", nameof(model));
			}

			DetachFromModel(_model);

			// Clearing the history here keeps undo from reaching actions that were recorded
			// against the previous model.
			_undoManager.Clear();
			_model = newModel;

			AttachToModel(_model);

			// Each tab gets the new model through the first display control among its direct
			// children.
			foreach (TD.SandDock.TabPage tab in _tabControl.TabPages)
			{
				IHostModelDisplayControl control = this.GetStyleControlFromTab(tab);
				if (control != null)
				{
					control.SetModel(newModel);
				}
			}
		}

		public Control Control
		{
			get { return this; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Undo and redo are answered by the shared undo manager; any other command is handed
			// to the selected tab's control only.
			if (commandGuid == Guids.EditRedo)
			{
				return _undoManager.CanRedo;
			}
			else if (commandGuid == Guids.EditUndo)
			{
				return _undoManager.CanUndo;
			}
			else
			{
				IHostModelDisplayControl control = GetSelectedStyleControl();
				return control != null && control.CanExecuteStandardCommand(commandGuid);
			}
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditRedo)
			{
				// EndUpdate sits in finally, so every control's update block is closed and
				// deferred actions run even if the undo manager throws.
				try
				{
					_actionsLogger.LogRedo();
					this.BeginUpdate();
					_undoManager.Redo();
					this.CheckModified();
				}
				finally
				{
					this.EndUpdate();
				}
			}
			else if (commandGuid == Guids.EditUndo)
			{
				try
				{
					_actionsLogger.LogUndo();
					this.BeginUpdate();
					_undoManager.Undo();
					this.CheckModified();
				}
				finally
				{
					this.EndUpdate();
				}
			}
			else
			{
				IHostModelDisplayControl control = GetSelectedStyleControl();
				control?.ExecuteStandardCommand(commandGuid);
			}
		}

		void EndUpdate()
		{
			// Deferred actions run before the update blocks end, so their effects are picked up
			// when the controls refresh.
			this.ExecuteOptionalDeferredActions();

			this.ForEachStyleModelControl<IHostModelDisplayControlBlockOperations>(
				(control) =>
				{
					control.EndUpdate();
				}
			);
		}

		void BeginUpdate()
		{
			this.ForEachStyleModelControl<IHostModelDisplayControlBlockOperations>(
				(control) =>
				{
					control.BeginUpdate();
				}
			);
		}

		/// <summary>
		/// Visits only the direct children of each tab page, not nested controls.
		/// </summary>
		void ForEachStyleModelControl<T>(Action<T> action) where T : class
		{
			foreach (TD.SandDock.TabPage tab in _tabControl.TabPages)
			{
				foreach (Control control in tab.Controls)
				{
					T styleModelControl = control as T;
					if (styleModelControl != null)
					{
						action(styleModelControl);
					}
				}
			}
		}

		void ExecuteOptionalDeferredActions()
		{
			this.ForEachStyleModelControl<IHostModelDisplayControlBlockOperations>(
				(control) =>
				{
					control.ExecuteOptionalDeferredActions();
				}
			);
		}

		internal object PerformUndoAction(IUndoableAction action)
		{
			_actionsLogger.LogActionExecution(action);

			// The action is applied before it is recorded, so an exception from Redo leaves
			// nothing in the undo history.
			object result = action.Redo();

			_undoManager.AddAction(action);
			if (!_undoManager.InCompoundAction)
			{
				this.ExecuteOptionalDeferredActions();
			}

			this.CheckModified();
			return result;
		}

		void CheckModified()
		{
			// Dirty is measured against the save point that OnModelSaved sets, so undoing back to
			// the saved state clears the modified flag.
			_model.SetModified(_undoManager.Dirty);
		}

		#endregion

		#region Properties

		internal StyleDataModel DataModel => _model.DataModel;

		#endregion

		#region Methods

		internal void ClearUndoHistory()
		{
			_undoManager.Clear();
		}

		#endregion

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// Removes the model event subscriptions when the window handle goes away.
			DetachFromModel(_model);
		}

		void AttachToModel(StyleModel model)
		{
			if (model != null)
			{
				model.Saved += OnModelSaved;
				model.InformationalProfileChanged += OnInformationalProfileChanged;
			}
		}

		void DetachFromModel(StyleModel model)
		{
			if (model != null)
			{
				model.Saved -= OnModelSaved;
				model.InformationalProfileChanged -= OnInformationalProfileChanged;
			}
		}

		void OnInformationalProfileChanged(object sender, EventArgs e)
		{
			this.ForEachStyleModelControl<IStyleModelDisplayControlNotifyInformationalProfileChange>(
					(control) =>
					{
						control.OnInformationalProfileChanged();
					}
				);
		}

		void OnModelSaved(object sender, EventArgs e)
		{
			_undoManager.SetSavePoint();
		}

		IHostModelDisplayControl GetSelectedStyleControl()
		{
			if (_tabControl.SelectedPage != null)
			{
				// Returns null when no page is selected or the page has no display control.
				return GetStyleControlFromTab(_tabControl.SelectedPage);
			}

			return null;
		}

		IHostModelDisplayControl GetStyleControlFromTab(TD.SandDock.TabPage tab)
		{
			foreach (Control control in tab.Controls)
			{
				IHostModelDisplayControl styleControl = control as IHostModelDisplayControl;
				if (styleControl != null)
				{
					return styleControl;
				}
			}

			return null;
		}

		public void SetInitiallyFocusedPage(StyleContentPageFocus pageFocus)
		{
			_focusOverride = pageFocus;
		}

		internal void TriggerBaseStyleChanged()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// re-init all dependent objects
				APEnvironment.Engine.InvokeInPrimaryThread(
					new Action(this.ClearUndoHistory),
					null, true);

				_model.DataModel.ResolveBaseStyles();

				// Only the style and strings tabs are refreshed; the general tab keeps its model.
				// The result is used without a null check.
				this.GetStyleControlFromTab(_tpStyle).SetModel(_model);
				this.GetStyleControlFromTab(_tpStrings).SetModel(_model);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; model events are detached in
			// OnHandleDestroyed.
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor.
		/// The Forms designer might not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleControl));
			this.SuspendLayout();
			// 
			// StyleControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "StyleControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.StyleControl_Load);
			this.ResumeLayout(false);

		}

		#endregion

		#region Controls

		/// <summary>
		/// Stores the tab control.
		/// </summary>
		private TD.SandDock.TabControl _tabControl;
		private TD.SandDock.TabPage _tpGeneral;
		private TD.SandDock.TabPage _tpStyle;
		private TD.SandDock.TabPage _tpStrings;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		StyleModel _model;

		ActionLogger _actionsLogger = new ActionLogger();
		/// <summary>
		/// Each instance creates its own undo manager when the control is constructed.
		/// </summary>
		IUndoManager _undoManager = APEnvironment.CreateUndoMgr();
		#endregion

		/// <summary>
		/// If SetInitiallyFocusedPage is never called, the enum's default value decides the branch
		/// taken in StyleControl_Load.
		/// </summary>
		StyleContentPageFocus _focusOverride;
	}
}
