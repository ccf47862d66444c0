/*
 * Dialog that lets the user pick one export type for the selected tree nodes and starts it through
 * the shared EasyExportImportService. Init must run before the dialog is shown: it asks the
 * service which of the six rows are available, enables the matching radio buttons and keeps the
 * nodes. On OK, btOk_Click turns the checked button into the flag string that StartExportHelper
 * expects and passes the stored nodes along.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Essential.Plugin.EasyExportImport
{
	public class LanrovelExportDlg : System.Windows.Forms.Form
	{
        private ISVNode[] nodes;
        private IRepositoryFileReference2 fileRefEdsTemplate;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton rbLpk;
		private System.Windows.Forms.RadioButton rbParameter;
		private System.Windows.Forms.RadioButton rbLda;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.RadioButton rbEsi;                                   // for ETC
        private System.Windows.Forms.RadioButton rbUiDesigner;
        private System.Windows.Forms.RadioButton rbEds;
        public LanrovelExportDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void Init(ISVNode[] treeNodes)
		{
            // Row order must match the service's fixed indexes (LDA 0 to EDS 5). Every row starts
            // at "false", and the node branch of InitExportHelper only writes "true", so
            // unavailable rows stay false.
            string[,] functionsArray = new string[6, 2] {
                                            { rbLda.Name, "false"},         // index 0
                                            { rbParameter.Name, "false"},   // index 1
                                            { rbLpk.Name, "false"},         // index 2
                                            { rbEsi.Name, "false"},         // index 3
                                            { rbUiDesigner.Name, "false"},  // index 4
                                            { rbEds.Name, "false"}          // index 5
                                            };
            ((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.InitExportHelper(functionsArray, treeNodes);

            // Available rows enable their button. Buttons are never disabled here, so unavailable
            // ones keep the state InitializeComponent gave them.
            if (functionsArray[0, 1] == "true")
            {
                rbLda.Enabled = true;
            }
            if (functionsArray[1, 1] == "true")
            {
                rbParameter.Enabled = true;
            }
            if (functionsArray[2, 1] == "true")
            {
                rbLpk.Enabled = true;
            }
            if (functionsArray[3, 1] == "true")
            {
                rbEsi.Enabled = true;
            }
            if (functionsArray[4, 1] == "true")
            {
                rbUiDesigner.Enabled = true;
            }
            if (functionsArray[5, 1] == "true")
            {
                rbEds.Enabled = true;
            }

            this.nodes = treeNodes;
		}

        private void btOk_Click(object sender, EventArgs e)
        {
          // arguments[1] is not read when nodes are passed, because the service then takes the
          // device guids from the nodes. arguments[2] stays empty if no branch below sets it, and
          // an empty flag runs no export.
          string[] arguments = new string[4] { "CalledByUi", "DevGUID", "", "" };

            if (this.rbParameter.Checked)
            {
                arguments[2] = "par";
            }
            else if (this.rbLpk.Checked)
            {
                arguments[2] = "devdesc";
            }
            else if (this.rbLda.Checked)
            {
                // LDA or LFL is chosen only when exactly one node is selected. The ExportLda check
                // on that node's guid picks "lda", otherwise "lfl". With several nodes, the flag
                // stays empty.
                if (this.nodes.Length == 1)
                {
                    // is LDA export possible?
                    if (((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.IsLdaExportPossible(new Guid[] { this.nodes[0].GetMetaObjectStub().ObjectGuid }))
                    {
                        arguments[2] = "lda";
                    }
                    // LDA export not possible so do a LFL export then
                    else
                    {
                        arguments[2] = "lfl";
                    }
                }
            }
            else if (this.rbEsi.Checked) //ETC
            {
                arguments[2] = "etc";
            }
            else if (this.rbEds.Checked) //CAN
            {
                arguments[2] = "can";
            }
            else if (this.rbUiDesigner.Checked)
            {
                arguments[2] = "ui";
            }

            ((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.StartExportHelper(arguments, this.nodes);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanrovelExportDlg));
            this.rbLpk = new System.Windows.Forms.RadioButton();
            this.rbParameter = new System.Windows.Forms.RadioButton();
            this.rbLda = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.rbEsi = new System.Windows.Forms.RadioButton();
            this.rbUiDesigner = new System.Windows.Forms.RadioButton();
            this.rbEds = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbLpk
            // 
            resources.ApplyResources(this.rbLpk, "rbLpk");
            this.rbLpk.Name = "rbLpk";
            this.rbLpk.TabStop = true;
            this.rbLpk.UseVisualStyleBackColor = true;
            // 
            // rbParameter
            // 
            resources.ApplyResources(this.rbParameter, "rbParameter");
            this.rbParameter.Name = "rbParameter";
            this.rbParameter.TabStop = true;
            this.rbParameter.UseVisualStyleBackColor = true;
            // 
            // rbLda
            // 
            resources.ApplyResources(this.rbLda, "rbLda");
            this.rbLda.Name = "rbLda";
            this.rbLda.TabStop = true;
            this.rbLda.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOk
            // 
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // rbEsi
            // 
            resources.ApplyResources(this.rbEsi, "rbEsi");
            this.rbEsi.Name = "rbEsi";
            this.rbEsi.TabStop = true;
            this.rbEsi.UseVisualStyleBackColor = true;
            // 
            // rbUiDesigner
            // 
            resources.ApplyResources(this.rbUiDesigner, "rbUiDesigner");
            this.rbUiDesigner.Name = "rbUiDesigner";
            this.rbUiDesigner.TabStop = true;
            this.rbUiDesigner.UseVisualStyleBackColor = true;
            // 
            // rbEds
            // 
            resources.ApplyResources(this.rbEds, "rbEds");
            this.rbEds.Name = "rbEds";
            this.rbEds.TabStop = true;
            this.rbEds.UseVisualStyleBackColor = true;
            // 
            // LanrovelExportDlg
            // 
            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.rbEds);
            this.Controls.Add(this.rbUiDesigner);
            this.Controls.Add(this.rbEsi);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.rbLpk);
            this.Controls.Add(this.rbParameter);
            this.Controls.Add(this.rbLda);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanrovelExportDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
