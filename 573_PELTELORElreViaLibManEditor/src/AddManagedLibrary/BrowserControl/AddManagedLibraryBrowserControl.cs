/*
 * Shows managed libraries in a tree table and lets the user switch between a category view, a flat
 * list view and a full-text search. The constructor adds the search box to the designer's tool
 * strip and builds one icon provider from every library, sorted by title. OnLoad, the search box
 * and both view buttons all go through UpdateFromToolStrip, which settles the button and search
 * state, builds or reuses a model and assigns it to the result view. The callbacks stored by
 * Initialize go into each model built afterwards. The designer's timer, selection and double-click
 * events are forwarded to the model or to the host.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	public partial class AddManagedLibraryBrowserControl : UserControl, IAddManagedLibraryBrowserControl
	{
		/// <summary>
		/// Tells UpdateFromToolStrip what triggered it; None restores the view buttons from the
		/// saved option, as OnLoad does.
		/// </summary>
		public enum ToolStripAction
		{
			None,
			FullTextSearch,
			CategoryView,
			ListView
		}
		
		private FilterCallback _filterCallback;
		private BlacklistCallback _blacklistCallback;
		private readonly ToolStripSpringTextBox _fullTextSearchTextBox;
		/// <summary>
		/// Re-entrancy guard for UpdateFromToolStrip, set only while it runs.
		/// </summary>
		private bool _updatingFromToolStrip;
		/// <summary>
		/// Stays false until the first rebuild computes default widths; after that, the user's
		/// current column widths carry over to every new model.
		/// </summary>
		private bool _adjustedColumnWidths;
		/// <summary>
		/// Created once in the constructor and disposed in OnHandleDestroyed; only the list view
		/// model receives it.
		/// </summary>
		private readonly LibraryIconProvider _iconProvider;		

		/// <summary>
		/// Handed to the full-text search model when that model is created; it is null unless the
		/// host sets it first.
		/// </summary>
		internal Form Owner
		{
			get;
			set;
		}
		
		public AddManagedLibraryBrowserControl()
		{
			InitializeComponent();
			
			_fullTextSearchTextBox = new ToolStripSpringTextBox();
			_fullTextSearchTextBox.CueBannerText = Strings.SearchCue;
			_fullTextSearchTextBox.TextChanged += OnFullTextSearchTextBoxTextChanged;
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
			// Index 0 places the search box before the designer's view buttons and separator.
			_toolStrip.Items.Insert(0, _fullTextSearchTextBox);
			IManagedLibrary[] libs = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).OrderBy(lib => lib.Title).ToArray();
			_iconProvider = new LibraryIconProvider(libs);
		}
		
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			_iconProvider?.Dispose();
		}
		
		public void Initialize(FilterCallback filterCallback, BlacklistCallback blacklistCallback)
		{
			_filterCallback = filterCallback;
			_blacklistCallback = blacklistCallback;
		}
		
		/// <summary>
		/// Skips selected nodes whose model node is not an AbstractLibraryBrowserTreeTableNode or
		/// has no LibraryDisplayName; result is never null, and the method returns false when the
		/// list is empty.
		/// </summary>
		public bool GetSelection(out System.Collections.Generic.IEnumerable<SelectionInfo> result)
		{
			System.Collections.Generic.List<SelectionInfo> list = new System.Collections.Generic.List<SelectionInfo>();
			foreach (TreeTableViewNode node in _resultView.SelectedNodes)
			{
				AbstractLibraryBrowserTreeTableNode modelNode = _resultView.GetModelNode(node) as AbstractLibraryBrowserTreeTableNode;
				if (modelNode != null && modelNode.LibraryDisplayName != null)
				{
					list.Add(new SelectionInfo(modelNode.LibraryDisplayName, modelNode.ObjectGuid));
				}
			}
			
			result = list;
			return result.Any();
		}
		
		public event EventHandler SelectionChanged;
		public event EventHandler ItemDoubleClick;
		
		protected override void OnLoad(EventArgs e)
		{	
			base.OnLoad(e);
			UpdateFromToolStrip(ToolStripAction.None);
		}
		
		/// <summary>
		/// Clearing or setting the search text here raises TextChanged, which calls back into this
		/// method; the guard makes that nested call return at once.
		/// </summary>
		public void UpdateFromToolStrip(ToolStripAction action)
		{
			// Prevent recursion because e.g. when performing a full-text search, the list view is automatically selected
			// (via TextChanged), which then leads to clearing the full-text search text box (via CheckedChanged)
			if (_updatingFromToolStrip)
			{
				return;
			}
			
			// In the designer no model is built and no option is read.
			if(this.DesignMode)
			{
				return;
			}
			
			try
			{
				_updatingFromToolStrip = true;
				
				// Handle conflicts between state of active tool etc.
				switch (action)
				{
					// Clears the search text and checks whichever view button the saved option
					// names.
					case ToolStripAction.None:
						_fullTextSearchTextBox.Text = string.Empty;
						_categoryViewButton.Checked = !OptionsHelper.LibraryBrowser2ListView;
						_listViewButton.Checked = OptionsHelper.LibraryBrowser2ListView;
						break;
						
					// While the search text is not blank, both view buttons are unchecked. When it
					// becomes blank, the saved option, which this case never changes, checks one
					// button again.
					case ToolStripAction.FullTextSearch:
						_categoryViewButton.Checked = !OptionsHelper.LibraryBrowser2ListView && string.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text);
						_listViewButton.Checked = OptionsHelper.LibraryBrowser2ListView && string.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text);
						break;
						
					// An explicit view click clears the search and saves the choice.
					case ToolStripAction.CategoryView:
						_fullTextSearchTextBox.Text = string.Empty;
						OptionsHelper.LibraryBrowser2ListView = false;
						_categoryViewButton.Checked = true;
						_listViewButton.Checked = false;
						break;
					
					case ToolStripAction.ListView:
						_fullTextSearchTextBox.Text = string.Empty;
						OptionsHelper.LibraryBrowser2ListView = true;
						_categoryViewButton.Checked = false;
						_listViewButton.Checked = true;
						break;
					
					default:
						break;
				}
				
				// Re-use column width for later views to "stabilize" columns
				int libraryColumnWidth, companyColumnWidth;
				
				if (_adjustedColumnWidths)
				{
					libraryColumnWidth = _resultView.Columns[0].Width;
					companyColumnWidth = _resultView.Columns[1].Width;
				}
				else
				{
					// Example: view width 600 and scroll bar width 17 leave 583 pixels; 2 * 583 /
					// 3 = 388 minus 2 gives 386 for the library column, and 583 / 3 = 194 minus 2
					// gives 192 for the company column.
					libraryColumnWidth = 2 * (_resultView.Width - SystemInformation.VerticalScrollBarWidth) / 3 - 2;
					companyColumnWidth = (_resultView.Width - SystemInformation.VerticalScrollBarWidth) / 3 - 2;
					
					_adjustedColumnWidths = true;
				}
				
				try
				{
					this.Cursor = Cursors.WaitCursor;
					_resultView.BeginUpdate();
					
					AbstractLibraryBrowserTreeTableModel resultModel;
					
					if (string.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text))
					{
						if (_listViewButton.Checked)
						{
							resultModel = new ListViewLibraryBrowserTreeTableModel(_iconProvider, _filterCallback, _blacklistCallback, BeginUpdate, EndUpdate);
						}
						else
						{
							resultModel = new CategoryViewLibraryBrowserTreeTableModel(_filterCallback, _blacklistCallback, BeginUpdate, EndUpdate);
						}
					}
					else
					{
						// The current full-text search model is reused when there is one, so each
						// keystroke only sets a new search string instead of building a new model.
						var fullTextSearchModel = _resultView.Model as FullTextSearchLibraryBrowserTreeTableModel;
						
						if (fullTextSearchModel == null)
						{
							fullTextSearchModel = new FullTextSearchLibraryBrowserTreeTableModel(Owner, _filterCallback, _blacklistCallback, BeginUpdate, EndUpdate);
						}
						
						resultModel = fullTextSearchModel;
						fullTextSearchModel.SetSearchString(_fullTextSearchTextBox.Text);
					}
					
					resultModel.SetHighlightText(_fullTextSearchTextBox.Text);
					_resultView.Model = resultModel;
				}
				finally
				{
					// Applied after the new model is assigned, so each new model keeps the widths
					// chosen above.
					_resultView.Columns[0].Width = libraryColumnWidth;
					_resultView.Columns[1].Width = companyColumnWidth;
					
					_resultView.EndUpdate();
					this.Cursor = Cursors.Default;
				}
			}
			finally
			{
				_updatingFromToolStrip = false;
			}
		}
		
		/// <summary>
		/// Passed to the models so that their own long updates use the same wait cursor and redraw
		/// suspension.
		/// </summary>
		private void BeginUpdate()
		{
			this.Cursor = Cursors.WaitCursor;
			_resultView.BeginUpdate();
		}
		
		private void EndUpdate()
		{
			_resultView.EndUpdate();
			this.Cursor = Cursors.Default;
		}
		
		private void OnFullTextSearchTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.FullTextSearch);
		}
		
		private void OnListViewButtonClick(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.ListView);
		}
		
		private void OnCategoryViewButtonClick(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.CategoryView);
		}
		
		/// <summary>
		/// Runs on every timer tick for the current model; the list view model limits its work to
		/// about once a second.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			var model = _resultView.Model as AbstractLibraryBrowserTreeTableModel;
			if (model != null)
			{
				model.HandleTimerTick();
			}
		}
		
		private void OnResultViewSelectionChanged(object sender, EventArgs e)
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
		
		private void OnResultViewDoubleClick(object sender, EventArgs e)
		{
			ItemDoubleClick?.Invoke(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			var model = _resultView.Model as AbstractLibraryBrowserTreeTableModel;
			model?.Cancel();
		}
	}
}
