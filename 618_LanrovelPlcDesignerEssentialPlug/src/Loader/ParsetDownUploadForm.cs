/*
 * Shows a read-only four-column table of project-versus-controller file differences and records
 * whether the user chose download, upload or cancel. Init stores the online device, builds the
 * columns, adds one row per difference whose file handler implements
 * IFilesHandlerProjectControllerDifferences, and fills the cells from that handler. Each row's Tag
 * holds its difference object, which the selection and Details handlers read back to ask the same
 * handler for the button state and detail dialog. The caller reads ActionResult after the form
 * closes.
 */
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Plugin.Properties;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Loader
{
    /// <summary>
    /// Form: parset download and upload.
    /// </summary>
    public class ParsetDownUploadForm : Form
    {
        /// <summary>
        /// Stellt das Ergebnis der Formular-Ausführung dar.
        /// </summary>
        public enum Result
        {
            /// <summary>
            /// Ergebnis ist noch nicht ermittelt. Resultat bei Open.
            /// </summary>
            None,

            /// <summary>
            /// Schließe mit <see cref="System.Windows.Forms.DialogResult.Cancel"/>.
            /// </summary>
            Cancel,

            /// <summary>
            /// Download des Parset.
            /// </summary>
            Download,

            /// <summary>
            /// Upload des Parset.
            /// </summary>
            Upload,
        }

        /// <summary>
        /// Helper class for storing the data of a specific row in the table. This data is needed for processing any later updates to the data.
        /// </summary>
        private class RowTagEntry
        {
            /// <summary>
            /// Information about the handler and the data for the file to be downloaded.
            /// </summary>
            public FilesDownloadInformation ProjectControllerDifferences { get; }

            /// <summary>
            /// Current index within the <see cref="FilesDownloadInformation.FileInformationList"/>.
            /// </summary>
            public int FileInformationListIndex { get; }

            /// <summary>
            /// Stores both values as given; the get-only properties fix them for the entry's
            /// lifetime.
            /// </summary>
            public RowTagEntry(FilesDownloadInformation projectControllerDifferences, int fileInformationListIndex)
            {
                this.ProjectControllerDifferences = projectControllerDifferences;
                this.FileInformationListIndex = fileInformationListIndex;
            }
        }

        /// <summary>
        /// Set by Init and handed on unchanged to ShowDetailDialog; it stays null if Init was never
        /// called.
        /// </summary>
        private IOnlineDevice onlineDevice;

        /// <summary>
        /// Created in CreateColumns; their Index values place each cell value in Init and pick the
        /// primary and tie-break keys in dataGridView_SortCompare.
        /// </summary>
        private DataGridViewColumn typeColumn;
        private DataGridViewColumn nameColumn;
        private DataGridViewColumn plcDesignerColumn;
        private DataGridViewColumn controllerColumn;

        private System.ComponentModel.IContainer components;
        private Button btDownload;
        private Button btCancel;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button btUpload;
        private Button btDetails;
        private DataGridView dataGridView;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label lbRecompileNewFirmware;

        /// <summary>
        /// Starts at Cancel rather than None, so any close other than through the Download or
        /// Upload button, btCancel included, reports Cancel.
        /// </summary>
        private Result actionResult = Result.Cancel;

        /// <summary>
        /// Standard contructor.
        /// </summary>
        public ParsetDownUploadForm()
        {
            // Builds the controls only; the grid has no columns until Init calls CreateColumns.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        public Result ActionResult
        {
            get { return this.actionResult; }
        }

        /// <summary>
        /// Consistent initialisation of the values in the table of the parset download dialog..
        /// </summary>
        /// <param name="onlineDevice">Online device for displaying the parset values.</param>
        /// <param name="projectControllerDifferences">Differences between the device and project files.</param>
        internal void Init(IOnlineDevice onlineDevice, List<IProjectControllerDifference> projectControllerDifferences)
        {
            // Init is meant to run once: a second call would add another four columns and attach
            // the sort handler again.
            this.onlineDevice = onlineDevice;

            // Columns must exist before the rows are added, because rows created empty receive
            // their cells from the grid's columns when AddRange inserts them.
            this.CreateColumns();

            List<DataGridViewRow> rowsInfo = new List<DataGridViewRow>();
            DataGridViewRow newRow;
            foreach (var parsetEntry in projectControllerDifferences)
            {
                // Differences whose handler lacks the row-information interface get no row; an
                // empty list, or one with no such entries, leaves an empty table.
                if(parsetEntry.FileHandler is IFilesHandlerProjectControllerDifferences)
                {
                    newRow = new DataGridViewRow() { Tag = parsetEntry };
                    rowsInfo.Add(newRow);
                }
            }
            this.dataGridView.Rows.AddRange(rowsInfo.ToArray());

            IProjectControllerDifference projectControllerDifference;

            // Second pass: only after AddRange do the rows carry one cell per column, so the
            // values are written here rather than when the rows are built.
            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                projectControllerDifference = row.Tag as IProjectControllerDifference;
                // The cast of FileHandler below cannot yield null here, because the first loop
                // admitted only rows whose handler implements the interface.
                if (projectControllerDifference != null)
                {
                    // Erfragen der Spalteninformationen.
                    string fileType; string name; string projectValue; string controllerValue;
                    (projectControllerDifference.FileHandler as IFilesHandlerProjectControllerDifferences).GetRowInformation(projectControllerDifference, out fileType, out name, out projectValue, out controllerValue);

                    // Einfügen der Spaltenwerte an richtiger Position in der aktuellen Zeile.
                    row.Cells[this.typeColumn.Index].Value = fileType;
                    row.Cells[this.nameColumn.Index].Value = name;
                    row.Cells[this.plcDesignerColumn.Index].Value = projectValue;
                    row.Cells[this.controllerColumn.Index].Value = controllerValue;
                }
            }
        }

        /// <summary>
        /// Definition of all columns of the parset download table.
        /// </summary>
        private void CreateColumns()
        {
            // FileType column
            this.typeColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.DownloadUploadFileType,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 115,
            };

            // Add order fixes the indices at type 0, name 1, PLC designer 2, controller 3, but
            // Init and SortCompare look them up through Index rather than relying on these
            // numbers.
            this.dataGridView.Columns.Add(this.typeColumn);

            // Name column
            this.nameColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.DownloadUploadName,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 200,
            };

            this.dataGridView.Columns.Add(this.nameColumn);

            // PLCdesigner column
            this.plcDesignerColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.DownloadUploadPlcDesigner,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 160,
            };

            // This and the controller column are NotSortable, so only the type and name headers
            // start a sort, the two cases dataGridView_SortCompare handles.
            this.dataGridView.Columns.Add(this.plcDesignerColumn);

            // controller column
            this.controllerColumn = new DataGridViewTextBoxColumn()
            {
                Name = Resources.DownloadUploadController,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 160,
            };

            this.dataGridView.Columns.Add(this.controllerColumn);

            this.dataGridView.SortCompare += this.dataGridView_SortCompare;
        }

        /// <summary>
        /// Sorts by the clicked column first and the other text column second. Example: rows
        /// (Parset, Motor) and (Parset, Axis) tie on type, so sorting by type falls back to name
        /// and puts Axis first. Comparer.Default compares the strings with the current culture and
        /// orders null before any value. Setting Handled makes the grid use SortResult.
        /// </summary>
        private void dataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == this.typeColumn)
            {
                e.SortResult = Comparer.Default.Compare(e.CellValue1, e.CellValue2);
                if (e.SortResult == 0)
                {
                    DataGridViewRow row1 = this.dataGridView.Rows[e.RowIndex1];
                    DataGridViewRow row2 = this.dataGridView.Rows[e.RowIndex2];
                    e.SortResult = Comparer.Default.Compare
                    (
                        row1.Cells[this.nameColumn.Index].Value,
                        row2.Cells[this.nameColumn.Index].Value
                    );
                }

                e.Handled = true;
            }
            else if (e.Column == this.nameColumn)
            {
                e.SortResult = Comparer.Default.Compare(e.CellValue1, e.CellValue2);
                if (e.SortResult == 0)
                {
                    DataGridViewRow row1 = this.dataGridView.Rows[e.RowIndex1];
                    DataGridViewRow row2 = this.dataGridView.Rows[e.RowIndex2];
                    e.SortResult = Comparer.Default.Compare
                    (
                        row1.Cells[this.typeColumn.Index].Value,
                        row2.Cells[this.typeColumn.Index].Value
                    );
                }

                e.Handled = true;
            }
        }

        #region Schaltflächen

        /// <summary>
        /// MultiSelect is off and selection is by full row, so the first selected row is the only
        /// one; with no selection, or a row whose Tag or handler has another type, the click does
        /// nothing.
        /// </summary>
        private void btDetails_Click(object sender, EventArgs e)
        {
            if (this.dataGridView.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.dataGridView.SelectedRows[0];
                IProjectControllerDifference projectControllerDifference = row.Tag as IProjectControllerDifference;
                if (projectControllerDifference != null)
                {
                    IFilesHandlerProjectControllerDifferences filesHandlerProjectControllerDifferences = projectControllerDifference.FileHandler as IFilesHandlerProjectControllerDifferences;
                    if (filesHandlerProjectControllerDifferences != null)
                    {
                        filesHandlerProjectControllerDifferences.ShowDetailDialog(this.onlineDevice, projectControllerDifference);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the lookup in btDetails_Click so the Details button follows what the selected
        /// row's handler reports; no selection, or a row without a difference Tag, disables it.
        /// </summary>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dataGridView.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.dataGridView.SelectedRows[0];
                IProjectControllerDifference projectControllerDifference = row.Tag as IProjectControllerDifference;
                if (projectControllerDifference != null)
                {
                    IFilesHandlerProjectControllerDifferences filesHandlerProjectControllerDifferences = projectControllerDifference.FileHandler as IFilesHandlerProjectControllerDifferences;
                    if (filesHandlerProjectControllerDifferences != null)
                    {
                        // Aktivieren/Deaktivieren der Detail-Schaltfläche.
                        this.btDetails.Enabled = filesHandlerProjectControllerDifferences.GetDetailEnableState(projectControllerDifference);
                    }
                }
                else
                {
                    this.btDetails.Enabled = false;
                }
            }
            else
            {
                this.btDetails.Enabled = false;
            }
        }

        /// <summary>
        /// With ShowDialog, Close leaves the form's DialogResult at Cancel for both Download and
        /// Upload, so callers must read ActionResult to tell the three outcomes apart.
        /// </summary>
        private void btDownload_Click(object sender, EventArgs e)
        {
            this.actionResult = Result.Download;
            this.Close();
        }

        /// <summary>
        /// Same pattern as btDownload_Click: record the choice, then close.
        /// </summary>
        private void btUpload_Click(object sender, EventArgs e)
        {
            this.actionResult = Result.Upload;
            this.Close();
        }

        #endregion

        /// <summary>
        /// Disposes the designer container if one exists, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, position and size of each control come from the form's resources by control name
        /// through ApplyResources. btDownload is the AcceptButton, so Enter triggers a download;
        /// btCancel carries DialogResult.Cancel, so it closes a dialog shown with ShowDialog and
        /// leaves actionResult at Cancel. ControlBox is off. The grid allows one full-row selection
        /// and no user adding, deleting or row resizing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParsetDownUploadForm));
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
            this.btDownload = new Button();
            this.btCancel = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.btUpload = new Button();
            this.btDetails = new Button();
            this.dataGridView = new DataGridView();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.lbRecompileNewFirmware = new Label();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            // btDownload
            resources.ApplyResources(this.btDownload, "btDownload");
            this.btDownload.Name = "btDownload";
            this.btDownload.UseVisualStyleBackColor = true;
            this.btDownload.Click += new EventHandler(this.btDownload_Click);
            // btCancel
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // label3
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // label4
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // btUpload
            resources.ApplyResources(this.btUpload, "btUpload");
            this.btUpload.AccessibleRole = AccessibleRole.None;
            this.btUpload.Name = "btUpload";
            this.btUpload.UseVisualStyleBackColor = true;
            this.btUpload.Click += new EventHandler(this.btUpload_Click);
            // btDetails
            resources.ApplyResources(this.btDetails, "btDetails");
            this.btDetails.Name = "btDetails";
            this.btDetails.UseVisualStyleBackColor = true;
            this.btDetails.Click += new EventHandler(this.btDetails_Click);
            // dataGridView
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BorderStyle = BorderStyle.None;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = defaultCellStyle;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
            // label5
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // label6
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // lbRecompileNewFirmware
            resources.ApplyResources(this.lbRecompileNewFirmware, "lbRecompileNewFirmware");
            this.lbRecompileNewFirmware.Name = "lbRecompileNewFirmware";
            // ParsetDownUploadForm
            this.AcceptButton = this.btDownload;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.lbRecompileNewFirmware);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.btDetails);
            this.Controls.Add(this.btUpload);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btDownload);
            this.Controls.Add(this.btCancel);
            this.Name = "ParsetDownUploadForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
