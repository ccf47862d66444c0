using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Safety.POU 
{
	partial class SafetyPOUEditor
	{
		#region generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">If true, managed resources should be disposed.</param>
		protected override void Dispose (bool disposing)
		{
			if ( disposing && components != null )
				components.Dispose ( );
			base.Dispose ( disposing );
		}

		private void InitializeComponent ( )
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyPOUEditor));
			this._labelPinInfo = new System.Windows.Forms.Label();
			this._labelPOUInfo = new System.Windows.Forms.Label();
			this._splitter = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this._splitter)).BeginInit();
			this._splitter.SuspendLayout();
			this.SuspendLayout();
			// 
			// _labelPinInfo
			// 
			resources.ApplyResources(this._labelPinInfo, "_labelPinInfo");
			this._labelPinInfo.Name = "_labelPinInfo";
			this._labelPinInfo.TextChanged += new System.EventHandler(this._labelPinInfo_TextChanged);
			// 
			// _labelPOUInfo
			// 
			resources.ApplyResources(this._labelPOUInfo, "_labelPOUInfo");
			this._labelPOUInfo.Name = "_labelPOUInfo";
			// 
			// _splitter
			// 
			resources.ApplyResources(this._splitter, "_splitter");
			this._splitter.Name = "_splitter";
			// 
			// SafetyPOUEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._splitter);
			this.Controls.Add(this._labelPinInfo);
			this.Controls.Add(this._labelPOUInfo);
			this.Name = "SafetyPOUEditor";
			((System.ComponentModel.ISupportInitialize)(this._splitter)).EndInit();
			this._splitter.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label	_labelPinInfo;
		private System.Windows.Forms.Label	_labelPOUInfo;
		private System.Windows.Forms.SplitContainer _splitter;
	}
}
