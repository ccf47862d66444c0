using System;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Base wizard page holding the input control for the object name.
	/// </summary>
	public abstract class VisualizationClientWizardPageBase : System.Windows.Forms.UserControl, IValidateableControl
	{
		#region IValidateableControl Members

		/// <summary>
		/// Always accepts, so this page never blocks the wizard; any name checks have to happen
		/// elsewhere.
		/// </summary>
		public bool Validate(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			return true;
		}

		#endregion
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		ResourceManager _resourceMgr = new ResourceManager(typeof(global::PELTELOR.ElreVia.VisualObject.Strings));


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VisualizationClientWizardPageBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			
		}

		/// <summary>
		/// Exposes the name text box so a factory can hand the same control to the wizard as its
		/// name input.
		/// </summary>
		internal System.Windows.Forms.Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualizationClientWizardPageBase));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// VisualizationClientWizardPageBase
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "VisualizationClientWizardPageBase";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Only forwards to the base class, so the Load event is still raised.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
	}
}
