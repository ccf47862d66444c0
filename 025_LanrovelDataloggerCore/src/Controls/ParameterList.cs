/*
 * Displays the parameters described by an XML document, either as a tree of menu groups or as a
 * flat list sorted by parameter code, and lets the user filter them by text and by read-only
 * access. LoadVariablesFromXml walks the children of /root through AddVariableNode and
 * AddSubMenuItems, and both test each entry against the active filters in CheckForFilters. In tree
 * mode the tree is built synchronously on the UI thread, empty groups are pruned and the expansion
 * state saved by AfterExpand is restored; bit entries are loaded only when their item is expanded.
 * In list mode entries are collected into a SortedList keyed by ParameterKey, and a
 * BackgroundWorker adds them to the list view by marshalling each item to the UI thread. The mode
 * and filter controls all rebuild from the last loaded document, and the chosen mode is stored in
 * the session's engineer service.
 */
#region Using clauses

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

#endregion

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    /// Shows the parameters of a device either as menu group tree or as sorted list.
    /// </summary>
    public class ParameterList : UserControl
    {
        #region Non-static attributes

        /// <summary>
        /// Source of the engineer service, which stores the view mode, and of the host tool
        /// adapter, which supplies the filter highlight colour.
        /// </summary>
        private ISession currentSession;
        /// <summary>
        /// Last document passed to LoadVariablesFromXml; mode and filter changes rebuild from it
        /// without the caller.
        /// </summary>
        private XmlDocument associatedXmlDocument;
        /// <summary>
        /// True only while LoadVariablesFromXml restores expansion, so AfterExpand does not
        /// overwrite expandNodes while it is being read.
        /// </summary>
        private bool ignoreNodeExpand;
        /// <summary>
        /// Follows cbMenugroups as of the last CheckedChanged run and picks the tree or list branch
        /// while loading.
        /// </summary>
        private bool isMenuGroupSelected;
        private bool isParentFormClosing;
        private bool isLoadingVariables;
        /// <summary>
        /// The current list worker; its callbacks compare themselves against this field, so a
        /// replaced worker stops touching the list view.
        /// </summary>
        private BackgroundWorker bwPopulateList;
        /// <summary>
        /// Holds each Filter at most once; every add and remove is guarded by Contains.
        /// </summary>
        private List<Filter> applicableFilters = new List<Filter>();
        /// <summary>
        /// Trimmed, upper-case filter text used by the External filter.
        /// </summary>
        private string filterCriteria = string.Empty;
        /// <summary>
        /// NodePosition entries for the expanded tree nodes, rewritten on each user expand.
        /// </summary>
        private ArrayList expandNodes = new ArrayList();
        /// <summary>
        /// Cursor saved by the option handlers and put back in their finally blocks.
        /// </summary>
        private Cursor previousCursor = Cursors.Default;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterList"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        public ParameterList(ISession session)
        {
            // Must run before ShowTreeView is set, because that property reads and writes the
            // cbMenugroups check box created here.
            InitializeComponent();

            // No document has been loaded yet, so the handler that ShowTreeView triggers only
            // switches visibility and writes the stored mode back.
            currentSession = session;
            ShowTreeView = currentSession.GetSystemService<IEngineerService>().ParameterListViewShowTreeView;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [show tree view].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show tree view]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTreeView
        {
            // The check box itself holds the mode; isMenuGroupSelected only follows it once
            // cbMenugroups_CheckedChanged has run.
            get { return cbMenugroups.Checked; }

            set
            {
                cbMenugroups.Checked = value;

                // Setting Checked raises CheckedChanged only when the value changes, so this
                // direct call makes the handler run for an unchanged value too. On a change the
                // handler runs twice, and each run reloads any loaded document.
                cbMenugroups_CheckedChanged(null, null);
            }
        }

        /// <summary>
        /// Gets or sets the image list.
        /// </summary>
        /// <value>The image list.</value>
        public ImageList ImageList
        {
            get { return imageList; }
            set
            {
                imageList = value;

                // Only the tree view uses this list; list view items are created without an image
                // index.
                treeView.ImageList = imageList;
            }
        }

        /// <summary>
        /// Gets the selected parameter.
        /// </summary>
        /// <value>The selected parameter.</value>
        public XmlNode SelectedParameter
        {
            get
            {
                // Reads the selection of whichever view is shown. In tree mode the tag may be a
                // MenuDescription group node, and the untagged placeholder node yields null.
                if (ShowTreeView)
                {
                    return treeView.SelectedNode != null ? treeView.SelectedNode.Tag as XmlNode : null;
                }

                // MultiSelect is off, so at most one item is selected.
                if (listView.SelectedItems.Count > 0)
                {
                    return listView.SelectedItems[0].Tag as XmlNode;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [IsParentFormClosing].
        /// </summary>
        /// <value><c>true</c> if [IsParentFormClosing]; otherwise, <c>false</c>.</value>
        public bool IsParentFormClosing
        {
            // Once true, LoadVariablesFromXml, AddVariableNode, AddSubMenuItems and the list
            // worker stop at their next check and leave what was already built.
            get { return isParentFormClosing; }
            set { isParentFormClosing = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading variables.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading variables; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoadingVariables
        {
            // Set true when a load starts, and cleared at the end of a tree build or, in list
            // mode, by the completion handler of the current worker.
            get { return isLoadingVariables; }
            set { isLoadingVariables = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [selection changed].
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Occurs when [item double click].
        /// </summary>
        public event EventHandler ItemDoubleClick;

        /// <summary>
        /// Occurs when the list view has been populated in the background.
        /// </summary>
        public event EventHandler PopulateListViewCompletedInThread;

        /// <summary>
        /// Occurs when populating the list view has started.
        /// </summary>
        public event EventHandler PopulateListViewStarted;

        #endregion

        #region Event raisers

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        private void OnSelectionChanged()
        {
            // Raised with this control as sender from both the list view's SelectedIndexChanged
            // and the tree's AfterSelect.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Called when [item double click].
        /// </summary>
        private void OnItemDoubleClick()
        {
            // Raised for any list view double-click, but in tree mode only for parameter and bit
            // nodes, as treeView_DoubleClick filters.
            if (ItemDoubleClick != null)
            {
                ItemDoubleClick(this, new EventArgs());
            }
        }

        #endregion

        #region Eventhandling

        /// <summary>
        /// Handles the CheckedChanged event of the cbMenugroups control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbMenugroups_CheckedChanged(object sender, EventArgs e)
        {
            // Saved for the finally block, which restores it only in tree mode, the only mode in
            // which the wait cursor is set.
            previousCursor = Cursor;

            try
            {
                // The filter text is read again, so a mode switch applies whatever is in the box,
                // without the colon rewrite that btnFilter_Click performs.
                filterCriteria = txtFilter.Text.Trim().ToUpperInvariant();

                // The External filter is present exactly when there is filter text.
                if (string.IsNullOrEmpty(filterCriteria))
                {
                    if (applicableFilters.Contains(Filter.External))
                    {
                        applicableFilters.Remove(Filter.External);
                    }
                }
                else
                {
                    if (!applicableFilters.Contains(Filter.External))
                    {
                        applicableFilters.Add(Filter.External);
                    }
                }

                // Writes the chosen mode to the engineer service, the same setting the constructor
                // reads.
                if (cbMenugroups.Checked)
                {
                    isMenuGroupSelected = true;

                    currentSession.GetSystemService<IEngineerService>().ParameterListViewShowTreeView = true;
                }
                else
                {
                    isMenuGroupSelected = false;

                    currentSession.GetSystemService<IEngineerService>().ParameterListViewShowTreeView = false;
                }

                // Before any document has been loaded there is nothing to rebuild, so only the
                // visibility below changes.
                if (associatedXmlDocument != null)
                {
                    if (isMenuGroupSelected)
                    {
                        Cursor = Cursors.WaitCursor;
                    }

                    // Rebuilds in the new mode: tree mode finishes here, while list mode starts a
                    // background worker and returns at once.
                    LoadVariablesFromXml(associatedXmlDocument);
                }

                // Only one view is visible at a time, and that view is docked to fill the area.
                if (cbMenugroups.Checked)
                {
                    treeView.Visible = true;
                    listView.Visible = false;
                    treeView.Dock = DockStyle.Fill;
                }
                else
                {
                    listView.Visible = true;
                    treeView.Visible = false;
                    listView.Dock = DockStyle.Fill;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (isMenuGroupSelected)
                {
                    Cursor = previousCursor;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            previousCursor = Cursor;

            try
            {
                filterCriteria = txtFilter.Text.Trim().ToUpperInvariant();

                // Drops leading zeros from the part after the first colon. For "P1:005" the part
                // "005" has length 3 and ":00" becomes ":", giving "P1:5"; "P1:050" gives "P1:50".
                // A two-character part changes only when it is "00": "P1:00" becomes "P1:0", while
                // "P1:05" stays. Replace acts on every occurrence in the text.
                if (filterCriteria.Contains(":"))
                {
                    string[] fn = filterCriteria.Split(':');
                    if (fn[1].Length == 3)
                    {
                        if (filterCriteria.Contains(":00"))
                        {
                            filterCriteria = filterCriteria.Replace(":00", ":");
                        }
                        else if (filterCriteria.Contains(":0"))
                        {
                            filterCriteria = filterCriteria.Replace(":0", ":");
                        }
                    }
                    else if (fn[1].Length == 2)
                    {
                        if (filterCriteria.Contains(":00"))
                        {
                            filterCriteria = filterCriteria.Replace(":00", ":0");
                        }
                    }
                }

                // Empty text removes the External filter, so every entry passes the text test.
                if (string.IsNullOrEmpty(filterCriteria))
                {
                    if (applicableFilters.Contains(Filter.External))
                    {
                        applicableFilters.Remove(Filter.External);
                    }
                }
                else
                {
                    if (!applicableFilters.Contains(Filter.External))
                    {
                        applicableFilters.Add(Filter.External);
                    }
                }

                // Only the tree build runs synchronously, so the wait cursor is shown just for
                // tree mode.
                if (isMenuGroupSelected)
                {
                    Cursor = Cursors.WaitCursor;
                }

                // Reloads from the last document given to LoadVariablesFromXml.
                LoadVariablesFromXml(associatedXmlDocument);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (isMenuGroupSelected)
                {
                    Cursor = previousCursor;
                }
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbReadOnlyParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbReadOnlyParameter_CheckedChanged(object sender, EventArgs e)
        {
            previousCursor = Cursor;

            try
            {
                // The filter text is read again, but the External filter is left as it is, so the
                // text applies only if that filter is already present.
                filterCriteria = txtFilter.Text.Trim().ToUpperInvariant();

                // ReadOnly is in the list exactly while the box is checked.
                if (cbReadOnlyParameter.Checked)
                {
                    if (!applicableFilters.Contains(Filter.ReadOnly))
                    {
                        applicableFilters.Add(Filter.ReadOnly);
                    }
                }
                else
                {
                    if (applicableFilters.Contains(Filter.ReadOnly))
                    {
                        applicableFilters.Remove(Filter.ReadOnly);
                    }
                }

                if (isMenuGroupSelected)
                {
                    Cursor = Cursors.WaitCursor;
                }

                LoadVariablesFromXml(associatedXmlDocument);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (isMenuGroupSelected)
                {
                    Cursor = previousCursor;
                }
            }
        }

        /// <summary>
        /// Handles the DoubleClick event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void listView_DoubleClick(object sender, EventArgs e)
        {
            OnItemDoubleClick();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectionChanged();
        }

        /// <summary>
        /// Handles the AfterSelect event of the treeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            OnSelectionChanged();
        }

        /// <summary>
        /// Handles the AfterExpand event of the treeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
        private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Bit-meaning items appear in the tree with a placeholder child. Expanding one calls
            // AddSubMenuItems, which clears the node's children and adds its SubMenuItem entries,
            // so each expand rebuilds them with the current filters.
            XmlNode node = e.Node.Tag as XmlNode;
            if (node != null)
            {
                if (node.Attributes["isbitmeaning"] != null)
                {
                    bool isbitmeaning = false;

                    if (bool.TryParse(node.Attributes["isbitmeaning"].Value, out isbitmeaning) && isbitmeaning)
                    {
                        if (node.ChildNodes.Count > 0)
                        {
                            treeView.SuspendLayout();
                            AddSubMenuItems(node, e.Node, null);
                            treeView.ResumeLayout();
                        }
                    }
                }
            }

            // While RestoreExpandNodes runs, the saved state is left alone. Otherwise the whole
            // tree is rescanned and expandNodes is replaced by every node that is now expanded.
            if (!ignoreNodeExpand)
            {
                expandNodes.Clear();

                for (int k = 0; k < treeView.Nodes.Count; k++)
                {
                    StoreExpandNodes(treeView.Nodes[k], 0);
                }
            }
        }

        /// <summary>
        /// Handles the DoubleClick event of the treeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void treeView_DoubleClick(object sender, EventArgs e)
        {
            if (treeView.SelectedNode == null)
            {
                return;
            }

            XmlNode node = treeView.SelectedNode.Tag as XmlNode;
            // Group nodes (MenuDescription) and the untagged placeholder do not raise
            // ItemDoubleClick.
            if (node != null && (node.Name == "MenuItem" || node.Name == "SubMenuItem"))
            {
                OnItemDoubleClick();
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the txtFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void txtFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // Key value 13 is Enter, which applies the filter just like the button.
            if (e.KeyValue == 13)
            {
                btnFilter_Click(this, new EventArgs());
            }
        }

        #endregion

        #region Record & Structure Declarations

        /// <summary>
        /// Sort key of a parameter entry.
        /// </summary>
        private class ParameterKey : IComparable
        {
            /// <summary>
            /// Code and SubCode identify a parameter. Only the bit constructor sets BitNumber and
            /// IsBitMeaning, so plain keys keep 0 and false.
            /// </summary>
            public int Code;
            public int SubCode;
            public int BitNumber;
            public bool IsBitMeaning;
            /// <summary>
            /// Derived from access rights by IsReadOnly and tested by the ReadOnly filter.
            /// </summary>
            public bool IsReadOnly;
            /// <summary>
            /// Matched by the External filter; for bit entries it ends with " - " and the bit text.
            /// </summary>
            public string Description = string.Empty;
            /// <summary>
            /// The code text shown in both views, and matched by the External filter through
            /// ToString.
            /// </summary>
            public readonly string displayCode = string.Empty;

            public ParameterKey(int code, int subCode, bool isReadOnly, string description, string displayCode)
            {
                Code = code;
                SubCode = subCode;
                IsReadOnly = isReadOnly;
                Description = description;
                this.displayCode = displayCode;
            }

            /// <summary>
            /// Used for SubMenuItem entries, which share the parent item's code and subcode and
            /// differ only by bit number.
            /// </summary>
            public ParameterKey(int code, int subCode, bool isReadOnly, string description, int bitNumber, string displayCode)
            {
                Code = code;
                SubCode = subCode;
                IsReadOnly = isReadOnly;
                Description = description;
                IsBitMeaning = true;
                BitNumber = bitNumber;
                this.displayCode = displayCode;
            }

            public override int GetHashCode()
            {
                // Shifts Code by 10 bits and adds SubCode and, for bit entries, BitNumber. For
                // code 3, subcode 5 and bit 2 the result is 3072 + 5 + 2 = 3079.
                int key = Code << 10;
                key += SubCode;
                if (IsBitMeaning)
                {
                    key += BitNumber;
                }

                return key;
            }

            /// <summary>
            /// Compares code and subcode only. SortedList does not call it, because it orders and
            /// finds keys through CompareTo.
            /// </summary>
            public override bool Equals(object obj)
            {
                ParameterKey param = obj as ParameterKey;
                if (param == null)
                {
                    return false;
                }

                return (Code == param.Code && SubCode == param.SubCode);
            }

            public override string ToString()
            {
                // A bit entry shows as display code, dash and bit number, for instance "A12-3" for
                // bit 3. Both views use this text as the first part of the label.
                if (IsBitMeaning)
                {
                    return displayCode.ToString(CultureSettings.RegionalSettings) + "-" + BitNumber.ToString(CultureSettings.RegionalSettings);
                }

                return displayCode.ToString(CultureSettings.RegionalSettings);

            }
            #region IComparable Members

            /// <summary>
            /// Orders by code, then subcode, then puts the plain item before its bit entries, which
            /// follow by bit number: (10,1) &lt; (10,1 bit 0) &lt; (10,1 bit 3) &lt; (10,2). Keys
            /// that are equal on all of these count as duplicates in SortedList.
            /// </summary>
            public int CompareTo(object obj)
            {
                ParameterKey param = obj as ParameterKey;
                if (param == null)
                {
                    // Comparing with anything other than a ParameterKey throws.
                    throw new ArgumentException("wrong type", "obj");
                }

                if (Code < param.Code)
                {
                    return -1;
                }

                if (Code > param.Code)
                {
                    return 1;
                }

                if (SubCode < param.SubCode)
                {
                    return -1;
                }

                if (SubCode > param.SubCode)
                {
                    return 1;
                }

                // With equal code and subcode, a bit entry sorts after the plain entry.
                if (IsBitMeaning && !param.IsBitMeaning)
                {
                    return 1;
                }

                if (!IsBitMeaning && param.IsBitMeaning)
                {
                    return -1;
                }

                if (IsBitMeaning && param.IsBitMeaning && BitNumber < param.BitNumber)
                {
                    return -1;
                }

                if (IsBitMeaning && param.IsBitMeaning && BitNumber > param.BitNumber)
                {
                    return 1;
                }

                return 0;
            }

            #endregion
        }

        /// <summary>
        /// Position of an expanded tree node.
        /// </summary>
        private class NodePosition
        {
            /// <summary>
            /// Text and level are all that identify an expanded node, so nodes with the same text
            /// at the same level are restored together.
            /// </summary>
            private string _text;
            private int _hierarchicalLevel;

            /// <summary>
            /// Initializes a new instance of the <see cref="NodePosition"/> class.
            /// </summary>
            /// <param name="text">The text.</param>
            /// <param name="hierarchicalLevel">The hierarchical level.</param>
            public NodePosition(string text, int hierarchicalLevel)
            {
                _text = text;
                _hierarchicalLevel = hierarchicalLevel;
            }

            /// <summary>
            /// Gets the text.
            /// </summary>
            /// <value>The text.</value>
            public string Text
            {
                get { return _text; }
            }

            /// <summary>
            /// Gets the hierarchical level.
            /// </summary>
            /// <value>The hierarchical level.</value>
            public int HierarchicalLevel
            {
                get { return _hierarchicalLevel; }
            }
        }

        /// <summary>
        /// Both delegates go through Invoke, so the worker reaches the list view on the UI thread.
        /// </summary>
        private delegate void DelegateAddListViewItem(object item);

        private delegate void DelegateClearList();

        /// <summary>
        /// Filters applicable to the parameter list.
        /// </summary>
        private enum Filter
        {
            /// <summary>
            /// CheckForFilters requires an entry to pass every filter present in applicableFilters.
            /// </summary>
            ReadOnly = 0,
            External = 1
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when [populate list view started].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnPopulateListViewStarted(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread as the DoWork handler, so PopulateListViewStarted
            // subscribers are called on that thread too.
            if (PopulateListViewStarted != null)
            {
                PopulateListViewStarted(this, new EventArgs());
            }

            // The argument is the SortedList built in LoadVariablesFromXml; its keys come out in
            // ParameterKey order, which becomes the list view order.
            SortedList sortedList = e.Argument as SortedList;
            BackgroundWorker bw = sender as BackgroundWorker;
            foreach (ParameterKey key in sortedList.Keys)
            {
                // A closing parent ends the run without setting Cancel, and the completed handler
                // still runs.
                if (IsParentFormClosing)
                {
                    return;
                }

                // Checked before each item, so CancelAsync from LoadVariablesFromXml stops the run
                // within one item. The list view is emptied through the UI thread, unless this
                // worker has already been replaced by a newer one.
                if (bw.CancellationPending)
                {
                    e.Cancel = true;

                    if (listView.InvokeRequired)
                    {
                        listView.Invoke(new DelegateClearList(() => { if (bw == bwPopulateList) ClearListView(); }));
                    }
                    else
                    {
                        ClearListView();
                    }

                    return;
                }

                // The first column shows the display code, with the bit suffix for bit entries.
                ListViewItem listViewItem = new ListViewItem(key.ToString());
                XmlNode node = sortedList[key] as XmlNode;
                string description = string.Empty;
                // A plain item shows its own displayname, and a bit entry shows its displayname
                // and bittext joined by " - ".
                if (node.Name == "MenuItem")
                {
                    description = node.Attributes["displayname"].Value;
                }
                else if (node.Name == "SubMenuItem")
                {
                    description = node.Attributes["displayname"].Value + " - " + node.Attributes["bittext"].Value;
                }

                listViewItem.SubItems.Add(description);
                listViewItem.Tag = node;
                // Invoke waits for the UI thread, and the item is added only while this worker is
                // still the current one, so a replaced worker adds nothing more.
                if (listView.InvokeRequired)
                {
                    listView.Invoke(new DelegateAddListViewItem(item => { if (bw == bwPopulateList) AddListViewItem(item); }), listViewItem);
                }
                else
                {
                    listView.Items.Add(listViewItem);
                }
            }
        }

        /// <summary>
        /// Called when [populate list view completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnPopulateListViewCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that started the worker, also after a cancelled or stopped run.
            // A worker that has been replaced only resumes layout. The cursor goes back to Default
            // rather than a saved one, and the list view, not this control, is passed as sender.
            listView.ResumeLayout();
            if (sender != bwPopulateList)
            {
                return;
            }

            Cursor = Cursors.Default;

            isLoadingVariables = false;

            if (PopulateListViewCompletedInThread != null)
            {
                PopulateListViewCompletedInThread(listView, new EventArgs());
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Empties both views and disables the options panel until the next
            // LoadVariablesFromXml.
            treeView.Nodes.Clear();
            listView.Items.Clear();

            pnlOptions.Enabled = false;
        }

        /// <summary>
        /// Loads the variables from XML.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        public void LoadVariablesFromXml(XmlDocument xmlDocument)
        {
            // A closing parent leaves the views and isLoadingVariables as they are.
            if (IsParentFormClosing)
            {
                return;
            }

            isLoadingVariables = true;
            // The options panel stays disabled while entries are collected. Both branches enable
            // it again before returning; in list mode this happens before the worker has added
            // anything.
            pnlOptions.Enabled = false;

            associatedXmlDocument = xmlDocument;

            // Entries come from the direct children of the /root element, which the document must
            // contain; otherwise root is null.
            XmlNode root = xmlDocument.SelectSingleNode(@"/root");

            if (isMenuGroupSelected)
            {
                // Tree mode rebuilds the whole tree on the UI thread, prunes it and then reapplies
                // the saved expansion.
                treeView.SuspendLayout();
                treeView.Nodes.Clear();

                foreach (XmlNode xmlNode in root.ChildNodes)
                {
                    AddVariableNode(xmlNode, treeView.Nodes, null);
                }

                // Groups that the filters left without children are removed before expansion is
                // restored.
                RemoveEmptyNodes();

                // Expanding nodes raises AfterExpand, and this flag keeps that handler from
                // rewriting expandNodes while the loop below reads it.
                ignoreNodeExpand = true;

                if (expandNodes != null && expandNodes.Count > 0)
                {
                    for (int i = 0; i < treeView.Nodes.Count; i++)
                    {
                        RestoreExpandNodes(treeView.Nodes[i], 0);
                    }
                }

                ignoreNodeExpand = false;

                treeView.ResumeLayout();

                pnlOptions.Enabled = true;
                isLoadingVariables = false;
            }
            else
            {
                // List mode gathers and sorts the entries here, and the worker only adds them to
                // the view. The ResumeLayout in OnPopulateListViewCompleted matches this
                // SuspendLayout.
                listView.SuspendLayout();

                SortedList sortedList = new SortedList();

                foreach (XmlNode xmlNode in root.ChildNodes)
                {
                    AddVariableNode(xmlNode, null, sortedList);
                }

                // A running worker is only asked to stop. It checks CancellationPending before
                // each item, then returns without touching the list, and its RunWorkerCompleted
                // handler still runs.
                if (bwPopulateList != null)
                {
                    bwPopulateList.CancelAsync();
                    bwPopulateList.Dispose();
                    bwPopulateList = null;
                }

                // Cleared on the UI thread before the new worker starts, so the list then holds
                // only that worker's items.
                listView.Items.Clear();
                bwPopulateList = new BackgroundWorker();
                bwPopulateList.WorkerSupportsCancellation = true;
                bwPopulateList.DoWork += new DoWorkEventHandler(OnPopulateListViewStarted);
                bwPopulateList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnPopulateListViewCompleted);

                // Options are enabled again before any item is added, while isLoadingVariables
                // stays true until the worker completes.
                pnlOptions.Enabled = true;
                bwPopulateList.RunWorkerAsync(sortedList);
            }
        }

        /// <summary>
        /// Renames the first column, which holds the display code.
        /// </summary>
        public void ChangeColumnName(string columnName)
        {
            columnHeader4.Text = columnName;
        }

        /// <summary>
        /// Removes all empty menu nodes.
        /// </summary>
        private void RemoveEmptyNodes()
        {
            // If group A holds only an empty group B, the first pass removes B, the second removes
            // A, which is now empty, and the third removes nothing and ends the loop.
            int removedNodesCount = 0;
            do
            {
                // Navigate in a repetitive way through tree nodes
                // and remove empty "MenuDescription" nodes until no nodes
                // are removed in a run through the tree.
                removedNodesCount = DoRemoveEmptyMenuNodes();
            } while (removedNodesCount != 0);
        }

        /// <summary>
        /// Removes the empty menu nodes.
        /// </summary>
        /// <returns>number of removed nodes in this run through the tree</returns>
        private int DoRemoveEmptyMenuNodes()
        {
            // Nodes are collected from a separate snapshot and removed afterwards, so the tree is
            // not changed while it is walked.
            ArrayList nodesToRemove = new ArrayList();

            foreach (TreeNode node in GetAllTreeNodes())
            {
                XmlNode xmlNode = node.Tag as XmlNode;
                // Only MenuDescription group nodes without tree children are removed; parameter
                // nodes stay even without children.
                if (xmlNode != null && xmlNode.Name == "MenuDescription" && node.Nodes.Count == 0)
                {
                    nodesToRemove.Add(node);
                }
            }

            foreach (object node in nodesToRemove)
            {
                ((TreeNode)node).Remove();
            }

            return nodesToRemove.Count;
        }

        /// <summary>
        /// Gets all tree nodes.
        /// </summary>
        /// <returns>All nodes of the tree view.</returns>
        private ICollection GetAllTreeNodes()
        {
            // Returns a flat snapshot of every node, depth-first, with each parent before its
            // children.
            ArrayList nodeList = new ArrayList();
            CollectAllNodes(treeView.Nodes, nodeList);

            return nodeList;
        }

        /// <summary>
        /// Collect all nodes in a tree view.
        /// </summary>
        /// <param name="treeNodeCollection">The tree node collection.</param>
        /// <param name="list">The list.</param>
        private void CollectAllNodes(TreeNodeCollection treeNodeCollection, ArrayList list)
        {
            foreach (TreeNode node in treeNodeCollection)
            {
                list.Add(node);

                if (node.Nodes.Count > 0)
                {
                    CollectAllNodes(node.Nodes, list);
                }
            }
        }

        /// <summary>
        /// Adds the list view item.
        /// </summary>
        /// <param name="listViewItem">The list view item.</param>
        private void AddListViewItem(object listViewItem)
        {
            // Runs on the UI thread through Invoke from the worker.
            ListViewItem item = (ListViewItem)listViewItem;
            listView.Items.Add(item);
        }

        /// <summary>
        /// Clears the list view.
        /// </summary>
        private void ClearListView()
        {
            listView.Items.Clear();
        }

        /// <summary>
        /// Adds the variables.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="treeNodes">The tree nodes.</param>
        /// <param name="sortedList">The sorted list.</param>
        private void AddVariableNode(XmlNode xmlNode, TreeNodeCollection treeNodes, SortedList sortedList)
        {
            // Handles one XML node and recurses into groups. In tree mode treeNodes receives the
            // new nodes and sortedList is null; in list mode it is the other way round.
            if (IsParentFormClosing)
            {
                return;
            }

            // Text, comment and other non-element nodes are skipped.
            if (xmlNode.NodeType == XmlNodeType.Element)
            {
                if (xmlNode.Name == "MenuDescription")
                {
                    // A group becomes a tree node labelled with its displayname, with its children
                    // added under it even if the filters leave it empty; RemoveEmptyNodes prunes
                    // those later.
                    if (isMenuGroupSelected)
                    {
                        TreeNode node = treeNodes.Add(xmlNode.Attributes["displayname"].Value);
                        node.Tag = xmlNode;
                        if (xmlNode.HasChildNodes)
                        {
                            foreach (XmlNode childNode in xmlNode.ChildNodes)
                            {
                                AddVariableNode(childNode, node.Nodes, null);
                            }
                        }
                    }
                    else
                    {
                        // List mode flattens groups, so their children go straight into the same
                        // sorted list.
                        if (xmlNode.HasChildNodes)
                        {
                            foreach (XmlNode childNode in xmlNode.ChildNodes)
                            {
                                AddVariableNode(childNode, null, sortedList);
                            }
                        }
                    }
                }
                else if (xmlNode.Name == "MenuItem")
                {
                    int code = -1;
                    int subcode = -1;
                    int imageIndex = -1;
                    bool accessread = false;
                    bool accesswrite = false;
                    string displaycode = string.Empty;

                    // Every attribute read here must be present on a MenuItem: for a missing one
                    // the indexer returns null and reading Value throws.
                    string description = xmlNode.Attributes["displayname"].Value;

                    // Text that does not parse falls back to -1 for numbers and false for flags,
                    // so a code of "x" becomes -1.
                    code = int.TryParse(xmlNode.Attributes["code"].Value, out code) ? code : -1;
                    subcode = int.TryParse(xmlNode.Attributes["subcode"].Value, out subcode) ? subcode : -1;
                    imageIndex = int.TryParse(xmlNode.Attributes["imageindex"].Value, out imageIndex) ? imageIndex : -1;
                    accessread = bool.TryParse(xmlNode.Attributes["accessread"].Value, out accessread) ? accessread : false;
                    accesswrite = bool.TryParse(xmlNode.Attributes["accesswrite"].Value, out accesswrite) ? accesswrite : false;
                    displaycode = xmlNode.Attributes["displaycode"].Value;

                    // Read-only means readable but not writable, as IsReadOnly decides.
                    ParameterKey parameterKey = new ParameterKey(code, subcode, IsReadOnly(accessread, accesswrite), description, displaycode);

                    bool isBitMeaning = false;
                    isBitMeaning = bool.TryParse(xmlNode.Attributes["isbitmeaning"].Value, out isBitMeaning) ? isBitMeaning : false;

                    // An item that fails the filters is skipped together with its bit entries,
                    // even when a bit text would match.
                    if (CheckForFilters(parameterKey))
                    {
                        if (isMenuGroupSelected)
                        {
                            // The label is the key text, a comma and the description;
                            // RestoreExpandNodes later matches expanded nodes by this label.
                            TreeNode node = treeNodes.Add(parameterKey.ToString() + ", " + description);
                            node.Tag = xmlNode;
                            node.ImageIndex = imageIndex;
                            node.SelectedImageIndex = imageIndex;

                            // Is Bitmeaning -> Dummy-Node einfügen
                            if (isBitMeaning && xmlNode.HasChildNodes)
                            {
                                // The placeholder gives the node an expand glyph, and
                                // treeView_AfterExpand replaces it with the real bit entries.
                                node.Nodes.Add("Dummy");
                            }
                        }
                        else
                        {
                            // Keys compare by code, subcode and bit, so a later item with the same
                            // code and subcode is dropped and the first one is kept.
                            if (!sortedList.ContainsKey(parameterKey))
                            {
                                sortedList.Add(parameterKey, xmlNode);
                            }

                            // Is Bitmeaning -> SubMenuItems einfügen
                            if (isBitMeaning && xmlNode.HasChildNodes)
                            {
                                // In list mode the bit entries are added at once, each under a key
                                // that sorts right after its item.
                                AddSubMenuItems(xmlNode, null, sortedList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a parameter with the specified access is read only.
        /// </summary>
        /// <param name="readAccess">if set to <c>true</c> [read access].</param>
        /// <param name="writeAccess">if set to <c>true</c> [write access].</param>
        /// <returns>
        /// 	<c>true</c> if the parameter can be read but not written; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsReadOnly(bool readAccess, bool writeAccess)
        {
            // Only read true with write false gives true; every other combination is not
            // read-only.
            return readAccess && !writeAccess ? true : false;
        }

        /// <summary>
        /// Checks for filters.
        /// </summary>
        /// <param name="paramKey">The param key.</param>
        /// <returns><c>true</c> if the parameter passes all applicable filters.</returns>
        private bool CheckForFilters(ParameterKey paramKey)
        {
            // Starts true, so with no filters present every entry passes; the first failing filter
            // ends the loop.
            bool result = true;
            foreach (Filter filter in applicableFilters)
            {
                if (filter == Filter.ReadOnly && !paramKey.IsReadOnly)
                {
                    result = false;
                    break;
                }
                else if (filter == Filter.External)
                {
                    // filterCriteria is already upper case, so uppercasing both texts makes the
                    // match case-insensitive. An entry passes if either its description or its key
                    // text contains the filter; for instance "TEMP" keeps an entry described as
                    // "Oil temperature".
                    if (paramKey.Description.ToUpperInvariant().IndexOf(filterCriteria, StringComparison.Ordinal) == -1 &&
                        paramKey.ToString().ToUpperInvariant().IndexOf(filterCriteria, StringComparison.Ordinal) == -1)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the sub menu items.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="sortedList">The sorted list.</param>
        private void AddSubMenuItems(XmlNode node, TreeNode treeNode, SortedList sortedList)
        {
            // Builds entries for the SubMenuItem children of a bit-meaning item. AddVariableNode
            // calls it with a sorted list in list mode, and treeView_AfterExpand calls it with the
            // expanded node in tree mode.
            if (IsParentFormClosing)
            {
                return;
            }

            int code = -1;
            int subcode = -1;
            int imageIndex = -1;
            bool accessread = false;
            bool accesswrite = false;
            string displaycode = string.Empty;
            // Code, subcode, access and display code come from the parent item and are shared by
            // all its bit entries; the same attributes must be present as on any MenuItem.
            string description = node.Attributes["displayname"].Value;

            code = int.TryParse(node.Attributes["code"].Value, out code) ? code : -1;
            subcode = int.TryParse(node.Attributes["subcode"].Value, out subcode) ? subcode : -1;
            imageIndex = int.TryParse(node.Attributes["imageindex"].Value, out imageIndex) ? imageIndex : -1;
            accessread = bool.TryParse(node.Attributes["accessread"].Value, out accessread) ? accessread : false;
            accesswrite = bool.TryParse(node.Attributes["accesswrite"].Value, out accesswrite) ? accesswrite : false;
            displaycode = node.Attributes["displaycode"].Value;

            // Existing children, whether the placeholder or bit nodes from an earlier expand, are
            // removed before the rebuild.
            if (isMenuGroupSelected)
            {
                treeNode.Nodes.Clear();
            }

            foreach (XmlNode subMenuItemNode in node.ChildNodes)
            {
                if (IsParentFormClosing)
                {
                    return;
                }

                // Only SubMenuItem children are used, and a bitnumber that does not parse becomes
                // -1.
                if (subMenuItemNode.Name == "SubMenuItem")
                {
                    int bitnumber = -1;
                    bitnumber = int.TryParse(subMenuItemNode.Attributes["bitnumber"].Value, out bitnumber) ? bitnumber : -1;
                    // The description includes the bit text, so the External filter can match a
                    // single bit, and the key text ends with the bit number.
                    ParameterKey parameterKey = new ParameterKey(code, subcode, IsReadOnly(accessread, accesswrite), description + " - " + subMenuItemNode.Attributes["bittext"].Value, bitnumber, displaycode);

                    if (CheckForFilters(parameterKey))
                    {
                        if (isMenuGroupSelected)
                        {
                            // Bit nodes use the parent item's image.
                            TreeNode node1 = new TreeNode(parameterKey.ToString() + ", " + description + " - " + subMenuItemNode.Attributes["bittext"].Value);
                            node1.Tag = subMenuItemNode;
                            imageIndex = int.TryParse(node.Attributes["imageindex"].Value, out imageIndex) ? imageIndex : -1;
                            node1.ImageIndex = imageIndex;
                            node1.SelectedImageIndex = imageIndex;
                            treeNode.Nodes.Add(node1);
                        }
                        else
                        {
                            // A repeated bit number under the same item keeps only the first
                            // entry.
                            if (!sortedList.ContainsKey(parameterKey))
                            {
                                sortedList.Add(parameterKey, subMenuItemNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the expand nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="hierarchicalLevel">The hierarchical level.</param>
        private void StoreExpandNodes(TreeNode node, int hierarchicalLevel)
        {
            // Walks the children first and then records the node if it is expanded. A node with
            // children gets its level raised before it is recorded, so an expanded top-level group
            // is stored as level 1 and an expanded child group as level 2. RestoreExpandNodes
            // computes levels the same way, so the stored values match.
            if (node != null)
            {
                if (node.Nodes.Count > 0)
                {
                    hierarchicalLevel++;

                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        StoreExpandNodes(node.Nodes[i], hierarchicalLevel);
                    }
                }

                if (node.IsExpanded)
                {
                    expandNodes.Add(new NodePosition(node.Text, hierarchicalLevel));
                }
            }
        }

        /// <summary>
        /// Restores the expand nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="hierarchicalLevel">The hierarchical level.</param>
        private void RestoreExpandNodes(TreeNode node, int hierarchicalLevel)
        {
            // Expands a node when a stored entry has its text and the same computed level.
            // Children are handled before their parent, and expanding a bit item here loads its
            // bit entries through AfterExpand.
            if (node != null)
            {
                if (node.Nodes.Count > 0)
                {
                    hierarchicalLevel++;

                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        RestoreExpandNodes(node.Nodes[i], hierarchicalLevel);
                    }
                }

                foreach (NodePosition nodePosition in expandNodes)
                {
                    if (nodePosition.HierarchicalLevel == hierarchicalLevel && nodePosition.Text == node.Text)
                    {
                        node.Expand();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box resets its colour and reapplies the filters at once, which drops
            // the text filter. Typed text only changes the colour; filtering waits for Enter or
            // the filter button.
            if (string.IsNullOrEmpty(txtFilter.Text.Trim()))
            {
                txtFilter.BackColor = SystemColors.Window;

                btnFilter_Click(sender, e);
            }
            else
            {
                // Without a session or host adapter the colour stays as it is.
                IHostToolAdapter ah = currentSession?.GetAdapter<IHostToolAdapter>();
                if (ah != null)
                {
                    // The adapter supplies the colour as an ARGB integer.
                    txtFilter.BackColor =
                        Color.FromArgb(ah.ActiveFilterBackgroundColor);
                }
            }
        }

        #endregion

        #region Component Designer generated code

        private IContainer components;
        private ImageList imageList;
        private Panel pnlControlArea;
        private Label lblTooltip;
        private TreeView treeView;
        private ListViewExtended listView;
        /// <summary>
        /// First list column, holding the display code; ChangeColumnName sets its header.
        /// </summary>
        private ColumnHeader columnHeader4;
        private ColumnHeader colAvailableDesc;
        private Panel pnlOptions;
        private CheckBox cbReadOnlyParameter;
        /// <summary>
        /// Its Checked state is the ShowTreeView value.
        /// </summary>
        private CheckBox cbMenugroups;
        private Button btnFilter;
        private TextBox txtFilter;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // imageList was created inside the components container, so disposing the container
            // disposes it too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterList));
            this.imageList = new ImageList(this.components);
            this.pnlControlArea = new Panel();
            this.lblTooltip = new Label();
            this.treeView = new TreeView();
            this.listView = new ListViewExtended();
            this.columnHeader4 = new ColumnHeader();
            this.colAvailableDesc = new ColumnHeader();
            this.pnlOptions = new Panel();
            this.cbReadOnlyParameter = new CheckBox();
            this.cbMenugroups = new CheckBox();
            this.btnFilter = new Button();
            this.txtFilter = new TextBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.pnlControlArea.SuspendLayout();
            this.pnlOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // pnlControlArea
            // 
            resources.ApplyResources(this.pnlControlArea, "pnlControlArea");
            this.pnlControlArea.Controls.Add(this.lblTooltip);
            this.pnlControlArea.Controls.Add(this.treeView);
            this.pnlControlArea.Controls.Add(this.listView);
            this.pnlControlArea.Name = "pnlControlArea";
            // 
            // lblTooltip
            // 
            resources.ApplyResources(this.lblTooltip, "lblTooltip");
            this.lblTooltip.Name = "lblTooltip";
            // 
            // treeView
            // 
            this.treeView.HideSelection = false;
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.ImageList = this.imageList;
            this.treeView.ItemHeight = 16;
            this.treeView.Name = "treeView";
            this.treeView.Nodes.AddRange(new TreeNode[] {
                ((TreeNode)(resources.GetObject("treeView.Nodes")))});
            this.treeView.AfterExpand += new TreeViewEventHandler(this.treeView_AfterExpand);
            this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.DoubleClick += new EventHandler(this.treeView_DoubleClick);
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader4,
                this.colAvailableDesc});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            resources.ApplyResources(this.listView, "listView");
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new EventHandler(this.listView_DoubleClick);
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // colAvailableDesc
            // 
            resources.ApplyResources(this.colAvailableDesc, "colAvailableDesc");
            // 
            // pnlOptions
            // 
            resources.ApplyResources(this.pnlOptions, "pnlOptions");
            this.pnlOptions.Controls.Add(this.cbReadOnlyParameter);
            this.pnlOptions.Controls.Add(this.cbMenugroups);
            this.pnlOptions.Controls.Add(this.btnFilter);
            this.pnlOptions.Controls.Add(this.txtFilter);
            this.pnlOptions.Controls.Add(this.label5);
            this.pnlOptions.Controls.Add(this.label4);
            this.pnlOptions.Controls.Add(this.label3);
            this.pnlOptions.Controls.Add(this.label2);
            this.pnlOptions.Name = "pnlOptions";
            // 
            // cbReadOnlyParameter
            // 
            resources.ApplyResources(this.cbReadOnlyParameter, "cbReadOnlyParameter");
            this.cbReadOnlyParameter.Name = "cbReadOnlyParameter";
            this.cbReadOnlyParameter.CheckedChanged += new EventHandler(this.cbReadOnlyParameter_CheckedChanged);
            // 
            // cbMenugroups
            // 
            resources.ApplyResources(this.cbMenugroups, "cbMenugroups");
            this.cbMenugroups.Name = "cbMenugroups";
            this.cbMenugroups.CheckedChanged += new EventHandler(this.cbMenugroups_CheckedChanged);
            // 
            // btnFilter
            // 
            resources.ApplyResources(this.btnFilter, "btnFilter");
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Click += new EventHandler(this.btnFilter_Click);
            // 
            // txtFilter
            // 
            resources.ApplyResources(this.txtFilter, "txtFilter");
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.TextChanged += new EventHandler(this.txtFilter_TextChanged);
            this.txtFilter.KeyDown += new KeyEventHandler(this.txtFilter_KeyDown);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            this.label4.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            this.label2.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ParameterList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.pnlOptions);
            this.Controls.Add(this.pnlControlArea);
            this.Name = "ParameterList";
            this.pnlControlArea.ResumeLayout(false);
            this.pnlOptions.ResumeLayout(false);
            this.pnlOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
