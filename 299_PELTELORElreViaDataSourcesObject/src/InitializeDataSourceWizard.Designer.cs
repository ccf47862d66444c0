namespace PELTELOR.ElreVia.DataSourcesObject
{
	partial class InitializeDataSourceWizard
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitializeDataSourceWizard));
			this._communicationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this._browsePage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			this.wizardControl.Picture = Strings.DataSourceLarge;
			this.wizardControl.SelectedIndex = 0;
			resources.ApplyResources(this.wizardControl, "wizardControl");
			this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
			this._communicationPage,
			this._browsePage});
			// 
			// _communicationPage
			// 
			resources.ApplyResources(this._communicationPage, "_communicationPage");
			this._communicationPage.FullPage = false;
			this._communicationPage.Name = "_communicationPage";
			// 
			// _browsePage
			// 
			resources.ApplyResources(this._browsePage, "_browsePage");
			this._browsePage.FullPage = false;
			this._browsePage.Name = "_browsePage";
			this._browsePage.Selected = false;
			// 
			// InitializeDataSourceWizard
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "InitializeDataSourceWizard";
			this.ResumeLayout(false);
		}

		#endregion

		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _communicationPage;
		private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _browsePage;
	}
}
