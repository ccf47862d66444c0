namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	partial class StackUsageWindow
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Die Verwendung der Bereinigung
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerbereinigung - der 
		/// Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StackUsageWindow));
			this._ttv = new PELTELOR.ElreVia.Controls.Controls.LinkLabelRendererView();
			this._hintIconLabel = new System.Windows.Forms.Label();
			this._hintLabel = new System.Windows.Forms.Label();
			this._lblStackSize = new System.Windows.Forms.Label();
			this._lblStackSizeExternalCalls = new System.Windows.Forms.Label();
			this._tbStackSizeExternalCalls = new System.Windows.Forms.TextBox();
			this._tbStackSize = new IntegerTextBoxUndoRedoByEditor();
			this._lblStackSizeExternalCallsBytes = new System.Windows.Forms.Label();
			this._lblStackSizeBytes = new System.Windows.Forms.Label();
			this._cbOverrideStackSize = new System.Windows.Forms.CheckBox();
			this._btnReset = new System.Windows.Forms.Button();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _ttv
			// 
			this._ttv.AllowColumnReorder = false;
			resources.ApplyResources(this._ttv, "_ttv");
			this._ttv.AutoRestoreSelection = false;
			this._ttv.BackColor = System.Drawing.SystemColors.Window;
			this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttv.DoNotShrinkColumnsAutomatically = false;
			this._ttv.ForceFocusOnClick = true;
			this._ttv.GridLines = true;
			this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._ttv.HideSelection = false;
			this._ttv.ImmediateEdit = true;
			this._ttv.Indent = 30;
			this._ttv.KeepColumnWidthsAdjusted = false;
			this._ttv.Model = null;
			this._ttv.MultiSelect = true;
			this._ttv.Name = "_ttv";
			this._ttv.NoSearchStrings = false;
			this._ttv.OnlyWhenFocused = false;
			this._ttv.OpenEditOnDblClk = true;
			this._ttv.ReadOnly = false;
			this._ttv.Scrollable = true;
			this._ttv.ShowLines = true;
			this._ttv.ShowPlusMinus = false;
			this._ttv.ShowRootLines = false;
			this._ttv.SmallImageList = null;
			this._ttv.ToggleOnDblClk = false;
			this._ttv.DoubleClicked += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewMouseEventHandler(this.OnMouseDoubleClicked);
			// 
			// _hintIconLabel
			// 
			resources.ApplyResources(this._hintIconLabel, "_hintIconLabel");
			this._hintIconLabel.Name = "_hintIconLabel";
			// 
			// _hintLabel
			// 
			resources.ApplyResources(this._hintLabel, "_hintLabel");
			this._hintLabel.Name = "_hintLabel";
			// 
			// _lblStackSize
			// 
			resources.ApplyResources(this._lblStackSize, "_lblStackSize");
			this._lblStackSize.Name = "_lblStackSize";
			// 
			// _lblStackSizeExternalCalls
			// 
			resources.ApplyResources(this._lblStackSizeExternalCalls, "_lblStackSizeExternalCalls");
			this._lblStackSizeExternalCalls.Name = "_lblStackSizeExternalCalls";
			// 
			// _tbStackSizeExternalCalls
			// 
			resources.ApplyResources(this._tbStackSizeExternalCalls, "_tbStackSizeExternalCalls");
			this._tbStackSizeExternalCalls.Name = "_tbStackSizeExternalCalls";
			this._tbStackSizeExternalCalls.ReadOnly = true;
			// 
			// _tbStackSize
			// 
			resources.ApplyResources(this._tbStackSize, "_tbStackSize");
			this._tbStackSize.Name = "_tbStackSize";
			this._tbStackSize.ReadOnly = true;
			this._tbStackSize.TextChanged += new System.EventHandler(this.OnTextboxStackSize_TextChanged);
			// 
			// _lblStackSizeExternalCallsBytes
			// 
			resources.ApplyResources(this._lblStackSizeExternalCallsBytes, "_lblStackSizeExternalCallsBytes");
			this._lblStackSizeExternalCallsBytes.Name = "_lblStackSizeExternalCallsBytes";
			// 
			// _lblStackSizeBytes
			// 
			resources.ApplyResources(this._lblStackSizeBytes, "_lblStackSizeBytes");
			this._lblStackSizeBytes.Name = "_lblStackSizeBytes";
			// 
			// _cbOverrideStackSize
			// 
			resources.ApplyResources(this._cbOverrideStackSize, "_cbOverrideStackSize");
			this._cbOverrideStackSize.Name = "_cbOverrideStackSize";
			this._cbOverrideStackSize.UseVisualStyleBackColor = true;
			this._cbOverrideStackSize.CheckedChanged += new System.EventHandler(this.OnCheckboxOverrideStackSize_CheckedChanged);
			// 
			// _btnReset
			// 
			this._btnReset.Image = global::PELTELOR.ElreVia.TaskConfigEditor.Resources.Reset;
			resources.ApplyResources(this._btnReset, "_btnReset");
			this._btnReset.Name = "_btnReset";
			this._btnReset.UseVisualStyleBackColor = true;
			this._btnReset.Click += new System.EventHandler(this.OnButtonReset_Click);
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.BackColor = System.Drawing.SystemColors.Info;
			this._descriptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.ForeColor = System.Drawing.SystemColors.InfoText;
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// StackUsageWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._descriptionLabel);
			this.Controls.Add(this._btnReset);
			this.Controls.Add(this._cbOverrideStackSize);
			this.Controls.Add(this._lblStackSizeBytes);
			this.Controls.Add(this._lblStackSizeExternalCallsBytes);
			this.Controls.Add(this._tbStackSize);
			this.Controls.Add(this._tbStackSizeExternalCalls);
			this.Controls.Add(this._lblStackSizeExternalCalls);
			this.Controls.Add(this._lblStackSize);
			this.Controls.Add(this._hintLabel);
			this.Controls.Add(this._hintIconLabel);
			this.Controls.Add(this._ttv);
			this.Name = "StackUsageWindow";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private PELTELOR.ElreVia.Controls.Controls.LinkLabelRendererView _ttv;
		private System.Windows.Forms.Label _hintIconLabel;
		private System.Windows.Forms.Label _hintLabel;
		private System.Windows.Forms.Label _lblStackSize;
		private System.Windows.Forms.Label _lblStackSizeExternalCalls;
		private System.Windows.Forms.TextBox _tbStackSizeExternalCalls;
		private IntegerTextBoxUndoRedoByEditor _tbStackSize;
		private System.Windows.Forms.Label _lblStackSizeExternalCallsBytes;
		private System.Windows.Forms.Label _lblStackSizeBytes;
		private System.Windows.Forms.CheckBox _cbOverrideStackSize;
		private System.Windows.Forms.Button _btnReset;
		private System.Windows.Forms.Label _descriptionLabel;

	}
}
