/*
 * Shows, read-only, every receiver tied to one safety sender object and lets the user jump to one
 * of them. The constructor builds the designer controls, stores the sender, then fills a tree
 * table with the sorted receiver list from the helper. Event handlers are attached when the window
 * handle is created and detached when it is destroyed. Double-click or Return matches the focused
 * row by full name against all objects of the primary project, stores the match and closes with
 * OK; only after the handle is destroyed is that object's editor opened, so it appears once the
 * dialog is gone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    /// <summary>
    /// A modal dialog to display all receivers for the NVLSenderObject.
    /// </summary>
    public class SafetyNVLSenderListDialog : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// The tree table view where all receivers are shown
        /// </summary>
        private TreeTableView _contentTableView;

        /// <summary>
        /// The sender object
        /// </summary>
        SafetyNVLSenderObject _senderObj;

        /// <summary>
        /// Result meta object, which will opended after the dialog is closed
        /// </summary>
        private IMetaObjectStub _resultMos = null;

        /// <summary>
        /// The width of the line cell in the table
        /// </summary>
        private const int LINE_CELL_WIDTH = 67;

        /// <summary>
        /// The close button carries DialogResult.Cancel and is the form's CancelButton, so Escape
        /// or Close ends the dialog without a selection and no editor is opened.
        /// </summary>
        private System.Windows.Forms.Button _buttonClose;
        private System.Windows.Forms.Panel _panelButtonClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox _textBoxAssociatedNVL;
        private System.Windows.Forms.Label _labelAssociatedNVL;
        private System.Windows.Forms.Panel _panelListContent;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The sender must have a meta object, since Initialize reads its project handle and object
        /// guid at once.
        /// </summary>
        public SafetyNVLSenderListDialog(SafetyNVLSenderObject senderObj)
        {
            InitializeComponent();
            this._senderObj = senderObj;
            this.Initialize();
        }

        /// <summary>
        /// Initialize the dialog
        /// </summary>
        private void Initialize()
        {
            // The table is created in code and docked to fill the list panel; it is read-only and
            // single-select, so one focused row drives the jump.
            this._contentTableView = new TreeTableView();
            this._contentTableView.Dock = DockStyle.Fill;
            this._contentTableView.ShowRootLines = false;
            this._contentTableView.ReadOnly = true;
            this._contentTableView.MultiSelect = false;
            this._panelListContent.Controls.Add(this._contentTableView);

            // Shows the sender's full object name above the list.
            this._textBoxAssociatedNVL.Text = (APEnvironment.ObjectMgr as IObjectManager).GetFullName(this._senderObj.MetaObject.ProjectHandle, this._senderObj.MetaObject.ObjectGuid);

            this.AddAssociatedReceiversToList(false);
            // Cleared so a dialog closed before any selection opens nothing.
            this._resultMos = null;
        }

        /// <summary>
        /// Adds the associated receivers to the list.
        /// </summary>
        public void AddAssociatedReceiversToList(bool showOnlySafetyAppsWithReceivers = false)
        {
            // A fresh model replaces the old one on every call, so calling again rebuilds the list
            // rather than appending to it.
            SafetyNVLTableModel model = new SafetyNVLTableModel();
            this._contentTableView.Model = model;

            // The flag is passed to the helper unchanged; Initialize passes false.
            List<SafetyNVLTableNode> stnList = SafetyNVLHelper.GetSortedReceiverList(this._senderObj.MetaObject.ObjectGuid, showOnlySafetyAppsWithReceivers);
            model.Refill(stnList.ToArray());

            this.AdjustColumns();
        }

        private void AdjustColumns()
        {
            if (this._contentTableView.Columns.Count == 2)
            {
                // With two columns, the usable width less five pixels is split four to one: a
                // 505-pixel table gives 400 and 100. Integer division can leave a pixel or so
                // unassigned.
                int width = this._contentTableView.Width - 5;
                this._contentTableView.Columns[0].Width = 4 * (width / 5);
                this._contentTableView.Columns[1].Width = width / 5;
            }
            else
            {
                this._contentTableView.DistributeColumnWidths();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Called, if the user wants to sort the table
        /// </summary>
        private void SortColumn(object obj, ColumnClickEventArgs e)
        {
            // Clicking a header reverses the current order; from any state other than ascending or
            // descending it starts ascending. The column index is cast straight to the column
            // enum, so header order must match its values.
            SafetyNVLTableModel model = (SafetyNVLTableModel)this._contentTableView.Model;
            if (model.SortOrder == SortOrder.Ascending)
            {
                model.Sort((NVLShowRecTableCol)e.Column, SortOrder.Descending);
                this._contentTableView.SetColumnHeaderSortOrderIcon(e.Column, SortOrder.Descending);
            }
            else if (model.SortOrder == SortOrder.Descending)
            {
                model.Sort((NVLShowRecTableCol)e.Column, SortOrder.Ascending);
                this._contentTableView.SetColumnHeaderSortOrderIcon(e.Column, SortOrder.Ascending);
            }
            else
            {
                model.Sort((NVLShowRecTableCol)e.Column, SortOrder.Ascending);
                this._contentTableView.SetColumnHeaderSortOrderIcon(e.Column, SortOrder.Ascending);
            }
        }

        /// <summary>
        /// Widths are proportional, so they are recomputed whenever the form resizes.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            AdjustColumns();
        }

        public void OnKeyDown(object obj, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return reuses the double-click path, which ignores its arguments.
                this.OnCellReceiversClicked(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called, if cell in receivers column  was clicked or return key is pressed.
        /// </summary>
        public void OnCellReceiversClicked(object obj, EventArgs e)
        {
            // Works on the focused row, not the clicked cell, so keyboard and mouse behave alike.
            int columnLineClicked = 0;
            TreeTableViewNode node = this._contentTableView.GetFocusedNode(out columnLineClicked);

            if (node != null)
            {
                SafetyNVLTableNode tn = (SafetyNVLTableNode)this._contentTableView.GetModelNode(node);
                if (tn != null)
                {
                    int prHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(prHandle);
                    for (int i = 0; i < objectGuids.Length; i++)
                    {
                        //find all safety receiving objects
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(prHandle, objectGuids[i]);
                        if (mos != null && typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mos.ObjectType))
                        {
                            ISafetyNVLReceiverObject nvlRec = (ISafetyNVLReceiverObject)APEnvironment.ObjectMgr.GetObjectToRead(prHandle, objectGuids[i]).Object;

                            // A row matches a receiver when its name followed by its path equals
                            // the object's full name exactly; with no match the dialog stays open.
                            if (tn.Name + tn.Path == APEnvironment.ObjectMgr.GetFullName(mos.ProjectHandle, mos.ObjectGuid))
                            {
                                this._resultMos = mos;
                                this.DialogResult = DialogResult.OK;
                                this.Close();
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Handlers are attached here rather than in the constructor, so they pair with the
        /// removals in OnHandleDestroyed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this._contentTableView.DoubleClick += new EventHandler(OnCellReceiversClicked);
            this._contentTableView.ColumnClick += new ColumnClickEventHandler(this.SortColumn);
            this._contentTableView.KeyDown += new KeyEventHandler(OnKeyDown);
            this.SizeChanged += new EventHandler(OnSizeChanged);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            this._contentTableView.DoubleClick -= new EventHandler(OnCellReceiversClicked);
            this._contentTableView.ColumnClick -= new ColumnClickEventHandler(this.SortColumn);
            this._contentTableView.KeyDown -= new KeyEventHandler(OnKeyDown);

            // The editor opens only for an OK close with a stored match; a failure to open is
            // shown as an error message instead of propagating.
            if (this.DialogResult == DialogResult.OK && this._resultMos != null)
            {

                try
                {
                    APEnvironment.Engine.Frame.OpenEditorView(this._resultMos, Guid.Empty, null);
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }

            this.SizeChanged -= new EventHandler(OnSizeChanged);
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            // Returns no keyword; only the URL below names a help topic.
            return null;
        }

        /// <summary>
        /// Returns the URL of the OnlineHelp.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CMD_SHOW_RECEIVERS;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components stays null unless assigned, so it is checked before disposal; base
            // disposal runs either way.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        #region Designer

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyNVLSenderListDialog));
            this._buttonClose = new System.Windows.Forms.Button();
            this._panelButtonClose = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._textBoxAssociatedNVL = new System.Windows.Forms.TextBox();
            this._labelAssociatedNVL = new System.Windows.Forms.Label();
            this._panelListContent = new System.Windows.Forms.Panel();
            this._panelButtonClose.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonClose
            // 
            resources.ApplyResources(this._buttonClose, "_buttonClose");
            this._buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonClose.Name = "_buttonClose";
            this._buttonClose.UseVisualStyleBackColor = true;
            // 
            // _panelButtonClose
            // 
            this._panelButtonClose.Controls.Add(this._buttonClose);
            resources.ApplyResources(this._panelButtonClose, "_panelButtonClose");
            this._panelButtonClose.Name = "_panelButtonClose";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._textBoxAssociatedNVL);
            this.panel1.Controls.Add(this._labelAssociatedNVL);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _textBoxAssociatedNVL
            // 
            resources.ApplyResources(this._textBoxAssociatedNVL, "_textBoxAssociatedNVL");
            this._textBoxAssociatedNVL.Name = "_textBoxAssociatedNVL";
            // 
            // _labelAssociatedNVL
            // 
            resources.ApplyResources(this._labelAssociatedNVL, "_labelAssociatedNVL");
            this._labelAssociatedNVL.Name = "_labelAssociatedNVL";
            // 
            // _panelListContent
            // 
            resources.ApplyResources(this._panelListContent, "_panelListContent");
            this._panelListContent.Name = "_panelListContent";
            // 
            // SafetyNVLSenderListDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonClose;
            this.Controls.Add(this._panelListContent);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._panelButtonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SafetyNVLSenderListDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._panelButtonClose.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
