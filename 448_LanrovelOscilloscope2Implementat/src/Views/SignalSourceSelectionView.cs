/*
 * A WinForms control that lets the user pick one signal source from several collections. Each
 * collection gets a tab with a grid of name, function-block name, unit and number type, plus a
 * folder tree beside it when the collection has a menu. Picking a tree node narrows the rows to
 * that node's addresses. Assigning SignalSources builds every tab. The Reload methods refill only
 * the selected tab's grid, applying a used-function-block filter and a free-text search filter.
 * The control keeps its parent popup dialog told whether commit or reload is possible, persists
 * column widths through DialogSettings, and packs filter, selection and sort into a memento.
 */
#region Namespace References

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using IPopupDialog = Lanrovel.Engineering.Oscilloscope.Contracts.View.IPopupDialog;

#endregion

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public sealed partial class SignalSourceSelectionView : UserControl, ISignalSourceSelectionView, IPopupDialogView, IView, IMementoView
    {
        #region Constructors and Destructors

        /// <summary>
        /// ToolBase must be stored before anything else, since the rest of the constructor reads
        /// the frame adapter and device facade through it.
        /// </summary>
        public SignalSourceSelectionView(Engineering.Oscilloscope.Contracts.IToolBase toolBase)
        {
            ToolBase = toolBase;
            InitializeComponent();

            // The tree image list must end up with the closed-folder icon at index 0 and the
            // open-folder icon at index 1, because ConvertMenu assigns those indices. The frame's
            // resource provider supplies them when present; otherwise the view's own resources do.
            var resourceProvider = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ResourceProvider;
            if (resourceProvider != null)
            {
                ImageList.Images.Add(resourceProvider.FolderClosed16X16);
                ImageList.Images.Add(resourceProvider.FolderOpen16X16);
            }
            else
            {
                ImageList.Images.Add(ViewResources.folderDisabledClosed16x16);
                ImageList.Images.Add(ViewResources.open_16x16);
            }

            // The designer-set text of the search box becomes the hint text. Every later filter
            // check treats a box equal to this text as having no search filter, so the box must
            // still hold its initial text at this point.
            _searchHintText = SearchInputTextBox.Text;
            _searchHintTextFont = SearchInputTextBox.Font;
            // A regular-style copy of the hint font is shown while the user types. Both fonts are
            // released in Dispose.
            _searchInputTextFont = new Font(SearchInputTextBox.Font, FontStyle.Regular);

            // The used-function-block filter only appears when the facade offers function-block
            // access. It stays disabled until the background worker has delivered the used ids.
            UsedFunctionBlocksFilterCheckBox.Visible = ToolBase.DeviceFacade is IFunctionBlockAccess;
            UsedFunctionBlocksFilterCheckBox.Enabled = false;

            // The button for loading external signal source files appears only when the facade
            // says such loading is supported.
            ExternalSignalSourcesLoadButton.Visible = ToolBase.DeviceFacade.IsExternalSignalSourceFileLoadSupported;

            // Without function-block access there is nothing to fetch, so the worker is never
            // started. _usedFunctionsBlockList then stays null, and every filter test lets rows
            // through.
            if (!UsedFunctionBlocksFilterCheckBox.Visible) return;

            // The handlers are attached here and detached either on completion or in Close. A run
            // that finishes after Close therefore no longer reaches back into this control.
            _backgroundWorker.DoWork += backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.WorkerSupportsCancellation = true;
            // The facade goes in as the worker argument, so DoWork reads it from the event args
            // instead of from the control's state.
            _backgroundWorker.RunWorkerAsync(ToolBase.DeviceFacade);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on a thread-pool thread. It only queries UsedFunctionBlockIds and leaves Result
        /// null when the argument is not an IFunctionBlockAccess.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is IFunctionBlockAccess functionBlockAccess)
                e.Result = functionBlockAccess.UsedFunctionBlockIds;
        }

        /// <summary>
        /// BackgroundWorker raises this on the context of the thread that started it, so touching
        /// controls is fine here. The worker runs once, so both handlers are removed first.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _backgroundWorker.DoWork -= backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;

            // The id list is kept only when the run had no error, was not cancelled, and produced
            // a ReadOnlyCollection<int>. In every other case the list stays null and the filter
            // has no effect.
            if (e.Error == null && !e.Cancelled && e.Result is ReadOnlyCollection<int> usedFunctionsBlockList)
                _usedFunctionsBlockList = usedFunctionsBlockList;

            // The checkbox is enabled even after a failed fetch. The current grid is then
            // refetched so a checked filter takes effect with the ids now known.
            UsedFunctionBlocksFilterCheckBox.Enabled = true;
            ReloadDataGridView();
        }

        #endregion

        #region ISignalSourceSelectionView Implementation

        /// <summary>
        /// The tab structure follows whatever is assigned here. RefreshView, the manufacturer-mode
        /// key sequence and the external-file handlers all rebuild by assigning to this property.
        /// </summary>
        public IEnumerable<ISignalSourceCollection> SignalSources
        {
            get { return _signalSources; }

            set
            {
                // Only the rows of the designer grid are cleared. Grids on earlier tabs go away
                // with their pages below.
                SignalSourcesDataGridView.Rows.Clear();
                // The value is stored even when it is null. A null assignment returns right after,
                // so the old tabs stay on screen while the stored collections are cleared.
                _signalSources = value;
                // The frame option is read once, before the loop, and decides for every external
                // collection whether it gets a tab.
                var isExternalSymbolFileLoadOptionActive = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                                                                   .IsExternalSymbolFileLoadOptionActive;

                if (value == null) return;

                // Each old grid's event handlers are unhooked before the pages are cleared, so
                // removed grids cannot raise selection or key events into this control. Pages
                // whose Tag is not a grid, such as the designer page, are skipped.
                foreach (var item in SignalSourceCollectionsTabControl.TabPages)
                {
                    if (((TabPage)item).Tag is DataGridView dataGridView) UnregisterDataGridView(dataGridView);
                }

                SignalSourceCollectionsTabControl.TabPages.Clear();

                // Each collection yields at most one tab, in enumeration order. The grid is stored
                // in TabPage.Tag, and the collection in the grid's Tag.
                foreach (var signalSourceCollection in _signalSources)
                {
                    var tabPageTitle = signalSourceCollection.DisplayName;
                    IExternalSignalSourceCollection externalSignalSourceCollection =
                        signalSourceCollection as IExternalSignalSourceCollection;
                    if (externalSignalSourceCollection != null)
                    {
                        // An external collection gets no tab at all unless the frame's external
                        // symbol file load option is active.
                        if (!isExternalSymbolFileLoadOptionActive) continue;

                        // The title is the file name without folder and extension, trimmed and cut
                        // to 16 characters plus an ellipsis. For example, a file named
                        // MachineSignalsAxis1.sym becomes "MachineSignalsAx…". The full path goes
                        // into the tab's tool tip further down.
                        var fileName = Path.GetFileNameWithoutExtension(externalSignalSourceCollection.FileName) ??
                                       string.Empty;
                        fileName = fileName.Trim();
                        if (fileName.Length > 16) fileName = fileName.Substring(0, 16).Trim() + "…";
                        tabPageTitle = fileName;
                    }

                    var tabPage = new TabPage(tabPageTitle);
                    // The split container is declared outside the try block so its splitter
                    // distance can be set after the page has joined the tab control.
                    SplitContainer splitContainer = null;
                    try
                    {
                        var dataGridView = CreateNewDataGridView();
                        // Only collections that carry a menu get the tree-and-grid split layout.
                        // The others show the grid alone.
                        if (signalSourceCollection.Menu != null)
                        {
                            var treeView = CreateNewTreeView();
                            var rootNode = ConvertMenu(signalSourceCollection.Menu);
                            // With more than one child under the menu root, those children become
                            // the top-level nodes and the root node itself is not shown. With
                            // exactly one child, only that child is added. With none, the tree
                            // stays empty.
                            if (rootNode != null && rootNode.Nodes.Count > 1)
                            {
                                foreach (TreeNode item in rootNode.Nodes) treeView.Nodes.Add(item);
                            }
                            else if (rootNode != null && rootNode.Nodes.Count > 0)
                            {
                                treeView.Nodes.Add(rootNode.Nodes[0]);
                            }

                            // When a single top-level node remains, it starts out expanded.
                            if (treeView.Nodes.Count == 1) treeView.Nodes[0].Expand();
                            // The tree's Tag points to its grid so Result_AfterSelect can find the
                            // rows to refill. The split container's Tag points to the tree so
                            // SetMemento can reach it from the grid.
                            treeView.Tag = dataGridView;

                            // FixedPanel.Panel1 keeps the tree panel's width when the control is
                            // resized, so only the grid side grows or shrinks.
                            splitContainer = new SplitContainer
                                             {
                                                 Dock = DockStyle.Fill,
                                                 FixedPanel = FixedPanel.Panel1,
                                                 Tag = treeView
                                             };
                            splitContainer.Panel1.Controls.Add(treeView);
                            splitContainer.Panel2.Controls.Add(dataGridView);

                            tabPage.Controls.Add(splitContainer);
                        }
                        else
                        {
                            tabPage.Controls.Add(dataGridView);
                        }

                        // The grid fills either the split container's right panel or the whole
                        // page.
                        dataGridView.Dock = DockStyle.Fill;
                        // TabPage.Tag holding the grid is the link that SelectedSignalSource,
                        // Reload, IsReloadable, SetColumnWidth and the tab handlers rely on.
                        tabPage.Tag = dataGridView;
                        // An external tab shows its full file path as a tool tip, since its title
                        // may be shortened.
                        if (externalSignalSourceCollection != null)
                            tabPage.ToolTipText = externalSignalSourceCollection.FileName ?? string.Empty;

                        SignalSourceCollectionsTabControl.TabPages.Add(tabPage);
                        // The tree panel gets 250 pixels. HandleResize later pulls this back if
                        // fewer than 40 pixels would remain beside it.
                        if (splitContainer != null) splitContainer.SplitterDistance = 250;

                        tabPage = null; // ownership moved to tabcontrol, don't dispose it

                        // The grid's Tag holds the collection itself. Reload code later replaces
                        // it with a freshly fetched collection of the same name.
                        dataGridView.Tag = signalSourceCollection;
                        foreach (var signalSource in signalSourceCollection)
                        {
                            // By default the name column shows the source's Name, the
                            // function-block column stays empty, and the unit comes from IScaled
                            // when the source has one.
                            var name = signalSource.Name;
                            var fb = string.Empty;
                            var unit = (signalSource as IScaled)?.Unit ?? string.Empty;
                            var funcblockVar = signalSource as IScaledFunctionBlockVariableSignalSource;
                            // A function-block variable shows its variable name in the name column
                            // and its instance name in the function-block column. That column is
                            // hidden when the grid is created and is shown once the first such row
                            // appears.
                            if (funcblockVar != null)
                            {
                                name = funcblockVar.FunctionBlockVariableName;
                                fb = funcblockVar.FunctionBlockInstanceName;
                                var column = dataGridView.Columns["FunctionBlockNameColumn"];
                                if (column != null && !column.Visible) column.Visible = true;
                            }

                                // A row is left out only when all four hold: the used-id list is
                                // loaded, the source is a function-block variable, the checkbox is
                                // checked, and the instance number is not in the list. With used
                                // ids {3, 7}, a variable of instance 5 is hidden and one of
                                // instance 7 is shown. This first fill does not apply the search
                                // text.
                                if (_usedFunctionsBlockList == null ||
                                funcblockVar == null ||
                                !UsedFunctionBlocksFilterCheckBox.Checked ||
                                _usedFunctionsBlockList.Contains(
                                    funcblockVar.FunctionBlockInstanceNumber)) // view used fbs
                            {
                                // The four values follow the column order name, function block,
                                // unit, type set in CreateNewDataGridView. The row Tag keeps the
                                // source so a selection maps back to it.
                                var newRowIndex = dataGridView.Rows.Add(name, fb, unit, signalSource.NumberSet.ToString());
                                dataGridView.Rows[newRowIndex].Tag = signalSource;
                            }
                        }

                        // No row starts out selected, so nothing counts as chosen until the user
                        // picks one.
                        dataGridView.ClearSelection();
                    }
                    catch (Exception)
                    {
                        // Until the page is handed to the tab control, this method owns it, so a
                        // failure disposes it and the exception is passed on.
                        if (tabPage != null) tabPage.Dispose();
                        throw;
                    }
                }

                // Focus goes to the first page after the rebuild.
                if (SignalSourceCollectionsTabControl.TabPages.Count > 0)
                    SignalSourceCollectionsTabControl.TabPages[0].Focus();
                // After a rebuild the parent dialog starts with commit disabled and takes its
                // reload flag from the selected tab's collection.
                if (ParentDialog != null)
                {
                    var dataGridView =
                        SignalSourceCollectionsTabControl?.SelectedTab?.Tag as DataGridView;
                    ParentDialog.IsCommitAllowed = false;
                    var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
                    if (signalSourceCollection != null)
                        ParentDialog.IsReloadable = signalSourceCollection.IsReloadable;
                }

                //Checking the channel signal sources are present or not.
                foreach (TabPage tabPage in SignalSourceCollectionsTabControl.TabPages)
                {
                    // The formulae tab is recognized by its title equalling the localized Formulae
                    // resource text.
                    if (tabPage.Text.Equals(ViewResources.Formulae))
                    {
                        // When other tabs exist and no channels are present, the formulae tab gets
                        // the info icon (index 0 of imageListTabPage) and a hint as its tool tip.
                        if (SignalSourceCollectionsTabControl.TabPages.Count > 1 && ChannelsPresent == 0)
                        {
                            tabPage.ImageIndex = 0;
                            tabPage.ToolTipText = ViewResources.FormulaeTabInfo;
                        }

                        // The same marker is applied when exactly one non-math channel source is
                        // selected. If both conditions hold, this second tool tip replaces the
                        // first. SignalSourceCollectionsTabControl_Selecting refuses to open the
                        // formulae tab under these same conditions.
                        if (SignalSourceCollectionsTabControl.TabPages.Count > 1
                            && CheckPresentSignalSoucesCountWithoutMathSC())
                        {
                            tabPage.ImageIndex = 0;
                            tabPage.ToolTipText = ViewResources.FormulaeTabInfo2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursively mirrors a menu into TreeNodes, keeping each menu in Tag so selection and
        /// expand events can reach it. A null menu yields null.
        /// </summary>
        private TreeNode ConvertMenu(ISignalSourceMenu menu)
        {
            if (menu == null) return null;

            var result = new TreeNode(menu.Text)
                         {
                             Tag = menu,
                             ImageIndex = 0,
                             SelectedImageIndex = 1
                         };
            // Sub-menus become child nodes in the order SubMenus enumerates them.
            foreach (var item in menu.SubMenus)
            {
                result.Nodes.Add(ConvertMenu(item));
            }

            return result;
        }

        /// <summary>
        /// Walks the tree post-order, children first, and writes each node's expanded state back
        /// into its menu. It also records whether the node is the tree's selected node. Nodes
        /// without a menu in Tag are passed over once their children are done.
        /// </summary>
        private void StoreMenuState(TreeNode node)
        {
            if (node == null) return;

            foreach (TreeNode child in node.Nodes) StoreMenuState(child);

            var isExpandable = node.Tag as ISignalSourceMenu;
            if (isExpandable == null) return;
            isExpandable.IsExpanded = node.IsExpanded;
            isExpandable.IsSelected = node.TreeView.SelectedNode == node;
        }

        /// <summary>
        /// The reverse of StoreMenuState: children first, then the node is expanded or collapsed
        /// from the menu flags and made the tree's selection when flagged. Selecting a node raises
        /// AfterSelect, which refills the grid with that node's addresses.
        /// </summary>
        private void RestoreMenuState(TreeNode node)
        {
            if (node == null) return;

            foreach (var child in node.Nodes) RestoreMenuState(child as TreeNode);

            var isExpandable = node.Tag as ISignalSourceMenu;
            if (isExpandable == null) return;
            if (isExpandable.IsExpanded) node.Expand();
            else node.Collapse();
            if (isExpandable.IsSelected) node.TreeView.SelectedNode = node;
        }

        /// <summary>
        /// Applies stored widths to the grids of the first three tabs, where a stored 0 keeps the
        /// current width. Tab 0 uses the Tab1 settings. Tab 1 uses the formulae settings when it is
        /// titled as the formulae tab and the internal-variable settings otherwise. Tab 2 uses the
        /// formulae settings only when it carries that title. Tabs beyond the third are left alone.
        /// </summary>
        public void SetColumnWidth()
        {
            for (int i = 0; i < SignalSourceCollectionsTabControl.TabPages.Count; i++)
            {
                #region Signal Tab-1 Dimensions

                if (i == 0)
                {
                    var dataGridView = SignalSourceCollectionsTabControl.TabPages[0]?.Tag as DataGridView;
                    if (dataGridView != null)
                    {
                        // For example, a stored SignalSourceTab1NameColWidth of 0 leaves the name
                        // column as it is, while a stored 320 sets it to 320 pixels.
                        dataGridView.Columns[0].Width = DialogSettings.SignalSourceTab1NameColWidth == 0
                            ? dataGridView.Columns[0].Width
                            : DialogSettings.SignalSourceTab1NameColWidth;
                        dataGridView.Columns[1].Width = DialogSettings.SignalSourceTab1FbNameColWidth == 0
                            ? dataGridView.Columns[1].Width
                            : DialogSettings.SignalSourceTab1FbNameColWidth;
                        dataGridView.Columns[2].Width = DialogSettings.SignalSourcTab1UnitColWidth == 0
                            ? dataGridView.Columns[2].Width
                            : DialogSettings.SignalSourcTab1UnitColWidth;
                        dataGridView.Columns[3].Width = DialogSettings.SignalSourceTab1TypeColWidth == 0
                            ? dataGridView.Columns[3].Width
                            : DialogSettings.SignalSourceTab1TypeColWidth;
                    }
                }

                #endregion

                #region Signal Tab-2 Dimensions

                if (i == 1)
                {
                    var tabPage = SignalSourceCollectionsTabControl.TabPages[1];
                    var dataGridView = tabPage?.Tag as DataGridView;
                    // The second tab and its grid are first given the size of the first tab before
                    // widths are applied.
                    tabPage.Size = SignalSourceCollectionsTabControl.TabPages[0].Size;
                    dataGridView.Size = SignalSourceCollectionsTabControl.TabPages[0].Size;
                    if (tabPage.Text.Equals(ViewResources.Formulae))
                    {
                        if (dataGridView != null)
                        {
                            dataGridView.Columns[0].Width = DialogSettings.SignalSourceFormuleTabNameColWidth == 0
                                ? dataGridView.Columns[0].Width
                                : DialogSettings.SignalSourceFormuleTabNameColWidth;

                            dataGridView.Columns[1].Width = DialogSettings.SignalSourceFormulaeTabFbNameColWidth == 0
                            ? dataGridView.Columns[1].Width
                            : DialogSettings.SignalSourceFormulaeTabFbNameColWidth;

                            dataGridView.Columns[2].Width = DialogSettings.SignalSourcFormuleTabUnitColWidth == 0
                            ? dataGridView.Columns[2].Width
                            : DialogSettings.SignalSourcFormuleTabUnitColWidth;

                            dataGridView.Columns[3].Width = DialogSettings.SignalSourceFormuleTabTypeColWidth == 0
                            ? dataGridView.Columns[3].Width
                            : DialogSettings.SignalSourceFormuleTabTypeColWidth;
                        }
                    }
                    else if (dataGridView != null)
                    {
                        dataGridView.Columns[0].Width = DialogSettings.SignalSourceInternalVarTabNameColWidth == 0
                          ? dataGridView.Columns[0].Width
                          : DialogSettings.SignalSourceInternalVarTabNameColWidth;
                        dataGridView.Columns[1].Width = DialogSettings.SignalSourceInternalVarTabFbNameColWidth == 0
                            ? dataGridView.Columns[1].Width
                            : DialogSettings.SignalSourceInternalVarTabFbNameColWidth;
                        dataGridView.Columns[2].Width = DialogSettings.SignalSourceInternalVarTabUnitColWidth == 0
                            ? dataGridView.Columns[2].Width
                            : DialogSettings.SignalSourceInternalVarTabUnitColWidth;
                        dataGridView.Columns[3].Width = DialogSettings.SignalSourceInternalVarTabTypeColWidth == 0
                            ? dataGridView.Columns[3].Width
                            : DialogSettings.SignalSourceInternalVarTabTypeColWidth;
                    }
                }

                #endregion

                #region Signal Tab-3 Dimensions

                if (i == 2)
                {
                    var control = SignalSourceCollectionsTabControl.TabPages[2];
                    var dataGridView = control?.Tag as DataGridView;
                    // The third tab is sized like the first in the same way as the second.
                    control.Size = SignalSourceCollectionsTabControl.TabPages[0].Size;
                    dataGridView.Size = SignalSourceCollectionsTabControl.TabPages[0].Size;
                    if (dataGridView != null && control.Text.Equals(ViewResources.Formulae))
                    {
                        dataGridView.Columns[0].Width = DialogSettings.SignalSourceFormuleTabNameColWidth == 0
                            ? dataGridView.Columns[0].Width
                            : DialogSettings.SignalSourceFormuleTabNameColWidth;

                        dataGridView.Columns[1].Width = DialogSettings.SignalSourceFormulaeTabFbNameColWidth == 0
                        ? dataGridView.Columns[1].Width
                        : DialogSettings.SignalSourceFormulaeTabFbNameColWidth;

                        dataGridView.Columns[2].Width = DialogSettings.SignalSourcFormuleTabUnitColWidth == 0
                        ? dataGridView.Columns[2].Width
                        : DialogSettings.SignalSourcFormuleTabUnitColWidth;

                        dataGridView.Columns[3].Width = DialogSettings.SignalSourceFormuleTabTypeColWidth == 0
                        ? dataGridView.Columns[3].Width
                        : DialogSettings.SignalSourceFormuleTabTypeColWidth;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Builds one tab's grid with four columns whose Names are what the other code looks up:
        /// FunctionBlockNameColumn for visibility, and the memento's sorted column name. All
        /// columns fill by weight. With the function-block column hidden, the name column's weight
        /// of 80 out of 86 takes about 93 percent of the width, bounded by the minimum widths of
        /// 310, 65 and 50 pixels.
        /// </summary>
        private DataGridView CreateNewDataGridView()
        {
            DataGridViewTextBoxColumn nameColumn = null;
            DataGridViewTextBoxColumn functionBlockNameColumn = null;
            DataGridViewTextBoxColumn unitColumn = null;
            DataGridViewTextBoxColumn typeColumn = null;
            DataGridView result = null;
            try
            {
                nameColumn = new DataGridViewTextBoxColumn
                             {
                                 AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                 HeaderText = ViewResources.Name,
                                 Name = "NameColumn",
                                 ReadOnly = true,
                                 FillWeight =  80f,
                                 Resizable = DataGridViewTriState.True,  //#668391
                                 MinimumWidth = 310
                             };
                functionBlockNameColumn = new DataGridViewTextBoxColumn
                                          {
                                              AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                              HeaderText = ViewResources.FunctionBlock,
                                              Name = "FunctionBlockNameColumn",
                                              ReadOnly = true,
                                              Visible = false,
                                              MinimumWidth = 250,
                                              FillWeight = 3f,
                                              Resizable = DataGridViewTriState.True  //#668391
                                          };
                unitColumn = new DataGridViewTextBoxColumn
                             {
                                 AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                 HeaderText = ViewResources.Unit,
                                 Name = "UnitColumn",
                                 ReadOnly = true,
                                 Width = 30,
                                 FillWeight = 3f,
                                 Resizable = DataGridViewTriState.True,  //#668391
                                 MinimumWidth = 65
                             };
                typeColumn = new DataGridViewTextBoxColumn
                             {
                                 AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                 HeaderText = ViewResources.Type,
                                 Name = "TypeColumn",
                                 ReadOnly = true,
                                 Width = 56,
                                 FillWeight = 3f,
                                 Resizable = DataGridViewTriState.True,  //#668391
                                 MinimumWidth = 50
                             };
                // The grid is read-only and single-row, full-row select, so SelectedRows[0] is
                // always the whole chosen row whenever anything is selected.
                result = new DataGridView
                         {
                             AllowUserToAddRows = false,
                             AllowUserToDeleteRows = false,
                             AllowUserToResizeRows = false,
                             AllowUserToResizeColumns = true,
                             AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                             BorderStyle = BorderStyle.None,
                             ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
                             Dock = DockStyle.Fill,
                             Location = new Point(3, 3),
                             MultiSelect = false,
                             Name = "SignalSourcesDataGridView",
                             ReadOnly = true,
                             RowHeadersVisible = false,
                             SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                             ShowCellToolTips = true,
                             ShowEditingIcon = false,
                             ShowRowErrors = false,
                             Size = new Size(487, 384),
                             TabIndex = 4
                         };
                result.Columns.AddRange(new DataGridViewColumn[]
                                        {
                                            nameColumn,
                                            functionBlockNameColumn,
                                            unitColumn,
                                            typeColumn
                                        });
                // These three subscriptions are exactly the ones UnregisterDataGridView removes
                // before the grid's page is dropped.
                result.CellDoubleClick += SignalSourcesDataGridView_CellDoubleClick;
                result.SelectionChanged += SignalSourcesDataGridView_SelectionChanged;
                result.KeyDown += SignalSourceSelectionView_KeyDown;
                return result;
            }
            catch (Exception)
            {
                // Columns and grid built so far are disposed if construction fails, and the
                // exception is rethrown. On success the caller owns the grid and its columns.
                nameColumn?.Dispose();
                functionBlockNameColumn?.Dispose();
                unitColumn?.Dispose();
                typeColumn?.Dispose();
                result?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Save column width when window is getting close
        /// </summary>
        private void SaveColumnDimensions()
        {
            // Writes the current widths of the first three tabs' grids back into DialogSettings,
            // the counterpart of SetColumnWidth. Tab 1 goes to the formulae or internal-variable
            // settings depending on its title. Tab 2 always goes to the formulae settings, so a
            // third tab overwrites any formulae widths saved from the second.
            for (int i = 0; i < SignalSourceCollectionsTabControl.TabPages.Count; i++)
            {
                #region Signal Tab-1 Dimensions

                if (i == 0)
                {
                    var dataGridView = SignalSourceCollectionsTabControl.TabPages[0]?.Tag as DataGridView;
                    if (dataGridView != null)
                    {
                        DialogSettings.SignalSourceTab1NameColWidth = dataGridView.Columns[0].Width;
                        DialogSettings.SignalSourceTab1FbNameColWidth = dataGridView.Columns[1].Width;
                        DialogSettings.SignalSourcTab1UnitColWidth = dataGridView.Columns[2].Width;
                        DialogSettings.SignalSourceTab1TypeColWidth = dataGridView.Columns[3].Width;
                    }
                }

                #endregion

                #region Signal Tab-2 Dimensions

                else if (i == 1)
                {
                    var tabPage = SignalSourceCollectionsTabControl.TabPages[1];
                    var dataGridView = tabPage?.Tag as DataGridView;
                    if (dataGridView != null && tabPage.Text.Equals(ViewResources.Formulae))
                    {
                        DialogSettings.SignalSourceFormuleTabNameColWidth = dataGridView.Columns[0].Width;
                        DialogSettings.SignalSourceFormulaeTabFbNameColWidth = dataGridView.Columns[1].Width;
                        DialogSettings.SignalSourcFormuleTabUnitColWidth = dataGridView.Columns[2].Width;
                        DialogSettings.SignalSourceFormuleTabTypeColWidth = dataGridView.Columns[3].Width;
                    }
                    else if (dataGridView != null)
                    {
                        DialogSettings.SignalSourceInternalVarTabNameColWidth = dataGridView.Columns[0].Width;
                        DialogSettings.SignalSourceInternalVarTabFbNameColWidth = dataGridView.Columns[1].Width;
                        DialogSettings.SignalSourceInternalVarTabUnitColWidth = dataGridView.Columns[2].Width;
                        DialogSettings.SignalSourceInternalVarTabTypeColWidth = dataGridView.Columns[3].Width;
                    }
                }

                #endregion

                #region Signal Tab-3 Dimensions

                else if (i == 2)
                {
                    var dataGridView = SignalSourceCollectionsTabControl.TabPages[2]?.Tag as DataGridView;
                    if (dataGridView != null)
                    {
                        DialogSettings.SignalSourceFormuleTabNameColWidth = dataGridView.Columns[0].Width;
                        DialogSettings.SignalSourceFormulaeTabFbNameColWidth = dataGridView.Columns[1].Width;
                        DialogSettings.SignalSourcFormuleTabUnitColWidth = dataGridView.Columns[2].Width;
                        DialogSettings.SignalSourceFormuleTabTypeColWidth = dataGridView.Columns[3].Width;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Every tree shares the control's ImageList, so the folder icons at indices 0 and 1 apply
        /// to all tabs. HideSelection = false keeps the chosen node highlighted while focus is in
        /// the grid.
        /// </summary>
        private TreeView CreateNewTreeView()
        {
            var result = new TreeView()
                         {
                             ForeColor = SystemColors.HighlightText,
                             BackColor = SystemColors.AppWorkspace,
                             BorderStyle = BorderStyle.None,
                             Dock = DockStyle.Fill,
                             ImageList = ImageList,
                             HideSelection = false
                         };

            // These handlers keep the menu objects' expanded state in sync, refill the grid on
            // selection, and guard the splitter on resize.
            result.AfterSelect += Result_AfterSelect;
            result.AfterExpand += Result_AfterExpand;
            result.AfterCollapse += Result_AfterCollapse;
            result.Resize += Result_Resize;

            return result;
        }

        /// <summary>
        /// Any tree resize rechecks the splitters of all tabs.
        /// </summary>
        private void Result_Resize(object sender, EventArgs e)
        {
            HandleResize();
        }

        /// <summary>
        /// Keeps at least 40 pixels of the tab control's width beside the tree. The first split
        /// container whose tree panel leaves less than that gets its splitter moved to width minus
        /// 40, and the method stops. With a tab control 300 pixels wide and a 280-pixel tree panel,
        /// only 20 pixels remain, so the splitter moves to 260.
        /// </summary>
        public void HandleResize()
        {
            var currWidth = SignalSourceCollectionsTabControl.Size.Width;
            foreach (var tabpage in SignalSourceCollectionsTabControl.TabPages)
            {
                foreach (var item in ((TabPage)tabpage).Controls)
                {
                    if (item is SplitContainer)
                    {
                        var o = (SplitContainer)item;
                        if (currWidth - o.Panel1.Width < 40)
                        {
                            o.SplitterDistance = currWidth - 40;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The menu's IsExpanded follows the node as it collapses, so a later StoreMenuState or
        /// RestoreMenuState works from the user's last state.
        /// </summary>
        private void Result_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            var node = e.Node.Tag as ISignalSourceMenu;
            if (node != null) node.IsExpanded = false;
        }

        /// <summary>
        /// The same sync applies on expansion, including expansions caused by RestoreMenuState.
        /// </summary>
        private void Result_AfterExpand(object sender, TreeViewEventArgs e)
        {
            var node = e.Node.Tag as ISignalSourceMenu;
            if (node != null) node.IsExpanded = true;
        }

        /// <summary>
        /// Shows only the addresses listed by the chosen menu node. Rows are cleared first. If the
        /// node lists no addresses, the grid stays empty and the remembered addresses keep their
        /// previous value.
        /// </summary>
        private void Result_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView == null) return;

            var dataGridView = treeView.Tag as DataGridView;
            var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
            if (signalSourceCollection == null) return;
            dataGridView.Rows.Clear();

            var addresses = (e?.Node?.Tag as ISignalSourceMenu)?.SignalSourceAddresses;
            if (addresses == null) return;

            // The addresses are remembered for later reloads. Reload(false) then takes the
            // address-based path, provided the first tab is selected.
            selectedTreeNodeAddresses = e.Node == null ? null : addresses;
            Reload(false);
        }

        /// <summary>
        /// Adds rows for the given addresses in their order, looking each one up in the grid's
        /// collection and skipping addresses that yield no source. It applies the
        /// used-function-block filter, then the search filter. Unlike the collection-based refill,
        /// it adds one extra row per bit-field member right after its parent row.
        /// </summary>
        private void Reload(DataGridView dataGridView, IEnumerable<IAddress> addresses)
        {
            var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
            foreach (var address in addresses)
            {
                var signalSource = signalSourceCollection[address];
                if (signalSource != null)
                {
                    var name = signalSource.Name;
                    var fb = string.Empty;
                    var unit = (signalSource as IScaled)?.Unit ?? string.Empty;
                    var funcblockVarSigSrc = signalSource as IScaledFunctionBlockVariableSignalSource;
                    if (funcblockVarSigSrc != null)
                    {
                        name = funcblockVarSigSrc.FunctionBlockVariableName;
                        fb = funcblockVarSigSrc.FunctionBlockInstanceName;
                        var column = dataGridView.Columns["FunctionBlockNameColumn"];
                        if (column != null && !column.Visible) column.Visible = true;
                    }

                    // The used-function-block test matches the one in the SignalSources setter: a
                    // row is dropped only when the list is loaded, the filter is checked, and the
                    // instance number is missing.
                    if (_usedFunctionsBlockList == null ||
                        funcblockVarSigSrc == null ||
                        !UsedFunctionBlocksFilterCheckBox.Checked ||
                        _usedFunctionsBlockList.Contains(
                            funcblockVarSigSrc.FunctionBlockInstanceNumber)) // view used fbs
                    {
                        // A search filter exists only when the box holds something other than the
                        // hint text and not just white space. The filter is a case-insensitive
                        // substring match on name, function-block name, number type or unit. For
                        // example, typing "rpm" keeps a source whose unit is "RPM" even when its
                        // name does not contain it.
                        if (SearchInputTextBox.Text != _searchHintText && !string.IsNullOrWhiteSpace(SearchInputTextBox.Text)) // search filter is there
                        {
                            var filter = SearchInputTextBox.Text.ToUpper(CultureInfo.InvariantCulture);
                            var showUnit = !string.IsNullOrEmpty((signalSource as IScaled)?.Unit) && ((IScaled)signalSource).Unit.ToUpper(CultureInfo.InvariantCulture).Contains(filter);
                            if (!name.ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                                !fb.ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                                !signalSource.NumberSet.ToString().ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                                !showUnit) continue;
                        }

                        var newRowIndex = dataGridView.Rows.Add(name, fb, unit, signalSource.NumberSet.ToString());
                        dataGridView.Rows[newRowIndex].Tag = signalSource;
                        var bitField = signalSource as IBitFieldSignalSource;
                        if (bitField != null)
                        {
                            foreach (var member in bitField.BitFieldMembers)
                            {
                                // Member rows leave the function-block and unit cells empty and
                                // carry the member in their Tag. Members are not tested against
                                // the search text themselves, only their parent is.
                                newRowIndex = dataGridView.Rows.Add(member.Name, string.Empty, string.Empty, member.NumberSet.ToString());
                                dataGridView.Rows[newRowIndex].Tag = member;
                            }
                        }
                    }
                }
            }

            dataGridView.ClearSelection();
        }

        /// <summary>
        /// Undoes the three subscriptions made in CreateNewDataGridView, so a grid about to be
        /// dropped no longer calls into this control.
        /// </summary>
        private void UnregisterDataGridView(DataGridView dataGridView)
        {
            dataGridView.CellDoubleClick -= SignalSourcesDataGridView_CellDoubleClick;
            dataGridView.SelectionChanged -= SignalSourcesDataGridView_SelectionChanged;
            dataGridView.KeyDown -= SignalSourceSelectionView_KeyDown;
        }

        /// <summary>
        /// Returns the Tag of the selected row in the current tab's grid. As a side effect, it sets
        /// the dialog's commit flag to whether that Tag is a signal source. With no grid or no
        /// selected row, it returns null and leaves the flag alone.
        /// </summary>
        public ISignalSource SelectedSignalSource
        {
            get
            {
                var tabPage = SignalSourceCollectionsTabControl.SelectedTab;
                var dataGridView = tabPage?.Tag as DataGridView;
                if (dataGridView == null) return null;
                if (dataGridView.SelectedRows.Count <= 0) return null;
                var result = dataGridView.SelectedRows[0].Tag as ISignalSource;
                if (ParentDialog != null) ParentDialog.IsCommitAllowed = result != null;

                return result;
            }
            // Clears the selection in every tab's grid, then looks in each grid for a matching
            // row. In each grid with a match, the first matching row is selected and its tab made
            // current, so the last such tab ends up shown. A null value only clears. Changing the
            // tab raises SelectedIndexChanged, which is why SetMemento sets _isRestoring around
            // its calls.
            set
            {
                bool selectionFound = false;
                foreach (TabPage item in SignalSourceCollectionsTabControl.TabPages)
                {
                    var dataGridView = item.Tag as DataGridView;
                    if (dataGridView != null)
                    {
                        dataGridView.ClearSelection();
                        if (value != null)
                        {
                            foreach (DataGridViewRow row in dataGridView.Rows)
                            {
                                var tagSignalSource = row.Tag as ISignalSource;
                                if (tagSignalSource != null)
                                {
                                    // math signal sources have names which are identical for all operators -> compare operators in this case
                                    var tagMathSignalSource = tagSignalSource as IMathSignalSource;
                                    var valueMathSignalSource = value as IMathSignalSource;
                                    // When both sides are math sources, the Operator decides the
                                    // match. In every other case the Name does, including a math
                                    // value compared with a non-math row.
                                    if (tagMathSignalSource != null && valueMathSignalSource != null)
                                    {
                                        if (tagMathSignalSource.Operator !=
                                            valueMathSignalSource.Operator) continue;
                                    }
                                    else if (tagSignalSource.Name != value.Name)
                                        continue;

                                    // The matching row is scrolled to appear two rows below the
                                    // top, or at the top for rows 0 and 1. For example, row 10
                                    // makes row 8 the first one displayed.
                                    var scrollIndex = row.Index;
                                    if (scrollIndex >= 2) scrollIndex -= 2;
                                    dataGridView.FirstDisplayedScrollingRowIndex = scrollIndex;
                                    row.Selected = true;
                                    SignalSourceCollectionsTabControl.SelectedTab =
                                        item;
                                    selectionFound = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The dialog may commit only if some row matched.
                if (ParentDialog != null) ParentDialog.IsCommitAllowed = selectionFound;
            }
        }

        #endregion

        #region IView Implementation

        /// <summary>
        /// Gives access to the frame adapter, device facade and oscilloscope control that the whole
        /// view depends on. It is set once, in the constructor.
        /// </summary>
        public Engineering.Oscilloscope.Contracts.IToolBase ToolBase { get; private set; }

        public Engineering.Oscilloscope.Contracts.Presenter.IPresenter Presenter { get; set; }

        /// <summary>
        /// Read-only is expressed by disabling the whole control, so every child control is
        /// disabled along with it.
        /// </summary>
        public bool IsReadOnly
        {
            get { return !Enabled; }

            set { Enabled = !value; }
        }

        /// <summary>
        /// Rebuilds all tabs by assigning the stored collections again. The flag makes a
        /// RefreshView reached during that rebuild return at once instead of rebuilding again. A
        /// failing rebuild still clears the flag through finally.
        /// </summary>
        public void RefreshView()
        {
            if (_isRefreshing) return;
            _isRefreshing = true;
            try
            {
                SignalSources = _signalSources;
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        #endregion

        #region IPopupDialogView Implementation

        /// <summary>
        /// The popup dialog sizes itself from the control's current width and height.
        /// </summary>
        int IPopupDialogView.Width
        {
            get { return Width; }
        }

        int IPopupDialogView.Height
        {
            get { return Height; }
        }

        private IViewContainerPopupDialog _parentDialog;

        /// <summary>
        /// When a dialog is attached and nothing is selected, commit is disabled. When a row is
        /// selected, reading SelectedSignalSource has already set the flag to true, so both cases
        /// leave the flag matching the selection.
        /// </summary>
        public IViewContainerPopupDialog ParentDialog
        {
            get { return _parentDialog; }

            set
            {
                _parentDialog = value;
                if (_parentDialog != null && SelectedSignalSource == null) _parentDialog.IsCommitAllowed = false;
            }
        }

        #endregion

        #region ISignalSourceSelectionView Implementation

        /// <summary>
        /// Without a parent dialog this is always false. Otherwise it passes on the IsReloadable of
        /// the selected tab's collection.
        /// </summary>
        public bool IsReloadable
        {
            get
            {
                if (_parentDialog == null) return false;

                var signalSourceCollection =
                    (SignalSourceCollectionsTabControl?.SelectedTab?.Tag as DataGridView)?.Tag as
                    ISignalSourceCollection;
                return signalSourceCollection != null && signalSourceCollection.IsReloadable;
            }
        }

        /// <summary>
        /// A public reload always drops the selected collection from the device cache, so it is
        /// read again.
        /// </summary>
        public void Reload()
        {
            Reload(true);
        }

        /// <summary>
        /// Refills the selected tab's grid while keeping the selection and sort. It does nothing
        /// while a grid's selection or double-click handler has set _suppressReload. The selection
        /// is read before the rows are cleared so it can be restored. This read also updates the
        /// commit flag.
        /// </summary>
        private void Reload(bool renewCache)
        {
            if (_suppressReload) return;

            var selectedSignalSource = SelectedSignalSource;

            var tabPage = SignalSourceCollectionsTabControl.SelectedTab;
            var dataGridView = tabPage?.Tag as DataGridView;
            var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
            // Tabs without a collection, such as one whose grid Tag was never set, are left as
            // they are.
            if (signalSourceCollection == null) return;
            try
            {
                // The wait cursor is reset in the finally block, whether the reload succeeds or
                // not.
                ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.WaitCursor;

                dataGridView.Rows.Clear();

                // The collection is refetched by name unless the first tab is selected and tree
                // addresses are remembered. In that case only those addresses are shown. Nothing
                // in this class sets selectedTreeNodeAddresses back to null, so once a node is
                // chosen the first tab stays on the address path.
                if (selectedTreeNodeAddresses == null|| SignalSourceCollectionsTabControl.SelectedIndex != 0 )//without this the blurred signal source names appeared(without expanding) in the temporary formulae selection form
                {
                    var refreshedSignalSourceCollectionName = signalSourceCollection.Name;

                    if (renewCache)
                    {
                        // Removing the collection from the cache makes the following fetch load it
                        // anew. With renewCache false, the facade may hand back its cached
                        // instance.
                        ToolBase.DeviceFacade.RemoveSignalSourceFromCache(signalSourceCollection.Name);
                    }

                    signalSourceCollection = ToolBase.DeviceFacade.GetSignalSourceCollection(refreshedSignalSourceCollectionName);

                    // This also puts the fetched collection into the grid's Tag, so later reloads
                    // and lookups use the new instance.
                    ReloadDataGridView(dataGridView, signalSourceCollection);

                    // _signalSources is rebuilt as a new read-only array in which the first entry
                    // with the same Name is replaced. If no entry matches, the contents stay as
                    // before. A later RefreshView then shows the refreshed collection.
                    var tempArray = _signalSources.ToArray();
                    for (int i = 0; i < tempArray.Length; i++)
                    {
                        if (tempArray[i].Name == refreshedSignalSourceCollectionName)
                        {
                            tempArray[i] = signalSourceCollection;
                            break;
                        }
                    }

                    _signalSources = new ReadOnlyCollection<ISignalSourceCollection>(tempArray);

                    // The previous selection is looked up again by name, or by operator for math
                    // sources, among the new rows.
                    SelectedSignalSource = selectedSignalSource;
                }
                else
                {
                    Reload(dataGridView, selectedTreeNodeAddresses);
                }
                // The new rows are put back into the order of the grid's remembered sort column.
                AfterReloadingDataGridView_DoSrtingOfSortedColumn(dataGridView);

            }
            catch (Exception)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowError(ViewResources.ErrorWhileLoadingSignalSourceDefinitions);
            }
            finally
            {
                ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;

                // Commit is allowed based on the selection read before the reload, even if that
                // source is no longer shown.
                if (ParentDialog != null) ParentDialog.IsCommitAllowed = selectedSignalSource != null;
            }
        }

        /// <summary>
        /// Reloads only the current DataGridView
        /// </summary>
        private void ReloadDataGridView()
        {
            var tabPage = SignalSourceCollectionsTabControl.SelectedTab;
            if (tabPage == null) return;
            var dataGridView = tabPage.Tag as DataGridView;
            var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
            if (signalSourceCollection == null) return;
            try
            {
                // Layout is suspended while rows are cleared, added, sorted and reselected. It is
                // resumed in finally, also after a failure.
                SuspendLayout();
                var selectedSignalSource = SelectedSignalSource;
                dataGridView.Rows.Clear();
                var refreshedSignalSourceCollection =
                        ToolBase.DeviceFacade.GetSignalSourceCollection(signalSourceCollection.Name);
                ReloadDataGridView(dataGridView, refreshedSignalSourceCollection);
                AfterReloadingDataGridView_DoSrtingOfSortedColumn(dataGridView);
                SelectedSignalSource = selectedSignalSource;
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Sets the grid's Tag to the given sources, then adds one row per source that passes the
        /// used-function-block and search filters, using the same rules as the address-based path.
        /// No bit-field member rows are added here. On a null grid or null sources it returns
        /// without touching rows or Tag.
        /// </summary>
        private void ReloadDataGridView(DataGridView dataGridView, IEnumerable<ISignalSource> signalSources)
        {
            if (dataGridView == null) return;
            if (signalSources == null) return;
            // Later code reads this Tag back as ISignalSourceCollection, so callers pass the
            // collection itself, not some other sequence.
            dataGridView.Tag = signalSources;
            foreach (var signalSource in signalSources)
            {
                var fb = string.Empty;
                var name = signalSource.Name;
                var unit = (signalSource as IScaled)?.Unit ?? string.Empty;
                var funcblockVarSigSrc = signalSource as IScaledFunctionBlockVariableSignalSource;
                if (funcblockVarSigSrc != null)
                {
                    name = funcblockVarSigSrc.FunctionBlockVariableName;
                    fb = funcblockVarSigSrc.FunctionBlockInstanceName;
                    var column = dataGridView.Columns["FunctionBlockNameColumn"];
                    if (column != null && !column.Visible) column.Visible = true;
                }

                if (_usedFunctionsBlockList == null ||
                    funcblockVarSigSrc == null ||
                    !UsedFunctionBlocksFilterCheckBox.Checked ||
                    _usedFunctionsBlockList.Contains(
                        funcblockVarSigSrc.FunctionBlockInstanceNumber)) // view used fbs
                {
                    // The hint text and blank input mean no search. Otherwise the upper-cased
                    // filter must occur in the name, function-block name, number type or unit for
                    // the row to be added.
                    if (SearchInputTextBox.Text != _searchHintText && !string.IsNullOrWhiteSpace(SearchInputTextBox.Text)) // search filter is there
                    {
                        var filter = SearchInputTextBox.Text.ToUpper(CultureInfo.InvariantCulture);
                        var showUnit = !string.IsNullOrEmpty((signalSource as IScaled)?.Unit) && ((IScaled)signalSource).Unit.ToUpper(CultureInfo.InvariantCulture).Contains(filter);
                        if (!name.ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                            !fb.ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                            !signalSource.NumberSet.ToString().ToUpper(CultureInfo.InvariantCulture).Contains(filter) &&
                            !showUnit) continue;
                    }

                    var newRowIndex = dataGridView.Rows.Add(name, fb, unit, signalSource.NumberSet.ToString());
                    dataGridView.Rows[newRowIndex].Tag = signalSource;
                }
            }

            // If a row is still selected after the refill, the commit flag is updated from its
            // Tag.
            if (dataGridView.SelectedRows.Count <= 0) return;
            var result = dataGridView.SelectedRows[0].Tag as ISignalSource;
            if (ParentDialog != null) ParentDialog.IsCommitAllowed = result != null;
        }

        /// <summary>
        /// Adding rows to an unbound grid does not place them in sort order. So the grid is sorted
        /// again on its remembered column and direction. With no sorted column, leftover sort
        /// arrows are cleared from every header.
        /// </summary>
        private void AfterReloadingDataGridView_DoSrtingOfSortedColumn(DataGridView dataGridView)
        {
            //setting sorting as earlier after reloading
            var sortedColumn = dataGridView.SortedColumn;

            if (sortedColumn == null)
            {
                foreach (DataGridViewColumn column in dataGridView.Columns)
                {
                    if (column.HeaderCell.SortGlyphDirection != SortOrder.None)
                    {
                        column.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
                return;
            }

            // Any order other than Descending is treated as Ascending.
            ListSortDirection direction = dataGridView.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            dataGridView.Sort(sortedColumn, direction);
        }

        //#657843
        public void SetDefaultFocus()
        {
            // Focusing the box raises its Enter event, which switches to search mode while the box
            // still shows the hint.
            SearchInputTextBox.Focus();
        }
        /// <summary>
        /// Column widths are saved except on the two target platforms named in the check. If the
        /// worker is still running, its handlers are detached and cancellation is requested. DoWork
        /// does not poll for cancellation, so the fetch runs to its end and its result is never
        /// used.
        /// </summary>
        public void Close()
        {
            if (!(ToolBase.TargetPlatformName == "D8400" || ToolBase.TargetPlatformName == "D9400"))  //#668249 For d94 and d84 this is time-consuming
            {
                SaveColumnDimensions();
            }
            

            if (!_backgroundWorker.IsBusy) return;
            _backgroundWorker.DoWork -= backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;

            _backgroundWorker.CancelAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Switches the box from hint to input. The text is emptied, which raises TextChanged and
        /// disables the cancel icon. It also sets the regular font, normal text color, the frame's
        /// active-filter background and the cancel icon.
        /// </summary>
        private void ActivateSearchMode()
        {
            _isSearchModeActive = true;
            SearchInputTextBox.Text = string.Empty;
            SearchInputTextBox.Font = _searchInputTextFont;
            SearchInputTextBox.ForeColor = SystemColors.ControlText;
            // The frame supplies the active-filter color as an ARGB integer.
            SearchInputTextBox.BackColor =
                Color.FromArgb(ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ActiveFilterBackgroundColor);
            SearchStatePictureBox.Image = ViewResources.SearchCancel_16x16;
        }

        /// <summary>
        /// Restores the hint look and icon, but not the hint text. Callers set that text
        /// themselves, as SearchInputTextBox_Leave does first.
        /// </summary>
        private void DeactivateSearchMode()
        {
            SearchInputTextBox.Font = _searchHintTextFont;
            SearchInputTextBox.ForeColor = SystemColors.GrayText;
            SearchInputTextBox.BackColor = SystemColors.Window;
            SearchStatePictureBox.Image = ViewResources.Search_16x16;
            _isSearchModeActive = false;
        }

        #endregion

        #region IMementoView Implementation

        /// <summary>
        /// Captures the search text only when search mode is active, a clone of the selected
        /// source, and the sort column name and direction of the selected tab's grid. Any exception
        /// produces null instead of a partial memento. Reading SelectedSignalSource here also
        /// refreshes the dialog's commit flag.
        /// </summary>
        public object CreateMemento()
        {
            SignalSourceSelectionViewMemento memento = null;
            try
            {
                memento = new SignalSourceSelectionViewMemento
                          {
                              Filter =
                                  _isSearchModeActive
                                      ? SearchInputTextBox.Text
                                      : string.Empty,
                              SelectedSignalSource = SelectedSignalSource?.Clone()
                          };

                // Without a selected tab, grid or sorted column, the memento keeps an empty
                // SortedColumnName, which SetMemento reads as no sort to restore.
                var tabPage = SignalSourceCollectionsTabControl.SelectedTab;
                if (tabPage == null) return memento;
                var dataGridView = tabPage.Tag as DataGridView;
                if (dataGridView == null) return memento;
                var sortedColumn = dataGridView.SortedColumn;
                if (sortedColumn == null) return memento;

                memento.SortDirection = dataGridView.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                memento.SortedColumnName = sortedColumn.Name;
            }
            catch (Exception)
            {
                memento = null;
            }
            return memento;
        }

        /// <summary>
        /// Restores in this order: selection, search filter, tree menu state, sort. The selection
        /// is applied again after each step because each step can rebuild or reorder rows.
        /// _isRestoring is held for the whole method, so tab changes caused by selecting do not
        /// clear the selection or reload. It is released in finally, also on the early returns.
        /// </summary>
        public void SetMemento(object memento)
        {
            try
            {
                _isRestoring = true;
                var typedMemento = memento as SignalSourceSelectionViewMemento;
                if (typedMemento == null) return;

                SelectedSignalSource = typedMemento.SelectedSignalSource;

                // A saved filter switches on search mode, puts the text back, and reloads the
                // selected tab so only matching rows remain. Without one, the box goes back to the
                // hint look.
                if (!string.IsNullOrEmpty(typedMemento.Filter))
                {
                    ActivateSearchMode();
                    SearchInputTextBox.Text = typedMemento.Filter;
                    Reload(false);
                }
                else
                {
                    DeactivateSearchMode();
                }

                SelectedSignalSource = typedMemento.SelectedSignalSource;

                var dataGridView = SignalSourceCollectionsTabControl.SelectedTab?.Tag as DataGridView;
                if (dataGridView == null) return;

                // A grid's parent is a splitter panel only on tabs that have a menu tree. The tree
                // is reached through the split container's Tag.
                var splitterPanel = dataGridView.Parent as SplitterPanel;
                if (splitterPanel != null)
                {
                    var splitView = (splitterPanel.Parent as SplitContainer);
                    var treeView = splitView?.Tag as TreeView;
                    if (treeView != null)
                    {
                        foreach (TreeNode item in treeView.Nodes)
                        {
                            RestoreMenuState(item);
                        }
                    }
                    SelectedSignalSource = typedMemento.SelectedSignalSource;
                }


                // The sort column is looked up by name. If no column of that name exists on the
                // current grid, sorting is skipped.
                if (string.IsNullOrEmpty(typedMemento.SortedColumnName)) return;
                var sortedColumn = dataGridView.Columns[typedMemento.SortedColumnName];
                if (sortedColumn == null) return;
                dataGridView.Sort(sortedColumn, typedMemento.SortDirection);
                SelectedSignalSource = typedMemento.SelectedSignalSource;
            }
            finally
            {
                _isRestoring = false;
            }
        }

        /// <summary>
        /// Plain holder for the state captured by CreateMemento. A sort direction left unset is
        /// ListSortDirection.Ascending, the enum's zero value.
        /// </summary>
        private sealed class SignalSourceSelectionViewMemento
        {
            internal string Filter = string.Empty;
            internal ISignalSource SelectedSignalSource;
            internal string SortedColumnName = string.Empty;
            internal ListSortDirection SortDirection;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Sets the dialog's commit flag to whether the newly selected row's Tag is a signal
        /// source. _suppressReload stays set while this runs, so a Reload reached from inside it
        /// returns at once.
        /// </summary>
        private void SignalSourcesDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                _suppressReload = true; // #642902

                var dataGridView = sender as DataGridView;
                if (dataGridView == null) return;
                if (dataGridView.SelectedRows.Count <= 0) return;
                var result = dataGridView.SelectedRows[0].Tag as ISignalSource;
                if (ParentDialog != null) ParentDialog.IsCommitAllowed = result != null;
            }
            finally
            {
                _suppressReload = false;
            }
        }

        /// <summary>
        /// Double-clicking a data row commits the parent dialog. The header row has index −1 and is
        /// ignored. Any Reload reached during the commit is skipped by _suppressReload, which is
        /// cleared in finally.
        /// </summary>
        private void SignalSourcesDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)

        {
            try
            {
                _suppressReload = true; // #642902
                //Commit happens, no need to RELOAD.

                if (e.RowIndex < 0) return;
                // ParentDialog is typed as the container interface, so it is cast to IPopupDialog
                // to reach Commit.
                if (ParentDialog != null) ((IPopupDialog)ParentDialog).Commit();
            }
            finally
            {
                _suppressReload = false;
            }
        }

        /// <summary>
        /// Ignored while a memento is being restored. Otherwise commit is disabled if nothing is
        /// selected, the new tab's grid selection is cleared, and the reload flag comes from that
        /// tab's collection. Then the tab is refilled with Reload(false).
        /// </summary>
        private void SignalSourceCollectionsTabControl_SelectedIndexChanged(object sender, EventArgs e)

        {
            if (_isRestoring) return;

            if (SelectedSignalSource == null && ParentDialog != null) ParentDialog.IsCommitAllowed = false;

            var dataGridView =
                SignalSourceCollectionsTabControl.SelectedTab?.Tag as DataGridView;
            dataGridView?.ClearSelection();

            if (ParentDialog != null)
            {
                var signalSourceCollection = dataGridView?.Tag as ISignalSourceCollection;
                if (signalSourceCollection != null) ParentDialog.IsReloadable = signalSourceCollection.IsReloadable;
            }

            Reload(false);
        }

        /// <summary>
        /// Counts a Ctrl key sequence: D, E, B, U, then G. Each correct key advances
        /// _debugViewReleaseCounter, and any other key resets it, with or without Ctrl. Since a
        /// fresh Ctrl key-down falls into the reset branch, Ctrl has to stay held throughout.
        /// Nothing counts unless the frame's external symbol file load option is active.
        /// </summary>
        private void SignalSourceSelectionView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (!ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsExternalSymbolFileLoadOptionActive) return;
                if (e.KeyCode == Keys.D && _debugViewReleaseCounter == 0)
                {
                    _debugViewReleaseCounter++;
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.E && _debugViewReleaseCounter == 1)
                {
                    _debugViewReleaseCounter++;
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.B && _debugViewReleaseCounter == 2)
                {
                    _debugViewReleaseCounter++;
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.U && _debugViewReleaseCounter == 3)
                {
                    _debugViewReleaseCounter++;
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.G && _debugViewReleaseCounter == 4)
                {
                    // The final key switches the tool base into manufacturer view mode before all
                    // collections are fetched again. The counter stays at 4, so pressing the last
                    // key again repeats the load.
                    ToolBase.IsManufacturerViewModeActive = true;
                    try
                    {
                        // Widths are saved before the rebuild and applied again after it, since
                        // the rebuilt grids start with their default widths.
                        SaveColumnDimensions();
                        SignalSources = ToolBase.DeviceFacade.GetAllSignalSourceCollections();
                        SetColumnWidth();
                    }
                    catch (Exception)
                    {
                        // On failure the manufacturer mode is switched off again and an error is
                        // shown. Tabs may remain as the failed rebuild left them.
                        ToolBase.IsManufacturerViewModeActive = false;
                        ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(ViewResources.ErrorWhileLoadingSignalSourceDefinitions);
                    }
                    e.Handled = true;
                }
                else
                {
                    _debugViewReleaseCounter = 0;
                }
            }
            else
            {
                _debugViewReleaseCounter = 0;  // counter for the keys <ctrl + d><ctrl + e><ctrl + b><ctrl + u><ctrl +g >
                //#657118
            }
        }

        /// <summary>
        /// Toggling the filter refetches and refills the selected tab's whole collection.
        /// </summary>
        private void UsedFunctionBlocksFilterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ReloadDataGridView();
        }

        /// <summary>
        /// Search mode starts only when the box still shows the hint. ActivateSearchMode then
        /// empties the box, so the cancel icon ends up disabled.
        /// </summary>
        private void SearchInputTextBox_Enter(object sender, EventArgs e)
        {
            if (SearchInputTextBox.Text != _searchHintText) return;
            ActivateSearchMode();
            if (SearchInputTextBox.Text == string.Empty) SearchStatePictureBox.Enabled = false;
            else SearchStatePictureBox.Enabled = true;
        }

        /// <summary>
        /// Leaving the box blank or white space puts the hint back and restores the hint look. The
        /// grid is not reloaded here, and the hint counts as no filter at the next reload.
        /// </summary>
        private void SearchInputTextBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(SearchInputTextBox.Text))
            {
                SearchInputTextBox.Text = _searchHintText;
                DeactivateSearchMode();
            }
        }

        /// <summary>
        /// The cancel icon is enabled exactly when the box holds any text, including the hint text.
        /// </summary>
        private void SearchInputTextBox_TextChanged(object sender, EventArgs e)
        {
            if (SearchInputTextBox.Text == string.Empty) SearchStatePictureBox.Enabled = false;
            else SearchStatePictureBox.Enabled = true;
        }

        /// <summary>
        /// Each key release refills the selected tab with the current text as filter, including
        /// navigation keys that leave the text unchanged.
        /// </summary>
        private void SearchInputTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Reload(false);
        }

        /// <summary>
        /// With the box focused, the text is emptied and search mode kept, so the user can type
        /// again. Without focus, the hint is restored and search mode left. The reload in between
        /// sees either empty text or the hint, so it shows the unfiltered rows.
        /// </summary>
        private void SearchStatePictureBox_Click(object sender, EventArgs e)
        {
            if (SearchInputTextBox.Text != string.Empty)
            {
                SearchInputTextBox.Text = SearchInputTextBox.Focused ? string.Empty : _searchHintText;
                Reload(false);
                if (SearchInputTextBox.Focused) return;
                DeactivateSearchMode();
            }
        }

        /// <summary>
        /// Asks the facade to open an external collection, appends it to the current collections,
        /// and rebuilds every tab. It does nothing when the facade lacks the capability or nothing
        /// is opened. The new tab only appears while the frame's external symbol file load option
        /// is active.
        /// </summary>
        private void ExternalSignalSourcesLoadButton_Click(object sender, EventArgs e)
        {
            var externalSignalSourceSupport = ToolBase.DeviceFacade as IExternalSignalSourceSupport;
            if (externalSignalSourceSupport == null) return;

            var externalSignalSourceCollection =
                externalSignalSourceSupport.OpenExternalSignalSourceCollection("ExternalSignalSources");
            if (externalSignalSourceCollection == null) return;
            var tempList =
                new List<ISignalSourceCollection>(_signalSources) { externalSignalSourceCollection };
            SignalSources = tempList.AsReadOnly();
        }

        /// <summary>
        /// Ctrl+F4 on an external collection's tab drops that collection from the device cache and
        /// rebuilds all tabs from the facade. Other tabs and other keys are ignored.
        /// </summary>
        private void SignalSourceCollectionsTabControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Control || e.KeyCode != Keys.F4) return;
            {
                var externalSignalSourceCollection =
                    (SignalSourceCollectionsTabControl.SelectedTab?.Tag as DataGridView)?.Tag as
                    IExternalSignalSourceCollection;
                if (externalSignalSourceCollection == null) return;
                ToolBase.DeviceFacade.RemoveSignalSourceFromCache(externalSignalSourceCollection.Name);
                SignalSources = ToolBase.DeviceFacade.GetAllSignalSourceCollections(true);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing. The control's resources are released in Dispose.
        /// </summary>
        public void CleanUp()
        {
        }

        //#679200
        /// <summary>
        /// Paint event handler for the search state picture box (enabled / disabled)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchStatePictureBox_Paint(object sender, PaintEventArgs e)
        {
            // When the picture box is disabled, a greyed copy of its current image is drawn over
            // it at the top-left corner. The temporary bitmap is disposed right after drawing.
            PictureBox onDisablePictureBox = sender as PictureBox;
            if (onDisablePictureBox != null && !onDisablePictureBox.Enabled)
            {
                using (Bitmap image = new Bitmap(onDisablePictureBox.Image, onDisablePictureBox.Image.Size))
                {
                    ControlPaint.DrawImageDisabled(e.Graphics, image, 0, 0,
                    onDisablePictureBox.BackColor);
                }
            }
        }

        /// <summary>
        /// Stores the values of ChannelsPresent, CountOfSignalSourceWithoutMathSC, IsMathSignalSource, IsSelectedChannelsourceNull in OscilloscopeModel, 
        /// so that these will be useful for view they need updated values which are not stored in Model.
        /// </summary>
        /// <param name="channelspresent"></param>
        /// <param name="number"></param>
        /// <param name="isMathSignalSource"></param>
        /// <param name="isSelectedChannelsourceNull"></param>
        public void SetCountOfChannelsPresent(int channelspresent, int number, bool isMathSignalSource, bool isSelectedChannelsourceNull)
        {
            // These values are only read by the formulae-tab logic: the tab markers in the
            // SignalSources setter and the veto in SignalSourceCollectionsTabControl_Selecting.
            // They take effect on the next assignment of SignalSources and the next tab change.
            ChannelsPresent = channelspresent;
            CountOfSignalSourceWithoutMathSC = number;
            IsMathSignalSource = isMathSignalSource;
            IsSelectedChannelsourceNull = isSelectedChannelsourceNull;
        }

        /// <summary>
        /// Method <c>CheckPresentSignalSoucesCountWithoutMathSC</c> checks the count of  CountOfSignalSourceWithoutMathSC.
        /// </summary>
        /// <returns></returns>
        private bool CheckPresentSignalSoucesCountWithoutMathSC()
        {
            // True only for a non-math source with exactly one non-math channel source and a
            // non-null selected channel source. The triple (non-math, 1, not null) gives true,
            // while a count of 2 or a math source gives false.
            if (IsMathSignalSource) { return false; }
            if (CountOfSignalSourceWithoutMathSC == 1 && !IsSelectedChannelsourceNull) { return true; }
            return false;
        }

        /// <summary>
        /// Method <c> SignalSourceCollectionsTabControl_Selecting</c> checks the selecting tabs are defined signal sources or not.
        /// eg:formulae tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalSourceCollectionsTabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // The null-conditional chain yields null for a missing page or title, and comparing
            // with true treats that as no match. Only the formulae tab can be vetoed.
            if (e?.TabPage?.Text?.Equals(ViewResources.Formulae) == true)
            {
                // Switching to the formulae tab is refused under the same conditions that mark it
                // with the info icon.
                if (ChannelsPresent == 0 || CheckPresentSignalSoucesCountWithoutMathSC())
                {
                    e.Cancel = true;
                }
            }
        }

            /// <summary>
            /// Disposes the designer's components and both search-box fonts captured in the
            /// constructor before the base control is disposed.
            /// </summary>
            protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing && _searchInputTextFont != null)
            {
                _searchInputTextFont.Dispose();
            }

            if (disposing && _searchHintTextFont != null)
            {
                _searchHintTextFont.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Fields

        /// <summary>
        /// The collections last assigned through SignalSources. Reload swaps in refreshed entries
        /// by name.
        /// </summary>
        private IEnumerable<ISignalSourceCollection> _signalSources;

        /// <summary>
        /// Addresses of the last chosen tree node. Reload(false) uses them for the first tab
        /// instead of refetching the collection.
        /// </summary>
        private ICollection<IAddress> selectedTreeNodeAddresses;

        /// <summary>
        /// Position in the manufacturer-mode key sequence, from 0 to 4.
        /// </summary>
        private int _debugViewReleaseCounter;
        /// <summary>
        /// Set only while RefreshView reassigns SignalSources.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Set for the whole of SetMemento, so tab changes do not reload.
        /// </summary>
        private bool _isRestoring;
        /// <summary>
        /// Set while a grid's selection or double-click handler runs. Reload returns at once while
        /// it is set.
        /// </summary>
        private bool _suppressReload;

        private readonly Font _searchHintTextFont;
        private readonly Font _searchInputTextFont;

        /// <summary>
        /// The search box's initial text. Any box text equal to it counts as no filter.
        /// </summary>
        private readonly string _searchHintText = string.Empty;
        /// <summary>
        /// True from ActivateSearchMode until DeactivateSearchMode. CreateMemento saves the box
        /// text only while it is set.
        /// </summary>
        private bool _isSearchModeActive;

        /// <summary>
        /// Used for the single fetch of used function-block ids started in the constructor.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();

        //#679200
        private int ChannelsPresent;

        /// <summary>
        /// Count of non-math signal sources as supplied through SetCountOfChannelsPresent.
        /// </summary>
        private int CountOfSignalSourceWithoutMathSC;

        /// <summary>
        /// Whether the current source is a math source, as supplied through
        /// SetCountOfChannelsPresent.
        /// </summary>
        private bool IsMathSignalSource;

        /// <summary>
        /// Whether the selected channel source is null, as supplied through
        /// SetCountOfChannelsPresent.
        /// </summary>
        private bool IsSelectedChannelsourceNull;

        /// <summary>
        /// Instance numbers of used function blocks. It stays null until the worker succeeds, and
        /// while null it lets every row through.
        /// </summary>
        private ReadOnlyCollection<int> _usedFunctionsBlockList;

        #endregion
    }
}
