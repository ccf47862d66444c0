using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// A message box that uses an itemized layout for <see cref="MessageBoxButtons.YesNo"/> 
    /// in a "{prolog; itemlist; epilog}" structure.
    /// <para/>
    /// What is called "prolog" above is a piece of text that will appear above the itemized list (and left of the icon).
    /// <para/> 
    /// What is called "epilog" above is a piece of text that will appear below the itemized list.
    /// </summary>
    public class ItemizingMessageBox : Form
    {
        /// <summary>
        /// Parameterless delegate type so FocusYesButton can be passed to InvokeInPrimaryThread.
        /// </summary>
        private delegate void VoidDelegate();

        /// <summary>
        /// Calls the parameterless constructor first so the designer controls exist before the
        /// model is assigned. Each item becomes one root node, in enumeration order; an empty
        /// sequence gives an empty list.
        /// </summary>
        internal ItemizingMessageBox(IEnumerable<string> localizedItems) : this()
        {
            // Populate TreeTableView with the child nodes (the items from the itemized list)
            var model = new ItemizingTreeTableModel();
            foreach (var item in localizedItems)
            {
                model.AddRootNode(new ItemizingTreeTableNode(item));
            }
            _ttvItems.Model = model;

            // Instead of using Anchors/Docking, the column widths are managed manually.
            _columnWidthAdjuster = new ColumnWidthAdjuster(_ttvItems, 98); // Provided 2% of the width for the bullet character, give the rest to the text

            // Adjust column widths, preventing the itemized list to get cut off at the border of the tree table view
            _columnWidthAdjuster.SetColumnsWidths();

            // Focus yes button
            APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(FocusYesButton), null, true);
        }
        public ItemizingMessageBox()
        {
            // Initialize form fields, all still empty
            InitializeComponent();
        }

        /// <summary>
        /// Runs through InvokeInPrimaryThread from the constructor so that Yes has the focus when
        /// the dialog opens.
        /// </summary>
        private void FocusYesButton()
        {
            _btnYes.Focus();
        }

        #region Designer class.
        /************************************************************/
        // NOTE: Do not modify this part in the Designer,
        //       otherwise it will be overwritten with its original content.
        /************************************************************/

        private readonly ColumnWidthAdjuster _columnWidthAdjuster;
        private IContainer components = null;
        private TreeTableView _ttvItems;
        private Label _lblProlog;
        private Label _lblIcon;
        private Panel _panel;
        private Label _lblEpilog;
        private Button _btnNo;
        private Button _btnYes;

        /// <summary>
        /// Only the components container is disposed here; the base Form disposes the controls held
        /// in Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The panel groups prolog, icon, item list and epilog on the window background; the
        /// buttons sit outside it. Their DialogResult values close a modal dialog with Yes or No.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemizingMessageBox));
            this._ttvItems = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._lblProlog = new System.Windows.Forms.Label();
            this._lblIcon = new System.Windows.Forms.Label();
            this._panel = new System.Windows.Forms.Panel();
            this._lblEpilog = new System.Windows.Forms.Label();
            this._btnNo = new System.Windows.Forms.Button();
            this._btnYes = new System.Windows.Forms.Button();
            this._panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvItems
            // 
            this._ttvItems.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvItems, "_ttvItems");
            this._ttvItems.AutoRestoreSelection = false;
            this._ttvItems.BackColor = System.Drawing.SystemColors.Window;
            this._ttvItems.DoNotShrinkColumnsAutomatically = true;
            this._ttvItems.ForceFocusOnClick = false;
            this._ttvItems.GridLines = false;
            this._ttvItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvItems.ImmediateEdit = false;
            this._ttvItems.Indent = 20;
            this._ttvItems.KeepColumnWidthsAdjusted = true;
            this._ttvItems.Model = null;
            this._ttvItems.MultiSelect = false;
            this._ttvItems.Name = "_ttvItems";
            this._ttvItems.NoSearchStrings = false;
            this._ttvItems.OnlyWhenFocused = false;
            this._ttvItems.OpenEditOnDblClk = false;
            this._ttvItems.ReadOnly = false;
            this._ttvItems.Scrollable = false;
            this._ttvItems.ShowLines = false;
            this._ttvItems.ShowPlusMinus = false;
            this._ttvItems.ShowRootLines = false;
            this._ttvItems.ToggleOnDblClk = false;
            // 
            // _lblProlog
            // 
            resources.ApplyResources(this._lblProlog, "_lblProlog");
            this._lblProlog.Name = "_lblProlog";
            // 
            // _lblIcon
            // 
            resources.ApplyResources(this._lblIcon, "_lblIcon");
            this._lblIcon.Name = "_lblIcon";
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.BackColor = System.Drawing.SystemColors.Window;
            this._panel.Controls.Add(this._lblEpilog);
            this._panel.Controls.Add(this._lblProlog);
            this._panel.Controls.Add(this._ttvItems);
            this._panel.Controls.Add(this._lblIcon);
            this._panel.Name = "_panel";
            // 
            // _lblEpilog
            // 
            resources.ApplyResources(this._lblEpilog, "_lblEpilog");
            this._lblEpilog.Name = "_lblEpilog";
            // 
            // _btnNo
            // 
            resources.ApplyResources(this._btnNo, "_btnNo");
            this._btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this._btnNo.Name = "_btnNo";
            this._btnNo.UseVisualStyleBackColor = true;
            // 
            // _btnYes
            // 
            resources.ApplyResources(this._btnYes, "_btnYes");
            this._btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this._btnYes.Name = "_btnYes";
            this._btnYes.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnYes);
            this.Controls.Add(this._btnNo);
            this.Controls.Add(this._panel);
            this.Name = "ItemizingMessageBox";
            this.ShowIcon = false;
            this._panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
