using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    partial class VariableInputCtrl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.btInputAsisstant = new System.Windows.Forms.Button();
            this.pnVariable = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // btInputAsisstant
            // 
            this.btInputAsisstant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btInputAsisstant.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btInputAsisstant.Location = new System.Drawing.Point(347, 0);
            this.btInputAsisstant.Name = "btInputAsisstant";
            this.btInputAsisstant.Size = new System.Drawing.Size(40, 24);
            this.btInputAsisstant.TabIndex = 20;
            this.btInputAsisstant.Text = "...";
            this.btInputAsisstant.UseVisualStyleBackColor = true;
            this.btInputAsisstant.Click += new System.EventHandler(this.btInputAssisstant_Click);
            // 
            // pnVariable
            // 
            this.pnVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnVariable.BackColor = System.Drawing.SystemColors.Window;
            this.pnVariable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnVariable.Location = new System.Drawing.Point(0, 1);
            this.pnVariable.Name = "pnVariable";
            this.pnVariable.Size = new System.Drawing.Size(341, 21);
            this.pnVariable.TabIndex = 0;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // VariableInputCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btInputAsisstant);
            this.Controls.Add(this.pnVariable);
            this.Name = "VariableInputCtrl";
            this.Size = new System.Drawing.Size(387, 25);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Input assisstant 
        /// </summary>
        private Button btInputAsisstant;
        /// <summary>
        /// Panel for variable 
        /// </summary>
        private Panel pnVariable;
        private ErrorProvider errorProvider;
    }
}
