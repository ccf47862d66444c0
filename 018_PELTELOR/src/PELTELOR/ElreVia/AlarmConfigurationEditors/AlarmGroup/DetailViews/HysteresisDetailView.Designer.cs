using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;


namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{

    partial class HysteresisDetailView
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip _toolTip;
        private SingleLineIECTextEditorControl _tbExpression;
        private System.Windows.Forms.Label _lbExpression;
        private System.Windows.Forms.Label _lbHysteresis;
        private System.Windows.Forms.ComboBox _cmbOperator;
        private SingleLineIECTextEditorControl _tbCompareWith;
        private SingleLineIECTextEditorControl _tbHysteresis;

        private HysteresisDetailViewLayoutEngine _layoutEngine;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HysteresisDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tbExpression = new SingleLineIECTextEditorControl();
            this._lbExpression = new System.Windows.Forms.Label();
            this._lbHysteresis = new System.Windows.Forms.Label();
            this._cmbOperator = new System.Windows.Forms.ComboBox();
            this._tbCompareWith = new SingleLineIECTextEditorControl();
            this._tbHysteresis = new SingleLineIECTextEditorControl();
            this.SuspendLayout();
            // 
            // _tbExpression
            // 
            resources.ApplyResources(this._tbExpression, "_tbExpression");
            this._tbExpression.Name = "_tbExpression";
            // 
            // _lbExpression
            // 
            resources.ApplyResources(this._lbExpression, "_lbExpression");
            this._lbExpression.Name = "_lbExpression";
            // 
            // _lbHysteresis
            // 
            resources.ApplyResources(this._lbHysteresis, "_lbHysteresis");
            this._lbHysteresis.Name = "_lbHysteresis";
            // 
            // _cmbOperator
            // 
            this._cmbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbOperator.FormattingEnabled = true;
            resources.ApplyResources(this._cmbOperator, "_cmbOperator");
            this._cmbOperator.Name = "_cmbOperator";
            this._cmbOperator.SelectedIndexChanged += new System.EventHandler(this._cmbOperator_SelectedIndexChanged);
            // 
            // _tbCompareWith
            // 
            resources.ApplyResources(this._tbCompareWith, "_tbCompareWith");
            this._tbCompareWith.Name = "_tbCompareWith";
            // 
            // _tbHysteresis
            // 
            resources.ApplyResources(this._tbHysteresis, "_tbHysteresis");
            this._tbHysteresis.Name = "_tbHysteresis";
            // 
            // HysteresisDetailView
            // 
            this.Controls.Add(this._tbHysteresis);
            this.Controls.Add(this._tbCompareWith);
            this.Controls.Add(this._cmbOperator);
            this.Controls.Add(this._lbHysteresis);
            this.Controls.Add(this._lbExpression);
            this.Controls.Add(this._tbExpression);
            resources.ApplyResources(this, "$this");
            this.Name = "HysteresisDetailView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    
        private class HysteresisDetailViewLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                HysteresisDetailView view = (HysteresisDetailView) container;

                // calculate TextBoxWidth
                int iTextBoxWidth = DetailViewLayoutCommon.GetDigitalViewTextBoxWidth(DetailViewLayoutCommon.GetAvailableWidth(view.Width));
                int iXStartPoint = DetailViewLayoutCommon.LabelWidth; // expression-label with fixed width
                System.Drawing.Rectangle r = view._tbExpression.Bounds;
                r.Width = iTextBoxWidth;
                r.X = iXStartPoint; // left
                r.Height = DetailViewLayoutCommon.TextboxHeight;
                view._tbExpression.SetBounds(r);
                // TextboxHysteresis --> same column as Expression
                r = view._tbHysteresis.Bounds;
                r.Width = iTextBoxWidth;
                r.X = iXStartPoint; // left
                r.Height = DetailViewLayoutCommon.TextboxHeight;
                view._tbHysteresis.SetBounds(r);
                // Combobox
                iXStartPoint = iXStartPoint + iTextBoxWidth + DetailViewLayoutCommon.FillerWidth;
                r = view._cmbOperator.Bounds;
                r.Width = DetailViewLayoutCommon.ComboboxWidth;
                r.X = iXStartPoint;
                view._cmbOperator.Bounds = r;
                // Compare-Expression
                iXStartPoint = iXStartPoint + DetailViewLayoutCommon.ComboboxWidth + DetailViewLayoutCommon.FillerWidth;
                r = view._tbCompareWith.Bounds;
                r.Width = iTextBoxWidth;
                r.X = iXStartPoint; // left
                r.Height = DetailViewLayoutCommon.TextboxHeight;
                view._tbCompareWith.SetBounds(r);
                return false;
            }
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new HysteresisDetailViewLayoutEngine();
                }
                return _layoutEngine;
            }
        }

    }
}
