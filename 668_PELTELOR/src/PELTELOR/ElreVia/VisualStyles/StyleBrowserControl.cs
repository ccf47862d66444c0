/*
 * Shows a tree of visualization styles backed by a StyleBrowserModel, with a company drop-down and
 * check boxes for expert mode and localized names. Initialize must run first: it builds the model,
 * fills the company list, restores or defaults the settings and refills the model once. After
 * that, any change of company or check box calls DoRefill, which rebuilds the model and saves the
 * settings under the persistency key. In select mode the tree acts like a menu: the 250 ms timer
 * expands the picked node and collapses its siblings once the mouse is released. Callers read the
 * selection, or all displayed styles, as parallel arrays of styles and their repository sources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
	public partial class StyleBrowserControl : UserControl
	{
		#region Fields
		/// <summary>
		/// Select mode hides lines and plus/minus signs, turns on menu-like expansion and makes
		/// GetSelectedStyles throw.
		/// </summary>
		private bool _bSelectMode;
		/// <summary>
		/// Key under which OptionsHelper reads and writes the filter settings; Guid.Empty means
		/// nothing is restored or saved.
		/// </summary>
		private Guid _persistencyKey;
		/// <summary>
		/// Source passed to every model refill; null lets the model read every source of the
		/// repository.
		/// </summary>
		private IRepositorySource _repositoryFilter;
		/// <summary>
		/// Cached result of GetSelectedStyles, parallel to _selectedRepositories; set to null on
		/// every selection change and refill so the next call rebuilds it.
		/// </summary>
		private IVisualizationStyleIdentification[] _selectedStyles;
		private IRepositorySource[] _selectedRepositories;
		
		private StyleBrowserModel _model;
		/// <summary>
		/// Set by a selection change in select mode and cleared by the timer once it has rearranged
		/// the tree.
		/// </summary>
		private bool _bMenulikeSelectionPending;
		/// <summary>
		/// True while Initialize restores the check boxes and combo box, so their change handlers
		/// do not each start a refill.
		/// </summary>
		private bool _bDuringLoad = false;

		/// <summary>
		/// Text of the first combo box entry, which stands for no company filter; it stays null if
		/// the resource lookup in the static constructor throws.
		/// </summary>
		private static readonly String ALL_COMPANIES;
		#endregion

		#region "Construction"

		static StyleBrowserControl()
		{
			try
			{
				ALL_COMPANIES = Resources.Strings.AllCompanies;
			}
			catch
			{
				// In case resource cannot be loaded. This is possible if the duplicate VisualStyles DLL is loaded, which later collides when the
				// UI assemblies are loaded.
			}
		}
		public StyleBrowserControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Members

		/// <summary>
		/// Must run before any other member is used, since _model is created here. The first Refill
		/// runs without a company filter only to learn the company names; the combo box then holds
		/// ALL_COMPANIES at index 0 and the sorted names after it.
		/// </summary>
		internal void Initialize(IVisualizationStylesRepository repository, bool bSelectMode, bool bEnableSimpleMode, Guid persistencyKey)
		{
			_bSelectMode = bSelectMode;
			_persistencyKey = persistencyKey;
			_ttvStyles.MultiSelect = !_bSelectMode || !_expertModeCheckBox.Checked;
			_ttvStyles.ShowLines = !_bSelectMode;
			_ttvStyles.ShowPlusMinus = !_bSelectMode;
			_ttvStyles.ShowRootLines = !_bSelectMode;

			// Versions are left out of the rendered text only in select mode with simplified
			// styles handling on.
			_model = new StyleBrowserModel(repository, _bSelectMode, _bSelectMode && Common.EnableSimplifiedStylesHandling);
			_model.AttachToEvents();

			// Fill Company combobox
			string[] astCompanies = _model.Refill(_repositoryFilter, null, _expertModeCheckBox.Checked, _localizedNamesCheckbox.Checked);
			Array.Sort(astCompanies);
			_companyComboBox.Items.Add(ALL_COMPANIES);
			foreach(string stCompany in astCompanies)
			{
				_companyComboBox.Items.Add(stCompany);
			}

			// Restore settings
			try
			{
				_bDuringLoad = true;

				if (persistencyKey != Guid.Empty)
				{
					// Restore from options
					_expertModeCheckBox.Checked = OptionsHelper.GetExpertMode(persistencyKey);
					_localizedNamesCheckbox.Checked = OptionsHelper.GetDisplayLocalizedNames(persistencyKey);

					string stCompanyFilter = OptionsHelper.GetCompanyFilter(persistencyKey);
					// astCompanies is sorted like the combo box entries, offset by one for
					// ALL_COMPANIES. Example: a stored filter not in the list gives IndexOf -1, so
					// index 0 selects all companies; a company at array index 1 becomes combo
					// index 2.
					int nIndex = Array.IndexOf(astCompanies, stCompanyFilter);
					_companyComboBox.SelectedIndex = nIndex + 1;
				}
				else
				{
					// Set defaults
					_expertModeCheckBox.Checked = false;
					_localizedNamesCheckbox.Checked = true;
					_companyComboBox.SelectedIndex = 0;
				}
				
			}
			finally
			{
				_bDuringLoad = false;
			}

			// A single refill for all restored settings, since the handlers were muted while they
			// were set.
			DoRefill();

			_ttvStyles.Model = _model;

			// _bDuringLoad is already false here, so a Checked value that really changes raises
			// CheckedChanged, which refills the model again and saves the new mode.
			if (!bEnableSimpleMode)
			{
				_expertModeCheckBox.Checked = true;
				_expertModeCheckBox.Visible = false;
			}

			if (_bSelectMode && Common.EnableSimplifiedStylesHandling)
			{
				_expertModeCheckBox.Checked = false;
				_expertModeCheckBox.Visible = false;
			}
		}

		/// <summary>
		/// The two arrays have equal length, index i of one belonging to index i of the other. They
		/// are cached and returned as they are until the selection or the model changes.
		/// </summary>
		public void GetSelectedStyles(out IVisualizationStyleIdentification[] styles, out IRepositorySource[] repositories)
		{
			if (_bSelectMode)
			{
				throw new InvalidOperationException("This method only works if SelectMode is switched off");
			}

			if (_selectedStyles == null || _selectedRepositories == null)
			{
				List<IVisualizationStyleIdentification> stylesResult = new List<IVisualizationStyleIdentification>();
				List<IRepositorySource> repositoriesResult = new List<IRepositorySource>();

				// Only selected nodes backed by a StyleVersionNode or StyleNameVersionCompanyNode
				// add an entry; other node kinds are skipped.
				foreach(TreeTableViewNode node in (TreeTableViewNodeCollection)_ttvStyles.SelectedNodes)
				{
					StyleVersionNode svn;
					StyleNameVersionCompanyNode snvcn;
					
					if ((svn = _ttvStyles.GetModelNode(node) as StyleVersionNode) != null)
					{
						stylesResult.Add(svn.Style);
						repositoriesResult.Add(svn.Repository);
					}
					else if ((snvcn = _ttvStyles.GetModelNode(node) as StyleNameVersionCompanyNode) != null)
					{
						stylesResult.Add(snvcn.Style);
						repositoriesResult.Add(snvcn.Repository);
					}
				}

				_selectedStyles = stylesResult.ToArray();
				_selectedRepositories = repositoriesResult.ToArray();
			}

			styles = _selectedStyles ;
			repositories = _selectedRepositories;
		}

		/// <summary>
		/// Matches nodes by DisplayName, using the collector that fits the current expert mode.
		/// Each match is selected, focused and scrolled into view, so with several matches the last
		/// one visited keeps focus.
		/// </summary>
		public void SetSelectedStyles(IEnumerable<IVisualizationStyleIdentification> styles, IEnumerable<IRepositorySource> repositories, bool bFocus)
		{
			try
			{
				_ttvStyles.BeginUpdate();

				_ttvStyles.DeselectAll();

				// Dictionary used as a set of the wanted display names; duplicate names fold into
				// one key.
				Dictionary<String, object> names = new Dictionary<string, object>();
				foreach(IVisualizationStyleIdentification style in styles)
				{
					names[style.DisplayName] = null;
				}
 
				if (_expertModeCheckBox.Checked)
				{
					Dictionary<TreeTableViewNode, StyleVersionNode> all = new Dictionary<TreeTableViewNode,StyleVersionNode>();
					CollectStyleVersionNodes(_ttvStyles.Nodes, all);

					foreach(KeyValuePair<TreeTableViewNode, StyleVersionNode> kvp in all)
					{
						if (kvp.Value.Style != null)
						{
							if (names.ContainsKey(kvp.Value.Style.DisplayName))
							{
								kvp.Key.Selected = true;
								kvp.Key.Focus(0);
								kvp.Key.EnsureVisible(0);
							}
						}
					}
				}
				else
				{
					Dictionary<TreeTableViewNode, StyleNameVersionCompanyNode> all = new Dictionary<TreeTableViewNode, StyleNameVersionCompanyNode>();
					CollectStyleNameCompanyVersionNodes(_ttvStyles.Nodes, all);

					foreach(KeyValuePair<TreeTableViewNode, StyleNameVersionCompanyNode> kvp in all)
					{
						if (kvp.Value.Style != null)
						{
							if (names.ContainsKey(kvp.Value.Style.DisplayName))
							{
								kvp.Key.Selected = true;
								kvp.Key.Focus(0);
								kvp.Key.EnsureVisible(0);
							}
						}
					}
				}
			}
			finally
			{
				_ttvStyles.EndUpdate();
			}

			if (bFocus)
			{
				_ttvStyles.Focus();
			}
		}

		/// <summary>
		/// Returns every style and repository pair in the tree, walked with the same collectors as
		/// SetSelectedStyles; nodes lacking either value are left out.
		/// </summary>
		public void GetDisplayedStyles(out IVisualizationStyleIdentification[] styles, out IRepositorySource[] repositories)
		{
			try
			{
				_ttvStyles.BeginUpdate();

				List<IVisualizationStyleIdentification> stylesResult = new List<IVisualizationStyleIdentification>();
				List<IRepositorySource> repositoriesResult = new List<IRepositorySource>();

				if (_expertModeCheckBox.Checked)
				{
					Dictionary<TreeTableViewNode, StyleVersionNode> all = new Dictionary<TreeTableViewNode, StyleVersionNode>();
					CollectStyleVersionNodes(_ttvStyles.Nodes, all);

					foreach(StyleVersionNode svn in all.Values)
					{
						if (svn.Style != null && svn.Repository != null)
						{
							stylesResult.Add(svn.Style);
							repositoriesResult.Add(svn.Repository);
						}
					}
				}
				else
				{
					Dictionary<TreeTableViewNode, StyleNameVersionCompanyNode> all = new Dictionary<TreeTableViewNode, StyleNameVersionCompanyNode>();
					CollectStyleNameCompanyVersionNodes(_ttvStyles.Nodes, all);
					foreach(StyleNameVersionCompanyNode snvc in all.Values)
					{
						if (snvc.Style != null && snvc.Repository != null)
						{
							stylesResult.Add(snvc.Style);
							repositoriesResult.Add(snvc.Repository);
						}
					}
				}

				styles = stylesResult.ToArray();
				repositories = repositoriesResult.ToArray();
			}
			finally
			{
				_ttvStyles.EndUpdate();
			}
		}

		/// <summary>
		/// Depth-first walk that records each StyleVersionNode behind a view node. Each node is
		/// expanded before its children are visited, and the finally collapses it again unless it
		/// was expanded before, so the user's expansion state survives even if the walk throws.
		/// </summary>
		private void CollectStyleVersionNodes(TreeTableViewNodeCollection coll, Dictionary<TreeTableViewNode, StyleVersionNode> dictToFill)
		{
			foreach(TreeTableViewNode ttvn in coll)
			{
				bool bExpandedBefore = ttvn.Expanded;
				try
				{
					ttvn.Expand();

					StyleVersionNode svn;
					if ((svn = _ttvStyles.GetModelNode(ttvn) as StyleVersionNode) != null)
					{
						dictToFill[ttvn] = svn;
					}

					CollectStyleVersionNodes(ttvn.Nodes, dictToFill);
				}
				finally
				{
					if (!bExpandedBefore)
					{
						ttvn.Collapse();
					}
				}
			}
		}

		/// <summary>
		/// Same walk as CollectStyleVersionNodes, collecting the StyleNameVersionCompanyNode
		/// entries of the non-expert tree.
		/// </summary>
		private void CollectStyleNameCompanyVersionNodes(TreeTableViewNodeCollection coll, Dictionary<TreeTableViewNode, StyleNameVersionCompanyNode> dictToFill)
		{
			foreach(TreeTableViewNode ttvn in coll)
			{
				bool bExpandedBefore = ttvn.Expanded;
				try
				{
					ttvn.Expand();

					StyleNameVersionCompanyNode svn;
					if ((svn = _ttvStyles.GetModelNode(ttvn) as StyleNameVersionCompanyNode) != null)
					{
						dictToFill[ttvn] = svn;
					}

					CollectStyleNameCompanyVersionNodes(ttvn.Nodes, dictToFill);
				}
				finally
				{
					if (!bExpandedBefore)
					{
						ttvn.Collapse();
					}
				}
			}
		}
		
		public void SetRepositoryFilter(IRepositorySource repositoryFilter)
		{
			_repositoryFilter = repositoryFilter;
			DoRefill();
		}

		public event EventHandler SelectionChanged;

		/// <summary>
		/// Forwarded to the model, which counts nested calls and queues installed styles until
		/// ResumeUpdate.
		/// </summary>
		public void SuspendUpdate()
		{
			_model.SuspendUpdate();
		}

		public void ResumeUpdate()
		{
			_model.ResumeUpdate();
		}

		public event EventHandler ListDoubleClick;
		#endregion

		#region Protected Members

		/// <summary>
		/// Unsubscribes the model from repository install and uninstall events when the window
		/// handle goes away; _model is still null if Initialize never ran.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			if (_model != null)
			{
				_model.DetachFromEvents();
			}
		}

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, e);
			}
		}
		protected virtual void OnListDoubleClick(EventArgs e)
		{
			if (ListDoubleClick != null)
			{
				ListDoubleClick(this, e);
			}
		}

		#endregion

		/// <summary>
		/// Rebuilds the model from the current combo box and check box values and saves them.
		/// Returns early in the designer and does nothing while no company is selected. Both
		/// selection caches are dropped first because the refill replaces the tree nodes.
		/// </summary>
		private void DoRefill()
		{
			if (DesignMode)
			{
				return;
			}

			_selectedRepositories = null;
			_selectedStyles = null;

			if (_companyComboBox.SelectedItem != null)
			{
				try
				{
					Cursor = Cursors.WaitCursor;

					string stCompanyFilter = _companyComboBox.SelectedItem.ToString();
					// ALL_COMPANIES maps to null, which tells the model to skip its company
					// filter.
					if (stCompanyFilter == ALL_COMPANIES)
					{
						stCompanyFilter = null;
					}
					_model.Refill(_repositoryFilter, stCompanyFilter, _expertModeCheckBox.Checked, _localizedNamesCheckbox.Checked);

					// Save settings
					if (_persistencyKey != Guid.Empty)
					{
						OptionsHelper.SetCompanyFilter(_persistencyKey, stCompanyFilter);
						OptionsHelper.SetExpertMode(_persistencyKey, _expertModeCheckBox.Checked);
						OptionsHelper.SetDisplayLocalizedNames(_persistencyKey, _localizedNamesCheckbox.Checked);
					}
				}
				finally
				{
					// Restored in finally so a failing refill does not leave the wait cursor
					// showing.
					Cursor = Cursors.Default;
				}
			}
		}

		private void _companyComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bDuringLoad)
			{
				DoRefill();
			}
		}

		/// <summary>
		/// In select mode this also marks the tree for rearranging on the next timer tick.
		/// </summary>
		private void _ttvStyles_SelectionChanged(object sender, EventArgs e)
		{
			if (_bSelectMode)
			{
				_bMenulikeSelectionPending = true;
			}

			_selectedStyles = null;
			_selectedRepositories = null;
			OnSelectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// In select mode, after a selection change, waits until no mouse button is down. It then
		/// collapses the selected node's siblings, or all root nodes if it has no parent, and
		/// expands the node. It scrolls first to the last child and then to the node itself, so as
		/// many children as fit are shown with the node still on screen.
		/// </summary>
		private void _timer_Tick(object sender, EventArgs e)
		{
			if (_bSelectMode && _bMenulikeSelectionPending)
			{
				// Do nothing while the mouse button is pressed
				if (Control.MouseButtons != MouseButtons.None)
				{
					return;
				}

				try
				{
					_ttvStyles.BeginUpdate();
					// Only the first selected node is used.
					TreeTableViewNode ttvnSelected = ((TreeTableViewNodeCollection)_ttvStyles.SelectedNodes).Count > 0 ? ((TreeTableViewNodeCollection)_ttvStyles.SelectedNodes)[0] : null;
					if (ttvnSelected != null)
					{
						foreach(TreeTableViewNode ttvn in (ttvnSelected.Parent != null) ? ttvnSelected.Parent.Nodes : _ttvStyles.Nodes )
						{
							ttvn.CollapseAll();
						}
						ttvnSelected.Expand();	// Expand selected node
						TreeTableViewNode ttvnLast = ttvnSelected.Nodes.Count > 0 ? ttvnSelected.Nodes[ttvnSelected.Nodes.Count - 1] : null;
						if (ttvnLast != null)
						{
							ttvnLast.EnsureVisible(0);			// Scroll to last child of selected node
						}
						ttvnSelected.EnsureVisible(0);		// Scroll to selected node
					}

					// While a button is held the early return leaves the flag set, so a later tick
					// tries again.
					_bMenulikeSelectionPending = false;
				}
				finally
				{
					_ttvStyles.EndUpdate();
				}
			}
		}

		private void _expertModeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringLoad)
			{
				DoRefill();
			}
		}

		private void _ttvStyles_DoubleClick(object sender, EventArgs e)
		{
			OnListDoubleClick(EventArgs.Empty);
		}

		private void _localizedNamesCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bDuringLoad)
			{
				DoRefill();
			}
		}
	}
}
