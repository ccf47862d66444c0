/*
 * Shows a small, topmost, semi-transparent notice in the bottom-right corner of the primary screen
 * and closes it on its own after timer1's interval. On load it picks a tools or packages message
 * and fills its placeholder with the customized company name, or a default name when none is set.
 */
namespace Lanrovel.PackageManagerSysTray
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Lanrovel.Engineering.Customization.Contracts.Services;

	public class MessageForm : Form
	{
		private bool showToolHint;

		private IContainer components;

		private Label labelMessage;

		private Timer timer1;

		private PictureBox pictureBox1;

		public MessageForm()
		{
			InitializeComponent();
		}

		public MessageForm(bool showToolHint)
			: this()
		{
			this.showToolHint = showToolHint;
		}

		private void MessageForm_Load(object sender, EventArgs e)
		{
			var customization = Engineering.SystemManager.GetService<ICustomization>();

			// The chosen resource is a format string whose placeholder receives the company name
			// below.
			string notificationMessage = (showToolHint)
				? Properties.Resources.NewToolsAvailableTooltip 
				: Properties.Resources.NewPackagesAvailableMessage;

			// A null CompanyName selects the default title and default name resource instead of
			// the customized title and name.
			if (customization.CompanyName == null)
			{
				Text = Properties.Resources.Title;
				labelMessage.Text = string.Format(CultureInfo.CurrentCulture, notificationMessage, Properties.Resources.Lanrovel);
			}
			else
			{
				Text = customization.PackageManager.Title;
				labelMessage.Text = string.Format(CultureInfo.CurrentCulture, notificationMessage, customization.CompanyName);
			}

			// Move the message to the bottom right corner of the primary screen
			Left = Screen.PrimaryScreen.WorkingArea.Left + Screen.PrimaryScreen.WorkingArea.Width - Width - 5;
			Top = Screen.PrimaryScreen.WorkingArea.Top + Screen.PrimaryScreen.WorkingArea.Height - Height;

			// message will stay visible for 'Inverval'
			timer1.Start();
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// Stopping first keeps the tick from firing again while the form is closing.
			timer1.Stop();
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			// timer1 is created inside components, so disposing the container also releases the
			// timer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(MessageForm));
			labelMessage = new Label();
			timer1 = new Timer(components);
			pictureBox1 = new PictureBox();
			((ISupportInitialize)(pictureBox1)).BeginInit();
			SuspendLayout();
			resources.ApplyResources(labelMessage, "labelMessage");
			labelMessage.ForeColor = Color.DodgerBlue;
			labelMessage.Name = "labelMessage";
			timer1.Interval = 5000;
			timer1.Tick += new EventHandler(timer1_Tick);
			pictureBox1.Image = Properties.Resources.Information;
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.White;
			ControlBox = false;
			Controls.Add(pictureBox1);
			Controls.Add(labelMessage);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			Name = "MessageForm";
			Opacity = 0.75;
			ShowIcon = false;
			ShowInTaskbar = false;
			TopMost = true;
			Load += new EventHandler(MessageForm_Load);
			((ISupportInitialize)(pictureBox1)).EndInit();
			ResumeLayout(false);
		}
	}
}
