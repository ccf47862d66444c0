using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    partial class CurveUserControl
    {
        private IContainer components;
        private GroupBox _groupCvSettings;
        private Label _lbDataX;
        private Button _btLaunchIADataXVar;
        private Panel _panelExtension;
        private Panel _panelExtRefCurve;
        private ExpandableGroupBox _expandableRefCv;
        private Label _lbColorRefCurve;
        private StyleColorSelectionControl _styleColorRefCurve;
        private Label label9;
        private Panel _panelExtVar;
        private Panel _panelCurveVar;
        private Button _btLaunchIACurveVar;
        private Label label19;
        private ComboBox _cmbAxisToUse;
        private Label label3;
        private ErrorProvider _errorProvider;
        private GroupBox _groupChart;
        private ComboBox _cmbChart;
        private Label label16;
        private Panel _panelColor;
        private Panel _panelDataXVariable;
        private ComboBox _cmbXElement;
        private Label _lbXElement;
        private GroupBox _groupDataY;
        private Panel _panelDataYVariable;
        private ComboBox _cmbYElement;
        private Label _lbYElement;
        private Label _lbDataY;
        private Button _btLaunchIADataYVar;
        private GroupBox _groupDataX;
        private Panel _panelValueVariable;
        private Label _lbValue;
        private Button _btLaunchIAValueVar;
        private ComboBox _cmbRefCurveToUse;
        private ToolTip _tt;
        public ExpandableGroupBox expandableVar;
        private Label _lbMinIx;
        private Label _lbMaxIx;
        private Panel _panelMaxIxVariable;
        private Button _btLaunchIAMaxIxVar;
        private Panel _panelMinIxVariable;
        private Button _btLaunchIAMinIxVar;
        private GroupBox _groupArray;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CurveUserControl));
            this._groupCvSettings = new GroupBox();
            this._groupArray = new GroupBox();
            this._btLaunchIAMinIxVar = new Button();
            this._btLaunchIAMaxIxVar = new Button();
            this._lbMinIx = new Label();
            this._panelMaxIxVariable = new Panel();
            this._lbMaxIx = new Label();
            this._panelMinIxVariable = new Panel();
            this._panelValueVariable = new Panel();
            this._lbValue = new Label();
            this._btLaunchIAValueVar = new Button();
            this._groupDataY = new GroupBox();
            this._panelDataYVariable = new Panel();
            this._cmbYElement = new ComboBox();
            this._lbYElement = new Label();
            this._lbDataY = new Label();
            this._btLaunchIADataYVar = new Button();
            this._groupDataX = new GroupBox();
            this._panelDataXVariable = new Panel();
            this._cmbXElement = new ComboBox();
            this._lbXElement = new Label();
            this._lbDataX = new Label();
            this._btLaunchIADataXVar = new Button();
            this._groupChart = new GroupBox();
            this._panelColor = new Panel();
            this._cmbChart = new ComboBox();
            this.label16 = new Label();
            this._panelExtension = new Panel();
            this._panelExtRefCurve = new Panel();
            this._expandableRefCv = new ExpandableGroupBox();
            this._cmbRefCurveToUse = new ComboBox();
            this._lbColorRefCurve = new Label();
            this._styleColorRefCurve = new StyleColorSelectionControl();
            this.label9 = new Label();
            this._panelExtVar = new Panel();
            this.expandableVar = new ExpandableGroupBox();
            this._panelCurveVar = new Panel();
            this._btLaunchIACurveVar = new Button();
            this.label19 = new Label();
            this._cmbAxisToUse = new ComboBox();
            this.label3 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            this._tt = new ToolTip(this.components);
            this._groupCvSettings.SuspendLayout();
            this._groupArray.SuspendLayout();
            this._groupDataY.SuspendLayout();
            this._groupDataX.SuspendLayout();
            this._groupChart.SuspendLayout();
            this._panelExtension.SuspendLayout();
            this._panelExtRefCurve.SuspendLayout();
            this._expandableRefCv.SuspendLayout();
            this._panelExtVar.SuspendLayout();
            this.expandableVar.SuspendLayout();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupCvSettings
            // 
            resources.ApplyResources(this._groupCvSettings, "_groupCvSettings");
            this._groupCvSettings.Controls.Add(this._groupArray);
            this._groupCvSettings.Controls.Add(this._panelValueVariable);
            this._groupCvSettings.Controls.Add(this._lbValue);
            this._groupCvSettings.Controls.Add(this._btLaunchIAValueVar);
            this._groupCvSettings.Controls.Add(this._groupDataY);
            this._groupCvSettings.Controls.Add(this._groupDataX);
            this._groupCvSettings.Controls.Add(this._groupChart);
            this._groupCvSettings.Controls.Add(this._panelExtension);
            this._groupCvSettings.Controls.Add(this._cmbAxisToUse);
            this._groupCvSettings.Controls.Add(this.label3);
            this._groupCvSettings.Name = "_groupCvSettings";
            this._groupCvSettings.TabStop = false;
            // 
            // _groupArray
            // 
            this._groupArray.Controls.Add(this._btLaunchIAMinIxVar);
            this._groupArray.Controls.Add(this._btLaunchIAMaxIxVar);
            this._groupArray.Controls.Add(this._lbMinIx);
            this._groupArray.Controls.Add(this._panelMaxIxVariable);
            this._groupArray.Controls.Add(this._lbMaxIx);
            this._groupArray.Controls.Add(this._panelMinIxVariable);
            resources.ApplyResources(this._groupArray, "_groupArray");
            this._groupArray.Name = "_groupArray";
            this._groupArray.TabStop = false;
            // 
            // _btLaunchIAMinIxVar
            // 
            resources.ApplyResources(this._btLaunchIAMinIxVar, "_btLaunchIAMinIxVar");
            this._btLaunchIAMinIxVar.Name = "_btLaunchIAMinIxVar";
            this._btLaunchIAMinIxVar.Tag = "DataXVar";
            this._tt.SetToolTip(this._btLaunchIAMinIxVar, resources.GetString("_btLaunchIAMinIxVar.ToolTip"));
            this._btLaunchIAMinIxVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // _btLaunchIAMaxIxVar
            // 
            resources.ApplyResources(this._btLaunchIAMaxIxVar, "_btLaunchIAMaxIxVar");
            this._btLaunchIAMaxIxVar.Name = "_btLaunchIAMaxIxVar";
            this._btLaunchIAMaxIxVar.Tag = "DataXVar";
            this._tt.SetToolTip(this._btLaunchIAMaxIxVar, resources.GetString("_btLaunchIAMaxIxVar.ToolTip"));
            this._btLaunchIAMaxIxVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // _lbMinIx
            // 
            resources.ApplyResources(this._lbMinIx, "_lbMinIx");
            this._lbMinIx.Name = "_lbMinIx";
            // 
            // _panelMaxIxVariable
            // 
            this._panelMaxIxVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelMaxIxVariable, "_panelMaxIxVariable");
            this._panelMaxIxVariable.Name = "_panelMaxIxVariable";
            this._tt.SetToolTip(this._panelMaxIxVariable, resources.GetString("_panelMaxIxVariable.ToolTip"));
            // 
            // _lbMaxIx
            // 
            resources.ApplyResources(this._lbMaxIx, "_lbMaxIx");
            this._lbMaxIx.Name = "_lbMaxIx";
            // 
            // _panelMinIxVariable
            // 
            this._panelMinIxVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelMinIxVariable, "_panelMinIxVariable");
            this._panelMinIxVariable.Name = "_panelMinIxVariable";
            this._tt.SetToolTip(this._panelMinIxVariable, resources.GetString("_panelMinIxVariable.ToolTip"));
            // 
            // _panelValueVariable
            // 
            this._panelValueVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelValueVariable, "_panelValueVariable");
            this._panelValueVariable.Name = "_panelValueVariable";
            this._tt.SetToolTip(this._panelValueVariable, resources.GetString("_panelValueVariable.ToolTip"));
            // 
            // _lbValue
            // 
            resources.ApplyResources(this._lbValue, "_lbValue");
            this._lbValue.Name = "_lbValue";
            // 
            // _btLaunchIAValueVar
            // 
            resources.ApplyResources(this._btLaunchIAValueVar, "_btLaunchIAValueVar");
            this._btLaunchIAValueVar.Name = "_btLaunchIAValueVar";
            this._btLaunchIAValueVar.Tag = "DataXVar";
            this._tt.SetToolTip(this._btLaunchIAValueVar, resources.GetString("_btLaunchIAValueVar.ToolTip"));
            this._btLaunchIAValueVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // _groupDataY
            // 
            this._groupDataY.Controls.Add(this._panelDataYVariable);
            this._groupDataY.Controls.Add(this._cmbYElement);
            this._groupDataY.Controls.Add(this._lbYElement);
            this._groupDataY.Controls.Add(this._lbDataY);
            this._groupDataY.Controls.Add(this._btLaunchIADataYVar);
            resources.ApplyResources(this._groupDataY, "_groupDataY");
            this._groupDataY.Name = "_groupDataY";
            this._groupDataY.TabStop = false;
            // 
            // _panelDataYVariable
            // 
            this._panelDataYVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelDataYVariable, "_panelDataYVariable");
            this._panelDataYVariable.Name = "_panelDataYVariable";
            this._tt.SetToolTip(this._panelDataYVariable, resources.GetString("_panelDataYVariable.ToolTip"));
            // 
            // _cmbYElement
            // 
            this._cmbYElement.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbYElement.FormattingEnabled = true;
            resources.ApplyResources(this._cmbYElement, "_cmbYElement");
            this._cmbYElement.Name = "_cmbYElement";
            this._tt.SetToolTip(this._cmbYElement, resources.GetString("_cmbYElement.ToolTip"));
            this._cmbYElement.SelectedIndexChanged += new System.EventHandler(this.CmbYElementChanged);
            // 
            // _lbYElement
            // 
            resources.ApplyResources(this._lbYElement, "_lbYElement");
            this._lbYElement.Name = "_lbYElement";
            // 
            // _lbDataY
            // 
            resources.ApplyResources(this._lbDataY, "_lbDataY");
            this._lbDataY.Name = "_lbDataY";
            // 
            // _btLaunchIADataYVar
            // 
            resources.ApplyResources(this._btLaunchIADataYVar, "_btLaunchIADataYVar");
            this._btLaunchIADataYVar.Name = "_btLaunchIADataYVar";
            this._btLaunchIADataYVar.Tag = "DataXVar";
            this._tt.SetToolTip(this._btLaunchIADataYVar, resources.GetString("_btLaunchIADataYVar.ToolTip"));
            this._btLaunchIADataYVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // _groupDataX
            // 
            this._groupDataX.Controls.Add(this._panelDataXVariable);
            this._groupDataX.Controls.Add(this._cmbXElement);
            this._groupDataX.Controls.Add(this._lbXElement);
            this._groupDataX.Controls.Add(this._lbDataX);
            this._groupDataX.Controls.Add(this._btLaunchIADataXVar);
            resources.ApplyResources(this._groupDataX, "_groupDataX");
            this._groupDataX.Name = "_groupDataX";
            this._groupDataX.TabStop = false;
            // 
            // _panelDataXVariable
            // 
            this._panelDataXVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelDataXVariable, "_panelDataXVariable");
            this._panelDataXVariable.Name = "_panelDataXVariable";
            this._tt.SetToolTip(this._panelDataXVariable, resources.GetString("_panelDataXVariable.ToolTip"));
            // 
            // _cmbXElement
            // 
            this._cmbXElement.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbXElement.FormattingEnabled = true;
            resources.ApplyResources(this._cmbXElement, "_cmbXElement");
            this._cmbXElement.Name = "_cmbXElement";
            this._tt.SetToolTip(this._cmbXElement, resources.GetString("_cmbXElement.ToolTip"));
            this._cmbXElement.SelectedIndexChanged += new System.EventHandler(this.CmbXElementChanged);
            // 
            // _lbXElement
            // 
            resources.ApplyResources(this._lbXElement, "_lbXElement");
            this._lbXElement.Name = "_lbXElement";
            // 
            // _lbDataX
            // 
            resources.ApplyResources(this._lbDataX, "_lbDataX");
            this._lbDataX.Name = "_lbDataX";
            // 
            // _btLaunchIADataXVar
            // 
            resources.ApplyResources(this._btLaunchIADataXVar, "_btLaunchIADataXVar");
            this._btLaunchIADataXVar.Name = "_btLaunchIADataXVar";
            this._btLaunchIADataXVar.Tag = "DataXVar";
            this._tt.SetToolTip(this._btLaunchIADataXVar, resources.GetString("_btLaunchIADataXVar.ToolTip"));
            this._btLaunchIADataXVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // _groupChart
            // 
            this._groupChart.Controls.Add(this._panelColor);
            this._groupChart.Controls.Add(this._cmbChart);
            this._groupChart.Controls.Add(this.label16);
            resources.ApplyResources(this._groupChart, "_groupChart");
            this._groupChart.Name = "_groupChart";
            this._groupChart.TabStop = false;
            // 
            // _panelColor
            // 
            resources.ApplyResources(this._panelColor, "_panelColor");
            this._panelColor.Name = "_panelColor";
            // 
            // _cmbChart
            // 
            this._cmbChart.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbChart.FormattingEnabled = true;
            this._cmbChart.Items.AddRange(new object[] {
            resources.GetString("_cmbChart.Items"),
            resources.GetString("_cmbChart.Items1"),
            resources.GetString("_cmbChart.Items2")});
            resources.ApplyResources(this._cmbChart, "_cmbChart");
            this._cmbChart.Name = "_cmbChart";
            this._tt.SetToolTip(this._cmbChart, resources.GetString("_cmbChart.ToolTip"));
            this._cmbChart.SelectedIndexChanged += new System.EventHandler(this.CmbChartChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // _panelExtension
            // 
            resources.ApplyResources(this._panelExtension, "_panelExtension");
            this._panelExtension.Controls.Add(this._panelExtRefCurve);
            this._panelExtension.Controls.Add(this._panelExtVar);
            this._panelExtension.Name = "_panelExtension";
            // 
            // _panelExtRefCurve
            // 
            resources.ApplyResources(this._panelExtRefCurve, "_panelExtRefCurve");
            this._panelExtRefCurve.Controls.Add(this._expandableRefCv);
            this._panelExtRefCurve.Name = "_panelExtRefCurve";
            // 
            // _expandableRefCv
            // 
            this._expandableRefCv.BackColor = Color.Transparent;
            this._expandableRefCv.Collapsed = true;
            this._expandableRefCv.Collapsible = true;
            this._expandableRefCv.Controls.Add(this._cmbRefCurveToUse);
            this._expandableRefCv.Controls.Add(this._lbColorRefCurve);
            this._expandableRefCv.Controls.Add(this._styleColorRefCurve);
            this._expandableRefCv.Controls.Add(this.label9);
            this._expandableRefCv.ExpandedHeight = 89;
            resources.ApplyResources(this._expandableRefCv, "_expandableRefCv");
            this._expandableRefCv.HeaderTooltip = null;
            this._expandableRefCv.Name = "_expandableRefCv";
            // 
            // _cmbRefCurveToUse
            // 
            this._cmbRefCurveToUse.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbRefCurveToUse.FormattingEnabled = true;
            resources.ApplyResources(this._cmbRefCurveToUse, "_cmbRefCurveToUse");
            this._cmbRefCurveToUse.Name = "_cmbRefCurveToUse";
            this._tt.SetToolTip(this._cmbRefCurveToUse, resources.GetString("_cmbRefCurveToUse.ToolTip"));
            this._cmbRefCurveToUse.SelectedIndexChanged += new System.EventHandler(this.CmbRefCurveChanged);
            // 
            // _lbColorRefCurve
            // 
            resources.ApplyResources(this._lbColorRefCurve, "_lbColorRefCurve");
            this._lbColorRefCurve.Name = "_lbColorRefCurve";
            // 
            // _styleColorRefCurve
            // 
            resources.ApplyResources(this._styleColorRefCurve, "_styleColorRefCurve");
            this._styleColorRefCurve.Name = "_styleColorRefCurve";
            this._styleColorRefCurve.ToolTip = "Color used to fill up the area between two curves";
            this._tt.SetToolTip(this._styleColorRefCurve, resources.GetString("_styleColorRefCurve.ToolTip"));
            this._styleColorRefCurve.SelectedColorChanged += new System.EventHandler(this.CmbStyleColorChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _panelExtVar
            // 
            resources.ApplyResources(this._panelExtVar, "_panelExtVar");
            this._panelExtVar.Controls.Add(this.expandableVar);
            this._panelExtVar.Name = "_panelExtVar";
            // 
            // expandableVar
            // 
            this.expandableVar.BackColor = Color.Transparent;
            this.expandableVar.Collapsed = true;
            this.expandableVar.Collapsible = true;
            this.expandableVar.Controls.Add(this._panelCurveVar);
            this.expandableVar.Controls.Add(this._btLaunchIACurveVar);
            this.expandableVar.Controls.Add(this.label19);
            this.expandableVar.ExpandedHeight = 52;
            resources.ApplyResources(this.expandableVar, "expandableVar");
            this.expandableVar.HeaderTooltip = null;
            this.expandableVar.Name = "expandableVar";
            // 
            // _panelCurveVar
            // 
            this._panelCurveVar.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelCurveVar, "_panelCurveVar");
            this._panelCurveVar.Name = "_panelCurveVar";
            this._tt.SetToolTip(this._panelCurveVar, resources.GetString("_panelCurveVar.ToolTip"));
            // 
            // _btLaunchIACurveVar
            // 
            resources.ApplyResources(this._btLaunchIACurveVar, "_btLaunchIACurveVar");
            this._btLaunchIACurveVar.Name = "_btLaunchIACurveVar";
            this._btLaunchIACurveVar.Tag = "UpdateVar";
            this._tt.SetToolTip(this._btLaunchIACurveVar, resources.GetString("_btLaunchIACurveVar.ToolTip"));
            this._btLaunchIACurveVar.Click += new System.EventHandler(this.OnClickLaunchInpAss);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // _cmbAxisToUse
            // 
            this._cmbAxisToUse.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbAxisToUse.FormattingEnabled = true;
            resources.ApplyResources(this._cmbAxisToUse, "_cmbAxisToUse");
            this._cmbAxisToUse.Name = "_cmbAxisToUse";
            this._tt.SetToolTip(this._cmbAxisToUse, resources.GetString("_cmbAxisToUse.ToolTip"));
            this._cmbAxisToUse.SelectedIndexChanged += new System.EventHandler(this.CmbAxisToUseChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // CurveUserControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._groupCvSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "CurveUserControl";
            this._groupCvSettings.ResumeLayout(false);
            this._groupArray.ResumeLayout(false);
            this._groupDataY.ResumeLayout(false);
            this._groupDataX.ResumeLayout(false);
            this._groupChart.ResumeLayout(false);
            this._groupChart.PerformLayout();
            this._panelExtension.ResumeLayout(false);
            this._panelExtension.PerformLayout();
            this._panelExtRefCurve.ResumeLayout(false);
            this._expandableRefCv.ResumeLayout(false);
            this._panelExtVar.ResumeLayout(false);
            this.expandableVar.ResumeLayout(false);
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
