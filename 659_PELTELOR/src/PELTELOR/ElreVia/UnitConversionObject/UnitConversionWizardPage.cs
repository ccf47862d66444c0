/*
 * A wizard page with a name label and a name text box, whose layout, text and settings are all
 * read from resources in InitializeComponent. The factory hands out the text box as the object
 * name control. Validate accepts every input.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;
	using PELTELOR.ElreVia.PlcLogicObject;

	///<exclude/>
	public class UnitConversionWizardPage : UserControl, IValidateableControl
	{
		private Label _nameLabel;
		private TextBox _nameTextBox;
		private System.ComponentModel.Container components;
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		/// <summary>
		/// Builds the child controls from resources so the page is ready before the factory exposes
		/// it.
		/// </summary>
		public UnitConversionWizardPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Internal so the factory can return the text box as its ObjectNameControl.
		/// </summary>
		internal Control ObjectNameControl { get { return _nameTextBox; } }

		/// <summary>
		/// Disposes the components container only on an explicit dispose and only if it exists,
		/// then lets the base class release the controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UnitConversionWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			this._nameLabel.AccessibleDescription = resources.GetString("_nameLabel.AccessibleDescription");
			this._nameLabel.AccessibleName = resources.GetString("_nameLabel.AccessibleName");
			this._nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_nameLabel.Anchor")));
			this._nameLabel.AutoSize = ((bool)(resources.GetObject("_nameLabel.AutoSize")));
			this._nameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_nameLabel.Dock")));
			this._nameLabel.Enabled = ((bool)(resources.GetObject("_nameLabel.Enabled")));
			this._nameLabel.Font = ((System.Drawing.Font)(resources.GetObject("_nameLabel.Font")));
			this._nameLabel.Image = ((System.Drawing.Image)(resources.GetObject("_nameLabel.Image")));
			this._nameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_nameLabel.ImageAlign")));
			this._nameLabel.ImageIndex = ((int)(resources.GetObject("_nameLabel.ImageIndex")));
			this._nameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_nameLabel.ImeMode")));
			this._nameLabel.Location = ((System.Drawing.Point)(resources.GetObject("_nameLabel.Location")));
			this._nameLabel.Name = "_nameLabel";
			this._nameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_nameLabel.RightToLeft")));
			this._nameLabel.Size = ((System.Drawing.Size)(resources.GetObject("_nameLabel.Size")));
			this._nameLabel.TabIndex = ((int)(resources.GetObject("_nameLabel.TabIndex")));
			this._nameLabel.Text = resources.GetString("_nameLabel.Text");
			this._nameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_nameLabel.TextAlign")));
			this._nameLabel.Visible = ((bool)(resources.GetObject("_nameLabel.Visible")));
			// 
			// _nameTextBox
			// 
			this._nameTextBox.AccessibleDescription = resources.GetString("_nameTextBox.AccessibleDescription");
			this._nameTextBox.AccessibleName = resources.GetString("_nameTextBox.AccessibleName");
			this._nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_nameTextBox.Anchor")));
			this._nameTextBox.AutoSize = ((bool)(resources.GetObject("_nameTextBox.AutoSize")));
			this._nameTextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_nameTextBox.BackgroundImage")));
			this._nameTextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_nameTextBox.Dock")));
			this._nameTextBox.Enabled = ((bool)(resources.GetObject("_nameTextBox.Enabled")));
			this._nameTextBox.Font = ((System.Drawing.Font)(resources.GetObject("_nameTextBox.Font")));
			this._nameTextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_nameTextBox.ImeMode")));
			this._nameTextBox.Location = ((System.Drawing.Point)(resources.GetObject("_nameTextBox.Location")));
			this._nameTextBox.MaxLength = ((int)(resources.GetObject("_nameTextBox.MaxLength")));
			this._nameTextBox.Multiline = ((bool)(resources.GetObject("_nameTextBox.Multiline")));
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.PasswordChar = ((char)(resources.GetObject("_nameTextBox.PasswordChar")));
			this._nameTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_nameTextBox.RightToLeft")));
			this._nameTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("_nameTextBox.ScrollBars")));
			this._nameTextBox.Size = ((System.Drawing.Size)(resources.GetObject("_nameTextBox.Size")));
			this._nameTextBox.TabIndex = ((int)(resources.GetObject("_nameTextBox.TabIndex")));
			this._nameTextBox.Text = resources.GetString("_nameTextBox.Text");
			this._nameTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("_nameTextBox.TextAlign")));
			this._nameTextBox.Visible = ((bool)(resources.GetObject("_nameTextBox.Visible")));
			this._nameTextBox.WordWrap = ((bool)(resources.GetObject("_nameTextBox.WordWrap")));
			// 
			// UnitConversionWizardPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "VisualWizardPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		#region IValidateableControl implementation
		/// <summary>
		/// Returns true without looking at the text box and leaves both ref arguments unchanged, so
		/// the wizard never stops on this page.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			return true;
		}
		#endregion
	}
}
