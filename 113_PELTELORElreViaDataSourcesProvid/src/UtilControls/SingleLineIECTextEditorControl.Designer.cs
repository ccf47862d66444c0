using System.Windows.Forms;

using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls
{
	partial class SingleLineIECTextEditorControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleLineIECTextEditorControl));
            this._tbIecTextEditorPlaceholder = new System.Windows.Forms.TextBox();
            this._tbBorder = new System.Windows.Forms.TextBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _tbIecTextEditorPlaceholder
            // 
            resources.ApplyResources(this._tbIecTextEditorPlaceholder, "_tbIecTextEditorPlaceholder");
            this._tbIecTextEditorPlaceholder.Name = "_tbIecTextEditorPlaceholder";
            // 
            // _tbBorder
            // 
            resources.ApplyResources(this._tbBorder, "_tbBorder");
            this._tbBorder.Name = "_tbBorder";
            // 
            // SingleLineIECTextEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tbIecTextEditorPlaceholder);
            this.Controls.Add(this._tbBorder);
            resources.ApplyResources(this, "$this");
            this.Name = "SingleLineIECTextEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		private System.Windows.Forms.TextBox _tbIecTextEditorPlaceholder;
		private System.Windows.Forms.TextBox _tbBorder;
		private System.Windows.Forms.ToolTip _toolTip;
        #endregion
    }
}
