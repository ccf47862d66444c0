using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    public class InputsOutputsView : UserControl, IInputsOutputsModelListener
    {
        public InputsOutputsView()
        {
            InitializeComponent();

            _inputsOutputsViewListener = new InputsOutputsController(this);

            _columnWidthAdjuster = new ColumnWidthAdjuster(_signatureView, new int[] { 
                12,
                19,
                14,
                7,
                12,
                17,
                19
            });
        }

        #region IInputsOutputsModelListener Members

        internal INavigator Navigator
        {
            set
            {
                _inputsOutputsViewListener.Navigator = value;
            }
        }

        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            if (eEditorPosition == EEditorPosition.Hint)
            {
                _hintLabel.Visible = bVisible;
                _hintLabelIcon.Visible = bVisible;
            }
        }

        public void SetCaption(ILinkLabelControlContentProvider captionContentProvider)
        {
            _captionControl.SetContent(captionContentProvider);
        }

        public void SetHint(string stHint)
        {
            _hintLabel.Text = stHint;
            
            int iNewSignatureViewOffset = string.IsNullOrEmpty(stHint) ? 0 : 20;

            int iOffset = 0;
            if (_iSignatureViewOffset == iNewSignatureViewOffset)
            {
                return;
            }
            if (20 == _iSignatureViewOffset && iNewSignatureViewOffset == 0)
            {
                iOffset = -20;
            }
            else if (_iSignatureViewOffset == 0 && 20 == iNewSignatureViewOffset)
            {
                iOffset = 20;
            }

            _signatureView.Top += iOffset;
            _signatureView.Height -= iOffset;

            _iSignatureViewOffset = iNewSignatureViewOffset;
        }

        public void SetTableModel(InputsOutputsTreeTableModel tableModel)
        {
            _signatureView.Model = tableModel;
            
            _columnWidthAdjuster.SetColumnsWidths();
        }

        public Control FocusNode(ITreeTableNode node)
        {
            TreeTableViewNode viewNode = _signatureView.GetViewNode(node);
            if (null != viewNode)
            {
                viewNode.Selected = true;
                viewNode.Focus(0);
                return _signatureView;
            }
            return null;
        }

        #endregion

        internal void Initialize(SignatureOrPropertyInfo signOrPropInfo, string variableToSelect, Guid appGuid, out Control variableControlToFocus)
        {
            _inputsOutputsViewListener.Initialize(signOrPropInfo, variableToSelect, appGuid, out variableControlToFocus);
        }

        #region dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region intern
        LinkLabelControl _captionControl;

        LinkLabelRendererView _signatureView;
        ColumnWidthAdjuster _columnWidthAdjuster;
        Label _hintLabelIcon;
        Label _hintLabel;
        int _iSignatureViewOffset;
        private System.ComponentModel.IContainer components;

        IInputsOutputsViewListener _inputsOutputsViewListener;

        #region /****  Designer section  ******************************************

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputsOutputsView));
            this._signatureView = new PELTELOR.ElreVia.Controls.Controls.LinkLabelRendererView();
            this._hintLabelIcon = new System.Windows.Forms.Label();
            this._hintLabel = new System.Windows.Forms.Label();
            this._captionControl = new PELTELOR.ElreVia.Controls.Controls.LinkLabelControl();
            this.SuspendLayout();
            // 
            // _signatureView
            // 
            this._signatureView.AllowColumnReorder = false;
            resources.ApplyResources(this._signatureView, "_signatureView");
            this._signatureView.AutoRestoreSelection = false;
            this._signatureView.BackColor = System.Drawing.SystemColors.Window;
            this._signatureView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._signatureView.DoNotShrinkColumnsAutomatically = false;
            this._signatureView.ForceFocusOnClick = false;
            this._signatureView.GridLines = true;
            this._signatureView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._signatureView.HideSelection = false;
            this._signatureView.ImmediateEdit = false;
            this._signatureView.Indent = 20;
            this._signatureView.KeepColumnWidthsAdjusted = false;
            this._signatureView.Model = null;
            this._signatureView.MultiSelect = true;
            this._signatureView.Name = "_signatureView";
            this._signatureView.NoSearchStrings = false;
            this._signatureView.OnlyWhenFocused = false;
            this._signatureView.OpenEditOnDblClk = false;
            this._signatureView.ReadOnly = false;
            this._signatureView.Scrollable = true;
            this._signatureView.ShowLines = false;
            this._signatureView.ShowPlusMinus = false;
            this._signatureView.ShowRootLines = false;
            this._signatureView.ToggleOnDblClk = false;
            // 
            // _hintLabelIcon
            // 
            resources.ApplyResources(this._hintLabelIcon, "_hintLabelIcon");
            this._hintLabelIcon.Name = "_hintLabelIcon";
            // 
            // _hintLabel
            // 
            resources.ApplyResources(this._hintLabel, "_hintLabel");
            this._hintLabel.Name = "_hintLabel";
            // 
            // _captionControl
            // 
            resources.ApplyResources(this._captionControl, "_captionControl");
            this._captionControl.Name = "_captionControl";
            // 
            // InputsOutputsView
            // 
            this.Controls.Add(this._hintLabel);
            this.Controls.Add(this._hintLabelIcon);
            this.Controls.Add(this._signatureView);
            this.Controls.Add(this._captionControl);
            resources.ApplyResources(this, "$this");
            this.Name = "InputsOutputsView";
            this.ResumeLayout(false);

        }

        #endregion /* Designer section  ******************************************/


        #endregion
    }
}
