namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  partial class LanrovelErrorListEditorView
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanrovelErrorListEditorView));
        this.pnTreeTable = new System.Windows.Forms.Panel();
        this.label1 = new System.Windows.Forms.Label();
        this.tbTextRefIdDec = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
        this.btGenerateNewId = new System.Windows.Forms.Button();
        this.label2 = new System.Windows.Forms.Label();
        this.tbVariable = new System.Windows.Forms.TextBox();
        this.btShowAllTextRefIds = new System.Windows.Forms.Button();
        this.tbTextRefIdHex = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
        this.label3 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // pnTreeTable
        // 
        resources.ApplyResources(this.pnTreeTable, "pnTreeTable");
        this.pnTreeTable.Name = "pnTreeTable";
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // tbTextRefIdDec
        // 
        resources.ApplyResources(this.tbTextRefIdDec, "tbTextRefIdDec");
        this.tbTextRefIdDec.AfterCommaMax = 0;
        this.tbTextRefIdDec.Multiline = false;
        this.tbTextRefIdDec.Name = "tbTextRefIdDec";
        this.tbTextRefIdDec.OnEndEdit += new System.EventHandler(this.tbTextRefId_OnEndEdit);
        this.tbTextRefIdDec.OnValidateInput += new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle.EventHandlerValidateInput(this.tbTextRefId_OnValidateInput);
        // 
        // btGenerateNewId
        // 
        resources.ApplyResources(this.btGenerateNewId, "btGenerateNewId");
        this.btGenerateNewId.Name = "btGenerateNewId";
        this.btGenerateNewId.UseVisualStyleBackColor = true;
        this.btGenerateNewId.Click += new System.EventHandler(this.btGenerateNewId_Click);
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // tbVariable
        // 
        resources.ApplyResources(this.tbVariable, "tbVariable");
        this.tbVariable.Name = "tbVariable";
        this.tbVariable.ReadOnly = true;
        // 
        // btShowAllTextRefIds
        // 
        resources.ApplyResources(this.btShowAllTextRefIds, "btShowAllTextRefIds");
        this.btShowAllTextRefIds.Name = "btShowAllTextRefIds";
        this.btShowAllTextRefIds.UseVisualStyleBackColor = true;
        this.btShowAllTextRefIds.Click += new System.EventHandler(this.btShowAllTextRefIds_Click);
        // 
        // tbTextRefIdHex
        // 
        resources.ApplyResources(this.tbTextRefIdHex, "tbTextRefIdHex");
        this.tbTextRefIdHex.AfterCommaMax = 0;
        this.tbTextRefIdHex.Multiline = false;
        this.tbTextRefIdHex.Name = "tbTextRefIdHex";
        this.tbTextRefIdHex.OnEndEdit += new System.EventHandler(this.tbTextRefIdHex_OnEndEdit);
        this.tbTextRefIdHex.OnValidateInput += new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle.EventHandlerValidateInput(this.tbTextRefIdHex_OnValidateInput);
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        // 
        // LanrovelErrorListEditorView
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tbTextRefIdHex);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.btShowAllTextRefIds);
        this.Controls.Add(this.tbVariable);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.btGenerateNewId);
        this.Controls.Add(this.tbTextRefIdDec);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.pnTreeTable);
        this.Name = "LanrovelErrorListEditorView";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Panel       pnTreeTable;
    private System.Windows.Forms.Label       label1;
    private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbTextRefIdDec;
    private System.Windows.Forms.Button      btGenerateNewId;
    private System.Windows.Forms.Label       label2;
    private System.Windows.Forms.TextBox     tbVariable;
    private System.Windows.Forms.Button      btShowAllTextRefIds;
    private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbTextRefIdHex;
    private System.Windows.Forms.Label label3;
  }
}
