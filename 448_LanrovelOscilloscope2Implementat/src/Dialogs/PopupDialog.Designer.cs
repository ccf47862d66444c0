using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
	public partial class PopupDialog
	{
		private IContainer components;

		private Panel ViewPanel;
		private Panel ButtonPanel;
		private Button CancelationButton;
		private Button OkButton;
	 private Button ReloadButton;

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof (PopupDialog));
			ViewPanel = new Panel();
			ButtonPanel = new Panel();
	   ReloadButton = new Button();
			CancelationButton = new Button();
			OkButton = new Button();
			ButtonPanel.SuspendLayout();
			SuspendLayout();
			// 
			// ViewPanel
			// 
			resources.ApplyResources(ViewPanel, "ViewPanel");
			ViewPanel.Name = "ViewPanel";
			// 
			// ButtonPanel
			// 
	   ButtonPanel.Controls.Add(ReloadButton);
			ButtonPanel.Controls.Add(CancelationButton);
			ButtonPanel.Controls.Add(OkButton);
			resources.ApplyResources(ButtonPanel, "ButtonPanel");
			ButtonPanel.Name = "ButtonPanel";
			// 
	  // ReloadButton
	  // 
	  resources.ApplyResources(ReloadButton, "ReloadButton");
	  ReloadButton.Name = "ReloadButton";
	  ReloadButton.UseVisualStyleBackColor = true;
	  ReloadButton.Click += ReloadButton_Click;
	  // 
			// CancelationButton
			// 
			resources.ApplyResources(CancelationButton, "CancelationButton");
			CancelationButton.DialogResult = DialogResult.Cancel;
			CancelationButton.Name = "CancelationButton";
			CancelationButton.UseVisualStyleBackColor = true;
			CancelationButton.Click += CancelButton_Click;
			// 
			// OkButton
			// 
			resources.ApplyResources(OkButton, "OkButton");
			OkButton.Name = "OkButton";
			OkButton.UseVisualStyleBackColor = true;
			OkButton.Click += OkButton_Click;
			// 
			// PopupDialog
			// 
			AcceptButton = OkButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			ControlBox = false;
			Controls.Add(ViewPanel);
			Controls.Add(ButtonPanel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PopupDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			FormClosing += PopupDialog_FormClosing;
			Shown += PopupDialog_Shown;
			Resize += PopupDialog_Resize;
			ButtonPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
