namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport
{
	partial class LanrovelExportDlg
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanrovelExportDlg));
			rbLpk = new System.Windows.Forms.RadioButton();
			rbParameter = new System.Windows.Forms.RadioButton();
			rbLda = new System.Windows.Forms.RadioButton();
			rbLfl = new System.Windows.Forms.RadioButton();
			label1 = new System.Windows.Forms.Label();
			btCancel = new System.Windows.Forms.Button();
			btOk = new System.Windows.Forms.Button();
			rbEsi = new System.Windows.Forms.RadioButton();
			rbUiDesigner = new System.Windows.Forms.RadioButton();
			rbEds = new System.Windows.Forms.RadioButton();
			SuspendLayout();
			// 
			// rbLpk
			// 
			resources.ApplyResources(rbLpk, "rbLpk");
			rbLpk.Name = "rbLpk";
			rbLpk.TabStop = true;
			rbLpk.UseVisualStyleBackColor = true;
			// 
			// rbParameter
			// 
			resources.ApplyResources(rbParameter, "rbParameter");
			rbParameter.Name = "rbParameter";
			rbParameter.TabStop = true;
			rbParameter.UseVisualStyleBackColor = true;
			// 
			// rbLda
			// 
			resources.ApplyResources(rbLda, "rbLda");
			rbLda.Name = "rbLda";
			rbLda.TabStop = true;
			rbLda.UseVisualStyleBackColor = true;
			// 
			// rbLfl
			// 
			resources.ApplyResources(rbLfl, "rbLfl");
			rbLfl.Name = "rbLfl";
			rbLfl.TabStop = true;
			rbLfl.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// btCancel
			// 
			resources.ApplyResources(btCancel, "btCancel");
			btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btCancel.Name = "btCancel";
			btCancel.UseVisualStyleBackColor = true;
			// 
			// btOk
			// 
			resources.ApplyResources(btOk, "btOk");
			btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			btOk.Name = "btOk";
			btOk.UseVisualStyleBackColor = true;
			btOk.Click += btOk_Click;
			// 
			// rbEsi
			// 
			resources.ApplyResources(rbEsi, "rbEsi");
			rbEsi.Name = "rbEsi";
			rbEsi.TabStop = true;
			rbEsi.UseVisualStyleBackColor = true;
			// 
			// rbUiDesigner
			// 
			resources.ApplyResources(rbUiDesigner, "rbUiDesigner");
			rbUiDesigner.Name = "rbUiDesigner";
			rbUiDesigner.TabStop = true;
			rbUiDesigner.UseVisualStyleBackColor = true;
			// 
			// rbEds
			// 
			resources.ApplyResources(rbEds, "rbEds");
			rbEds.Name = "rbEds";
			rbEds.TabStop = true;
			rbEds.UseVisualStyleBackColor = true;
			// 
			// LanrovelExportDlg
			// 
			AcceptButton = btOk;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btCancel;
			Controls.Add(rbEds);
			Controls.Add(rbUiDesigner);
			Controls.Add(rbEsi);
			Controls.Add(rbLfl);
			Controls.Add(btCancel);
			Controls.Add(btOk);
			Controls.Add(rbLpk);
			Controls.Add(rbParameter);
			Controls.Add(rbLda);
			Controls.Add(label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "LanrovelExportDlg";
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private PELTELOR.ElreVia.Core.Objects.ISVNode[] nodes;
		private System.Windows.Forms.RadioButton rbLpk;
		private System.Windows.Forms.RadioButton rbParameter;
		private System.Windows.Forms.RadioButton rbLda;
		private System.Windows.Forms.RadioButton rbLfl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.RadioButton rbEsi;
		private System.Windows.Forms.RadioButton rbUiDesigner;
		private System.Windows.Forms.RadioButton rbEds;
	}
}
