namespace PELTELOR.ElreVia.SmartCodingOptions
{
	partial class OptionControl
	{
		private System.Windows.Forms.CheckBox _enableAutoDeclareCheckBox;
		private System.Windows.Forms.CheckBox _enableIntelliSenseCheckBox;
		private System.Windows.Forms.CheckBox _enableCoolIntelliSenseCheckBox;
		private System.Windows.Forms.CheckBox _enableAutoFormatCheckBox;
		private System.Windows.Forms.CheckBox _enableAutoCrossRefCheckBox;
		private System.Windows.Forms.CheckBox _enableIntellisenseWithNamespace;
		private System.Windows.Forms.CheckBox _cbShowPrecompileMessages;
		private System.Windows.Forms.CheckBox _cbAllInstanceVariables;
		private System.Windows.Forms.CheckBox _checkBoxShowSystemSymbols;
		private System.Windows.Forms.NumericUpDown _upDownDegrOfParallel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox _cbSymbolHighlighting;
		private System.Windows.Forms.CheckBox _enableLegacyAutoDeclareCheckBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
			this._enableAutoDeclareCheckBox = new System.Windows.Forms.CheckBox();
			this._enableIntelliSenseCheckBox = new System.Windows.Forms.CheckBox();
			this._enableCoolIntelliSenseCheckBox = new System.Windows.Forms.CheckBox();
			this._enableAutoFormatCheckBox = new System.Windows.Forms.CheckBox();
			this._enableAutoCrossRefCheckBox = new System.Windows.Forms.CheckBox();
			this._enableIntellisenseWithNamespace = new System.Windows.Forms.CheckBox();
			this._cbShowPrecompileMessages = new System.Windows.Forms.CheckBox();
			this._cbAllInstanceVariables = new System.Windows.Forms.CheckBox();
			this._checkBoxShowSystemSymbols = new System.Windows.Forms.CheckBox();
			this._upDownDegrOfParallel = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this._cbSymbolHighlighting = new System.Windows.Forms.CheckBox();
			this._enableLegacyAutoDeclareCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(_upDownDegrOfParallel)).BeginInit();
			this.SuspendLayout();
			// 
			// _enableAutoDeclareCheckBox
			// 
			resources.ApplyResources(_enableAutoDeclareCheckBox, "_enableAutoDeclareCheckBox");
			_enableAutoDeclareCheckBox.Name = "_enableAutoDeclareCheckBox";
			this._enableAutoDeclareCheckBox.CheckedChanged += new System.EventHandler(this._enableAutoDeclareCheckBox_CheckedChanged);
			// 
			// _enableIntelliSenseCheckBox
			// 
			resources.ApplyResources(_enableIntelliSenseCheckBox, "_enableIntelliSenseCheckBox");
			_enableIntelliSenseCheckBox.Name = "_enableIntelliSenseCheckBox";
			this._enableIntelliSenseCheckBox.CheckedChanged += new System.EventHandler(this.OnEnableIntelliSenseCheckBoxCheckedChanged);
			// 
			// _enableCoolIntelliSenseCheckBox
			// 
			resources.ApplyResources(_enableCoolIntelliSenseCheckBox, "_enableCoolIntelliSenseCheckBox");
			_enableCoolIntelliSenseCheckBox.Name = "_enableCoolIntelliSenseCheckBox";
			// 
			// _enableAutoFormatCheckBox
			// 
			resources.ApplyResources(_enableAutoFormatCheckBox, "_enableAutoFormatCheckBox");
			_enableAutoFormatCheckBox.Name = "_enableAutoFormatCheckBox";
			// 
			// _enableAutoCrossRefCheckBox
			// 
			resources.ApplyResources(_enableAutoCrossRefCheckBox, "_enableAutoCrossRefCheckBox");
			_enableAutoCrossRefCheckBox.Name = "_enableAutoCrossRefCheckBox";
			// 
			// _enableIntellisenseWithNamespace
			// 
			resources.ApplyResources(_enableIntellisenseWithNamespace, "_enableIntellisenseWithNamespace");
			_enableIntellisenseWithNamespace.Name = "_enableIntellisenseWithNamespace";
			// 
			// _cbShowPrecompileMessages
			// 
			resources.ApplyResources(_cbShowPrecompileMessages, "_cbShowPrecompileMessages");
			_cbShowPrecompileMessages.Name = "_cbShowPrecompileMessages";
			// 
			// _cbAllInstanceVariables
			// 
			resources.ApplyResources(_cbAllInstanceVariables, "_cbAllInstanceVariables");
			_cbAllInstanceVariables.Name = "_cbAllInstanceVariables";
			// 
			// _checkBoxShowSystemSymbols
			// 
			resources.ApplyResources(_checkBoxShowSystemSymbols, "_checkBoxShowSystemSymbols");
			_checkBoxShowSystemSymbols.Name = "_checkBoxShowSystemSymbols";
			// 
			// _upDownDegrOfParallel
			// 
			resources.ApplyResources(_upDownDegrOfParallel, "_upDownDegrOfParallel");
			_upDownDegrOfParallel.Minimum = new decimal(new int[] {1,0,0,0});
			_upDownDegrOfParallel.Name = "_upDownDegrOfParallel";
			_upDownDegrOfParallel.Value = new decimal(new int[] {1,0,0,0});
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _cbSymbolHighlighting
			// 
			resources.ApplyResources(_cbSymbolHighlighting, "_cbSymbolHighlighting");
			_cbSymbolHighlighting.Name = "_cbSymbolHighlighting";
			// 
			// _enableLegacyAutoDeclareCheckBox
			// 
			resources.ApplyResources(_enableLegacyAutoDeclareCheckBox, "_enableLegacyAutoDeclareCheckBox");
			_enableLegacyAutoDeclareCheckBox.Name = "_enableLegacyAutoDeclareCheckBox";
			_enableLegacyAutoDeclareCheckBox.UseVisualStyleBackColor = true;
			// 
			// OptionControl
			// 
			this.Controls.Add(_enableLegacyAutoDeclareCheckBox);
			this.Controls.Add(_cbSymbolHighlighting);
			this.Controls.Add(label1);
			this.Controls.Add(_upDownDegrOfParallel);
			this.Controls.Add(_checkBoxShowSystemSymbols);
			this.Controls.Add(_cbAllInstanceVariables);
			this.Controls.Add(_cbShowPrecompileMessages);
			this.Controls.Add(_enableIntellisenseWithNamespace);
			this.Controls.Add(_enableAutoCrossRefCheckBox);
			this.Controls.Add(_enableAutoFormatCheckBox);
			this.Controls.Add(_enableCoolIntelliSenseCheckBox);
			this.Controls.Add(_enableIntelliSenseCheckBox);
			this.Controls.Add(_enableAutoDeclareCheckBox);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControl";
			((System.ComponentModel.ISupportInitialize)(_upDownDegrOfParallel)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
