using System;

namespace Lanrovel.Gui.ParameterList
{
    using System.Windows.Forms;

    public sealed partial class ParameterListControl
    {
        #region initialization/disposing

        /// <summary>   
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Set to true to release both managed and unmanaged resources; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (grid.IsCurrentCellInEditMode)
                {
                    grid.CancelEdit();
                    grid.EndEdit();
                }

                // stop the worker and wait shortly for finishing:

                this.workerActive = false;
                if (this.updateCommunicationWorker != null)
                {
                    if (this.ApplicationController != null && this.ApplicationController.ApplicationFrame == Engineering.ApplicationController.Contracts.Services.ApplicationFrames.UI)
                    {
                        this.updateCommunicationWorker.Join();
                    }
                    else
                    {
                        this.updateCommunicationWorker.Abort();
                    }
                }

                this.ParameterManager.Unsubscribe(this);
                this.subscribedParameters.Clear();

                if (this.ConnectionManager != null)
                {
                    this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
                    this.ConnectionManager = null;
                }

                this.grid.Dispose();
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterListControl));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.elementHostInfoBox = new System.Windows.Forms.Integration.ElementHost();
            this.dragDropTimer = new System.Windows.Forms.Timer(this.components);
            this.panelFilterActive = new System.Windows.Forms.Panel();
            this.labelFilterActive = new System.Windows.Forms.Label();
            this.panelParameterGrid = new System.Windows.Forms.Panel();
            this.grid = new Lanrovel.Gui.ParameterList.CustomDataGridView();
            this.panelInfo.SuspendLayout();
            this.panelFilterActive.SuspendLayout();
            this.panelParameterGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelInfo
            // 
            this.panelInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelInfo.Controls.Add(this.elementHostInfoBox);
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            // 
            // elementHostInfoBox
            // 
            resources.ApplyResources(this.elementHostInfoBox, "elementHostInfoBox");
            this.elementHostInfoBox.Name = "elementHostInfoBox";
            this.elementHostInfoBox.Child = null;
            // 
            // dragDropTimer
            // 
            this.dragDropTimer.Interval = 500;
            this.dragDropTimer.Tick += new System.EventHandler(this.dragDropTimer_Tick);
            // 
            // panelFilterActive
            // 
            this.panelFilterActive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(255)))), ((int)(((byte)(201)))));
            this.panelFilterActive.Controls.Add(this.labelFilterActive);
            resources.ApplyResources(this.panelFilterActive, "panelFilterActive");
            this.panelFilterActive.Name = "panelFilterActive";
            // 
            // labelFilterActive
            // 
            resources.ApplyResources(this.labelFilterActive, "labelFilterActive");
            this.labelFilterActive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(255)))), ((int)(((byte)(201)))));
            this.labelFilterActive.Name = "labelFilterActive";
            // 
            // panelParameterGrid
            // 
            this.panelParameterGrid.Controls.Add(this.grid);
            this.panelParameterGrid.Controls.Add(this.panelInfo);
            resources.ApplyResources(this.panelParameterGrid, "panelParameterGrid");
            this.panelParameterGrid.Name = "panelParameterGrid";
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.ControlDark;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.grid, "grid");
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grid_CellBeginEdit);
            this.grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.grid_CellParsing);
            this.grid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);
            this.grid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.grid_Scroll);
            this.grid.SelectionChanged += new System.EventHandler(this.grid_SelectionChanged);
            this.grid.Sorted += new System.EventHandler(this.grid_Sorted);
            this.grid.ClientSizeChanged += new System.EventHandler(this.grid_ClientSizeChanged);
            this.grid.VisibleChanged += new System.EventHandler(this.grid_VisibleChanged);
            this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid_KeyDown);
            this.grid.MouseDown += new MouseEventHandler(this.grid_MouseDown);
            this.grid.MouseUp += new MouseEventHandler(this.grid_MouseUp);
            // 
            // ParameterListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelParameterGrid);
            this.Controls.Add(this.panelFilterActive);
            this.Name = "ParameterListControl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ParameterListControl_HelpRequested);
            this.panelInfo.ResumeLayout(false);
            this.panelFilterActive.ResumeLayout(false);
            this.panelFilterActive.PerformLayout();
            this.panelParameterGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;

        #endregion
        private Panel panelInfo;
        private System.Windows.Forms.Timer dragDropTimer;
        private Panel panelFilterActive;
        private Panel panelParameterGrid;
        private Label labelFilterActive;
        private System.Windows.Forms.Integration.ElementHost elementHostInfoBox;
        private CustomDataGridView grid;
    }
}
