using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	partial class ChangeVisuInputActionControl
	{
        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChangeVisuInputActionControl));
            this.label1 = new System.Windows.Forms.Label();
            this._rbAssign = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnPossibleExpressions = new System.Windows.Forms.Button();
            this._btnPossibleVisus = new System.Windows.Forms.Button();
            this._tbAssign = new System.Windows.Forms.TextBox();
            this._rbAssignExpression = new System.Windows.Forms.RadioButton();
            this._rbPrevious = new System.Windows.Forms.RadioButton();
            this._rbNext = new System.Windows.Forms.RadioButton();
            this._tbAssignExpr = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _rbAssign
            // 
            resources.ApplyResources(this._rbAssign, "_rbAssign");
            this._rbAssign.Name = "_rbAssign";
            this._rbAssign.CheckedChanged += new System.EventHandler(this._rbAssign_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._btnPossibleExpressions);
            this.groupBox1.Controls.Add(this._btnPossibleVisus);
            this.groupBox1.Controls.Add(this._tbAssign);
            this.groupBox1.Controls.Add(this._rbAssign);
            this.groupBox1.Controls.Add(this._rbAssignExpression);
            this.groupBox1.Controls.Add(this._rbPrevious);
            this.groupBox1.Controls.Add(this._rbNext);
            this.groupBox1.Controls.Add(this._tbAssignExpr);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btnPossibleExpressions
            // 
            resources.ApplyResources(this._btnPossibleExpressions, "_btnPossibleExpressions");
            this._btnPossibleExpressions.Name = "_btnPossibleExpressions";
            // 
            // _btnPossibleVisus
            // 
            resources.ApplyResources(this._btnPossibleVisus, "_btnPossibleVisus");
            this._btnPossibleVisus.Name = "_btnPossibleVisus";
            this._btnPossibleVisus.Click += new System.EventHandler(this._btnPossibleVisus_Click);
            // 
            // _tbAssign
            // 
            resources.ApplyResources(this._tbAssign, "_tbAssign");
            this._tbAssign.Name = "_tbAssign";
            // 
            // _rbAssignExpression
            // 
            resources.ApplyResources(this._rbAssignExpression, "_rbAssignExpression");
            this._rbAssignExpression.Name = "_rbAssignExpression";
            this._rbAssignExpression.CheckedChanged += new System.EventHandler(this._rbAssignExpression_CheckedChanged);
            // 
            // _rbPrevious
            // 
            resources.ApplyResources(this._rbPrevious, "_rbPrevious");
            this._rbPrevious.Name = "_rbPrevious";
            this._rbPrevious.CheckedChanged += new System.EventHandler(this._rbPrevious_CheckedChanged);
            // 
            // _rbNext
            // 
            resources.ApplyResources(this._rbNext, "_rbNext");
            this._rbNext.Name = "_rbNext";
            this._rbNext.CheckedChanged += new System.EventHandler(this._rbNext_CheckedChanged);
            // 
            // _tbAssignExpr
            // 
            resources.ApplyResources(this._tbAssignExpr, "_tbAssignExpr");
            this._tbAssignExpr.Name = "_tbAssignExpr";
            // 
            // ChangeVisuInputActionControl
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            resources.ApplyResources(this, "$this");
            this.Name = "ChangeVisuInputActionControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        private Label label1;
		private RadioButton _rbAssign;
		private GroupBox groupBox1;
		private RadioButton _rbAssignExpression;
		private RadioButton _rbPrevious;
		private RadioButton _rbNext;
		private TextBox _tbAssign;
		private Button _btnPossibleVisus;
		private Button _btnPossibleExpressions;
		private TextBox _tbAssignExpr;
	}
}
