/*
 * Runs a wizard that uninstalls one or more package installation contexts, with a private State
 * value deciding which pages are visible and which buttons are enabled. Initialize must run before
 * the form loads: it stores the contexts, asks the package engine which other contexts deleting
 * each one would affect, and selects the first visible page. Next and Back are handled here by
 * recomputing neighbours from the visible page list. Entering the progress page starts a timer
 * whose tick uninstalls referencing contexts before each package and then switches to the
 * completed or failed page. Entering the delayed page instead saves the contexts for delayed
 * installation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class UninstallationWizardDialog : WizardDialog
	{
		/// <summary>
		/// Each state maps to a fixed page set in CalculateVisibleWizardPages. Only BeforeUninstall
		/// can yield several pages or enable Cancel, and the last three states enable Finish.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1717")]
		private enum State
		{
			BeforeUninstall,
			DuringUninstall,
			DelayedUninstall,
			AfterUninstallSuccess,
			AfterUninstallFail
		}

		public UninstallationWizardDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Contexts sharing a package Id overwrite each other's map entry, so the last one wins.
		/// Called alone, this keeps the default state BeforeUninstall, so the confirm page is shown
		/// first.
		/// </summary>
		internal void Initialize(IPackageInstallationContext[] contexts)
		{
			_contexts = contexts;
			_idToReferencingContexts = new Dictionary<Guid, IEnumerable<IPackageInstallationContext>>();
			foreach (var context in contexts)
			{
				_idToReferencingContexts[context.Package.Id] = APEnvironment.PackageEngine.GetContextsAffectedByDeletion(context);
			}

			UpdatePageSequence(true);
		}

		/// <summary>
		/// With bAutomatic true, confirmation is skipped and only the progress page is visible;
		/// entering that page starts the uninstall timer.
		/// </summary>
		internal void Initialize(IPackageInstallationContext[] contexts, Boolean bAutomatic)
		{
			_bAutomatic = bAutomatic;
			
			_state = (_bAutomatic == false) ? State.BeforeUninstall : State.DuringUninstall;
			Initialize(contexts);
		}

		#region WizardDialog Callbacks And Overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Throws when Initialize was not called or was given an empty array. One context shows
			// "Name [Version]" in the title; several show only the first package's name.
			if (_contexts == null || _contexts.Length == 0)
				throw new InvalidOperationException("contexts have not been initialized.");

			if (_contexts.Length == 1)
				wizardControl.Title = String.Format(
					"{0} [{1}]",
					_contexts[0].Package.Name.LocalizedString,
					_contexts[0].Package.Version);
			else
				wizardControl.Title = _contexts[0].Package.Name.LocalizedString;

			if (_contexts[0].Package.Icon != null)
				wizardControl.Picture = Bitmap.FromHicon(_contexts[0].Package.Icon.Handle);

			wizardControl.EnableBackButton = WizardControl.Status.Disabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
			Activate();
		}

		/// <summary>
		/// Deletes the package engine's log file when it has a name; any exception is swallowed so
		/// finishing still completes.
		/// </summary>
		protected override void OnFinishClick( object sender, EventArgs e )
		{
			base.OnFinishClick( sender, e );

			try
			{
				if(!String.IsNullOrEmpty(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName))
					Common.DeleteFileAsync(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName);
			}
			catch {}
		}

		protected override void OnNextClick(Object sender, CancelEventArgs e)
		{
			UpdatePageSequence(false);	// fill Back variables from before clicking Next
			SelectPage(_nextPage);
			UpdatePageSequence(false);	// calculate all variables for new page

			e.Cancel = true;			// prevent base class from calling SelectNextPage
		}

		protected override void OnBackClick(Object sender, CancelEventArgs e)
		{
			UpdatePageSequence(false);	// fill Next variables from before clicking Back
			SelectPage(_previousPage);
			UpdatePageSequence(false);	// calculate all variables for new page

			e.Cancel = true;			// prevent base class from calling SelectPreviousPage
		}

		#endregion	// WizardDialog Callbacks And Overrides

		#region Navigation

		/// <summary>
		/// Recomputes the visible pages for the current state and sets _previousPage and _nextPage
		/// to the neighbours of the selected page. Example: [confirm, referencing, progress] with
		/// referencing selected gives previous = confirm and next = progress.
		/// </summary>
		private void UpdatePageSequence(Boolean bInitialCall)
		{
			WizardPage[] visibleWizardPages = CalculateVisibleWizardPages();

			// assumption: our list of visible pages is not inconsistent.
			Debug.Assert((visibleWizardPages != null) && (visibleWizardPages.Length > 0));

			WizardPage currentPage;
			if (bInitialCall)
			{
				SelectPage(visibleWizardPages[0]);
				currentPage = visibleWizardPages[0];
			}
			else
				currentPage = GetSelectedPage();
			Debug.Assert(currentPage != null);

			// If the selected page is not visible for the new state, IndexOf returns -1, which
			// leaves _previousPage null and makes _nextPage the first visible page.
			Int32 currentPageIndex = Array.IndexOf<WizardPage>(visibleWizardPages, currentPage);
			Debug.Assert(currentPageIndex >= 0);

			_previousPage = null;
			if (currentPageIndex > 0)
				_previousPage = visibleWizardPages[currentPageIndex - 1];

			_nextPage = null;
			if (currentPageIndex < (visibleWizardPages.Length - 1))
				_nextPage = visibleWizardPages[currentPageIndex + 1];

			wizardControl.EnableBackButton = (_previousPage != null) ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableCancelButton = (_state == State.BeforeUninstall) ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
			wizardControl.EnableFinishButton = ((_state == State.DelayedUninstall) || (_state == State.AfterUninstallSuccess) || (_state == State.AfterUninstallFail)) ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableNextButton = (_nextPage != null) ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
		}

		private void SelectPage(WizardPage wizardPage)
		{
			// Uses the index in the full list of six designer pages, not in the visible list.
			wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
		}

		private WizardPage GetSelectedPage()
		{
			return (WizardPage)wizardControl.WizardPages[wizardControl.SelectedIndex];
		}

		/// <summary>
		/// In BeforeUninstall, confirm always comes first. The loop stops at the first context that
		/// has referencers or needs a restart; if no context does, the result is [confirm,
		/// progress].
		/// </summary>
		private WizardPage[] CalculateVisibleWizardPages()
		{
			switch (_state)
			{
				case State.BeforeUninstall:
					{
						List<WizardPage> wizardPages = new List<WizardPage>();
						wizardPages.Add(_confirmPage);
						foreach(IPackageInstallationContext c in _contexts)
						{
							var enhancedContext = c as IPackageInstallationContext9;
							IEnumerable<IPackageInstallationContext> referencingContexts = null;
							_idToReferencingContexts.TryGetValue(c.Package.Id, out referencingContexts);
							if(referencingContexts != null && referencingContexts.Any())
							{
								wizardPages.Add(_referencingPage);

								// The list view is cleared and refilled with "Name, Version"
								// entries each time pages are calculated, so it shows only the
								// referencers of the context that stopped the loop.
								referencingPackagesView.BeginUpdate();
								referencingPackagesView.Items.Clear();
								referencingPackagesView.Items.AddRange(
									referencingContexts.Select(c1 => new ListViewItem(c1.Package.Name.LocalizedString + ", " + c1.Package.Version.ToString())).ToArray());
								referencingPackagesView.EndUpdate();
							}
							// The restart path applies only when the dialog has an Owner; it
							// replaces the progress page with the delayed page, giving, for
							// example, [confirm, referencing, delayed].
							if (Owner != null && Common.PackagesRequireRestart(enhancedContext, referencingContexts.OfType<IPackageInstallationContext9>()))
							{
								wizardPages.Add(_delayedPage);
								return wizardPages.ToArray();
							}

							if(wizardPages.Contains(_referencingPage))
							{
								wizardPages.Add(_progressPage);
								return wizardPages.ToArray();
							}
						}

						wizardPages.Add(_progressPage);
						return wizardPages.ToArray();
					}
				case State.DuringUninstall:
					return new WizardPage[] {_progressPage};
				case State.DelayedUninstall:
					return new WizardPage[] { _delayedPage };
				case State.AfterUninstallSuccess:
					return new WizardPage[] {_completedPage};
				case State.AfterUninstallFail:
					return new WizardPage[] {_failedPage};
				default:
					Debug.Fail("Unknown state.");
					return null;
			}
		}
		#endregion // Navigation

		#region Automatic Uninstallation Setup

		/// <summary>
		/// The progress page clears its labels and enables the 500 ms timer, so the uninstall runs
		/// in a later tick rather than inside this callback. The completed page shows the restart
		/// label only if some uninstall reported NeedRestart.
		/// </summary>
		protected override void OnWizardPageEnter( WizardPage wp, WizardControl  wc )
		{
			base.OnWizardPageEnter( wp, wc );

			if ( wp == _progressPage )
			{
				_currentComponentLabel.Text	= string.Empty;
				_currentItemLabel.Text		= string.Empty;

				_startInstallationTimer.Enabled = true;
			}
			else if (wp == _delayedPage)
			{
				SaveContext();
			}
			else if ( wp == _completedPage )
			{
				_restartLabel.Visible = _bNeedRestart;
			}
		}

		#endregion	// Automatic Uninstallation Setup

		#region Installation Timer Handler

		#region Core Installation Code

		/// <summary>
		/// The timer is disabled first so the uninstall runs once. For each context, its
		/// referencing contexts are removed before the context itself. Success is ANDed through
		/// every call, so one failure makes the result false while later packages are still
		/// uninstalled; for example, A ok, B failed, C ok ends in AfterUninstallFail.
		/// </summary>
		private void _startInstallationTimer_Tick(object sender, EventArgs e)
		{
			_startInstallationTimer.Enabled = false;
			try
			{
				bool bSuccess = true;
				foreach (var context in _contexts)
				{
					// first uninstall all dependent packages
					IEnumerable<IPackageInstallationContext> referencingContexts = null;
					_idToReferencingContexts.TryGetValue(context.Package.Id, out referencingContexts);
					if (referencingContexts != null)
					{
						foreach (var c in referencingContexts)
						{
							bSuccess = UninstallContext(
								c,
								bSuccess);
						}
					}
					// now uninstall the actual package
					bSuccess = UninstallContext(
						context,
						bSuccess);
				}
				if (bSuccess)
					_state = State.AfterUninstallSuccess;
				else
					_state = State.AfterUninstallFail;
			}
			catch (Exception ex)
			{
				// An exception stops the remaining uninstalls, reports the message and selects the
				// failed page.
				APEnvironment.Engine.MessageService.Error(ex.Message);
				_state = State.AfterUninstallFail;
			}
			
			// Passing true selects the single page of the new state, since the progress page is
			// not in that list.
			UpdatePageSequence(true);
		}

		/// <summary>
		/// Returns true only when the earlier result was true and the engine no longer reports this
		/// package Id and version as installed. Engine exceptions propagate to the tick handler.
		/// </summary>
		private bool UninstallContext(IPackageInstallationContext context, bool bSuccess)
		{
			bool bNewSuccess = false;
			wizardControl.Title = String.Format(
				"{0} [{1}]",
				context.Package.Name.LocalizedString,
				context.Package.Version);

			try
			{
				context.ComponentProgress += OnComponentProgress;
				context.ItemProgress += OnItemProgress;
				// The UAC-aware path is used whenever the engine reports support for it; otherwise
				// the plain Uninstall is called.
				if (((IPackageEngine5)APEnvironment.PackageEngine).SupportsUAC())
				{
					APEnvironment.PackageEngine.UACAwareUninstall(context, true);
				}
				else
					APEnvironment.PackageEngine.Uninstall(context, true);
				_bNeedRestart = _bNeedRestart || context.NeedRestart;
				bNewSuccess = bSuccess && !APEnvironment.PackageEngine.IsPackageInstalled(context.Package.Id, context.Package.Version);
				
			}
			finally
			{
				// Handlers are removed even when the uninstall throws, so a context never keeps
				// updating this dialog.
				context.ComponentProgress -= OnComponentProgress;
				context.ItemProgress -= OnItemProgress;
			}

			return bNewSuccess;
		}

		/// <summary>
		/// On success, the state becomes DelayedUninstall, which enables Finish. Passing false
		/// keeps the delayed page selected rather than jumping to the first page.
		/// </summary>
		private void SaveContext()
		{
			try
			{
				foreach (var context in _contexts)
				{
					APEnvironment.DelayedPackageInstallationManager.SaveContextForDelayedInstallation(null, context, false);
				}
				_state = State.DelayedUninstall;
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				_state = State.AfterUninstallFail;
			}
			
			UpdatePageSequence(false);
		}

		#endregion	

		#region Event Handlers

		/// <summary>
		/// Maximum is set before Value because a ProgressBar rejects a Value outside its range.
		/// DoEvents repaints the page because the uninstall runs on the UI thread.
		/// </summary>
		private void OnComponentProgress(object sender, ComponentProgressEventArgs e)
		{
			_currentComponentLabel.Text	= e.CurrentComponent;
			_componentProgressBar.Minimum = 0;
			_componentProgressBar.Maximum = e.TotalComponents;
			_componentProgressBar.Value	= e.FinishedComponents;

			Application.DoEvents();
		}

		private void OnItemProgress(object sender, ItemProgressEventArgs e)
		{
			_currentComponentLabel.Text	= e.CurrentComponent;
			_currentItemLabel.Text		= e.CurrentItem;

			_itemProgressBar.Minimum = 0;
			_itemProgressBar.Maximum = e.TotalItems;
			_itemProgressBar.Value = e.FinishedItems;

			Application.DoEvents();
		}

		#endregion	// Event Handlers

		#endregion	// Installation Timer Handler

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the container also disposes the timer that was created with it.
			if( disposing && (components != null) )
				components.Dispose();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UninstallationWizardDialog));
			this._confirmPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._progressPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._itemProgressBar = new System.Windows.Forms.ProgressBar();
			this._currentItemLabel = new System.Windows.Forms.Label();
			this._currentComponentLabel = new System.Windows.Forms.Label();
			this._componentProgressBar = new System.Windows.Forms.ProgressBar();
			this._completedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._restartLabel = new System.Windows.Forms.Label();
			this._startInstallationTimer = new System.Windows.Forms.Timer(this.components);
			this._delayedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._failedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this.label2 = new System.Windows.Forms.Label();
			this._referencingPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this.referencingPackagesView = new System.Windows.Forms.ListView();
			this.label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			this._confirmPage.SuspendLayout();
			this._progressPage.SuspendLayout();
			this._completedPage.SuspendLayout();
			this._delayedPage.SuspendLayout();
			this._failedPage.SuspendLayout();
			this._referencingPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			this.wizardControl.Picture = Properties.Resources.Bmp_Maintain;
			this.wizardControl.SelectedIndex = 5;
			resources.ApplyResources(this.wizardControl, "wizardControl");
			this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
            this._confirmPage,
            this._progressPage,
            this._completedPage,
            this._delayedPage,
            this._failedPage,
            this._referencingPage});
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label8
			// 
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			// 
			// label4
			// 
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			// 
			// _confirmPage
			// 
			resources.ApplyResources(this._confirmPage, "_confirmPage");
			this._confirmPage.Controls.Add(label1);
			this._confirmPage.FullPage = false;
			this._confirmPage.Name = "_confirmPage";
			this._confirmPage.Selected = false;
			// 
			// _progressPage
			// 
			resources.ApplyResources(this._progressPage, "_progressPage");
			this._progressPage.Controls.Add(this._itemProgressBar);
			this._progressPage.Controls.Add(this._currentItemLabel);
			this._progressPage.Controls.Add(this._currentComponentLabel);
			this._progressPage.Controls.Add(this._componentProgressBar);
			this._progressPage.FullPage = false;
			this._progressPage.Name = "_progressPage";
			this._progressPage.Selected = false;
			// 
			// _itemProgressBar
			// 
			resources.ApplyResources(this._itemProgressBar, "_itemProgressBar");
			this._itemProgressBar.Name = "_itemProgressBar";
			// 
			// _currentItemLabel
			// 
			resources.ApplyResources(this._currentItemLabel, "_currentItemLabel");
			this._currentItemLabel.Name = "_currentItemLabel";
			// 
			// _currentComponentLabel
			// 
			resources.ApplyResources(this._currentComponentLabel, "_currentComponentLabel");
			this._currentComponentLabel.Name = "_currentComponentLabel";
			// 
			// _componentProgressBar
			// 
			resources.ApplyResources(this._componentProgressBar, "_componentProgressBar");
			this._componentProgressBar.Name = "_componentProgressBar";
			// 
			// _completedPage
			// 
			resources.ApplyResources(this._completedPage, "_completedPage");
			this._completedPage.Controls.Add(this._restartLabel);
			this._completedPage.Controls.Add(label8);
			this._completedPage.FullPage = false;
			this._completedPage.Name = "_completedPage";
			this._completedPage.Selected = false;
			// 
			// _restartLabel
			// 
			resources.ApplyResources(this._restartLabel, "_restartLabel");
			this._restartLabel.Name = "_restartLabel";
			// 
			// _startInstallationTimer
			// 
			this._startInstallationTimer.Interval = 500;
			this._startInstallationTimer.Tick += new System.EventHandler(this._startInstallationTimer_Tick);
			// 
			// _delayedPage
			// 
			resources.ApplyResources(this._delayedPage, "_delayedPage");
			this._delayedPage.Controls.Add(label4);
			this._delayedPage.FullPage = false;
			this._delayedPage.Name = "_delayedPage";
			this._delayedPage.Selected = false;
			// 
			// _failedPage
			// 
			resources.ApplyResources(this._failedPage, "_failedPage");
			this._failedPage.Controls.Add(this.label2);
			this._failedPage.FullPage = false;
			this._failedPage.Name = "_failedPage";
			this._failedPage.Selected = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _referencingPage
			// 
			resources.ApplyResources(this._referencingPage, "_referencingPage");
			this._referencingPage.Controls.Add(this.label3);
			this._referencingPage.Controls.Add(this.referencingPackagesView);
			this._referencingPage.FullPage = false;
			this._referencingPage.Name = "_referencingPage";
			// 
			// referencingPackagesView
			// 
			this.referencingPackagesView.HideSelection = false;
			resources.ApplyResources(this.referencingPackagesView, "referencingPackagesView");
			this.referencingPackagesView.MultiSelect = false;
			this.referencingPackagesView.Name = "referencingPackagesView";
			this.referencingPackagesView.UseCompatibleStateImageBehavior = false;
			this.referencingPackagesView.View = System.Windows.Forms.View.List;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UninstallationWizardDialog";
			this.ShowInTaskbar = false;
			this.TitleMode = PELTELOR.ElreVia.ControlsContrib.Forms.WizardDialog.TitleModes.Left;
			this._confirmPage.ResumeLayout(false);
			this._progressPage.ResumeLayout(false);
			this._completedPage.ResumeLayout(false);
			this._delayedPage.ResumeLayout(false);
			this._failedPage.ResumeLayout(false);
			this._failedPage.PerformLayout();
			this._referencingPage.ResumeLayout(false);
			this._referencingPage.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion		// Component Designer generated code

		/// <summary>
		/// Set by Initialize; empty or null makes OnLoad throw.
		/// </summary>
		private IPackageInstallationContext[] _contexts;

		/// <summary>
		/// ORed across every uninstalled context, including referencing ones.
		/// </summary>
		private Boolean _bNeedRestart = false;

		/// <summary>
		/// Recomputed by UpdatePageSequence; OnBackClick and OnNextClick select these instead of
		/// using the base navigation.
		/// </summary>
		private WizardPage _previousPage;
		private WizardPage _nextPage;

		/// <summary>
		/// Only chooses the initial state in Initialize.
		/// </summary>
		private Boolean _bAutomatic;
		private State _state;
	    /// <summary>
	    /// Maps a package Id to the contexts that deleting it affects; those contexts are
	    /// uninstalled before that package.
	    /// </summary>
	    private Dictionary<Guid, IEnumerable<IPackageInstallationContext>> _idToReferencingContexts;
	    private IContainer components;
	    private WizardPage _confirmPage;
	    private WizardPage _progressPage;
	    private ProgressBar _itemProgressBar;
	    private Label _currentItemLabel;
	    private Label _currentComponentLabel;
	    private ProgressBar _componentProgressBar;
	    private WizardPage _completedPage;
	    private Label _restartLabel;
	    private System.Windows.Forms.Timer _startInstallationTimer;
	    private WizardPage _delayedPage;
	    private WizardPage _failedPage;
	    private Label label2;
	    private WizardPage _referencingPage;
	    private ListView referencingPackagesView;
	    private Label label3;
	}
}
