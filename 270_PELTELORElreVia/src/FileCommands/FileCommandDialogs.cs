using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Tells that the project at a path is encrypted with a licence dongle that is not plugged in.
	/// </summary>
	public class DongleRequiredDialog : Form
	{
		private readonly Label _label = new Label { Dock = DockStyle.Fill, AutoSize = false };

		public DongleRequiredDialog()
		{
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(_label);
			Controls.Add(ok);
			AcceptButton = ok;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
		}

		public void Initialize(string stPath, IDongleEncryption dongleEncryption)
		{
			Text = System.IO.Path.GetFileName(stPath);
			_label.Text = Properties.Resources.NoDongleFound;
		}
	}

	/// <summary>
	/// Asks for the password of an encrypted project.
	/// </summary>
	public class EncryptedProjectDialog : Form
	{
		private readonly Label _label = new Label { Dock = DockStyle.Top, AutoSize = true };
		private readonly TextBox _passwordTextBox = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };

		public EncryptedProjectDialog()
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(_passwordTextBox);
			Controls.Add(_label);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
		}

		public void Initialize(PromptEncryptionPasswordEventArgs e)
		{
			_label.Text = string.Format(Properties.Resources.PromptPassword, e.StreamName);
		}

		/// <summary>The password entered.</summary>
		public string Password
		{
			get { return _passwordTextBox.Text; }
		}
	}

	/// <summary>
	/// The advanced load and save options of the option page: whether libraries load in the
	/// background.
	/// </summary>
	public class AdvancedLoadAndSaveOptionsDialog : Form
	{
		private readonly CheckBox _backgroundLoadingCheckBox = new CheckBox { Dock = DockStyle.Top, AutoSize = true, Text = "Load libraries in the background" };

		public AdvancedLoadAndSaveOptionsDialog()
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(_backgroundLoadingCheckBox);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			_backgroundLoadingCheckBox.Checked = LoadAndSaveOptionsHelper.EnableBackgroundLoading;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				LoadAndSaveOptionsHelper.EnableBackgroundLoading = _backgroundLoadingCheckBox.Checked;
			base.OnFormClosed(e);
		}
	}

	/// <summary>
	/// The check box under the prompt whether a project with a pinned storage format is to be
	/// upgraded: the answer is kept when it is ticked.
	/// </summary>
	public class EnforcedProjectStorageControl : UserControl, ICustomControlProvider
	{
		private readonly CheckBox _doNotShowAgainCheckBox = new CheckBox { Dock = DockStyle.Fill, Text = Properties.Resources.DoNotShowAgainInThisSession };

		public EnforcedProjectStorageControl()
		{
			Controls.Add(_doNotShowAgainCheckBox);
			Height = _doNotShowAgainCheckBox.PreferredSize.Height;
		}

		public bool DoNotShowMessageAgain
		{
			get { return _doNotShowAgainCheckBox.Checked; }
		}
	}
}
