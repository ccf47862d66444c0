/*
 * A minimal wizard page that shows the object name in a read-only text box, with layout and text
 * taken from designer resources. The factory reaches that text box through ObjectNameControl.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	public class TrendRecordingManagerWizardPage : UserControl, IValidateableControl
	{
		ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

		private System.Windows.Forms.Label _nameLabel;
		/// <summary>
		/// This internal accessor lets the factory return the name text box as its object name
		/// control.
		/// </summary>
		internal System.Windows.Forms.Control ObjectNameControl
		{
			get
			{
				return _nameTextBox;
			}
		}

		private System.Windows.Forms.TextBox _nameTextBox;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TrendRecordingManagerWizardPage()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, but base.Dispose runs in
			// both cases.
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Vom Komponenten-Designer generierter Code
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendRecordingManagerWizardPage));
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
			this._nameTextBox.ReadOnly = true;
			// 
			// TrendRecordingWizardPage
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "TrendRecordingWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// This always accepts and leaves stMessage and failedControl untouched, since the
		/// read-only name box offers no input to reject.
		/// </summary>
		public bool Validate(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			return true;
		}

	}
}
