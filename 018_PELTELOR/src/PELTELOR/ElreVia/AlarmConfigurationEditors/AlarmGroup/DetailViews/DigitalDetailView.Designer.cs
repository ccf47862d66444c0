using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{

    partial class DigitalDetailView
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip _toolTip;
        private SingleLineIECTextEditorControl _tbExpression;
        private System.Windows.Forms.Label _lbExpression;
        private System.Windows.Forms.ComboBox _cmbOperator;
        private SingleLineIECTextEditorControl _tbCompareWith;

        private DigitalDetailViewLayoutEngine _layoutEngine;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalDetailView));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._lbExpression = new System.Windows.Forms.Label();
            this._cmbOperator = new System.Windows.Forms.ComboBox();
            this._tbCompareWith = new SingleLineIECTextEditorControl();
            this._tbExpression = new SingleLineIECTextEditorControl();
            this.SuspendLayout();
            // 
            // _lbExpression
            // 
            resources.ApplyResources(this._lbExpression, "_lbExpression");
            this._lbExpression.Name = "_lbExpression";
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
            // _tbExpression
            // 
            resources.ApplyResources(this._tbExpression, "_tbExpression");
            this._tbExpression.Name = "_tbExpression";
            this._tbExpression.Layout += new System.Windows.Forms.LayoutEventHandler(this._tbExpression_Layout);
            // 
            // DigitalDetailView
            // 
            this.Controls.Add(this._tbCompareWith);
            this.Controls.Add(this._cmbOperator);
            this.Controls.Add(this._lbExpression);
            this.Controls.Add(this._tbExpression);
            resources.ApplyResources(this, "$this");
            this.Name = "DigitalDetailView";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DigitalDetailView_Layout);
            this.Resize += new System.EventHandler(this.DigitalDetailView_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private class DigitalDetailViewLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                DigitalDetailView view = (DigitalDetailView)container;

                // TextboxExpression
                int iTextBoxWidth = DetailViewLayoutCommon.GetDigitalViewTextBoxWidth(DetailViewLayoutCommon.GetAvailableWidth(view.Width));
                int iXStartPoint = DetailViewLayoutCommon.LabelWidth; 
                System.Drawing.Rectangle r = view._tbExpression.Bounds;
                r.Width = iTextBoxWidth;
                r.X = iXStartPoint; // left
                r.Height = DetailViewLayoutCommon.TextboxHeight;
                view._tbExpression.SetBounds(r);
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
                    _layoutEngine = new DigitalDetailViewLayoutEngine();
                }
                return _layoutEngine;
            }
        }
    }
}
