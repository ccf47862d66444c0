/*
 * Shows a single-selection grid of the channels that have a signal source, taken from every
 * oscillogram except merged ones, and reports which channel is chosen. The constructor fills the
 * grid through RefreshView. Each row's Tag holds its IChannel, so SelectedChannel can map the
 * selected row back to its channel. Double-clicking a data row commits the parent dialog, and the
 * memento methods save and restore the view size and the origin column width.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views {
    /// <summary>
    /// A channel-selection view implementation based on Windows.Forms
    /// </summary>
    public class MergedChannelSelectionView : UserControl, IMergedChannelSelectionView, IMementoView {

        #region Constructors

        /// <summary>
        /// Channel selection view constructor
        /// </summary>
        public MergedChannelSelectionView(IToolBase toolBase) {
            // ToolBase must be set, and InitializeComponent must create the grid, before
            // RefreshView runs, because it reads both.
            ToolBase = toolBase;
            InitializeComponent();
            RefreshView();
        }
        #endregion

        #region Properties

        public IToolBase ToolBase { get; private set; }

        /// <summary>
        /// presenter
        /// </summary>
        public Engineering.Oscilloscope.Contracts.Presenter.IPresenter Presenter { get; set; }

        /// <summary>
        /// GUI elements enable/disable status
        /// </summary>
        public bool IsReadOnly {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }
        #endregion

        #region IPopupDialogView Members
        int IPopupDialogView.Width { get { return this.Width; } }
        int IPopupDialogView.Height { get { return this.Height; } }
        #endregion

        #region IMergedChannelSelectionView Members

        /// <summary>
        /// Updates the graphic presentation of a view
        /// </summary>
        public void RefreshView() {
            // Merged oscillograms are skipped, as are channels with no signal source. Each row
            // holds origin text, channel number, a symbol image and the source name, in column
            // order.
            foreach (var oscillogram in ToolBase.Oscillograms.Oscillograms) {
                if (oscillogram is IMergedOscillogram) { continue; }
                foreach (var channel in oscillogram.Channels) {
                    if (channel.SignalSource is null) continue;
                    // The regional culture is fetched once per channel and used only to format
                    // that channel's number.
                    var culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
                    var index = dataGridView.Rows.Add(new object[] {
                        channel.ParentOscillogram.ToString(),
                        channel.Number.ToString(culture),
                        Common.GetChannelSymbolImage(channel),
                        channel.SignalSource.Name,
                    });
                    // The channel is stored on the row, so looking up the selection does not
                    // depend on the displayed text.
                    dataGridView.Rows[index].Tag = channel;
                }
            }
        }

        public IViewContainerPopupDialog ParentDialog { get; set; }
        public bool IsReloadable {
            get { return false; }
        }
        public void Reload() { }
        public void SetDefaultFocus() { }

        public IChannel SelectedChannel {
            get {
                // MultiSelect is off, so there is one selected row or none. No selection, or a row
                // whose Tag is not an IChannel, gives null. The setter ignores its value.
                if (dataGridView.SelectedRows.Count == 1) {
                    return dataGridView.SelectedRows[0].Tag as IChannel;
                }
                return null;
            }
            set { }
        }
        #endregion
        #region Methods

        #region IMementoView Members

        public object CreateMemento() {
            MergedChannelSelectionViewMemento memento = null;
            // Any exception while reading the sizes yields a null memento instead of propagating.
            try {
                memento = new MergedChannelSelectionViewMemento() {
                    ViewWidth = this.Width,
                    ViewHeight = this.Height,
                    OriginColumnWidth = OriginColumn.Width,
                };
            } catch (System.Exception) {
                memento = null;
            }

            return memento;
        }

        public void SetMemento(object memento) {
            var viewMemento = memento as MergedChannelSelectionViewMemento;
            // A null memento, or one of another type, is ignored and the current sizes are kept.
            if (viewMemento == null) { return; }

            this.Width = viewMemento.ViewWidth;
            this.Height = viewMemento.ViewHeight;
            OriginColumn.Width = viewMemento.OriginColumnWidth;

        }

        #endregion
        #endregion

        #region UiEvents

        /// <summary>
        /// only when the row is selected and the user clicks the row then close the widow
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            // The column header reports RowIndex -1, so double-clicking a header does not commit.
            if (e.RowIndex < 0) { return; }
            ParentDialog.Commit();
        }

        #endregion

        #region Windows Form Designer generated code

        public void CleanUp() {
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergedChannelSelectionView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.OriginColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TypeColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OriginColumn,
            this.ChannelColumn,
            this.TypeColumn,
            this.NameColumn});
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowCellErrors = false;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.ShowRowErrors = false;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
            // 
            // OriginColumn
            // 
            this.OriginColumn.Frozen = true;
            resources.ApplyResources(this.OriginColumn, "OriginColumn");
            this.OriginColumn.Name = "OriginColumn";
            this.OriginColumn.ReadOnly = true;
            // 
            // ChannelColumn
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ChannelColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.ChannelColumn.Frozen = true;
            resources.ApplyResources(this.ChannelColumn, "ChannelColumn");
            this.ChannelColumn.Name = "ChannelColumn";
            this.ChannelColumn.ReadOnly = true;
            this.ChannelColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // TypeColumn
            // 
            this.TypeColumn.Frozen = true;
            resources.ApplyResources(this.TypeColumn, "TypeColumn");
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            this.TypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.NameColumn, "NameColumn");
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // MergedChannelSelectionView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.dataGridView);
            this.Name = "MergedChannelSelectionView";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region IMergedChannelSelectionView Members


        public void Close() {
        }

        #endregion

        #region fields

        private IContainer components;

        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn OriginColumn;
        private DataGridViewTextBoxColumn ChannelColumn;
        private DataGridViewImageColumn TypeColumn;
        private DataGridViewTextBoxColumn NameColumn;

        #endregion

        #region nested types

        /// <summary>
        /// Holds the three saved sizes; because it is private, only this view can create or read
        /// it.
        /// </summary>
        private sealed class MergedChannelSelectionViewMemento {
            internal int ViewHeight;
            internal int ViewWidth;
            internal int OriginColumnWidth;
        }
        #endregion
    }

    /// <summary>
    /// Carries a Cancel flag that starts as false.
    /// </summary>
    internal class MyKeyPressEventArgs : System.EventArgs {
        public MyKeyPressEventArgs() {
            Cancel = false;
        }
        public bool Cancel { get; set; }
    }
}
