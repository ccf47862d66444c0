/*
 * Lets the user pick a device from a component tree and then one of its parameters, and turns that
 * choice into an IVariable through IDeviceOperations.GetCodeIndexedVariable when OK is clicked.
 * The tree is built from the engineer service's component hierarchy XML, and each tree node keeps
 * its XmlNode in Tag for treeComponent_AfterSelect to read. For a device, the controller adapter
 * may supply a parameter selection control whose grid, plus an optional detail grid shown as an
 * overlay under an expandable row, replaces the ParameterList; otherwise the ParameterList is
 * filled from the device's parameter hierarchy XML. The grid handlers share selectedRowId,
 * detailSelectedRowid, parameterSelectionFlag, detalgridSelectionFlag and the static ImageName,
 * and btnOk_Click reads these flags to decide whether to decode a grid row or the current XML
 * node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Datalogger.Core;
using Lanrovel.Datalogger.Core.Controls;
using Lanrovel.Datalogger.Core.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.DataLogger.Contracts.Services;

namespace Lanrovel.Datalogger.Core.Dialogs
{
    public class InsertChannelDialog : Form
    {
        #region Private variables
        /// <summary>
        /// Source of the engineer service, the device operations service and the controller
        /// adapter; InitializeComponent also passes it to the ParameterList, so it must be set
        /// first.
        /// </summary>
        private ISession session;
        /// <summary>
        /// Backing field for ShowDeviceHierarchy, whose setter also collapses or restores the tree
        /// panel and the form width.
        /// </summary>
        private bool showDeviceHierarchy = true;
        /// <summary>
        /// Images for the tree nodes; GetImage appends to it, and the dictionary below maps device
        /// identities to its indices.
        /// </summary>
        private ImageList imagesComponent = new ImageList();
        /// <summary>
        /// Form width after the 30 percent enlargement in the constructor; ShowDeviceHierarchy
        /// sizes the form from it rather than from the current width.
        /// </summary>
        private int originalWidth;
        private Point originalLocation;
        /// <summary>
        /// Caches the image index for each device identity, so components with equal identities
        /// share one image in imagesComponent; equality is whatever the identity type defines.
        /// </summary>
        private Dictionary<IDeviceIdentity, int> dictComponentImages = new Dictionary<IDeviceIdentity, int>();
        /// <summary>
        /// System name of the device chosen in the tree, passed to GetCodeIndexedVariable together
        /// with the display name and identity below.
        /// </summary>
        private string selectedDeviceName = string.Empty;
        private string selectedDeviceDisplayName = string.Empty;
        /// <summary>
        /// Last ParameterList node that is not a MenuDescription; btnOk_Click reads code, subcode,
        /// bitnumber and displaycode from it on the list path.
        /// </summary>
        private XmlNode currentXmlNode;
        /// <summary>
        /// Written both by AddComponentNode while the tree is built and by
        /// treeComponent_AfterSelect, so it only names the chosen device after a device node has
        /// been selected.
        /// </summary>
        private IDeviceIdentity selectedDeviceIdentity;
        /// <summary>
        /// Result of the dialog; stays null until btnOk_Click builds it.
        /// </summary>
        private IVariable variable;
        /// <summary>
        /// Device-specific control from the controller adapter; replaced, and removed from the
        /// layout, each time another tree node is selected.
        /// </summary>
        private IParameterSelectionControl parameterSelectionControl;
        /// <summary>
        /// Main grid of parameterSelectionControl; its column 6 holds the expand or toggle image
        /// that opens the detail overlay.
        /// </summary>
        private DataGridView dataGridParamSelection;
        /// <summary>
        /// Detail grid of the same control; it is added as a child of dataGridParamSelection and
        /// shown over it beneath the expanded row.
        /// </summary>
        private DataGridView detailDataGridSelection;
        /// <summary>
        /// Column holding a row's address; its value is read from the main grid and used to filter
        /// detailTable.
        /// </summary>
        private string FilterColumnName = "cAddress";
        /// <summary>
        /// Rows behind the detail overlay, filtered per expanded row through a DataView.
        /// </summary>
        private DataTable detailTable;
        /// <summary>
        /// True while the adapter's grid is the active selection path; btnOk_Click decodes a grid
        /// row when set and falls back to currentXmlNode when not.
        /// </summary>
        private bool parameterSelectionFlag = false;
        /// <summary>
        /// True while a detail row is the intended choice; btnOk_Click then reads
        /// detailDataGridSelection at detailSelectedRowid.
        /// </summary>
        private bool detalgridSelectionFlag = false;
        /// <summary>
        /// Makes the first click on the image column in this dialog treat the overlay as closed,
        /// whatever the static ImageName holds.
        /// </summary>
        private bool firstTimeClickFlag = true;
        /// <summary>
        /// Set once a row has been expanded; only then do the close paths reset the icon of the row
        /// at selectedRowId.
        /// </summary>
        private bool multiBitParameselection = false;
        /// <summary>
        /// True while the overlay is open by user choice; InsertChannelDialog_Resize only
        /// repositions the overlay while it is set.
        /// </summary>
        private bool isExpandClicked = false;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the InsertChannelDialog class
        /// </summary>
        /// <param name="session">Current session</param>   
        public InsertChannelDialog(ISession session, bool showComponentHierarchy)
        {
            // Must precede InitializeComponent, which constructs the ParameterList with this
            // session.
            this.session = session;
            this.InitializeComponent();
            labelSelectDevice.Visible = true;
            // InitializeComponent configures labelSelectDevice without placing it, so it is added
            // here to show the prompt until a device node is selected.
            if (!this.tableLayoutPanel1.Controls.Contains(labelSelectDevice))
            {
                this.tableLayoutPanel1.Controls.Add(this.labelSelectDevice);
            }
            //// Increase the width of the form by 30 percent
            this.Width = this.Width + (this.Width * 30 / 100);
            // Captured after the enlargement and before ShowDeviceHierarchy is set, because the
            // setter derives the width from this value.
            this.originalWidth = this.Width;
            this.originalLocation = this.parameterListVariables.Location;

            // Assigned before the tree is filled so the indices handed out by GetImage refer to
            // this list.
            this.treeComponent.ImageList = this.imagesComponent;
            this.ShowDeviceHierarchy = showComponentHierarchy;
            this.LoadComponentHierarchyFromXml();
            this.parameterListVariables.ImageList = this.session.GetSystemService<IEngineerService>().GetVariableImageList;

            ////  Simulate the AfterSelect event on treeComponent node
            //// This would load the last selected device in the treeview
            if (treeComponent.Nodes[0].Nodes.Count == 1)
            {
                this.treeComponent_AfterSelect(null, new TreeViewEventArgs(treeComponent.Nodes[0].Nodes[0]));
            }
            else
            {
                this.treeComponent_AfterSelect(null, new TreeViewEventArgs(treeComponent.Nodes[0]));
            }

            // Subscribed after the initial load so that the simulated selection above does not
            // raise these handlers.
            this.parameterListVariables.SelectionChanged += new EventHandler(parameterListVariables_SelectionChanged);
            this.parameterListVariables.ItemDoubleClick += new EventHandler(parameterListVariables_ItemDoubleClick);
            this.parameterListVariables.PopulateListViewCompletedInThread += new EventHandler(parameterListVariables_PopulateListViewCompletedInThread);
            this.parameterListVariables.PopulateListViewStarted += new EventHandler(this.parameterListVariables_PopulateListViewStarted);
            this.Load += new EventHandler(this.InsertChannelDialog_Load);
            this.Resize += new EventHandler(this.InsertChannelDialog_Resize);
        }
        #endregion

        #region DataGrid events
        /// <summary>
        /// Occurs when on double click
        /// </summary>
        /// <param name="sender">DataList grid in sender</param>
        /// <param name="e">Mouse Event arguments</param>
        private void datagrid_ItemDoubleClick(object sender, MouseEventArgs e)
        {
            // Header clicks and clicks on empty grid space are ignored; only a double click on a
            // row confirms or toggles.
            var hitest = this.dataGridParamSelection.HitTest(e.X, e.Y);
            if (hitest.Type != DataGridViewHitTestType.ColumnHeader && hitest.Type != DataGridViewHitTestType.None && this.dataGridParamSelection.CurrentCell.RowIndex > -1)
            {
                // A double click on the image column toggles the detail overlay instead of
                // confirming, passing the first selected row to the same handler a single click
                // uses.
                if (this.dataGridParamSelection.CurrentCell.ColumnIndex == 6 && (this.dataGridParamSelection.CurrentCell as DataGridViewImageCell) != null)
                {
                    this.grid_CellContentClick_Event(this.dataGridParamSelection, new DataGridViewCellEventArgs(this.dataGridParamSelection.SelectedRows[0].Cells[6].ColumnIndex, this.dataGridParamSelection.SelectedRows[0].Index));
                    return;
                }
                // btnOk has DialogResult.OK, so after btnOk_Click runs the modal dialog closes
                // with OK.
                this.btnOk.PerformClick();
            }
        }

        /// <summary>
        /// Handles the double click on the detail grid
        /// </summary>
        /// <param name="sender">datagrid in sender</param>
        /// <param name="e">Mouse Event argument</param>
        private void detailDataGridSelection_ItemDoubleClick(object sender, MouseEventArgs e)
        {
            var hitest = this.detailDataGridSelection.HitTest(e.X, e.Y);
            if (hitest.Type != DataGridViewHitTestType.ColumnHeader && hitest.Type != DataGridViewHitTestType.None && this.detailDataGridSelection.CurrentCell.RowIndex > -1)
            {
                // The flag makes btnOk_Click read the detail grid; it is cleared again once the
                // click has been handled.
                this.detalgridSelectionFlag = true;
                this.btnOk.PerformClick();
                this.detailDataGridSelection.Visible = false;
                this.detalgridSelectionFlag = false;
            }
        }

        /// <summary>
        /// Handles Selection Change Event for details seleciton
        /// </summary>
        /// <param name="sender">datagrid in sender</param>
        /// <param name="e">Event aruguments</param>
        private void detailDataGridSelection_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps keyboard focus on the overlay so the arrow keys reach its PreviewKeyDown
            // handler.
            this.detailDataGridSelection.Focus();
            if (this.detailDataGridSelection.SelectedRows.Count > 0)
            {
                this.detalgridSelectionFlag = true;
                // Remembered because selectedRowId still points at the expanded main row;
                // btnOk_Click swaps this index in when detalgridSelectionFlag is set.
                this.detailSelectedRowid = this.detailDataGridSelection.SelectedRows[0].Index;
            }
            else
            {
                // -1 means no detail row, and btnOk_Click then stays with the main grid.
                this.detailSelectedRowid = -1;
                this.detalgridSelectionFlag = false;
            }
        }

        /// <summary>
        /// Handles the Scroll event of the dataGridParamSelection control.
        /// </summary> 
        /// <param name="sender">datalist in sender</param>
        /// <param name="e">Scroll Events</param>
        private void dataGridParamSelection_Scroll(object sender, ScrollEventArgs e)
        {
            // The overlay is placed at a fixed location relative to the grid, so any scroll closes
            // it and puts the expand icon back on the expanded row.
            if (this.detailDataGridSelection != null && this.detailDataGridSelection.Visible)
            {
                this.detailDataGridSelection.Visible = false;
                this.isExpandClicked = false;
                ImageName = "expand.png";
                if (this.multiBitParameselection)
                {
                    this.dataGridParamSelection.Rows[this.selectedRowId].Cells[6].Value = Resources.expand;
                }

                // Moves selectedRowId to whatever row is selected after the overlay closes.
                this.selectedRowId = this.dataGridParamSelection.SelectedRows[0].Index;
            }
        }

        /// <summary>
        /// Handles the MouseEnter event of the detailDataGridSelection control.
        /// </summary>
        /// <param name="sender">DataList in sender</param>
        /// <param name="e">Event arguments</param>
        private void detailDataGridSelection_MouseEnter(object sender, EventArgs e)
        {
            this.detailDataGridSelection.Focus();
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the detailDataGridSelection control.
        /// </summary>
        /// <param name="sender">DataList in sender</param>
        /// <param name="e">PreviewKeyDown event arguments</param>
        private void detailDataGridSelection_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    {
                        // Marking Up and Down as input keys lets the grid receive them; either key
                        // closes an open overlay and returns focus to the main grid.
                        e.IsInputKey = true;
                        if (this.detailDataGridSelection.Visible)
                        {
                            this.detailDataGridSelection.Visible = false;
                            this.detalgridSelectionFlag = false;
                            this.isExpandClicked = false;
                            ImageName = "expand.png";
                            this.dataGridParamSelection.Focus();
                            if (this.multiBitParameselection)
                            {
                                this.dataGridParamSelection.Rows[this.selectedRowId].Cells[6].Value = Resources.expand;
                            }
                        }

                        break;
                    }

                // Same steps as Up: close the overlay, reset the expand state and restore the
                // row's expand icon.
                case Keys.Down:
                    {
                        e.IsInputKey = true;
                        if (this.detailDataGridSelection.Visible)
                        {
                            this.detailDataGridSelection.Visible = false;
                            this.detalgridSelectionFlag = false;
                            this.isExpandClicked = false;
                            ImageName = "expand.png";
                            this.dataGridParamSelection.Focus();
                            if (this.multiBitParameselection)
                            {
                                this.dataGridParamSelection.Rows[this.selectedRowId].Cells[6].Value = Resources.expand;
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Gets or sets the selected row id.
        /// </summary>
        /// <value>The selected row id.</value>
        private int selectedRowId { get; set; }
        /// <summary>
        /// Gets or sets the detail selected rowid.
        /// </summary>
        /// <value>The detail selected rowid.</value>
        private int detailSelectedRowid { get; set; }

        /// <summary>
        /// Handles the CellContentClick_Event event of the grid control.
        /// </summary>
        /// <param name="sender">DataGrid in sender</param>
        /// <param name="e">Cell event arguments</param>
        private void grid_CellContentClick_Event(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex -1 and are skipped.
            if (e.RowIndex > -1)
            {
                // Only rows with an image cell in column 6 can be expanded; clicks on other rows
                // leave the overlay untouched.
                if (this.dataGridParamSelection.Rows[e.RowIndex].Cells[6] as DataGridViewImageCell != null)
                {
                    // The icon is reset to expand first; the opening branch below changes it to
                    // toggle again.
                    this.dataGridParamSelection.Rows[e.RowIndex].Cells[6].Value = Resources.expand;
                    // A click in any other column of an expandable row just hides the overlay, at
                    // the end of this method.
                    if (e.ColumnIndex == 6)
                    {
                        // ImageName is static and shared by every dialog instance, so the first
                        // click per instance forces the closed state.
                        if (this.firstTimeClickFlag)
                        {
                            ImageName = "expand.png";
                        }
                        this.firstTimeClickFlag = false;
                        // expand.png means the overlay is closed, so this click opens it;
                        // toggle.png means it is open, so the else branch closes it.
                        if (ImageName == "expand.png")
                        {
                            this.isExpandClicked = true;
                            this.detailDataGridSelection.BackgroundColor = System.Drawing.SystemColors.AppWorkspace;
                            this.detailDataGridSelection.GridColor = System.Drawing.SystemColors.ControlDark;
                            this.detailDataGridSelection.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                            this.detailDataGridSelection.Focus();
                            this.selectedRowId = e.RowIndex;
                            this.multiBitParameselection = true;
                            ImageName = "toggle.png";
                            this.dataGridParamSelection.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = Resources.toggle;
                            this.selectedRowId = e.RowIndex;
                            string currentadd = this.dataGridParamSelection.Rows[e.RowIndex].Cells[this.FilterColumnName].Value.ToString();
                            // As a child of the main grid, the overlay's Location is in the grid's
                            // client coordinates, the same as the cell rectangle below.
                            this.dataGridParamSelection.Controls.Add(this.detailDataGridSelection);
                            var area = this.dataGridParamSelection.DisplayRectangle;
                            var currentCell = this.dataGridParamSelection.GetCellDisplayRectangle(6, e.RowIndex, true);
                            // Starting size: grid width minus the image column, and half the grid
                            // height minus 10; a 400 by 300 grid with a 40 pixel image column
                            // gives 360 by 140.
                            this.detailDataGridSelection.Size = new System.Drawing.Size(this.dataGridParamSelection.Width - this.dataGridParamSelection.Columns["img"].Width, (this.dataGridParamSelection.Height / 2) - 10);
                            this.detailDataGridSelection.RowHeadersVisible = false;
                            this.detailDataGridSelection.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                            this.detailDataGridSelection.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                            this.detailDataGridSelection.MultiSelect = false;
                            this.detailDataGridSelection.AllowUserToAddRows = false;
                            this.detailDataGridSelection.AllowUserToResizeRows = false;
                            this.detailDataGridSelection.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                            DataView dataview = new DataView(this.detailTable);
                            // Substring match on the address; for address C12 the filter is
                            // cAddress LIKE '%C12%', which also matches C120.
                            dataview.RowFilter = this.FilterColumnName + " LIKE " + "'%" + EscapeLikeValue(currentadd) + "%'";
                            // With no matching detail row, a message is shown and the overlay
                            // stays hidden, although the icon already reads toggle.
                            if (dataview.Count > 0)
                            {
                                this.detailDataGridSelection.Focus();
                                this.detailDataGridSelection.DataSource = dataview;
                                //// Address,Displaycode,name
                                this.detailDataGridSelection.Columns["cAddress"].HeaderText = Resources.Address;
                                this.detailDataGridSelection.Columns["cAddress"].Width = 88;
                                this.detailDataGridSelection.Columns["cAddress"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                                if (this.detailDataGridSelection.Columns.Contains("DisplayCode"))
                                {
                                    this.detailDataGridSelection.Columns["DisplayCode"].HeaderText = Resources.DisplayCode;
                                    this.detailDataGridSelection.Columns["DisplayCode"].Width = 98;
                                    this.detailDataGridSelection.Columns["DisplayCode"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                                }

                                this.detailDataGridSelection.Columns["Name"].HeaderText = Resources.Name;
                                this.detailDataGridSelection.Columns["Name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                // Shrinks the overlay to its rows when they need less than the
                                // starting height; three rows of 22 pixels give 66 + 5 = 71, so a
                                // 140 pixel overlay becomes 71 high.
                                int totalRowHeight = 0;
                                foreach (DataGridViewRow row in this.detailDataGridSelection.Rows)
                                {
                                    totalRowHeight += row.Height;
                                }

                                if (this.detailDataGridSelection.Size.Height > totalRowHeight + 5)
                                {
                                    this.detailDataGridSelection.Size = new System.Drawing.Size(this.dataGridParamSelection.Width - this.dataGridParamSelection.Columns["img"].Width, totalRowHeight + 5);
                                }

                                this.detailDataGridSelection.BringToFront();
                                // Placed 20 pixels below the cell's top when it fits under the
                                // row, else directly above the row when it fits there; if neither
                                // fits the previous location is kept.
                                if ((area.Height - currentCell.Y) > this.detailDataGridSelection.Height)
                                {
                                    this.detailDataGridSelection.Location = new System.Drawing.Point(currentCell.X + this.dataGridParamSelection.Columns["img"].Width, currentCell.Y + 20);
                                }
                                else if ((currentCell.Y - area.Y) > this.detailDataGridSelection.Height)
                                {
                                    this.detailDataGridSelection.Location = new System.Drawing.Point(currentCell.X + this.dataGridParamSelection.Columns["img"].Width, currentCell.Y - this.detailDataGridSelection.Height);
                                }

                                this.detailDataGridSelection.Visible = true;
                                this.detailDataGridSelection.AllowUserToAddRows = false;
                                this.detailDataGridSelection.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                                this.detailDataGridSelection.Focus();
                                return;
                            }

                            System.Windows.Forms.MessageBox.Show("No Details Found");
                            this.detailDataGridSelection.Visible = false;
                            return;
                        }
                        else
                        {
                            // Closing branch: the icon returns to expand and the overlay is
                            // hidden.
                            ImageName = "expand.png";
                            this.dataGridParamSelection.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = Resources.expand;
                            this.detailDataGridSelection.Visible = false;
                            this.detailDataGridSelection.RowHeadersVisible = false;
                            this.isExpandClicked = false;
                        }

                        return;
                    }

                    this.detailDataGridSelection.Visible = false;
                }
            }
        }

        /// <summary>
        /// Escapes a value for use inside a LIKE pattern of a row filter
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeLikeValue(string value)
        {
            // Escapes a value for DataView.RowFilter LIKE patterns: wildcard and bracket
            // characters are wrapped in brackets so they match literally, and quotes are doubled
            // to stay inside the string literal; a'b* becomes a''b[*].
            StringBuilder builder = new StringBuilder();
            foreach (char character in value)
            {
                if (character == '*' || character == '%' || character == '[' || character == ']')
                {
                    builder.Append('[').Append(character).Append(']');
                }
                else if (character == '\'')
                {
                    builder.Append("''");
                }
                else
                {
                    builder.Append(character);
                }
            }

            return builder.ToString();
        }
        #endregion

        #region Selection changed/Add Variable events
        /// <summary>
        /// Handles the Load event of the dialog
        /// </summary>
        /// <param name="sender">Dialog in sender</param>
        /// <param name="e">Events arguments</param>
        private void InsertChannelDialog_Load(object sender, EventArgs e)
        {
            // Cleared here because OnFormClosing sets it, and the list checks it while loading.
            this.parameterListVariables.IsParentFormClosing = false;
            // The constructor's simulated selection may already have started loading variables, so
            // the title shows the loading state until PopulateListViewCompletedInThread resets it.
            if (this.parameterListVariables.IsLoadingVariables)
            {
                this.Text = Strings.InsertChannel + " : " + Strings.Loading;
            }
        }

        /// <summary>
        /// Gets the Variable user selected
        /// </summary>
        public IVariable Variable
        {
            // Null unless OK was clicked and btnOk_Click ran.
            get { return this.variable; }
        }

        /// <summary>
        /// Handles Parameter selection double click event
        /// </summary>
        /// <param name="sender">Parameter selection datagrid in sender</param>
        /// <param name="e">event arguments</param>
        private void parameterListVariables_ItemDoubleClick(object sender, EventArgs e)
        {
            this.btnOk.PerformClick();
        }

        /// <summary>
        /// Handles Parameter selection selectionChanged event
        /// </summary>
        /// <param name="sender">Parameter selection datagrid in sender</param>
        /// <param name="e">event arguments</param>
        private void parameterListVariables_SelectionChanged(object sender, EventArgs e)
        {
            XmlNode selectedNode = parameterListVariables.SelectedParameter;
            if (selectedNode != null)
            {
                // MenuDescription nodes are headings, not parameters: OK is disabled and
                // currentXmlNode keeps its earlier value.
                if (selectedNode.Name == "MenuDescription")
                {
                    btnOk.Enabled = false;
                }
                else
                {
                    currentXmlNode = selectedNode;
                    btnOk.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Handles Parameter selection populate list view completed insert
        /// </summary>
        /// <param name="sender">Parameter selection datagrid in sender</param>
        /// <param name="e">event arguments</param>
        private void parameterListVariables_PopulateListViewCompletedInThread(object sender, System.EventArgs e)
        {
            // Ends the loading state begun in PopulateListViewStarted and the wait cursor that
            // treeComponent_AfterSelect left on while loading.
            this.Text = Strings.InsertChannel;
            Application.UseWaitCursor = false;
            // Processes pending messages so the title and cursor change show at once.
            Application.DoEvents();
        }

        /// <summary>
        /// Handles the PopulateListViewStarted event of the parameterListVariables control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void parameterListVariables_PopulateListViewStarted(object sender, System.EventArgs e)
        {
            this.Text = Strings.InsertChannel + " : " + Strings.Loading;
            // OK stays disabled until a parameter is selected in the list.
            this.btnOk.Enabled = false;
        }

        /// <summary>
        /// Handles DataGrid selection changed event
        /// </summary>
        /// <param name="sender">datagrid in sender</param>
        /// <param name="e">event arguments</param>
        private void datagrid_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dataGridParamSelection != null && this.dataGridParamSelection.SelectedRows.Count != 0)
            {
                // While the overlay is open, selectedRowId keeps pointing at the expanded row and
                // the flags are left alone.
                if (this.detailDataGridSelection == null || !this.detailDataGridSelection.Visible)
                {
                    this.selectedRowId = this.dataGridParamSelection.SelectedRows[0].Index;
                    // Marks the main grid as the source for btnOk_Click and drops any earlier
                    // detail choice.
                    this.parameterSelectionFlag = true;
                    this.detalgridSelectionFlag = false;
                }

                this.btnOk.Enabled = true;
            }
            else
            {
                this.btnOk.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the Grid control.
        /// </summary>
        /// <param name="sender">DataList in sender</param>
        /// <param name="e">Event arguments</param>
        private void datagrid_Click(object sender, EventArgs e)
        {
            if (this.detailDataGridSelection != null && this.detailDataGridSelection.Visible)
            {
                // Any click in the main grid closes an open overlay and restores the expanded
                // row's icon before the new row is recorded.
                this.detailDataGridSelection.Visible = false;
                this.dataGridParamSelection.Rows[this.selectedRowId].Cells[6].Value = Resources.expand;
                this.isExpandClicked = false;
                // A click on the expanded row's icon is completed by grid_CellContentClick_Event as a collapse.
                if (this.dataGridParamSelection.CurrentCell == null || this.dataGridParamSelection.CurrentCell.ColumnIndex != 6 || this.dataGridParamSelection.CurrentCell.RowIndex != this.selectedRowId)
                {
                    ImageName = "expand.png";
                }

                // Requires a selected row in the main grid; from here on selectedRowId follows the
                // new selection.
                this.selectedRowId = this.dataGridParamSelection.SelectedRows[0].Index;
                this.dataGridParamSelection.ScrollBars = ScrollBars.Both;
                this.detalgridSelectionFlag = false;
            }
        }
        #endregion

        #region Parameter selection from Hierarchy

        /// <summary>
        /// Gets or sets a value indicating whether to show component hierarchy
        /// </summary>
        private bool ShowDeviceHierarchy
        {
            get { return this.showDeviceHierarchy; }

            // Hiding the tree collapses its panel and narrows the form by the tree's width;
            // showing it restores originalWidth, not the width before hiding.
            set
            {
                this.showDeviceHierarchy = value;

                if (this.showDeviceHierarchy)
                {
                    this.splitContainerVertical.Panel1Collapsed = false;
                    this.Width = this.originalWidth;
                }
                else
                {
                    this.splitContainerVertical.Panel1Collapsed = true;
                    this.Width = this.originalWidth - this.treeComponent.Width;
                }
            }
        }

        /// <summary>
        /// Loads component hierarchy from XML in to Tree view
        /// </summary>
        public void LoadComponentHierarchyFromXml()
        {
            try
            {
                // The document is fetched on every call, and the tree is cleared first so a second
                // call replaces rather than appends nodes.
                XmlDocument doc = this.session.GetSystemService<IEngineerService>().GetComponentHierarchy;
                this.treeComponent.SuspendLayout();
                this.treeComponent.Nodes.Clear();

                // Enumerates the document's top-level nodes; AddComponentNode turns only Component
                // elements into tree nodes.
                foreach (XmlNode node in doc)
                {
                    this.AddComponentNode(node, this.treeComponent.Nodes);
                }

                this.treeComponent.ResumeLayout();
                // Every level is expanded so the whole hierarchy is visible at once.
                this.treeComponent.ExpandAll();
            }

            catch (XmlException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds a component node to the tree view
        /// </summary>
        /// <param name="node">Xml node</param>
        /// <param name="treeNodes">Tree nodes collection</param>
        private void AddComponentNode(XmlNode node, TreeNodeCollection treeNodes)
        {
            // Nodes other than Component elements are skipped together with everything beneath
            // them.
            if (node.NodeType == XmlNodeType.Element && node.Name == "Component")
            {
                // Every Component must carry displayname, isdeviceselected and deviceidentity
                // attributes; a missing one throws when its Value is read.
                TreeNode addNewNode = treeNodes.Add(node.Attributes["displayname"].Value);
                // Exact text True marks the current device, shown in bold.
                if (node.Attributes["isdeviceselected"].Value == "True")
                {
                    addNewNode.NodeFont = new Font(this.treeComponent.Font, FontStyle.Bold);
                }

                StringReader stringReader = new StringReader(node.Attributes["deviceidentity"].Value);
                // An empty identity becomes null; otherwise the XML text is deserialized as a
                // DeviceIdentity and stored in the shared selectedDeviceIdentity field.
                if (!string.IsNullOrEmpty(node.Attributes["deviceidentity"].Value))
                {
                    XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeviceIdentity));
                    this.selectedDeviceIdentity = (IDeviceIdentity)serializer.Deserialize(stringReader);
                }
                else
                {
                    selectedDeviceIdentity = null;
                }

                // The same index is used for the normal and the selected image so the icon does
                // not change on selection.
                int imageIndex = GetImage(this.selectedDeviceIdentity, node.Attributes["displayname"].Value);
                addNewNode.ImageIndex = imageIndex;
                addNewNode.SelectedImageIndex = imageIndex;
                // treeComponent_AfterSelect reads isdevice, systemname, displayname and
                // deviceidentity from this XmlNode.
                addNewNode.Tag = node;
                if (node.HasChildNodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // Recursion builds the tree with the same nesting as the XML.
                        this.AddComponentNode(childNode, addNewNode.Nodes);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the imagesComponent index for a component: a known identity reuses its cached
        /// index, otherwise the engineer service supplies an image that is appended at index Count
        /// - 1. A null identity is never cached, so each such node appends its own image; with two
        /// images already present, a new one gets index 2.
        /// </summary>
        private int GetImage(IDeviceIdentity deviceIdentity, string deviceName)
        {
            int imageIndex = -1;
            if (deviceIdentity != null && this.dictComponentImages.ContainsKey(deviceIdentity))
            {
                imageIndex = this.dictComponentImages[deviceIdentity];
            }
            else
            {
                Image image = this.session.GetSystemService<IEngineerService>().GetComponentImage(deviceIdentity, deviceName);
                this.imagesComponent.Images.Add(image);
                imageIndex = this.imagesComponent.Images.Count - 1;
                if (deviceIdentity != null)
                {
                    this.dictComponentImages.Add(deviceIdentity, imageIndex);
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Tree Component before select
        /// </summary>
        /// <param name="sender">parameterListVariables in sender</param>
        /// <param name="e">arguments</param>
        private void treeComponent_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (parameterListVariables.IsLoadingVariables)
            {
                // If already loading variables then dont select the other node.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the AfterSelect event of the TreeComponent object.
        /// </summary>
        /// <param name="sender">parameterList object in sender</param>
        /// <param name="e">Event arguments</param>
        private void treeComponent_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Any selection removes the prompt; the non-device branch below puts it back.
                labelSelectDevice.Visible = false;

                if (this.tableLayoutPanel1.Controls.Contains(this.labelSelectDevice))
                {
                    this.tableLayoutPanel1.Controls.Remove(this.labelSelectDevice);
                }

                // Left on by the finally block while the list is still loading;
                // PopulateListViewCompletedInThread turns it off afterwards.
                Application.UseWaitCursor = true;
                XmlNode tagNode = (XmlNode)e.Node.Tag;

                bool isDevice;
                // A missing or unparsable isdevice value counts as not a device; a missing
                // attribute throws.
                isDevice = bool.TryParse(tagNode.Attributes["isdevice"].Value, out isDevice) ? isDevice : false;

                if (isDevice)
                {
                    this.selectedDeviceName = tagNode.Attributes["systemname"].Value;
                    this.selectedDeviceDisplayName = tagNode.Attributes["displayname"].Value;
                    // For a device, deviceidentity must hold a serializable DeviceIdentity, since
                    // it is deserialized without an empty check.
                    StringReader stringReader = new StringReader(tagNode.Attributes["deviceidentity"].Value);
                    XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeviceIdentity));
                    this.selectedDeviceIdentity = (IDeviceIdentity)serializer.Deserialize(stringReader);

                    if (this.parameterSelectionControl != null)
                    {
                        // The previous device's control leaves the layout before the adapter is
                        // asked for a new one.
                        this.tableLayoutPanel1.Controls.Remove((UserControl)this.parameterSelectionControl);
                    }

                    // The adapter may return null, or a control without a grid; both take the
                    // ParameterList path below.
                    this.parameterSelectionControl = this.session.GetAdapter<IControllerAdapter>().GetParameterSelectionControl(this.selectedDeviceIdentity);
                    if (this.parameterSelectionControl != null && this.parameterSelectionControl.DataGridViewParameterSelect != null)
                    {
                        this.parameterSelectionFlag = true;
                        this.parameterListVariables.Visible = false;

                        UserControl userControl = (UserControl)this.parameterSelectionControl;

                        userControl.Dock = DockStyle.Fill;
                        if (!this.tableLayoutPanel1.Controls.Contains(userControl))
                        {
                            // Row 1 of the table is where the list, the device control or the
                            // prompt sits, below the label in row 0.
                            this.tableLayoutPanel1.Controls.Add(userControl, 0, 1);
                            this.tableLayoutPanel1.SetRow(userControl, 1);
                        }

                        this.dataGridParamSelection = this.parameterSelectionControl.DataGridViewParameterSelect;
                        // These handlers run the selection, confirm, overlay closing and scroll
                        // logic of this dialog on the adapter's grid.
                        this.dataGridParamSelection.MouseDoubleClick += new MouseEventHandler(this.datagrid_ItemDoubleClick);
                        this.dataGridParamSelection.SelectionChanged += new EventHandler(this.datagrid_SelectionChanged);
                        this.dataGridParamSelection.Click += new EventHandler(this.datagrid_Click);
                        this.dataGridParamSelection.Scroll += new ScrollEventHandler(this.dataGridParamSelection_Scroll);
                        this.dataGridParamSelection.AllowUserToAddRows = false;
                        this.dataGridParamSelection.AllowUserToAddRows = false;
                        this.dataGridParamSelection.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                        // The detail grid is optional; without it the image column click handler
                        // is not attached and rows cannot expand.
                        if (this.parameterSelectionControl.DetailDataGridView != null)
                        {
                            this.detailTable = this.parameterSelectionControl.DetailDataTable;
                            this.detailDataGridSelection = this.parameterSelectionControl.DetailDataGridView;
                            this.dataGridParamSelection.CellContentClick += new DataGridViewCellEventHandler(this.grid_CellContentClick_Event);
                            this.detailDataGridSelection.MouseDoubleClick += new MouseEventHandler(this.detailDataGridSelection_ItemDoubleClick);
                            this.detailDataGridSelection.SelectionChanged += new EventHandler(this.detailDataGridSelection_SelectionChanged);
                            this.detailDataGridSelection.MouseEnter += new EventHandler(this.detailDataGridSelection_MouseEnter);
                            this.detailDataGridSelection.PreviewKeyDown += new PreviewKeyDownEventHandler(this.detailDataGridSelection_PreviewKeyDown);
                            this.detailDataGridSelection.BackColor = System.Drawing.SystemColors.AppWorkspace;
                            this.detailDataGridSelection.BackgroundColor = System.Drawing.SystemColors.AppWorkspace;
                            this.detailDataGridSelection.Visible = false;
                            this.detailDataGridSelection.AllowUserToAddRows = false;
                        }

                        // OK is enabled at once; btnOk_Click checks for a selected row before
                        // decoding it.
                        this.btnOk.Enabled = true;
                        this.btnOk.Text = Strings.ButtonTextOk;
                        this.Text = Strings.SelectParameter;
                    }
                    else
                    {
                        // List path: btnOk_Click will use currentXmlNode, which the ParameterList
                        // selection sets.
                        this.parameterSelectionFlag = false;
                        this.parameterListVariables.Visible = true;
                        XmlDocument doc = this.session.GetSystemService<IDeviceOperations>().GetParametersHierarchy(this.selectedDeviceIdentity);

                        // Loading may continue after this returns, which the IsLoadingVariables
                        // check in the finally block relies on.
                        this.parameterListVariables.LoadVariablesFromXml(doc);
                        this.btnOk.Text = Strings.ButtonTextInsert;
                        this.Text = Strings.InsertChannel;
                    }
                }
                else
                {
                    // A non-device node empties the list, shows the centered prompt in row 1 and
                    // disables OK.
                    this.parameterListVariables.Clear();
                    this.parameterListVariables.Visible = false;
                    this.labelSelectDevice.Visible = true;
                    this.labelSelectDevice.TextAlign = ContentAlignment.MiddleCenter;
                    if (this.parameterSelectionControl != null)
                    {
                        this.tableLayoutPanel1.Controls.Remove((UserControl)this.parameterSelectionControl);
                    }

                    this.tableLayoutPanel1.Controls.Add(this.labelSelectDevice, 0, 1);
                    this.tableLayoutPanel1.SetRow(this.labelSelectDevice, 1);
                    this.btnOk.Enabled = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Keeps the wait cursor while the list is still loading.
                if (!this.parameterListVariables.IsLoadingVariables)
                {
                    Application.UseWaitCursor = false;
                }
            }
        }

        /// <summary>
        /// Name of the image currently shown in the expand column of the parameter selection.
        /// </summary>
        private static string ImageName = "toggle.png";
        #endregion

        #region Event
        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">btnOk in sender</param>
        /// <param name="e">click event</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            bool isBitParameter = false;
            bool isSigned = true;
            int bitindex = -1;
            int code = -1;
            int subcode = -1;
            // Placeholder so dgrid is never null; it is replaced by the main grid or, when a
            // detail row was chosen, by the detail grid.
            DataGridView dgrid = new DataGridView();
            if (this.parameterSelectionFlag)
            {
                dgrid = this.dataGridParamSelection;
            }

            if (this.detalgridSelectionFlag && this.detailSelectedRowid > -1)
            {
                dgrid = this.detailDataGridSelection;
                // The detail row index replaces selectedRowId, so the row read below comes from
                // the overlay.
                this.selectedRowId = this.detailSelectedRowid;
            }

            if (this.parameterSelectionFlag)
            {
                if (dgrid != null && dgrid.SelectedRows.Count != 0)
                {
                    // Column 0 holds code:subcode-bit. For 0x1A:3-5 the code part 0x1a loses its
                    // x, 01a parses as hex 26 and the value is unsigned, subcode is 3 and bit 5
                    // makes it a bit parameter. For C12:4 the c is removed, code is 12, signed,
                    // subcode 4, no bit.
                    string[] parts = dgrid.Rows[this.selectedRowId].Cells[0].Value.ToString().Split(':');
                    string firstPart = parts[0].ToLower(System.Globalization.CultureInfo.InvariantCulture);
                    if (firstPart.Contains("0x"))
                    {
                        isSigned = false;
                        firstPart = firstPart.Replace("x", string.Empty);
                        code = int.TryParse(firstPart, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out code) ? code : -1;
                    }
                    else
                    {
                        firstPart = firstPart.Replace("c", string.Empty);
                        code = int.TryParse(firstPart, out code) ? code : -1;
                    }

                    // Without a colon part, subcode and bitindex stay -1.
                    if (parts.Count() > 1)
                    {
                        string[] index = parts[1].Split('-');
                        if (index.Count() > 1)
                        {
                            isBitParameter = true;
                            bitindex = int.TryParse(index[1], out bitindex) ? bitindex : -1;
                        }

                        subcode = int.TryParse(index[0], out subcode) ? subcode : -1;
                    }
                }
            }
            else
            {
                // List path: code and subcode come from the node's attributes, and any unparsable
                // value becomes -1.
                code = int.TryParse(this.currentXmlNode.Attributes["code"].Value, out code) ? code : -1;
                subcode = int.TryParse(this.currentXmlNode.Attributes["subcode"].Value, out subcode) ? subcode : -1;
                // SubMenuItem nodes are bits of a parameter, so their bitnumber becomes the bit
                // index.
                if (this.currentXmlNode.Name == "SubMenuItem")
                {
                    isBitParameter = true;
                    bitindex = int.TryParse(this.currentXmlNode.Attributes["bitnumber"].Value, out bitindex) ? bitindex : -1;
                }

                // A displaycode starting with I, in any case, marks the value as unsigned.
                if (this.currentXmlNode.Attributes["displaycode"].Value.StartsWith("I", true, Lanrovel.Engineering.CultureSettings.RegionalSettings))
                {
                    isSigned = false;
                }
            }

            // The caller reads the result through Variable after the dialog closes with OK.
            this.variable = this.session.GetSystemService<IDeviceOperations>().GetCodeIndexedVariable(this.selectedDeviceDisplayName, this.selectedDeviceName, this.selectedDeviceIdentity, code, subcode, isBitParameter, bitindex, isSigned);
            // Flags are reset so the next click starts from the state the selection handlers set.
            this.parameterSelectionFlag = false;
            this.detalgridSelectionFlag = false;
        }

        /// <summary>
        /// Performs on the Form close
        /// </summary>
        /// <param name="e">Form Closing event arguments</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Hides the overlay and tells the list the form is closing; InsertChannelDialog_Load
            // resets that flag.
            if (this.detailDataGridSelection != null && this.detailDataGridSelection.Visible)
            {
                this.detailDataGridSelection.Visible = false;
            }

            this.parameterListVariables.IsParentFormClosing = true;
        }

        /// <summary>
        /// Handles the Resize event of the InsertChannelDialog. Expand the Details columns
        /// </summary>
        /// <param name="sender">Window in sender </param>
        /// <param name="e">Resize events</param>
        private void InsertChannelDialog_Resize(object sender, EventArgs e)
        {
            // Only acts while an overlay was opened by a click and a row is recorded.
            if (this.dataGridParamSelection != null && this.detailDataGridSelection != null && this.isExpandClicked && this.selectedRowId > -1)
            {
                var area = this.dataGridParamSelection.DisplayRectangle;
                // With the row scrolled out of view this rectangle is empty, which the check below
                // uses to hide the overlay.
                var currentCell = this.dataGridParamSelection.GetCellDisplayRectangle(6, this.selectedRowId, true);
                if (this.dataGridParamSelection.Rows[this.selectedRowId].Cells[6] as DataGridViewImageCell != null)
                {
                    // Off-screen row: hide the overlay and show expand; visible row: show the
                    // overlay and toggle. isExpandClicked stays set, so a later resize can show it
                    // again.
                    if (currentCell.Width == 0 && currentCell.Height == 0)
                    {
                        this.detailDataGridSelection.Visible = false;
                        this.dataGridParamSelection.Rows[this.selectedRowId].Cells["img"].Value = Resources.expand;
                    }
                    else
                    {
                        this.detailDataGridSelection.Visible = true;
                        this.dataGridParamSelection.Rows[this.selectedRowId].Cells["img"].Value = Resources.toggle;
                    }
                }

                // Same sizing and shrinking as in grid_CellContentClick_Event, recomputed for the
                // new grid size.
                this.detailDataGridSelection.Size = new System.Drawing.Size(this.dataGridParamSelection.Width - this.dataGridParamSelection.Columns["img"].Width, (this.dataGridParamSelection.Height / 2) - 10);
                int totalRowHeight = 0;
                foreach (DataGridViewRow row in this.detailDataGridSelection.Rows)
                {
                    totalRowHeight += row.Height;
                }

                if (this.detailDataGridSelection.Size.Height > totalRowHeight + 5)
                {
                    this.detailDataGridSelection.Size = new System.Drawing.Size(this.dataGridParamSelection.Width - this.dataGridParamSelection.Columns["img"].Width, totalRowHeight + 5);
                }

                this.detailDataGridSelection.BringToFront();
                // Same placement rule as on expansion: below the row if it fits, otherwise above
                // it, otherwise unchanged.
                if ((area.Height - currentCell.Y) > this.detailDataGridSelection.Height)
                {
                    this.detailDataGridSelection.Location = new System.Drawing.Point(currentCell.X + this.dataGridParamSelection.Columns["img"].Width, currentCell.Y + 20);
                }
                else if ((currentCell.Y - area.Y) > this.detailDataGridSelection.Height)
                {
                    this.detailDataGridSelection.Location = new System.Drawing.Point(currentCell.X + this.dataGridParamSelection.Columns["img"].Width, currentCell.Y - this.detailDataGridSelection.Height);
                }
            }
        }
        #endregion

        #region Dispose                                             
        /// <summary>
        /// Dispose Unmanaged objects
        /// </summary>
        /// <param name="disposing">Release unmenaged memory</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region UI code
        /// <summary>
        /// Has DialogResult.OK, so a click, or PerformClick from the double click handlers, closes
        /// the modal dialog after btnOk_Click.
        /// </summary>
        internal System.Windows.Forms.Button btnOk;
        /// <summary>
        /// Closes the dialog with Cancel without running btnOk_Click, so Variable is not set by
        /// that close.
        /// </summary>
        internal System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Creates and lays out the controls of the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertChannelDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelAvailableDevices = new System.Windows.Forms.Label();
            this.labelAvailableParameters = new System.Windows.Forms.Label();
            this.labelSelectDevice = new System.Windows.Forms.Label();
            this.splitContainerHorizontal = new System.Windows.Forms.SplitContainer();
            this.splitContainerVertical = new System.Windows.Forms.SplitContainer();
            this.treeComponent = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.parameterListVariables = new Lanrovel.Datalogger.Core.Controls.ParameterList(session);
            this.splitContainerHorizontal.Panel1.SuspendLayout();
            this.splitContainerHorizontal.SuspendLayout();
            this.splitContainerVertical.Panel1.SuspendLayout();
            this.splitContainerVertical.Panel2.SuspendLayout();
            this.splitContainerVertical.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // splitContainerHorizontal
            // 
            resources.ApplyResources(this.splitContainerHorizontal, "splitContainerHorizontal");
            this.splitContainerHorizontal.Name = "splitContainerHorizontal";
            // 
            // splitContainerHorizontal.Panel1
            // 
            this.splitContainerHorizontal.Panel1.Controls.Add(this.splitContainerVertical);
            // 
            // splitContainerVertical
            // 
            resources.ApplyResources(this.splitContainerVertical, "splitContainerVertical");
            this.splitContainerVertical.Name = "splitContainerVertical";
            // 
            // splitContainerVertical.Panel1
            // 
            this.splitContainerVertical.Panel1.Controls.Add(this.labelAvailableDevices);
            this.splitContainerVertical.Panel1.Controls.Add(this.treeComponent);
            // 
            // splitContainerVertical.Panel2
            // 
            this.splitContainerVertical.Panel2.Controls.Add(this.tableLayoutPanel1);
            // 
            // treeComponent
            // 
            resources.ApplyResources(this.treeComponent, "treeComponent");
            this.treeComponent.HideSelection = false;
            this.treeComponent.Name = "treeComponent";
            this.treeComponent.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeComponent_AfterSelect);
            // 
            // parameterListVariables
            // 
            resources.ApplyResources(this.parameterListVariables, "parameterListVariables");
            this.parameterListVariables.Name = "parameterListVariables";
            this.parameterListVariables.SelectionChanged += new System.EventHandler(this.parameterListVariables_SelectionChanged);
            this.parameterListVariables.ItemDoubleClick += new System.EventHandler(this.parameterListVariables_ItemDoubleClick);
            // 
            // labelAvailableDevices
            // 
            resources.ApplyResources(this.labelAvailableDevices, "labelAvailableDevices");
            this.labelAvailableDevices.Name = "labelAvailableDevices";
            // 
            // labelAvailableParameters
            // 
            resources.ApplyResources(this.labelAvailableParameters, "labelAvailableParameters");
            this.labelAvailableParameters.Name = "labelAvailableParameters";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Controls.Add(this.labelAvailableParameters, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.parameterListVariables, 0, 1);
            // 
            // labelAvailableParameters
            // 
            resources.ApplyResources(this.labelAvailableParameters, "labelAvailableParameters");
            this.labelAvailableParameters.Name = "labelAvailableParameters";
            // 
            // labelSelectDevice
            // 
            this.labelSelectDevice.Text = Strings.labelSelectDevice;
            this.labelSelectDevice.Name = "labelSelectDevice";
            this.labelSelectDevice.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
            this.labelSelectDevice.Dock = DockStyle.Fill;
            // 
            // InsertChannelDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.splitContainerHorizontal);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertChannelDialog";
            this.ShowInTaskbar = false;
            this.splitContainerHorizontal.Panel1.ResumeLayout(false);
            this.splitContainerHorizontal.ResumeLayout(false);
            this.splitContainerVertical.Panel1.ResumeLayout(false);
            this.splitContainerVertical.Panel2.ResumeLayout(false);
            this.splitContainerVertical.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Label labelAvailableDevices;
        private Label labelAvailableParameters;
        private SplitContainer splitContainerHorizontal;
        private SplitContainer splitContainerVertical;
        /// <summary>
        /// Built by LoadComponentHierarchyFromXml; its node selection drives which parameter view
        /// appears on the right.
        /// </summary>
        internal TreeView treeComponent;
        /// <summary>
        /// Shown on the list path and hidden when the adapter's control or the prompt takes row 1.
        /// </summary>
        private ParameterList parameterListVariables;
        /// <summary>
        /// Row 0 holds the parameters label; row 1 holds the list, the device control or the
        /// prompt.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Prompt shown in row 1 while no device is selected; it is added to and removed from the
        /// table as the selection changes.
        /// </summary>
        private Label labelSelectDevice;
        #endregion
    }
}
