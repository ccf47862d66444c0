using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Help;
using TD.SandBar;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    partial class PropertyControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyControl));
            this._panelDescription = new System.Windows.Forms.Panel();
            this._groupBoxDesciption = new System.Windows.Forms.GroupBox();
            this._labelDescription = new System.Windows.Forms.Label();
            this._toolBar = new TD.SandBar.ToolBar();
            this._filterMenuItem = new TD.SandBar.DropDownMenuItem();
            this._sortByMenuItem = new TD.SandBar.DropDownMenuItem();
            this._sortByTypeMenuItem = new TD.SandBar.MenuButtonItem();
            this._sortByNameMenuItem = new TD.SandBar.MenuButtonItem();
            this._sortOrderMenuItem = new TD.SandBar.DropDownMenuItem();
            this._sortAscendingMenuItem = new TD.SandBar.MenuButtonItem();
            this._sortDescendingMenuItem = new TD.SandBar.MenuButtonItem();
            this._expertButtonItem = new TD.SandBar.ButtonItem();
            this._treeTableView = new PELTELOR.ElreVia.PropertyView.Controls.TreeTableView();
            this._panelDescription.SuspendLayout();
            this._groupBoxDesciption.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelDescription
            // 
            this._panelDescription.Controls.Add(this._groupBoxDesciption);
            resources.ApplyResources(this._panelDescription, "_panelDescription");
            this._panelDescription.Name = "_panelDescription";
            // 
            // _groupBoxDesciption
            // 
            this._groupBoxDesciption.Controls.Add(this._labelDescription);
            resources.ApplyResources(this._groupBoxDesciption, "_groupBoxDesciption");
            this._groupBoxDesciption.Name = "_groupBoxDesciption";
            this._groupBoxDesciption.TabStop = false;
            // 
            // _labelDescription
            // 
            resources.ApplyResources(this._labelDescription, "_labelDescription");
            this._labelDescription.Name = "_labelDescription";
            // 
            // _toolBar
            // 
            this._toolBar.Guid = new System.Guid("37f86d71-d28e-48b0-923a-d41185de10f3");
            this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._filterMenuItem,
            this._sortByMenuItem,
            this._sortOrderMenuItem,
            this._expertButtonItem});
            resources.ApplyResources(this._toolBar, "_toolBar");
            this._toolBar.Name = "_toolBar";
            this._toolBar.Overflow = TD.SandBar.ToolBarOverflow.None;
            this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // _filterMenuItem
            // 
            this._filterMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_filterMenuItem.Icon")));
            resources.ApplyResources(this._filterMenuItem, "_filterMenuItem");
            // 
            // _sortByMenuItem
            // 
            this._sortByMenuItem.BeginGroup = true;
            this._sortByMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_sortByMenuItem.Icon")));
            this._sortByMenuItem.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._sortByTypeMenuItem,
            this._sortByNameMenuItem});
            resources.ApplyResources(this._sortByMenuItem, "_sortByMenuItem");
            this._sortByMenuItem.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.OnSortByMenuItemBeforePopup);
            // 
            // _sortByTypeMenuItem
            // 
            resources.ApplyResources(this._sortByTypeMenuItem, "_sortByTypeMenuItem");
            this._sortByTypeMenuItem.Activate += new System.EventHandler(this.OnSortByType);
            // 
            // _sortByNameMenuItem
            // 
            resources.ApplyResources(this._sortByNameMenuItem, "_sortByNameMenuItem");
            this._sortByNameMenuItem.Activate += new System.EventHandler(this.OnSortByName);
            // 
            // _sortOrderMenuItem
            // 
            this._sortOrderMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_sortOrderMenuItem.Icon")));
            this._sortOrderMenuItem.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._sortAscendingMenuItem,
            this._sortDescendingMenuItem});
            resources.ApplyResources(this._sortOrderMenuItem, "_sortOrderMenuItem");
            this._sortOrderMenuItem.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.OnSortOrderMenuItemBeforePopup);
            // 
            // _sortAscendingMenuItem
            // 
            resources.ApplyResources(this._sortAscendingMenuItem, "_sortAscendingMenuItem");
            this._sortAscendingMenuItem.Activate += new System.EventHandler(this.OnSortAscending);
            // 
            // _sortDescendingMenuItem
            // 
            resources.ApplyResources(this._sortDescendingMenuItem, "_sortDescendingMenuItem");
            this._sortDescendingMenuItem.Activate += new System.EventHandler(this.OnSortDescending);
            // 
            // _expertButtonItem
            // 
            this._expertButtonItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_expertButtonItem.Icon")));
            resources.ApplyResources(this._expertButtonItem, "_expertButtonItem");
            this._expertButtonItem.Activate += new System.EventHandler(this._expertButtonItem_Activate);
            // 
            // _treeTableView
            // 
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = true;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._treeTableView.AfterCollapse += new TreeTableViewEventHandler(this.OnTreeTableViewAfterCollapseOrExpand);
            this._treeTableView.AfterExpand += new TreeTableViewEventHandler(this.OnTreeTableViewAfterCollapseOrExpand);
            this._treeTableView.Scroll += new System.EventHandler(this.OnTreeTableViewScroll);
            this._treeTableView.SizeChanged += new System.EventHandler(this.OnTreeTableViewSizeChanged);
            this._treeTableView.Paint += new System.Windows.Forms.PaintEventHandler(this.OnTreeTableViewPaint);
            this._treeTableView.RightClicked += new TreeTableViewMouseEventHandler(this.OnRightClicked);
            this._treeTableView.DoubleClicked += OnDoubleClicked;
            // 
            // PropertyControl
            // 
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._toolBar);
            this.Controls.Add(this._panelDescription);
            resources.ApplyResources(this, "$this");
            this.Name = "PropertyControl";
            this._panelDescription.ResumeLayout(false);
            this._groupBoxDesciption.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region event-related methods

        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            DetermineAvailableHorizontalSpace();
            EnablePropertyNodes();
            UpdateColumnWidths();
        }

        private void OnTreeTableViewScroll(object sender, EventArgs e)
        {
            EnablePropertyNodes();
        }

        private void OnTreeTableViewAfterCollapseOrExpand(object sender, TreeTableViewEventArgs e)
        {
            EnablePropertyNodes();

            // Umbruch in PropertyView: Spaltenbreiten portionieren
            AdaptColumnWidths();
        }

        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            IPropertyNode[] nodes = GetSelectedNodes();

            _labelDescription.Text = string.Empty;
            if ((nodes != null) && (nodes.Length > 0))
            {
                IPropertyItem pi = nodes[0].PropertyItem;
                if (pi != null && pi.Description != null && pi.Description.Length > 0)
                {
                    _labelDescription.Text = pi.Description;
                }
            }
        }

        private void OnBtnShowAllCategoriesClick(Object sender, EventArgs args)
        {
            TD.SandBar.MenuButtonItem mb_Sender = sender as TD.SandBar.MenuButtonItem;

            // zeigt alle kategorien
            ShowAllCategories();
            mb_Sender.Checked = true;

        }

        private void OnSortByMenuItemBeforePopup(object sender, TD.SandBar.MenuPopupEventArgs args)
        {
            _sortByTypeMenuItem.Checked = SortByType;
            _sortByNameMenuItem.Checked = !SortByType;
        }

        private void OnSortOrderMenuItemBeforePopup(object sender, TD.SandBar.MenuPopupEventArgs args)
        {
            _sortAscendingMenuItem.Checked = SortAscending;
            _sortDescendingMenuItem.Checked = !SortAscending;
        }

        private String _stPrevCategory = String.Empty;
        private void ShowAllCategories() 
        {
            SortByCategory = "";
            LoadProperties(false);
            UpdateColumnWidths();
        }

        private void ShowPrevCategory()
        {
            SortByCategory = _stPrevCategory;
            LoadProperties(false);
            UpdateColumnWidths();
        }

        private void ResetCheckboxes()
        {
            //löscht check-vermerke
            foreach (MenuButtonItem item in AllCategoryItems)
                item.Checked = false;
        }

        private void SetCategoryCheckBox(string stCategory)
        {
            // sync setting
            foreach (MenuButtonItem item in AllCategoryItems)
                if (item.Text.Equals(stCategory) || (item.Text.Equals(PropertyControlStrings.PropertyControl_Show_AllCategories) && string.IsNullOrEmpty(stCategory)))
                {
                    item.Checked = true;
                }
                else item.Checked = false;
        
        }

        private void _expertButtonItem_Activate(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.SortByCategory))
            {
                ShowPrevCategory();
            }
            else
            {
                _stPrevCategory = this.SortByCategory;
                ShowAllCategories();
            }
        }

      
        private void OnTreeTableViewPaint(object sender, PaintEventArgs e)
        {
            if (IsVerticalScrollbarVisible() != _oldVerticalScrollbarVisible)
            {
                _oldVerticalScrollbarVisible = IsVerticalScrollbarVisible();
                AdaptColumnWidths();
            }
        }
        #endregion event-related methods
    }
}
