/*
 * Modal dialog that lists an array of INetVarParameter in a three-column tree table: parameter,
 * value and default value, with column captions taken from the engine's resource strings. The
 * constructor builds the controls first, then wraps the array in a NetVarParameterModel, attaches
 * it to the view and fills it with one root node per parameter. OK sets DialogResult to OK and
 * closes; Cancel closes through its preset DialogResult.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.GVLObject
{
    /// <summary>
    /// This class implements a dialog that is used to set the protocol specific settings.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_networkvariables.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/network_variables.htm")]
    public class NetworkProtocolSettings : System.Windows.Forms.Form
    {
        private TreeTableView _treeTableView;
        private Button _buttonOK;
        private Button _buttonCancel;
        private System.ComponentModel.Container components = null;
        private INetVarParameter[] _nwParams;
        private NetVarParameterModel _model;

        public NetworkProtocolSettings(INetVarParameter[] parameter) : base()
        {
            InitializeComponent();

            _nwParams = parameter;

            // InitializeComponent must run first because it creates _treeTableView, and the model
            // must be attached before Refill fills it.
            _model = new NetVarParameterModel(_nwParams);
            _treeTableView.Model = _model;
            _model.Refill();
        }

        protected override void Dispose( bool disposing )
        {
            // components starts as null, so this check keeps Dispose from failing when no designer
            // components were added.
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose( disposing );
        }
        
        /// <summary>
        /// This method initialized the GUI.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkProtocolSettings));
            this._treeTableView = new TreeTableView();
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            // 
            // _buttonOK
            // 
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Name = "_buttonCancel";
            // 
            // NetworkProtocolSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._treeTableView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkProtocolSettings";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }

        private void _buttonOK_Click(object sender, EventArgs e)
        {
            // Close the dialog
            this.DialogResult = DialogResult.OK;
            // Setting DialogResult before Close makes ShowDialog return OK to the caller.
            this.Close();
        }
    }

    internal class NetVarParameterModel : AbstractTreeTableModel
    {
        INetVarParameter[] _params;

        public NetVarParameterModel(INetVarParameter[] prms)
        {
            // The array is kept by reference, not copied, and Refill reads it each time it runs.
            _params = prms;

            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextParameter"),
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextValue"),
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                true);

            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextDefaultValue"),
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
        }

        public void Refill()
        {
            // Clearing first lets Refill be called again without duplicating rows; an empty array
            // leaves the table empty, and a null array throws in the foreach.
            this.UnderlyingModel.ClearRootNodes();
            ArrayList names = new ArrayList();
            foreach (INetVarParameter np in _params)
            {
                NetVarParameterNode node = new NetVarParameterNode(np, this);
                this.UnderlyingModel.AddRootNode(node);
                names.Add(np.Name);
            }
        }
    }
}
